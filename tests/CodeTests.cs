namespace Welririx.Tests
{
    using static Welririx.Tests.ReviewScreen;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Service requests and work orders of the reader and problem codes, on the code rows of cycle
    /// C01: reader codes DOG (204 South Street) and LCK (211), problem codes BRK (205) and LKG (212).
    /// Each test raises the requests of one kind on them (they stay for later analyses of C01).
    /// </summary>
    public class CodeTests
    {
        private const string ReaderCodeGrid = "gdReaderCode";
        private const string ProblemCodeGrid = "gdProblemCode";

        [Fact]
        public void ReaderCodeServiceRequestsAreRaisedAndOpenInTheViewer()
        {
            Browser browser = Search("tpReaderCode");
            Assert.Contains("There are 2 exception reader code readings", browser.Html);
            Assert.Matches("1  DOG</span><a [^>]*lblRCSRDOG[^>]*><u>Create SR</u>", browser.Html);

            // The link of a code: the selected rows of that code only.
            browser.Check(CheckBox(browser, "204 South"), true).Check(CheckBox(browser, "211 South"), true).PostBack("lblRCSRLCK", "");
            Assert.Equal("Create", Requests(browser, "204 South"));
            string number = Regex.Match(Requests(browser, "211 South"), "^(\\d+) \\(OPEN\\)$").Groups[1].Value;
            Assert.NotEqual("", number);
            // The button: the selected rows.
            browser.Check(CheckBox(browser, "204 South"), true).Click("btnCreateSR");
            Assert.Matches("^\\d+ \\(OPEN\\)$", Requests(browser, "204 South"));

            string key = Key(browser, "211 South");
            browser.PostBack(ReaderCodeGrid, "link:SerReq:" + key);
            Browser viewer = browser.OpenWindow(PopupUrl(browser));
            Assert.Contains("Service Request " + number, viewer.Text);
            Assert.Matches("Reader code\\s+LCK", viewer.Text);
            viewer.Click("btnClose");
            browser.Submit();
            // Analysed again: a new row of the reading, with its request.
            Assert.NotEqual(key, Key(browser, "211 South"));
            Assert.Equal(number + " (OPEN)", Requests(browser, "211 South"));
        }

        [Fact]
        public void ReaderCodeWorkOrdersAreHiddenByTheLicenceAndRaisedBehindIt()
        {
            Browser browser = Search("tpReaderCode");
            Assert.DoesNotContain("btnWorkOrderCreate", browser.Html);
            Assert.DoesNotContain("<th>Work Order</th>", browser.Html);
            string orders = TestDatabase.Text("SELECT count(*) FROM workmanagement.workorder");

            // Posts that name the hidden button or a link of the hidden column raise nothing.
            browser.Check(CheckBox(browser, "204 South"), true).PostBackHidden(ButtonName(browser, "btnCreateSR", "btnWorkOrderCreate"), "");
            browser.PostBack(ReaderCodeGrid, "link:WorkOrder:" + Key(browser, "204 South"));
            Assert.Equal(orders, TestDatabase.Text("SELECT count(*) FROM workmanagement.workorder"));

            // Behind the check: the code's default activity, for the row's meter position.
            string cell = AspNetHost.Instance.AddReaderCodeWorkOrderRequest(int.Parse(Key(browser, "204 South")));
            Assert.Matches("^\\d+ \\(OPEN\\)$", cell);
            Assert.Equal("CLEAR DOG", TestDatabase.Text("SELECT a.actcode || ' ' || w.readercode FROM workmanagement.workorder w"
                + " JOIN workmanagement.actdefn a USING (actkey) WHERE w.workordernumber = " + cell.Split(' ')[0]));
        }

        [Fact]
        public void ProblemCodeServiceRequestsAndWorkOrdersAreRaisedAndOpenInTheViewer()
        {
            Browser browser = Search("tpProblemCode");
            Assert.Contains("There are 2 exception problem codes readings", browser.Html);
            Assert.Matches("1  LKG</span><a [^>]*lblSRLKG[^>]*><u>Create SR</u>", browser.Html);

            browser.Check(CheckBox(browser, "205 South"), true).Check(CheckBox(browser, "212 South"), true).PostBack("lblSRLKG", "");
            Assert.Equal("Create / Create", Requests(browser, "205 South"));
            Assert.Matches("^\\d+ \\(OPEN\\) / Create$", Requests(browser, "212 South"));
            browser.Check(CheckBox(browser, "205 South"), true).Click("btnCreateSRPC");
            Assert.Matches("^\\d+ \\(OPEN\\) / Create$", Requests(browser, "205 South"));

            browser.PostBack(ProblemCodeGrid, "link:WorkOrder:" + Key(browser, "212 South"));
            string number = Regex.Match(Requests(browser, "212 South"), " / (\\d+) \\(OPEN\\)$").Groups[1].Value;
            Assert.NotEqual("", number);

            string key = Key(browser, "212 South");
            browser.PostBack(ProblemCodeGrid, "link:WorkOrder:" + key);
            Browser viewer = browser.OpenWindow(PopupUrl(browser));
            Assert.Contains("Work Order " + number, viewer.Text);
            Assert.Matches("Problem code\\s+LKG", viewer.Text);
            viewer.Click("btnClose");
            browser.Submit();
            Assert.NotEqual(key, Key(browser, "212 South"));
            Assert.EndsWith(" / " + number + " (OPEN)", Requests(browser, "212 South"));
        }

        /// <summary>The review screen searched for cycle C01 (the analysis is run when there is none), on the tab.</summary>
        private static Browser Search(string tab)
        {
            return RunAnalysisWhenAsked(new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "").Click("btnSearch"))
                .PostBack("tbWaterCycleReading", tab);
        }

        /// <summary>The service request (and work order) cells of the row, joined by " / ".</summary>
        private static string Requests(Browser browser, string text)
        {
            return string.Join(" / ", Regex.Matches(Row(browser, text), ">([^<>]*)</a>").Cast<Match>().Skip(2).Select(m => m.Groups[1].Value));
        }

        /// <summary>The full name of a button of the page that is not shown, beside a button that is.</summary>
        private static string ButtonName(Browser browser, string shown, string hidden)
        {
            return Regex.Match(browser.Html, "name=\"([^\"]*)" + shown + "\"").Groups[1].Value + hidden;
        }
    }
}

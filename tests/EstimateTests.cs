/*
 * Drives the review screen for cycle C03 through Browser postbacks and popups. It estimates
 * readings, raises and cancels re-reads and opens the re-read request viewer, then checks rows
 * with Row, the database with Text and notices with MessageBox. Each test starts from Search,
 * which resets saved search options that would hide C03's rows, and reaches rows through CheckBox
 * and Key. A popup opens from the PopupUrl of its opener page, and the opener is submitted
 * afterwards to render what the popup did.
 */
namespace Welririx.Tests
{
    using static Welririx.Tests.ReviewScreen;
    using static Welririx.Tests.TestDatabase;
    using System;
    using System.Globalization;
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Estimating, re-reading, the default and other actions and the re-read request viewer, on the
    /// meter positions of cycle C03 (route R300), which no other tests use: each test works its own
    /// position (address 301 to 310 East Street).
    /// </summary>
    public class EstimateTests
    {
        /// <summary>
        /// Target of the Exception tab's row link postbacks.
        /// </summary>
        private const string ExceptionGrid = "gdException";

        [Fact]
        public void EstimateSelectedRowsEstimatesTheReadingFromTheHistory()
        {
            Browser browser = Search();

            browser.Check(CheckBox(browser, "301 East"), true).Click("btnEstimateEx");

            // 60 units in the 60 days before the previous reading of 1060, scaled to 30 days: 1090.
            Assert.Equal("", Row(browser, "301 East"));
            // An empty Row means the estimated row left the Exception tab, so it is looked for on
            // the Acceptable tab.
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            // The estimated cell is coloured #90EE90 and holds the reading 1090, and the usage 30
            // follows later in the row.
            Assert.Matches("#90EE90[^>]*><a[^>]*>1090<.*>30<", Row(browser, "301 East"));
        }

        [Fact]
        public void EstimateOfARowWithoutCurrentReadingAsksForTheDate()
        {
            Browser browser = Search();
            // With no current reading, the estimate asks for a reading date in a popup instead of
            // estimating at once.
            browser.Check(CheckBox(browser, "302 East"), true).Click("btnEstimateEx");

            Browser popup = browser.OpenWindow(PopupUrl(browser));
            // Yesterday's date is written as yyyy-MM-dd in the invariant culture, and button1
            // confirms it.
            popup.Set("ebEstimatedReadingDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).Click("button1");
            // shellCloseWindow in the reply shows the popup accepted the date and closes.
            Assert.Contains("shellCloseWindow", popup.Html);
            // Submitting the opener makes it render the estimate written from the popup.
            browser.Submit();

            // 1060 and a unit a day for the 29 days and 16 hours since the previous reading; the row shows it.
            Assert.Equal("", MessageBox(browser));
            // The reading is dated midnight of yesterday, as the equality with current_date - 1
            // requires, and is flagged estimated (Y) and not a no-read (N).
            Assert.Equal("1089.667 29.667 Y N", Text("SELECT r.reading || ' ' || r.usage || ' ' || r.isestimate || ' ' || r.isnoread"
                + " FROM assetmanagement_water.meterreading r JOIN assetmanagement_water.watermeter w ON w.assetkey = r.assetkey"
                + " WHERE w.meterid = 'M302' AND r.readingdatetime = current_date - 1"));
            Assert.Equal("", Row(browser, "302 East"));
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.Matches(">1089.667<.*>29.667<", Row(browser, "302 East"));

            // Estimated again: the reading is estimated in place, none is added.
            browser.Check(CheckBox(browser, "302 East"), true).Click("btnEstimateAcc");
            // The second estimate, from the Acceptable tab's button, leaves the meter with the
            // same four readings.
            Assert.Equal("4", Text("SELECT count(*) FROM assetmanagement_water.meterreading r"
                + " JOIN assetmanagement_water.watermeter w ON w.assetkey = r.assetkey WHERE w.meterid = 'M302'"));
        }

        [Fact]
        public void ReReadSelectedRowsRaisesARequestAndCountsTheRowWithoutMeter()
        {
            Browser browser = Search();

            browser.Check(CheckBox(browser, "303 East"), true).Check(CheckBox(browser, "304 East"), true).Click("btnReReadEx");

            // The notice counts 304 East, and the query below finds a re-read request only for 303
            // East.
            Assert.Contains("There were 1 reading(s) for which no re-read could be requested.", MessageBox(browser));
            // A pending re-read turns the row's links into Cancel Re-read and the request number
            // marked Pending.
            Assert.Matches(">Cancel Re-read<.*>\\d+ Pending<", Row(browser, "303 East"));
            Assert.Equal("303 East Street", Text("SELECT string_agg(a.addressline, ',') FROM crm.servicerequest s"
                + " JOIN assetmanagement_water.address a ON a.addresskey = s.addresskey WHERE s.isreread = 'Y' AND a.addressline IN ('303 East Street', '304 East Street')"));
        }

        [Fact]
        public void DefaultActionButtonReReadsOrEstimatesEachSelectedRow()
        {
            Browser browser = Search();

            // One button acts on both rows, re-reading 305 East and estimating 306 East; each is
            // checked on the tab where it lands.
            browser.Check(CheckBox(browser, "305 East"), true).Check(CheckBox(browser, "306 East"), true).Click("btnDefActionEx");

            Assert.Matches(">Cancel Re-read<.*>\\d+ Pending<", Row(browser, "305 East"));
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.Matches("#90EE90[^>]*><a[^>]*>1090<.*>30<", Row(browser, "306 East"));
        }

        [Fact]
        public void DefaultActionLinkReReadsAndCancelReReadCancelsTheRequest()
        {
            Browser browser = Search();

            browser.PostBack(ExceptionGrid, "link:DefaultAction:" + Key(browser, "307 East"));
            // The request number is read from the row for the database check below.
            string number = Regex.Match(Row(browser, "307 East"), ">Cancel Re-read<.*>(\\d+) Pending<").Groups[1].Value;
            // While a re-read is pending, the row's other action link cancels it.
            browser.PostBack(ExceptionGrid, "link:OtherAction:" + Key(browser, "307 East"));

            // The cancelled request is marked resolved with resolution code CANCEL.
            Assert.Equal("CANCELLED Y CANCEL", Text("SELECT status || ' ' || isresolved || ' ' || resolutioncode FROM crm.servicerequest WHERE servicerequestnumber = " + number));
            Assert.DoesNotMatch("Pending", Row(browser, "307 East"));
            // Once the request is cancelled, the row offers Re-read and Estimate again.
            Assert.Matches(">Re-read<.*>Estimate<", Row(browser, "307 East"));
        }

        [Fact]
        public void OtherActionLinkEstimatesTheReading()
        {
            Browser browser = Search();

            // Without a pending re-read, the other action estimates, giving 1090 and 30 as in the
            // first test.
            browser.PostBack(ExceptionGrid, "link:OtherAction:" + Key(browser, "308 East"));

            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.Matches("#90EE90[^>]*><a[^>]*>1090<.*>30<", Row(browser, "308 East"));
        }

        [Fact]
        public void PendingRequestNumberOpensTheRequestViewer()
        {
            Browser browser = Search();
            browser.PostBack(ExceptionGrid, "link:DefaultAction:" + Key(browser, "309 East"));
            string number = Regex.Match(Row(browser, "309 East"), ">(\\d+) Pending<").Groups[1].Value;
            string key = Key(browser, "309 East");

            // The ReRead column of a pending row opens the request viewer popup.
            browser.PostBack(ExceptionGrid, "link:ReRead:" + key);
            Browser viewer = browser.OpenWindow(PopupUrl(browser));
            Assert.Contains("Service Request " + number, viewer.Text);
            Assert.Contains("Meter re-read", viewer.Text);
            // Close is the viewer's button, and its reply must carry shellCloseWindow.
            viewer.Click("Close");
            Assert.Contains("shellCloseWindow", viewer.Html);
            browser.Submit();

            // Analysed again: the row is written anew, still with its pending request.
            Assert.NotEqual(key, Key(browser, "309 East"));
            // The rewritten row keeps the same request number.
            Assert.Matches(">" + number + " Pending<", Row(browser, "309 East"));
        }

        [Fact]
        public void EstimateWithoutUsageInTheHistoryShowsTheFailureNotice()
        {
            Browser browser = Search();

            browser.Check(CheckBox(browser, "310 East"), true).Click("btnEstimateEx");

            // The failure shows in three places: the counted notice, the row's own text and the
            // shellError element.
            Assert.Contains("There were 1 reading(s) that could not be estimated.", MessageBox(browser));
            Assert.Contains("usage was found to be Zero", Row(browser, "310 East"));
            Assert.Contains("usage was found to be Zero", Regex.Match(browser.Html, "class=\"shellError\"[^>]*>([^<]*)").Groups[1].Value);
        }

        /// <summary>The review screen searched for cycle C03 (the analysis is run when there is none).</summary>
        private static Browser Search()
        {
            // Field reads each saved option from the page returned by the cycle postback.
            Browser browser = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C03").PostBack("ebCycle", "");
            // The search options saved by the tests of other classes stay, unless they hide these rows.
            if (browser.Field("ddlCompare") == "5")
            {
                browser.Set("ddlCompare", "1");
            }
            if (browser.Field("ddConditional") == "Additional")
            {
                browser.Set("ddConditional", "Cycle");
            }
            // The page returned by the search goes through RunAnalysisWhenAsked.
            return RunAnalysisWhenAsked(browser.Click("btnSearch"));
        }

        private static string MessageBox(Browser browser)
        {
            // Keeps the inner markup and only decodes HTML entities. With no message box it
            // returns "", which the 302 East test expects.
            return WebUtility.HtmlDecode(Regex.Match(browser.Html, "class=\"shellMessageBox\">(.*?)<input", RegexOptions.Singleline).Groups[1].Value);
        }
    }
}

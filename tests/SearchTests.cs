/*
 * Searches the sample cycle C01 through the review screen and checks the analysis prompts, the
 * batch run, exception summaries, tabs, grid tools and saved options, partly against rows the
 * tests read or change with Text. Open fills the search form without searching. Searched also
 * searches, and when told no analysis exists it answers Yes and searches again, so an analysis for
 * that setup exists afterwards. A search saves its options for the one user all tests share, so
 * tests that save other options call RestoreOptions in a finally block. Rows, Column, Cell, Meters
 * and LinkText read the page from raw HTML by regex.
 */
namespace Welririx.Tests
{
    using static Welririx.Tests.ReviewScreen;
    using static Welririx.Tests.TestDatabase;
    using System;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Search: the water meter analysis of a cycle (run through batch processing), its prompts, the
    /// five tabs and their grid tools, on the sample cycle C01. Each test searches with its own
    /// compare option or route where it needs an analysis no other test shares.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// Searched reacts only to NoAnalysis. A ReRun prompt is left on the page for the test to
        /// answer.
        /// </summary>
        private const string NoAnalysis = "The Water Meter Analysis has not been run for the current setup";
        private const string ReRun = "The Water Meter Analysis has not been run in the last 14 days";

        [Fact]
        public void SearchWithNoAnalysisAsksAndYesRunsItAndShowsTheExceptions()
        {
            // Analysis rows go before the batch rows they are linked to by batchkey. This ensures
            // the test starts with no analysis for C01, route key 1 and compare option 3, whatever
            // ran earlier.
            Text("DELETE FROM metermanagement_water.watermeteranalysis WHERE batchkey IN (SELECT watermeterreadingbatchkey"
                + " FROM metermanagement_water.watermeterreadingbatch WHERE cycle = 'C01' AND routekey = 1 AND compareoptions = 3);"
                + " DELETE FROM metermanagement_water.watermeterreadingbatch WHERE cycle = 'C01' AND routekey = 1 AND compareoptions = 3");
            Browser browser = Open("C01", "Previous Cycle Reading", "All").Click("btnSearch");
            Assert.Contains(NoAnalysis, browser.Text);

            browser.Answer("No");
            Assert.DoesNotContain("shellMessageBox", browser.Html);
            Assert.DoesNotContain("shellModalWindow", browser.Html);
            // After No, the page script enables the search button again and nothing else runs.
            Assert.Contains("getElementById('btnSearch'); if (shellButton) { shellButton.disabled = false; }", browser.Html);
            Assert.Empty(Rows(browser));

            // With no batch server the schedule can't be added: the error shows and nothing runs.
            string sServer = Text("SELECT serverkey FROM core_batchprocessing.server");
            // The server key is read before the delete so the finally block can insert a server
            // row with that key, marked default, and point schedules with no server at it again.
            Text("UPDATE core_batchprocessing.schedule SET serverkey = NULL; DELETE FROM core_batchprocessing.server");
            try
            {
                browser.Click("btnSearch").Answer("Yes");
                Assert.Contains("schedule failed", Regex.Match(browser.Html, "class=\"shellError\"[^>]*>([^<]*)").Groups[1].Value);
                Assert.DoesNotContain("shellModalWindow", browser.Html);
                // A count of 0 shows that the failed schedule left no batch row for the setup.
                Assert.Equal("0", Text("SELECT count(*) FROM metermanagement_water.watermeterreadingbatch WHERE cycle = 'C01' AND routekey = 1 AND compareoptions = 3"));
            }
            finally
            {
                Text("INSERT INTO core_batchprocessing.server (serverkey, servername, isdefault) VALUES (" + sServer + ", 'WEB', 'Y');"
                    + " UPDATE core_batchprocessing.schedule SET serverkey = " + sServer + " WHERE serverkey IS NULL");
            }

            browser.Click("btnSearch").Answer("Yes");
            Browser status = browser.OpenWindow(PopupUrl(browser));
            // The task name carries C01, 1 and 3, the cycle, route key and compare option of the
            // rows deleted above.
            Assert.Contains("Batch Task WMeterReviewC01-1-3", status.Text);
            Assert.Matches("Status\\s+Completed", status.Text);

            browser.Click("btnSearch");
            Assert.DoesNotContain("shellMessageBox", browser.Html);
            Assert.Contains("There are 12 Exceptions", browser.Text);
            foreach (string line in new[] { "1 Manual Review On Meter Position", "2 No Current Reading", "1 Zero Current Usage", "1 Usage And No Account",
                                            "1 Negative Current Usage", "1 Highest Usage", "1 Higher Usage", "1 High Usage", "1 Low Usage", "1 Lower Usage", "1 Lowest Usage" })
            {
                // The text keeps &nbsp written out, so it is turned into non-breaking spaces
                // first. The two leading ones keep "2 No Current Reading" from matching inside a
                // count such as "12 No Current Reading". The trailing space ends the name.
                Assert.Contains("\u00a0\u00a0" + line + " ", browser.Text.Replace("&nbsp", "\u00a0"));
            }
            // The summary counts 12 exceptions, but the grid shows only its first page of 10 rows.
            Assert.Equal(10, Rows(browser).Count);
            Assert.Equal("High Usage", Cell(browser, "M102", 1));
        }

        [Fact]
        public void SearchOfAnUnknownCycleSaysItIsInvalid()
        {
            Browser browser = Open("C01", "Previous Reading", "All").Set("ebCycle", "X99").Click("btnSearch");

            // The message is tied to ebCycle through data-control, and no message box shows, so
            // the check stops the search before any analysis prompt.
            Assert.Contains("<div class=\"shellValidationMsg\" data-control=\"ebCycle\">X99 is an invalid value for ReadingCycle.</div>", browser.Html);
            Assert.DoesNotContain("shellMessageBox", browser.Html);
        }

        [Fact]
        public void SearchOfAnAnalysisOlderThan14DaysAsksToRunItAgain()
        {
            Searched("C01", "Previous Actual Reading", "All");
            // Searched has just made sure an analysis for compare option 4 exists. Its batch date
            // is now moved 20 days back, past the 14 days of ReRun.
            Text("UPDATE metermanagement_water.watermeterreadingbatch SET batchdate = now() - interval '20 days'"
                + " WHERE cycle = 'C01' AND routekey = 1 AND compareoptions = 4");

            Browser browser = Open("C01", "Previous Actual Reading", "All").Click("btnSearch");
            Assert.Contains(ReRun, browser.Text);
            browser.Answer("No");
            Assert.DoesNotContain("shellMessageBox", browser.Html);
            // Answering No keeps the old analysis, so its rows still show.
            Assert.Equal("High Usage", Cell(browser, "M102", 1));

            browser = Open("C01", "Previous Actual Reading", "All").Click("btnSearch");
            Assert.Contains(ReRun, browser.Text);
            browser.Answer("Yes");
            // Yes adds exactly one batch for the setup dated within the last day.
            Assert.Equal("1", Text("SELECT count(*) FROM metermanagement_water.watermeterreadingbatch"
                + " WHERE cycle = 'C01' AND routekey = 1 AND compareoptions = 4 AND batchdate > now() - interval '1 day'"));

            browser = Open("C01", "Previous Actual Reading", "All").Click("btnSearch");
            // The new batch is recent, so this search asks nothing.
            Assert.DoesNotContain("shellMessageBox", browser.Html);
            Assert.Equal("High Usage", Cell(browser, "M102", 1));
        }

        [Fact]
        public void TheTabsShowTheirRowsAndSummariesAndTheGridPages()
        {
            Browser browser = Searched("C01", "Previous Reading", "All");
            Assert.Contains("Page 1", browser.Text);
            browser.PostBack("gdException", "page:next");
            // The second page of the exception grid holds the rows after the first 10.
            Assert.Equal(new[] { "M202", "M203", "M207" }, Meters(browser));

            // A tab is chosen by posting back the tab strip with the tab page id as argument.
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.Contains("There are 3 acceptable readings", browser.Text);
            Assert.Equal(new[] { "M101", "M208", "M210" }, Meters(browser));

            browser.PostBack("tbWaterCycleReading", "tpApproved");
            Assert.Contains("There are 1 approved readings", browser.Text);
            Assert.Equal(new[] { "M206" }, Meters(browser));

            browser.PostBack("tbWaterCycleReading", "tpReaderCode");
            Assert.Contains("There are 2 exception reader code readings", browser.Text);
            Assert.Equal(new[] { "M204", "M211" }, Meters(browser));

            browser.PostBack("tbWaterCycleReading", "tpProblemCode");
            Assert.Contains("There are 2 exception problem codes readings", browser.Text);
            Assert.Equal(new[] { "M205", "M212" }, Meters(browser));
        }

        [Fact]
        public void TheAnalysisGivesEachExceptionTypeFromItsReadings()
        {
            Browser browser = Searched("C01", "Previous Reading", "All");
            string[][] expected =
            {
                new[] { "M102", "High Usage" }, new[] { "M103", "Higher Usage" }, new[] { "M104", "Highest Usage" },
                new[] { "M105", "Low Usage" }, new[] { "M106", "Lower Usage" }, new[] { "M107", "Lowest Usage" },
                new[] { "M108", "Zero Current Usage" }, new[] { "M109", "Negative Current Usage" }, new[] { "M110", "No Current Reading" },
                new[] { "M201", "Usage And No Account" }, new[] { "M202", "Manual Review On Meter Position" },
                new[] { "M203", "UnitType Not Found" }, new[] { "M207", "No Current Reading" }
            };
            // Both pages are read in grid order, pairing the meter in column 5 with the exception
            // type in column 1. Equal compares order too, so the 13 pairs must come in the listed
            // sequence.
            string[][] found = Rows(browser).Concat(Rows(browser.PostBack("gdException", "page:next")))
                .Select(r => new[] { Column(r, 5), Column(r, 1) }).ToArray();
            Assert.Equal(expected, found);

            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.All(Rows(browser), r => Assert.Equal("Normal Usage", Column(r, 1)));
        }

        [Fact]
        public void FilterSelectAllClearAllExcludeAndClearWorkTheExceptionGrid()
        {
            Browser browser = Searched("C01", "Previous Reading", "All");

            // The filter link toggles. The first postback keeps only No Current Reading rows and
            // relabels it Clear Filter. The second shows the first page of 10 rows again and sets
            // the label back to Filter.
            browser.PostBack("lblFiltergaReadingExceptionNoCurrentReading", "");
            Assert.Equal(new[] { "M110", "M207" }, Meters(browser));
            Assert.Equal("Clear Filter", LinkText(browser, "lblFiltergaReadingExceptionNoCurrentReading"));
            browser.PostBack("lblFiltergaReadingExceptionNoCurrentReading", "");
            Assert.Equal(10, Rows(browser).Count);
            Assert.Equal("Filter", LinkText(browser, "lblFiltergaReadingExceptionNoCurrentReading"));

            // Select All walks the pages of the grid and leaves it on the last one.
            browser.PostBack("lblSelectgaReadingExceptionHighUsage", "");
            // Select All ends on the last page, where no row is High Usage, so no row there is
            // checked. The previous page shows M102 checked.
            Assert.DoesNotContain(Rows(browser), r => r.Contains(" checked"));
            browser.PostBack("gdException", "page:prev");
            Assert.Equal(new[] { "M102" }, Rows(browser).Where(r => r.Contains(" checked")).Select(r => Column(r, 5)));
            browser.PostBack("lblCleargaReadingExceptionNone", "");
            Assert.DoesNotContain(Rows(browser), r => r.Contains(" checked"));

            // Excluding meters removes the No Current Reading type from both the summary and the
            // grid. The grid still fills its first page of 10.
            browser = Open("C01", "Previous Reading", "All").Check("cbExcludeMeters", true).Click("btnSearch");
            Assert.Contains("There are 10 Exceptions", browser.Text);
            Assert.DoesNotContain("No Current Reading", browser.Text);
            Assert.Equal(10, Rows(browser).Count);

            // button1 empties the form: no cycle, only All in the route list, and no grid rows.
            browser.Click("button1");
            Assert.Equal("", browser.Field("ebCycle"));
            Assert.Equal(new[] { "All" }, browser.Options("ddlRoute"));
            Assert.Empty(Rows(browser));
        }

        [Fact]
        public void ARouteOrTheReadingsChoiceNarrowsTheRowsAndUpdateStatusRefreshesRequests()
        {
            Browser browser = Searched("C01", "Previous Reading", "R100");
            // Route R100 keeps only the M1xx exceptions. The Additional readings choice below
            // shows M209 as acceptable.
            Assert.Equal(new[] { "M102", "M103", "M104", "M105", "M106", "M107", "M108", "M109", "M110" }, Meters(browser));
            browser = Searched("C01", "Previous Reading", "All", "Additional");
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.Equal(new[] { "M209" }, Meters(browser));

            // A work order raised elsewhere for the problem code of 205 shows only once the status is updated.
            browser = Searched("C01", "Same Reading Last Year", "R200").PostBack("tbWaterCycleReading", "tpProblemCode");
            // Column 11 of M205 on the problem code tab holds its work order text. The work order
            // inserted next is for the position of M205's meter.
            string before = Cell(browser, "M205", 11);
            string number = Text("INSERT INTO workmanagement.workorder (addresskey, position, problemcode, initiateddatetime)"
                + " SELECT mp.addresskey, mp.position, 'BRK', now() FROM assetmanagement_water.meterposition mp"
                + " JOIN assetmanagement_water.watermeter wm ON wm.assetkey = mp.assetkey WHERE wm.meterid = 'M205' RETURNING workordernumber");
            try
            {
                browser = Open("C01", "Same Reading Last Year", "R200").Click("btnSearch").PostBack("tbWaterCycleReading", "tpProblemCode");
                // A plain search keeps the earlier value. Only a search with cbUpdateStatus shows
                // the new number as OPEN.
                Assert.Equal(before, Cell(browser, "M205", 11));
                browser = Open("C01", "Same Reading Last Year", "R200").Check("cbUpdateStatus", true).Click("btnSearch");
                browser.PostBack("tbWaterCycleReading", "tpProblemCode");
                Assert.Equal(number + " (OPEN)", Cell(browser, "M205", 11));
            }
            finally
            {
                Text("DELETE FROM workmanagement.workorder WHERE workordernumber = " + number);
                // The cbUpdateStatus search saved its options, so the defaults are saved again
                // along with deleting the work order.
                RestoreOptions();
            }
        }

        [Fact]
        public void TheSearchOptionsAreSavedAndComeBack()
        {
            Browser browser = Open("C01", "Average Of Last Three Readings", "All").Select("ddConditional", "Both").Check("cbUpdateStatus", true).Click("btnSearch");
            try
            {
                browser = new Browser().Get(ReviewScreenTests.ShellUrl);
                // A new Browser shares no page state, so the values can only come from the saved
                // options. "6" is the value of Average Of Last Three Readings, sixth in the
                // compare list.
                Assert.Equal("6", browser.Field("ddlCompare"));
                Assert.Equal("Both", browser.Field("ddConditional"));
                Assert.Matches("<input type=\"checkbox\" id=\"cbUpdateStatus\"[^>]*checked", browser.Html);
            }
            finally
            {
                RestoreOptions();
            }
        }

        /// <summary>The review screen with the cycle typed and the search options chosen.</summary>
        private static Browser Open(string cycle, string compare, string route, string readings = "Cycle")
        {
            // Posting back ebCycle fills the route list for the cycle before Select picks a route.
            // Both check boxes are cleared so options saved by other tests do not carry into the
            // search.
            return new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", cycle).PostBack("ebCycle", "")
                .Select("ddlRoute", route).Select("ddlCompare", compare).Select("ddConditional", readings)
                .Check("cbExcludeMeters", false).Check("cbUpdateStatus", false);
        }

        /// <summary>The screen after a search that found an analysis (run first, answering Yes, when there is none).</summary>
        private static Browser Searched(string cycle, string compare, string route, string readings = "Cycle")
        {
            Browser browser = Open(cycle, compare, route, readings).Click("btnSearch");
            if (browser.Text.Contains(NoAnalysis))
            {
                // Yes runs the analysis; the second search then shows its rows.
                browser.Answer("Yes").Click("btnSearch");
            }
            return browser;
        }

        /// <summary>Saves the default search options again (a search saves its options for the user, whom all tests share).</summary>
        private static void RestoreOptions()
        {
            // Searching with the defaults saves them: Previous Reading, All, Cycle, both check
            // boxes off.
            Open("C01", "Previous Reading", "All").Click("btnSearch");
        }

        /// <summary>The data rows (with a row check box) of the grid shown.</summary>
        private static System.Collections.Generic.List<string> Rows(Browser browser)
        {
            // Only rows whose first cell holds a check box count. Singleline lets a row span
            // lines.
            return Regex.Matches(browser.Html, "<tr><td><input type=\"checkbox\".*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToList();
        }

        /// <summary>The text of the cell (0 is the check box) of a row.</summary>
        private static string Column(string row, int index)
        {
            // Tags inside the cell are stripped and entities decoded, so a linked value reads as
            // plain text. An index past the last cell throws ArgumentOutOfRangeException.
            return WebUtility.HtmlDecode(Regex.Replace(Regex.Matches(row, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)[index].Groups[1].Value, "<[^>]*>", ""));
        }

        private static string Cell(Browser browser, string meter, int index)
        {
            // The meter id must be a whole cell's text, so M10 never matches M102. First throws
            // InvalidOperationException when no row on the shown page has it.
            return Column(Rows(browser).First(r => r.Contains("<td>" + meter + "</td>")), index);
        }

        private static string[] Meters(Browser browser)
        {
            // Each row gives its first cell of M and digits, or "" when it has none.
            return Rows(browser).Select(r => Regex.Match(r, "<td>(M\\d+)</td>").Groups[1].Value).ToArray();
        }

        private static string LinkText(Browser browser, string idPart)
        {
            // Reads the anchor whose id ends in idPart. It returns "" when there is none.
            return Regex.Match(browser.Html, "<a id=\"[^\"]*" + idPart + "\"[^>]*>([^<]*)</a>").Groups[1].Value;
        }
    }
}

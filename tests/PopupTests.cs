namespace Welririx.Tests
{
    using static Welririx.Tests.ReviewScreen;
    using static Welririx.Tests.TestDatabase;
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// The detail popups of the review screen: the readings of a usage, the meter reading detail and
    /// the recent analysis runs. The usage and reading links are tried on meter M102 of the sample
    /// cycle C01 (high usage: 1110 after 1060, 1030 and 1000), whose readings no test changes.
    /// </summary>
    public class PopupTests
    {
        [Fact]
        public void UsageLinksListTheReadingsOfTheUsage()
        {
            Browser browser = Search("C01", "R100", "1");
            string sRowKey = RowKey(browser, "M102");

            browser.PostBack("gdException", "link:CurrentUsage:" + sRowKey);
            Assert.Contains(">Water Meter Readings for the Current Usage</a>", browser.Html);
            Browser popup = Popup(browser);
            Assert.Contains("<b>Current Usage Reading Details</b>", popup.Html);
            Assert.Equal(new[] { "M102 1110 50", "M102 1060 30" }, Rows(popup, "grdUsageReadings").Select(r => r[0] + " " + r[2] + " " + r[3]));
            Assert.Contains("shellCloseWindow", popup.Click("button1").Html);

            browser.PostBack("gdException", "link:CompareUsage:" + sRowKey);
            Assert.Contains(">Water Meter Readings for the Compare Usage</a>", browser.Html);
            popup = Popup(browser);
            Assert.Contains("<b>Compare Usage Reading Details</b>", popup.Html);
            Assert.Equal(new[] { "M102 1060 30", "M102 1030 30" }, Rows(popup, "grdUsageReadings").Select(r => r[0] + " " + r[2] + " " + r[3]));
        }

        [Fact]
        public void CurrentReadingLinkOpensTheMeterReadingDetail()
        {
            Browser browser = Search("C01", "R100", "1");

            browser.PostBack("gdException", "link:CurrentReading:" + RowKey(browser, "M102"));
            Browser popup = Popup(browser);

            Assert.Contains("<h3>Meter Reading " + Scalar("SELECT max(readingkey) FROM assetmanagement_water.meterreading r JOIN assetmanagement_water.watermeter w"
                + " ON w.assetkey = r.assetkey WHERE w.meterid = 'M102'") + "</h3>", popup.Html);
            Assert.Contains("<th>Meter</th><td>M102</td>", popup.Html);
            Assert.Contains("<th>Reading</th><td>1110</td>", popup.Html);
            Assert.Contains("shellCloseWindow", popup.Click("btnClose").Html);
        }

        [Fact]
        public void RecentRunListsTheRunsOfTwoWeeksAndPickingOneSetsUpItsSearch()
        {
            // Runs of a cycle no one searches: eleven of 13 days ago (routes R100/R200, every compare
            // option), so that there is a second page, and one of 15 days ago.
            Scalar("INSERT INTO metermanagement_water.watermeterreadingbatch (batchdate, cycle, routekey, compareoptions)"
                + " SELECT localtimestamp - interval '13 days' + i * interval '1 minute', 'POP-RUN', r.routekey, 1 + i % 6"
                + " FROM generate_series(1, 11) i JOIN metermanagement_water.route r ON r.routeid = CASE WHEN i % 2 = 0 THEN 'R100' ELSE 'R200' END;"
                + " INSERT INTO metermanagement_water.watermeterreadingbatch (batchdate, cycle, routekey, compareoptions)"
                + " VALUES (localtimestamp - interval '15 days', 'POP-OLD', 1, 1)");
            Browser browser = new Browser().Get(ReviewScreenTests.ShellUrl).Click("btnRecentRun");
            Browser popup = Popup(browser);
            List<string[]> runs = Rows(popup, "gdBatchRun");
            while (popup.Html.Contains("page:next"))
            {
                runs.AddRange(Rows(popup.PostBack("gdBatchRun", "page:next"), "gdBatchRun"));
            }

            Assert.True(runs.Count > 10);
            List<DateTime> dates = runs.Select(r => DateTime.Parse(r[0], CultureInfo.InvariantCulture)).ToList();
            Assert.Equal(dates.OrderByDescending(d => d), dates);
            Assert.All(runs, r => Assert.Matches("^[A-Za-z]+$", r[3]));
            // Runs that other tests add meanwhile push rows down: a row may show on two pages.
            Assert.Equal(11, runs.Where(r => r[1] == "POP-RUN" && (r[2] == "R100" || r[2] == "R200")).Select(r => r[0]).Distinct().Count());
            Assert.DoesNotContain(runs, r => r[1] == "POP-OLD");
            Assert.Contains("shellCloseWindow", popup.Click("btnClose").Html);
            Assert.Equal("", browser.Submit().Field("ebCycle"));

            Search("C01", "R200", "6");
            popup = Popup(browser.Click("btnRecentRun"));
            string sBatchKey = Regex.Match(Regex.Matches(popup.Html, "<tr>(.*?)</tr>").Cast<Match>()
                .First(m => m.Value.Contains(">C01</a></td><td>R200</td><td>AverageOfLastThreeReadings<")).Value, "link:Cycle:(\\d+)").Groups[1].Value;
            Assert.Contains("shellCloseWindow", popup.PostBack("gdBatchRun", "link:Cycle:" + sBatchKey).Html);
            browser.Submit();

            Assert.Equal("C01", browser.Field("ebCycle"));
            Assert.Equal(OptionValue(browser, "R200"), browser.Field("ddlRoute"));
            Assert.Equal("6", browser.Field("ddlCompare"));
            browser.Set("ddConditional", "Cycle").Click("btnSearch");
            Assert.DoesNotContain("shellMessageBox", browser.Html);
            Assert.Contains("<td>R200</td>", browser.Html);
            Assert.DoesNotContain("<td>R100</td>", browser.Html);

            // A run whose compare option has no name still picks its cycle.
            sBatchKey = Text("INSERT INTO metermanagement_water.watermeterreadingbatch (batchdate, cycle, routekey, compareoptions)"
                + " VALUES (localtimestamp, 'C03', 1, 9) RETURNING watermeterreadingbatchkey");
            popup = Popup(browser.Click("btnRecentRun"));
            Assert.Contains("shellCloseWindow", popup.PostBack("gdBatchRun", "link:Cycle:" + sBatchKey).Html);
            Assert.Equal("C03", browser.Submit().Field("ebCycle"));
        }

        /// <summary>Opens the screen and searches the cycle readings of the cycle, route (its name) and compare option, running the analysis when there is none.</summary>
        private static Browser Search(string p_sCycle, string p_sRoute, string p_sCompare)
        {
            Browser browser = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", p_sCycle).PostBack("ebCycle", "");
            return RunAnalysisWhenAsked(browser.Set("ddlRoute", OptionValue(browser, p_sRoute)).Set("ddlCompare", p_sCompare).Set("ddConditional", "Cycle").Click("btnSearch"));
        }

        /// <summary>The popup window the page opened last.</summary>
        private static Browser Popup(Browser p_browser)
        {
            return p_browser.OpenWindow(WebUtility.HtmlDecode(Regex.Matches(p_browser.Html, "class=\"shellModalWindow\" href=\"([^\"]*)\"").Cast<Match>().Last().Groups[1].Value));
        }

        /// <summary>The cells (text) of the rows of the grid, without the check box cell.</summary>
        private static List<string[]> Rows(Browser p_browser, string p_sGrid)
        {
            string sTable = Regex.Match(p_browser.Html, "<div id=\"[^\"]*" + p_sGrid + "\">.*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(sTable, "<tr><td><input.*?</tr>").Cast<Match>()
                .Select(r => Regex.Matches(r.Value, "<td[^>]*>(.*?)</td>").Cast<Match>().Skip(1)
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", ""))).ToArray()).ToList();
        }

        /// <summary>The key of the grid row of the meter on the page shown.</summary>
        private static string RowKey(Browser p_browser, string p_sMeterId)
        {
            return Regex.Match(Regex.Matches(p_browser.Html, "<tr>(.*?)</tr>").Cast<Match>().First(m => m.Value.Contains(">" + p_sMeterId + "<")).Value,
                "\\$row(\\d+)\"").Groups[1].Value;
        }

        /// <summary>The value of the drop-down option of that text.</summary>
        private static string OptionValue(Browser p_browser, string p_sText)
        {
            return Regex.Match(p_browser.Html, "<option value=\"([^\"]*)\"[^>]*>" + p_sText + "<").Groups[1].Value;
        }
    }
}

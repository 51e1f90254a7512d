/*
 * Drives the reading review screen through Browser postbacks to approve and unapprove readings,
 * and checks each result both in the database and in the rendered grids. Each test writes its rows
 * with CreateCycle, sometimes adding ApproveInDatabase or AddPendingReread. It then opens the
 * screen through Search, acts on rows located by RowKey, and reads results back with ReadyFlag,
 * Scalar, RowKey and MessageBox. ReadyFlag goes through CurrentReadingKey, which picks the meter's
 * newest reading. RowKey sees only the tab and page currently rendered, so tests switch tabs
 * before looking for a row there.
 */
namespace Welririx.Tests
{
    using static Welririx.Tests.ReviewScreen;
    using static Welririx.Tests.TestDatabase;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Approving and unapproving readings. Each test makes its own reading cycle (code "APR-..."
    /// with one route of the same name) of RES meters whose readings were 1000, 1030 and 1060
    /// (approved) before the current one, so no other test's rows change.
    /// </summary>
    public class ApproveTests
    {
        /// <summary>
        /// Control ID of the Exception tab's grid. It is the target of its row link postbacks, and
        /// with "$row" and a row key it forms the name of a row's check box.
        /// </summary>
        private const string m_sGRIDException = "gdException";

        [Fact]
        public void ApproveLinkMovesTheRowToTheApprovedTab()
        {
            // 1: high usage (exception); 2: an additional reading of normal usage (acceptable).
            CreateCycle("APR-LINK", 1110, -1090);
            // Both lists meter 2's additional reading (iscycle 'N') beside meter 1's cycle
            // reading.
            Browser browser = Search("APR-LINK", "Both");

            // A row link posts "link:<column>:<row key>" to its grid; the key comes from the
            // rendered check box name before the postback.
            browser.PostBack(m_sGRIDException, "link:Approve:" + RowKey(browser, "APR-LINK-1"));

            // Approving the cycle reading sets its flag and removes the row from the Exception
            // tab, but leaves the account's preselectforbilling at 'N'. Approving the additional
            // reading below turns it to 'Y'.
            Assert.Equal("Y", ReadyFlag("APR-LINK-1"));
            Assert.Null(RowKey(browser, "APR-LINK-1"));
            Assert.Equal("N", Scalar("SELECT preselectforbilling FROM billing.account WHERE accountno = 'APR-LINK-1'"));
            // RowKey can find meter 2 only after the Acceptable tab is rendered.
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            browser.PostBack("gdAcceptable", "link:Approve:" + RowKey(browser, "APR-LINK-2"));
            Assert.Equal("Y", ReadyFlag("APR-LINK-2"));
            Assert.Equal("Y", Scalar("SELECT preselectforbilling FROM billing.account WHERE accountno = 'APR-LINK-2'"));
            // The two approvals, made from different tabs, meet on the Approved tab.
            browser.PostBack("tbWaterCycleReading", "tpApproved");
            Assert.NotNull(RowKey(browser, "APR-LINK-1"));
            Assert.NotNull(RowKey(browser, "APR-LINK-2"));
        }

        [Fact]
        public void ApproveSelectedRowsCountsTheRowsThatCannotBeApproved()
        {
            // 1: high usage; 2: lower usage; 3: no current reading; 4: high usage with a pending re-read.
            CreateCycle("APR-SEL", 1110, 1067, null, 1110);
            // Meter 4 differs from meter 1 only by this open request, so its refusal below comes
            // from the request.
            AddPendingReread("APR-SEL-4");
            Browser browser = Search("APR-SEL", "Cycle");

            foreach (string sMeter in new[] { "APR-SEL-1", "APR-SEL-2", "APR-SEL-3", "APR-SEL-4" })
            {
                // Meter 2's usage is 1067 − 1060 = 7 units against 30 in each earlier period.
                // Meter 3 is listed without a current reading and is ticked too.
                browser.Check(m_sGRIDException + "$row" + RowKey(browser, sMeter), true);
            }
            browser.Click("btnApproveEx");

            // Meter 3 is left out because ReadyFlag would read its history reading of 31 days ago,
            // which is already 'Y'.
            Assert.Equal(new[] { "Y", "Y", "N" }, new[] { ReadyFlag("APR-SEL-1"), ReadyFlag("APR-SEL-2"), ReadyFlag("APR-SEL-4") });
            Assert.Contains("1 exception reading(s) could not be approved: they have no current reading.", MessageBox(browser));
            Assert.Contains("1 exception reading(s) could not be approved: a re-read service request is pending.", MessageBox(browser));
            // Approved rows leave the Exception tab, while the two refused ones, 3 and 4, stay.
            Assert.Equal(new[] { false, false, true, true }, new[] { 1, 2, 3, 4 }.Select(i => RowKey(browser, "APR-SEL-" + i) != null));
        }

        [Fact]
        public void ApproveAllFromPageTwoApprovesTheRowsOfEveryPage()
        {
            // Twelve high usages (two pages) and one position with no current reading.
            CreateCycle("APR-ALL", Enumerable.Repeat<int?>(1110, 12).Concat(new int?[] { null }).ToArray());
            // The approval starts from page 2, and the asserts check rows of page 1 as well.
            Browser browser = Search("APR-ALL", "Cycle").PostBack(m_sGRIDException, "page:next");

            browser.PostBack("$ApproveAll", "");

            // Only meters 1 to 12 are counted, since meter 13 has no current reading whose flag
            // could change.
            Assert.Equal(12, Enumerable.Range(1, 12).Count(i => ReadyFlag("APR-ALL-" + i) == "Y"));
            Assert.Contains("1 exception reading(s) could not be approved: they have no current reading.", MessageBox(browser));
            // The grid rendered after the postback lists meter 13 but not meter 1.
            Assert.NotNull(RowKey(browser, "APR-ALL-13"));
            Assert.Null(RowKey(browser, "APR-ALL-1"));
        }

        [Fact]
        public void ApproveAllLeavesNoneApprovedWhenOneFails()
        {
            // Three acceptable readings, approved with the Approve All of the Acceptable tab's summary line.
            CreateCycle("APR-RBK", 1090, 1090, 1090);
            // The Acceptable grid is rendered here, before the reading's position is changed
            // beneath it.
            Browser browser = Search("APR-RBK", "Cycle").PostBack("tbWaterCycleReading", "tpAcceptable");
            // The last reading moves to another meter position after the search: its approval finds no reading.
            Scalar("UPDATE assetmanagement_water.meterreading SET position = 2 WHERE readingkey = " + CurrentReadingKey("APR-RBK-3"));

            // lblApprove approves every acceptable row at once; meter 3's reading, now at position
            // 2, makes it fail.
            browser.PostBack("lblApprove", "");

            // The failure appears in the shellError element, naming ApproveReadings, rather than
            // in the message box.
            Assert.Contains("not found in ApproveReadings", Regex.Match(browser.Html, "class=\"shellError\"[^>]*>([^<]*)").Groups[1].Value);
            // Meters 1 and 2 had valid readings, yet neither is approved when meter 3 fails.
            Assert.Equal(new[] { "N", "N" }, new[] { ReadyFlag("APR-RBK-1"), ReadyFlag("APR-RBK-2") });
            // Reopening the tab still lists meter 1 as waiting for approval.
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.NotNull(RowKey(browser, "APR-RBK-1"));
        }

        [Fact]
        public void UnapproveLinkPutsTheRowBackOnItsTab()
        {
            // 1: high usage, approved; 2: normal usage, approved.
            CreateCycle("APR-UNL", 1110, 1090);
            // Both readings start approved, so the Approved tab lists them.
            ApproveInDatabase("APR-UNL");
            Browser browser = Search("APR-UNL", "Cycle").PostBack("tbWaterCycleReading", "tpApproved");

            // gcUnapprove is the unapprove link column of the Approved grid.
            browser.PostBack("gdApproved", "link:gcUnapprove:" + RowKey(browser, "APR-UNL-1"));

            // Only the linked row changes, so meter 2 stays approved.
            Assert.Equal(new[] { "N", "Y" }, new[] { ReadyFlag("APR-UNL-1"), ReadyFlag("APR-UNL-2") });
            Assert.Null(RowKey(browser, "APR-UNL-1"));
            Assert.NotNull(RowKey(browser, "APR-UNL-2"));
            // Meter 1, with usage 1110 − 1060 = 50, is back on the Exception tab.
            browser.PostBack("tbWaterCycleReading", "tpException");
            Assert.NotNull(RowKey(browser, "APR-UNL-1"));
        }

        [Fact]
        public void UnapproveSelectedRowsUnapprovesJustThem()
        {
            // Usages of 50, 30 and 30 units give one exception and two acceptable readings.
            CreateCycle("APR-UNS", 1110, 1090, 1090);
            ApproveInDatabase("APR-UNS");
            Browser browser = Search("APR-UNS", "Cycle").PostBack("tbWaterCycleReading", "tpApproved");

            // Check returns the browser, so both ticks chain before btnUnApproveApp posts them
            // together.
            browser.Check("gdApproved$row" + RowKey(browser, "APR-UNS-1"), true).Check("gdApproved$row" + RowKey(browser, "APR-UNS-2"), true);
            browser.Click("btnUnApproveApp");

            // Meter 3 was not ticked and stays approved.
            Assert.Equal(new[] { "N", "N", "Y" }, new[] { ReadyFlag("APR-UNS-1"), ReadyFlag("APR-UNS-2"), ReadyFlag("APR-UNS-3") });
            Assert.NotNull(RowKey(browser, "APR-UNS-3"));
            // Meter 2, with 30 units of usage, returns to the Acceptable tab.
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            Assert.NotNull(RowKey(browser, "APR-UNS-2"));
        }

        [Fact]
        public void UnapproveAllFromPageTwoUnapprovesTheRowsOfEveryPage()
        {
            // Twelve readings of 30 units fill two pages of the Approved grid once approved.
            CreateCycle("APR-UNA", Enumerable.Repeat<int?>(1090, 12).ToArray());
            ApproveInDatabase("APR-UNA");
            Browser browser = Search("APR-UNA", "Cycle").PostBack("tbWaterCycleReading", "tpApproved").PostBack("gdApproved", "page:next");

            // lblUnapprove is posted while page 2 is shown, yet the asserts cover all twelve
            // meters.
            browser.PostBack("lblUnapprove", "");

            Assert.Equal(0, Enumerable.Range(1, 12).Count(i => ReadyFlag("APR-UNA-" + i) == "Y"));
            browser.PostBack("tbWaterCycleReading", "tpAcceptable");
            // Meter 1, from page 1, is back on the Acceptable tab.
            Assert.NotNull(RowKey(browser, "APR-UNA-1"));
        }

        [Fact]
        public void UnapprovingABilledReadingSaysItCannotBeUnapproved()
        {
            CreateCycle("APR-BIL", 1090);
            // The current reading is marked both ready and billed directly in the database.
            Scalar("UPDATE assetmanagement_water.meterreading SET readyflag = 'Y', isbilled = 'Y' WHERE readingkey = " + CurrentReadingKey("APR-BIL-1"));
            Browser browser = Search("APR-BIL", "Cycle").PostBack("tbWaterCycleReading", "tpApproved");

            browser.PostBack("gdApproved", "link:gcUnapprove:" + RowKey(browser, "APR-BIL-1"));

            // The whole message box text must match, while the flag and the row stay as they were.
            Assert.Equal("The reading of meter APR-BIL-1 could not be unapproved: it has been billed and stays ready to bill.", MessageBox(browser));
            Assert.Equal("Y", ReadyFlag("APR-BIL-1"));
            Assert.NotNull(RowKey(browser, "APR-BIL-1"));
        }

        /// <summary>Opens the screen, searches the cycle (running its analysis) with the Cycle/Both/Additional choice.</summary>
        private static Browser Search(string p_sCycle, string p_sReadings)
        {
            // The cycle field is posted back on its own before ddConditional is set and the search
            // is clicked. The page returned by the search goes through RunAnalysisWhenAsked.
            return RunAnalysisWhenAsked(new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", p_sCycle).PostBack("ebCycle", "")
                .Set("ddConditional", p_sReadings).Click("btnSearch"));
        }

        /// <summary>The key of the grid row of the meter on the page shown, or null.</summary>
        private static string RowKey(Browser p_browser, string p_sMeterId)
        {
            // The ">" and "<" around the ID match a whole cell text, so APR-ALL-1 does not match
            // the row of APR-ALL-12.
            Match row = Regex.Matches(p_browser.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .FirstOrDefault(m => m.Value.Contains(">" + p_sMeterId + "<"));
            // The key is the digits after "$row" in the check box name; a matched row without one
            // gives "" rather than null.
            return row == null ? null : Regex.Match(row.Value, "\\$row(\\d+)\"").Groups[1].Value;
        }

        private static string MessageBox(Browser p_browser)
        {
            // Takes the box content up to its first input, turns each tag into a space and trims,
            // so text split by tags joins with spaces. With no box on the page, it returns "".
            return Regex.Replace(Regex.Match(p_browser.Html, "class=\"shellMessageBox\">(.*?)<input", RegexOptions.Singleline).Groups[1].Value, "<[^>]*>", " ").Trim();
        }

        /// <summary>Makes the current readings of the cycle's meters ready to bill.</summary>
        private static void ApproveInDatabase(string p_sCycle)
        {
            // Only 'N' readings change, and CreateCycle writes just the current reading as 'N'.
            Scalar("UPDATE assetmanagement_water.meterreading SET readyflag = 'Y' WHERE readyflag = 'N' AND assetkey IN"
                + " (SELECT assetkey FROM assetmanagement_water.watermeter WHERE meterid LIKE @p0 || '-%')", p_sCycle);
        }

        private static string ReadyFlag(string p_sMeterId)
        {
            // For a meter created without a current reading, this is the flag of its approved
            // reading from 31 days ago.
            return (string)Scalar("SELECT readyflag FROM assetmanagement_water.meterreading WHERE readingkey = " + CurrentReadingKey(p_sMeterId));
        }

        private static int CurrentReadingKey(string p_sMeterId)
        {
            // The highest readingkey of the meter counts as current whatever its date or position,
            // so a reading moved to another position is still found.
            return Convert.ToInt32(Scalar("SELECT max(r.readingkey) FROM assetmanagement_water.meterreading r JOIN assetmanagement_water.watermeter w"
                + " ON w.assetkey = r.assetkey WHERE w.meterid = @p0", p_sMeterId));
        }

        /// <summary>An open re-read service request of the meter's position, raised now.</summary>
        private static void AddPendingReread(string p_sMeterId)
        {
            // Position 1 matches the single position CreateCycle gives each meter; probkey is
            // taken from any one definition marked isreread 'Y'.
            Scalar("INSERT INTO crm.servicerequest (probkey, addresskey, position, assetkey, initiateddatetime, isreread)"
                + " SELECT (SELECT probkey FROM crm.probdefn WHERE isreread = 'Y' LIMIT 1), addresskey, 1, assetkey, now(), 'Y'"
                + " FROM assetmanagement_water.watermeter WHERE meterid = @p0", p_sMeterId);
        }

        /// <summary>
        /// A reading cycle (and its route) of the code, and a RES meter position "code-n" (index n,
        /// with an open account) for each current reading given: null for none, a negative value
        /// for an additional (not cycle) reading of that size.
        /// </summary>
        private static void CreateCycle(string p_sCycle, params int?[] p_aCurrentReadings)
        {
            // Both inserts run in one call, and the route takes the cycle's code as its routeid
            // along with the key of the cycle just inserted.
            Scalar("INSERT INTO metermanagement_water.readingcycle (code, description, periodstartdate, periodenddate)"
                + " VALUES (@p0, 'Approve tests', current_date - 15, current_date + 15);"
                + " INSERT INTO metermanagement_water.route (routeid, description, readingcyclekey)"
                + " SELECT @p0, 'Approve tests', readingcyclekey FROM metermanagement_water.readingcycle WHERE code = @p0", p_sCycle);
            // Index n is i + 1, so the meters of code X are X-1, X-2 and so on, in the order of
            // the values given.
            for (int i = 0; i < p_aCurrentReadings.Length; i++)
            {
                // A negative value is stored as its absolute value with iscycle 'N'. Null is
                // passed as DBNull.Value, and since null < 0 is false it gets 'Y', but the WHERE
                // below drops its row.
                int? iReading = p_aCurrentReadings[i];
                // One statement writes the meter's address, meter, route position and account,
                // then approved readings of 1000, 1030 and 1060 at 91, 61 and 31 days ago, and the
                // current one a day ago. Usage is reading minus previous, so 1110 gives 50 against
                // 30 in each earlier period.
                Scalar("WITH a AS (INSERT INTO assetmanagement_water.address (addressline) VALUES (@p1 || ' Test Street') RETURNING addresskey),"
                    + " w AS (INSERT INTO assetmanagement_water.watermeter (meterid, unittype, addresskey)"
                    + "   SELECT @p1, 'RES', addresskey FROM a RETURNING assetkey, addresskey),"
                    + " p AS (INSERT INTO assetmanagement_water.meterposition (addresskey, position, assetkey, routekey, indexno)"
                    + "   SELECT w.addresskey, 1, w.assetkey, r.routekey, @p2 FROM w, metermanagement_water.route r WHERE r.routeid = @p0),"
                    + " b AS (INSERT INTO billing.account (accountno, addresskey, opendate) SELECT @p1, addresskey, current_date - 700 FROM a)"
                    + " INSERT INTO assetmanagement_water.meterreading (assetkey, addresskey, position, readingdatetime, reading, usage, billableusage, iscycle, readyflag)"
                    + " SELECT w.assetkey, w.addresskey, 1, current_date - d.daysago + time '08:00', d.reading, d.reading - d.previous, d.reading - d.previous, d.iscycle, d.ready"
                    + " FROM w, (VALUES (91, 1000, 1000, 'Y', 'Y'), (61, 1030, 1000, 'Y', 'Y'), (31, 1060, 1030, 'Y', 'Y'),"
                    + "   (1, CAST(@p3 AS integer), 1060, @p4, 'N')) d (daysago, reading, previous, iscycle, ready)"
                    + " WHERE d.reading IS NOT NULL",
                    p_sCycle, p_sCycle + "-" + (i + 1), i + 1, iReading.HasValue ? (object)Math.Abs(iReading.Value) : DBNull.Value, iReading < 0 ? "N" : "Y");
            }
        }
    }
}

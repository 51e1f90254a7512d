/*
 * Drives the review applet from its shell address in a test Browser and checks the page it lands
 * on, its route and compare drop-downs, the cycle lookup popup and closing the screen. One test
 * hosts a copy of the built web application whose Web.config sets the Roles setting to 2, and
 * sends a raw GET to it through that host.
 */
namespace Welririx.Tests
{
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Web.Hosting;
    using Xunit;

    /// <summary>Opening the review screen, choosing a cycle and closing it.</summary>
    public class ReviewScreenTests
    {
        /// <summary>
        /// The shell address the other test classes also start from. Asking for it ends on the
        /// review page, as the first test checks through browser.Url.
        /// </summary>
        public const string ShellUrl = "/Shell.axd?applet=Welririx.MeterManagement.Water.WaterReadingsReviewApplet";

        [Fact]
        public void OpenShowsTheReviewTabWithTheCycleBoxFocused()
        {
            Browser browser = new Browser().Get(ShellUrl);

            Assert.StartsWith("/WaterReadingsReview.aspx?aid=", browser.Url);
            Assert.Matches("<title>\\s*Review Meter Readings\\s*</title>", browser.Html);
            // The page may set shellFocus more than once, and a later assignment replaces an
            // earlier one, so the last match is the box that gets focus.
            Assert.Equal("ebCycle", Regex.Matches(browser.Html, "shellFocus = document.getElementById\\('([^']*)'\\)").Cast<Match>().Last().Groups[1].Value);
            Assert.Equal(new[] { "All" }, browser.Options("ddlRoute"));
            Assert.Equal(new[] { "Previous Reading", "Previous Reading, Without Approved Readings", "Previous Cycle Reading",
                                 "Previous Actual Reading", "Same Reading Last Year", "Average Of Last Three Readings" }, browser.Options("ddlCompare"));
            Assert.Contains("[<b>Exception</b>]", browser.Html);
            Assert.Contains("id=\"tpException_view_UCCExceptionGrid\"", browser.Html);
        }

        [Fact]
        public void OpenWithoutTheReviewRoleShowsNoViewPage()
        {
            // The same web application, run for a user whose Web.config gives another role.
            string testBin = Path.GetDirectoryName(typeof(AspNetHost).Assembly.Location);
            // The web root is src, two folders above the test bin folder. Every dll of its bin is
            // copied, so the copy differs from it only in Web.config.
            string webRoot = Path.GetFullPath(Path.Combine(testBin, "..", "..", "src"));
            string otherRoot = Path.Combine(testBin, "OtherRoleWebRoot");
            Directory.CreateDirectory(Path.Combine(otherRoot, "bin"));
            foreach (string file in Directory.GetFiles(Path.Combine(webRoot, "bin"), "*.dll"))
            {
                File.Copy(file, Path.Combine(otherRoot, "bin", Path.GetFileName(file)), true);
            }
            string config = File.ReadAllText(Path.Combine(webRoot, "Web.config"));
            // Whatever value the Roles key has becomes 2. If the key is absent the text is
            // unchanged and the copy runs with the same role.
            File.WriteAllText(Path.Combine(otherRoot, "Web.config"), Regex.Replace(config, "key=\"Roles\" value=\"[^\"]*\"", "key=\"Roles\" value=\"2\""));
            AspNetHost host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", otherRoot);

            // The asserts read the result as status code, headers and body. A 200 with no Location
            // header means the page was shown rather than redirected.
            string[] response = host.Process("GET", ShellUrl, null, "");

            Assert.Equal("200", response[0]);
            Assert.DoesNotContain("Location:", response[1]);
            Assert.Contains("has no view", response[2]);
        }

        [Fact]
        public void TypingACycleFillsTheRoutesOfTheCycle()
        {
            Browser browser = new Browser().Get(ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");

            Assert.Equal(new[] { "All", "R100", "R200" }, browser.Options("ddlRoute"));
            Assert.Equal("C01", browser.Field("ebCycle"));
        }

        [Fact]
        public void PickingACycleInTheLookupFillsTheBoxAndTheRoutes()
        {
            Browser browser = new Browser().Get(ShellUrl).Click("btnCycleLookup");
            Browser popup = browser.OpenWindow(ReviewScreen.PopupUrl(browser));

            Assert.Contains("Monthly cycle 1", popup.Text);
            Assert.Contains("Monthly cycle 2", popup.Text);
            // The href is HTML-decoded because attribute values escape & as &amp;. It must end in
            // pick=C01 to choose that cycle.
            popup.Get(WebUtility.HtmlDecode(Regex.Match(popup.Html, "class=\"shellSearchPick\" href=\"([^\"]*pick=C01)\"").Groups[1].Value));
            Assert.Contains("shellCloseWindow", popup.Html);
            browser.Submit();

            Assert.Equal("C01", browser.Field("ebCycle"));
            Assert.Equal(new[] { "All", "R100", "R200" }, browser.Options("ddlRoute"));
        }

        [Fact]
        public void CloseClosesTheScreen()
        {
            Browser browser = new Browser().Get(ShellUrl);
            string page = browser.Url;

            browser.Click("Stop");
            Assert.Contains("The screen is closed.", browser.Text);
            // Asking again for the address from before the close shows that the screen held for
            // that page is gone, not just the page.
            browser.Get(page);
            Assert.Contains("No screen is open for this page", browser.Text);
        }
    }
}

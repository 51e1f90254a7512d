namespace Welririx.Tests
{
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The detail popups: usage readings, meter reading detail, recent analysis runs.</summary>
    public class PopupTests
    {
        static Browser Popup(Browser b) { return b.OpenWindow(WebUtility.HtmlDecode(Regex.Match(b.Html, "class=\"shellModalWindow\" href=\"([^\"]*)\"").Groups[1].Value)); }
        [Fact]
        public void Explore()
        {
            Browser browser = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");
            browser.Set("ddlRoute", "12").Set("ddlCompare", "6").Click("btnSearch");
            browser.Click("shellAnswer_");
            browser.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/pp/1.html", browser.Html);
            Browser b2 = new Browser().Get(ReviewScreenTests.ShellUrl).Click("btnRecentRun");
            Browser popup = Popup(b2);
            System.IO.File.WriteAllText("/tmp/pp/4.html", popup.Html);
            popup.PostBack("gdBatchRun", "link:Cycle:" + Regex.Match(popup.Html, "link:Cycle:(\\d+)").Groups[1].Value);
            System.IO.File.WriteAllText("/tmp/pp/5.html", popup.Html);
            b2.Submit();
            System.IO.File.WriteAllText("/tmp/pp/6.html", b2.Html);
            b2.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/pp/7.html", b2.Html);
            browser.PostBack("gdException", "link:CurrentUsage:" + Regex.Match(browser.Html, "link:CurrentUsage:([^&']+)").Groups[1].Value);
            System.IO.File.WriteAllText("/tmp/pp/8.html", browser.Html);
            System.IO.File.WriteAllText("/tmp/pp/9.html", Popup(browser).Html);
            browser.PostBack("gdException", "link:CurrentReading:" + Regex.Match(browser.Html, "link:CurrentReading:([^&']+)").Groups[1].Value);
            System.IO.File.WriteAllText("/tmp/pp/10.html", Popup(browser).Html);
        }
    }
}

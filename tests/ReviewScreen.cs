namespace Welririx.Tests
{
    using System.Net;
    using System.Text.RegularExpressions;

    /// <summary>What the test classes do on, and read from, the pages of the review screen.</summary>
    public static class ReviewScreen
    {
        /// <summary>After a search: when the screen asks whether to run the analysis, runs it and searches again.</summary>
        public static Browser RunAnalysisWhenAsked(Browser browser)
        {
            if (browser.Html.Contains("shellAnswer_"))
            {
                browser.Click("shellAnswer_").Click("btnSearch");
            }
            return browser;
        }

        /// <summary>The address of the popup window the page opens.</summary>
        public static string PopupUrl(Browser browser)
        {
            return WebUtility.HtmlDecode(Regex.Match(browser.Html, "class=\"shellModalWindow\" href=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>The cells of the grid row that shows the text ("" when none does).</summary>
        public static string Row(Browser browser, string text)
        {
            return Regex.Match(browser.Html, "<tr>((?:(?!</tr>).)*" + text + "(?:(?!</tr>).)*)</tr>").Groups[1].Value;
        }

        /// <summary>The name of the check box of the grid row that shows the text.</summary>
        public static string CheckBox(Browser browser, string text)
        {
            return Regex.Match(Row(browser, text), "type=\"checkbox\" name=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The key of the grid row that shows the text.</summary>
        public static string Key(Browser browser, string text)
        {
            return Regex.Match(CheckBox(browser, text), "\\$row(\\d+)$").Groups[1].Value;
        }
    }
}

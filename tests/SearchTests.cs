namespace Welririx.Tests
{
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>Search: the analysis of a cycle, the prompts and the five tabs.</summary>
    public class SearchTests
    {
        [Fact]
        public void Probe()
        {
            Browser b = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");
            b.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/probe/1.html", b.Html);
            b.Click("shellAnswer_");
            System.IO.File.WriteAllText("/tmp/probe/2.html", b.Html);
            string href = WebUtility.HtmlDecode(Regex.Match(b.Html, "class=\"shellModalWindow\" href=\"([^\"]*)\"").Groups[1].Value);
            if (href != "") System.IO.File.WriteAllText("/tmp/probe/3.html", b.OpenWindow(href).Html);
            b.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/probe/4.html", b.Html);
        }
    }
}

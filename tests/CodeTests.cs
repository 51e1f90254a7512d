namespace Welririx.Tests
{
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using Xunit;

    public class CodeTests
    {
        static void D(Browser b, string n) { System.IO.File.WriteAllText("/tmp/cprobe/" + n + ".html", b.Html); }

        [Fact]
        public void Probe()
        {
            Browser b = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");
            b.Click("btnSearch");
            if (b.Html.Contains("shellAnswer_")) b.Click("shellAnswer_");
            b.Click("btnSearch");
            b.PostBack("tbWaterCycleReading", "tpReaderCode");
            D(b, "a1");
            string row = Regex.Match(b.Html, "name=\"([^\"]*gdReaderCode\\$row\\d+)\"[^<]*</td>(?:(?!</tr>).)*DOG", RegexOptions.Singleline).Groups[1].Value;
            b.Check(row, true).Click("btnCreateSR");
            D(b, "a2");
            b.PostBack("lblSelectAggregateLineRDLCK", "");
            D(b, "a3");
            b.PostBack("lblRCSRLCK", "");
            D(b, "a4");
            b.Click("btnWorkOrderCreate");
            D(b, "a5");
        }
    }
}

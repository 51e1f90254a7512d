namespace Welririx.Tests
{
    using Xunit;
    public class Scratch
    {
        [Fact]
        public void More()
        {
            Browser b = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");
            b.Set("ddlRoute", "12").Set("ddlCompare", "3").Submit();
            System.IO.File.WriteAllText("/tmp/s1.html", b.Html);
            Assert.Equal(new[] { "All", "R100", "R200" }, b.Options("ddlRoute"));
            Assert.Equal("12", b.Field("ddlRoute"));
            Assert.Equal("3", b.Field("ddlCompare"));
            b.Set("ebCycle", "C02").PostBack("ebCycle", "");
            Assert.Equal(new[] { "All" }, b.Options("ddlRoute"));
            b.Click("btnCycleLookup");
            Browser p = b.OpenWindow(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(b.Html, "class=\"shellModalWindow\" href=\"([^\"]*)\"").Groups[1].Value));
            System.IO.File.WriteAllText("/tmp/s2.html", p.Html);
            b.PostBack("tbWaterCycleReading", "tpAcceptable");
            System.IO.File.WriteAllText("/tmp/s3.html", b.Html);
        }
    }
}

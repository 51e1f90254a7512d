namespace Welririx.Tests
{
    using Xunit;

    public class EstimateTests
    {
        [Fact]
        public void Explore()
        {
            Browser b = new Browser().Get(ReviewScreenTests.ShellUrl).Set("ebCycle", "C01").PostBack("ebCycle", "");
            b.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/est/1.html", b.Html);
            if (b.Html.Contains("shellAnswer_")) { b.Click("shellAnswer_"); }
            System.IO.File.WriteAllText("/tmp/est/2.html", b.Html);
            b.Click("btnSearch");
            System.IO.File.WriteAllText("/tmp/est/3.html", b.Html);
        }
    }
}

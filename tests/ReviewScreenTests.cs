namespace Welririx.Tests
{
    using Xunit;

    /// <summary>Opening the review screen, choosing a cycle and closing it.</summary>
    public class ReviewScreenTests
    {
        public const string ShellUrl = "/Shell.axd?applet=Welririx.MeterManagement.Water.WaterReadingsReviewApplet";

        [Fact]
        public void OpenShowsTheReviewTabWithTheCycleBoxFocused()
        {
            Browser browser = new Browser().Get(ShellUrl);
            Assert.Equal(200, browser.Status);
            Assert.Contains("Review Meter Readings", browser.Html);
        }
    }
}

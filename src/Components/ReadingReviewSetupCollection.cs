namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// All reading review setups (metermanagement_water.readingreviewsetup).
    /// </summary>
    public class ReadingReviewSetupCollection : BusinessComponentCollection<ReadingReviewSetup>, IReadingReviewSetupCollection
    {
    }
}

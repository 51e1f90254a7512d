namespace Welririx.MeterManagement.Water
{
    using System.Collections;
    using Welririx.Core;

    /// <summary>
    /// The reading review setups, one per meter unit type and the default one.
    /// </summary>
    public interface IReadingReviewSetupCollection : IEnumerable
    {
        Result Load();
    }
}

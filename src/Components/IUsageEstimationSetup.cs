namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// How usage is estimated for a reading that could not be read
    /// (metermanagement_water.usageestimationsetup).
    /// </summary>
    public interface IUsageEstimationSetup : IComponent, IReadOnlyComponent
    {
        /// <summary>The rule group that estimates the usage of one reading period.</summary>
        UsageEstimationRuleGroup DefaultSingleCycleRuleGroup { get; }
    }
}

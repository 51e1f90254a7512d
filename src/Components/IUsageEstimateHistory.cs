namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// One usage estimate with its basis (metermanagement_water.usageestimatehistory).
    /// </summary>
    public interface IUsageEstimateHistory : IComponent, IReadOnlyComponent
    {
    }
}

namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core.Business;

    /// <summary>
    /// One usage estimate with its basis (metermanagement_water.usageestimatehistory).
    /// </summary>
    public interface IUsageEstimateHistory : IComponent, IReadOnlyComponent
    {
        int UsageEstimateHistoryKey { get; set; }

        int AddressKey { get; }

        int Position { get; }

        DateTime ReadingDateTime { get; }

        double EstimatedUsage { get; }

        string Message { get; }
    }
}

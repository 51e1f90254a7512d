namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// One run of the water meter analysis for a cycle, route and compare option
    /// (metermanagement_water.watermeterreadingbatch).
    /// </summary>
    public interface IWaterMeterReadingBatch : IComponent, IReadOnlyComponent
    {
        int WaterMeterReadingBatchKey { get; set; }

        DateTime BatchDate { get; }

        /// <summary>Brings the service request and work order columns of the batch's rows up to date.</summary>
        Result UpdateAnalysisForSRWOStatus(int p_iBatchKey);
    }
}

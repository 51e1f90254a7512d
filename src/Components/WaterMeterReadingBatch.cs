namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// One run of the water meter analysis (metermanagement_water.watermeterreadingbatch).
    /// </summary>
    public class WaterMeterReadingBatch : BusinessComponent, IWaterMeterReadingBatch
    {
        protected override string TableName { get { return "metermanagement_water.watermeterreadingbatch"; } }

        protected override string KeyColumn { get { return "watermeterreadingbatchkey"; } }

        public int WaterMeterReadingBatchKey { get; set; }

        public DateTime BatchDate { get; set; }

        /// <summary>The code of the reading cycle.</summary>
        public string Cycle { get; set; }

        /// <summary>The route analysed; 1 for every route of the cycle.</summary>
        public int RouteKey { get; set; }

        /// <summary>The ReadingReviewComparisonOptions value of the run.</summary>
        public int CompareOptions { get; set; }

        public bool ExcludeMeters { get; set; }

        /// <summary>
        /// Brings the re-read, service request and work order columns of the batch's rows up to the
        /// state of their service requests and work orders.
        /// </summary>
        public Result UpdateAnalysisForSRWOStatus(int p_iBatchKey)
        {
            Result result = Result.Success;
            WaterMeterReadingBatch oBatch = new WaterMeterReadingBatch();
            oBatch.WaterMeterReadingBatchKey = p_iBatchKey;
            result += oBatch.LoadByKey();
            if (result.IsSuccess && oBatch.IsLoaded)
            {
                result += new WaterMeterAnalyzer(oBatch, GetProvider()).RefreshServiceStatus();
            }
            return result;
        }
    }
}

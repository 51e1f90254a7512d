namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core.Business;

    /// <summary>
    /// One usage estimate with its basis (metermanagement_water.usageestimatehistory): the usage and
    /// days of the earlier periods it was scaled from and the days it was scaled to.
    /// </summary>
    public class UsageEstimateHistory : BusinessComponent, IUsageEstimateHistory
    {
        protected override string TableName { get { return "metermanagement_water.usageestimatehistory"; } }

        protected override string KeyColumn { get { return "usageestimatehistorykey"; } }

        public int UsageEstimateHistoryKey { get; set; }

        public int UsageEstimationSetupKey { get; set; }

        public int AddressKey { get; set; }

        public int Position { get; set; }

        public DateTime ReadingDateTime { get; set; }

        public bool HighRegister { get; set; }

        public double BasisUsage { get; set; }

        public double BasisDays { get; set; }

        public double EstimateDays { get; set; }

        public double EstimatedUsage { get; set; }

        public string Message { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}

namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// How usage is estimated (metermanagement_water.usageestimationsetup).
    /// </summary>
    public class UsageEstimationSetup : BusinessComponent, IUsageEstimationSetup
    {
        protected override string TableName { get { return "metermanagement_water.usageestimationsetup"; } }

        protected override string KeyColumn { get { return "usageestimationsetupkey"; } }

        public int UsageEstimationSetupKey { get; set; }

        /// <summary>The number of earlier reading periods whose usage the estimate is based on.</summary>
        public int HistoryPeriods { get; set; }

        /// <summary>The rule group that estimates the usage of one reading period.</summary>
        public UsageEstimationRuleGroup DefaultSingleCycleRuleGroup
        {
            get { return new UsageEstimationRuleGroup(this); }
        }
    }
}

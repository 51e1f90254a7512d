namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// The usage estimation setups (metermanagement_water.usageestimationsetup), in key order.
    /// </summary>
    public class UsageEstimationSetupCollection : BusinessComponentCollection<UsageEstimationSetup>, IUsageEstimationSetupCollection
    {
        object IUsageEstimationSetupCollection.this[int p_iIndex]
        {
            get { return this[p_iIndex]; }
        }
    }
}

/*
 * Collects WaterMeterReadingBatch items and, through its interface, hands back the item at a given
 * position as an object.
 */
namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// Analysis runs (metermanagement_water.watermeterreadingbatch).
    /// </summary>
    public class WaterMeterReadingBatchCollection : BusinessComponentCollection<WaterMeterReadingBatch>, IWaterMeterReadingBatchCollection
    {
        object IWaterMeterReadingBatchCollection.this[int p_iIndex]
        {
            // This resolves to the inherited typed indexer, not this explicit one, so it does not
            // recurse.
            get { return this[p_iIndex]; }
        }
    }
}

// Stand-in for the asset management module: the meter reading manager, here a small popup showing one reading.
namespace Welririx.AssetManagement
{
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.UI.Web;

    public class ManageWMTRReadingApplet : RecordViewerApplet
    {
        /// <summary>Shows the reading of the reading key (the asset key is not used to find it).</summary>
        public Result InitView(int p_iAssetKey, int p_iReadingKey)
        {
            MeterReading l_oReading = new MeterReading();
            l_oReading.ReadingKey = p_iReadingKey;
            Result result = l_oReading.LoadByKey();
            if (result.IsNoDataFound)
            {
                result += new Result(this, CommonResultCodes.NoDataFound, ResultSeverity.Error, "Meter reading " + p_iReadingKey + " does not exist.");
            }
            if (result.IsSuccess)
            {
                l_oReading.WaterMeter.Address.LoadByKey();
                result += ShowRecord("Meter Reading " + p_iReadingKey,
                    "Meter", l_oReading.WaterMeter.Asset.MeterID,
                    "Unit type", l_oReading.WaterMeter.Asset.UnitType,
                    "Address", l_oReading.WaterMeter.Address.AddressLine,
                    "Position", l_oReading.Position,
                    "Read on", l_oReading.ReadingDateTime,
                    "Reading", l_oReading.Reading,
                    "Usage", l_oReading.Usage,
                    "Billable usage", l_oReading.BillableUsage,
                    "High reading", l_oReading.HighReading,
                    "High usage", l_oReading.HighUsage,
                    "Cycle reading", l_oReading.IsCycle ? "Yes" : "No",
                    "Estimate", l_oReading.IsEstimate ? "Yes" : "No",
                    "No read", l_oReading.IsNoRead ? "Yes" : "No",
                    "Approved (ready to bill)", l_oReading.IsReadyToBill ? "Yes" : "No",
                    "Reader code", l_oReading.ReaderCode,
                    "Problem code", l_oReading.ProblemCode);
            }
            return result;
        }
    }
}

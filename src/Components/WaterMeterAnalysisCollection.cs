namespace Welririx.MeterManagement.Water
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>
    /// Rows of water meter analyses (metermanagement_water.watermeteranalysis).
    /// </summary>
    public class WaterMeterAnalysisCollection : BusinessComponentCollection<WaterMeterAnalysis>, IWaterMeterAnalysisCollection
    {
        /// <summary>What names the component.</summary>
        public static class Metadata
        {
            public const string Moniker = "Welririx.MeterManagement.Water.WaterMeterAnalysisCollection";
        }

        /// <summary>Loads the rows that the SQL condition (with its parameters) selects, in key order.</summary>
        public Result LoadByCondition(string p_sCondition, DBParameterCollection p_colParameters)
        {
            return LoadWhere(p_sCondition, p_colParameters, "watermeteranalysiskey");
        }

        Result IWaterMeterAnalysisCollection.Add(IWaterMeterAnalysis p_objAnalysis)
        {
            return Add((WaterMeterAnalysis)p_objAnalysis);
        }
    }
}

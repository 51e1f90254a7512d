// Stand-in for the water asset management module: what it asks of the reading review analysis
// (implemented by the module's Welririx.MeterManagement.Water.WaterMeterAnalysis).
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core;

    /// <summary>The analysis that keeps review records of meter readings.</summary>
    public interface IMeterReadingAnalysis
    {
        /// <summary>Brings the analysis records of the reading up to the reading's present state.</summary>
        Result UpdateAnalysisRecords(int p_iReadingKey);
    }
}

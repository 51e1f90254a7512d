/*
 * Declares an enumerable set of water meter analysis rows, which are read by a filtered load or
 * added one row at a time.
 */
namespace Welririx.MeterManagement.Water
{
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Data;

    /// <summary>
    /// Rows of water meter analyses.
    /// </summary>
    public interface IWaterMeterAnalysisCollection : IEnumerable
    {
        Result Load(DBOperativeCollection p_objWhere);

        Result Add(IWaterMeterAnalysis p_objAnalysis);
    }
}

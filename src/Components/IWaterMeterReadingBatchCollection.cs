/*
 * Loads water meter analysis runs and gives them out by position.
 */
namespace Welririx.MeterManagement.Water
{
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Data;

    /// <summary>
    /// Analysis runs.
    /// </summary>
    public interface IWaterMeterReadingBatchCollection : IEnumerable
    {
        object this[int p_iIndex] { get; }

        /// <summary>
        /// Takes the columns, filter and sort order of the runs to load as three operative
        /// collections.
        /// </summary>
        Result Load(DBOperativeCollection p_objSchema, DBOperativeCollection p_objWhere, DBOperativeCollection p_objOrderBy);
    }
}

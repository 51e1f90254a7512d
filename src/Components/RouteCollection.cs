namespace Welririx.MeterManagement.Water
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>
    /// The routes of one reading cycle, in the order set by SetOrderBy.
    /// </summary>
    public class RouteCollection : BusinessComponentCollection<Route>, IRouteCollection
    {
        private string m_sReadingCycle;
        private string m_sOrderBy;

        /// <summary>The code of the cycle whose routes Load reads.</summary>
        public string ReadingCycle
        {
            set { m_sReadingCycle = value; }
        }

        /// <summary>Sorts the routes Load reads by the column (a column of the route table).</summary>
        public void SetOrderBy(string p_sColumn, OrderByDirection p_enDirection)
        {
            m_sOrderBy = p_sColumn.ToLowerInvariant() + (p_enDirection == OrderByDirection.Descending ? " DESC" : " ASC");
        }

        /// <summary>Loads the routes of the cycle set in ReadingCycle.</summary>
        public new Result Load()
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string condition = "readingcyclekey IN (SELECT readingcyclekey FROM metermanagement_water.readingcycle WHERE code = "
                + parameters.AddValue(m_sReadingCycle ?? NullDefault.StringDefault) + ")";
            return LoadWhere(condition, parameters, m_sOrderBy);
        }
    }
}

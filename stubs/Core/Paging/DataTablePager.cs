// Stand-in for the suite's platform: the pager of one table of a DataSetPager.
namespace Welririx.Core.Data.Paging
{
    using System.Data;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// Pages the rows of one table that match a condition, in an order.
    /// </summary>
    public class DataTablePager : DataViewPager
    {
        /// <param name="p_sTable">schema.table</param>
        /// <param name="p_sWhere">condition without WHERE, or null</param>
        /// <param name="p_sOrderBy">sort terms without ORDER BY, or null</param>
        public DataTablePager(DBProvider p_oProvider, string p_sTable, string p_sWhere, DBParameterCollection p_oParameters, string p_sOrderBy)
            : base(p_oProvider, BuildSql(p_sTable, p_sWhere, p_sOrderBy), p_oParameters)
        {
        }

        /// <summary>The rows of the current page.</summary>
        public DataTable DataTable
        {
            get { return Table.DataTable; }
        }

        /// <summary>Stops raising AfterPage (while the caller works on the page itself).</summary>
        public void DisableAutoPage()
        {
            AutoPage = false;
        }

        /// <summary>Raises AfterPage again after each page read.</summary>
        public void EnableAutoPage()
        {
            AutoPage = true;
        }

        /// <summary>Marks the current page's rows unchanged (the caller's edits are accepted).</summary>
        public void SetClean()
        {
            DataTable.AcceptChanges();
        }

        private static string BuildSql(string p_sTable, string p_sWhere, string p_sOrderBy)
        {
            string sSql = "SELECT * FROM " + p_sTable;
            if (!string.IsNullOrEmpty(p_sWhere))
            {
                sSql += " WHERE " + p_sWhere;
            }
            if (!string.IsNullOrEmpty(p_sOrderBy))
            {
                sSql += " ORDER BY " + p_sOrderBy;
            }
            return sSql;
        }
    }
}

// Stand-in for the suite's platform: selects the rows of a table of a loaded schema as a pager.
namespace Welririx.Core.Data.Paging
{
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// Selects from the tables of a CDBSchema, with conditions and sort terms given as operative
    /// collections (their values become parameters).
    /// </summary>
    public class DataSource
    {
        private CDBSchema m_oSchema;
        private DBProvider m_oProvider;

        /// <summary>Takes the schema to select from and the provider to select with.</summary>
        public Result Init(CDBSchema p_oSchema, DBProvider p_oProvider)
        {
            m_oSchema = p_oSchema;
            m_oProvider = p_oProvider;
            return Result.Success;
        }

        /// <summary>
        /// Selects the rows of one table: the table named by the first common id of p_oTables,
        /// matching p_oWhere, sorted by p_oOrderBy. The pager is on its first page.
        /// </summary>
        public Result Select_AsSingleTable(DBOperativeCollection p_oTables, DBOperativeCollection p_oWhere, DBOperativeCollection p_oOrderBy, ref DataSetPager p_oPager)
        {
            Result result = Result.Success;
            string sTable = null;
            foreach (IDOperative oOperative in p_oTables)
            {
                IDOperativeByCommonID oByCommonID = oOperative as IDOperativeByCommonID;
                if (oByCommonID != null)
                {
                    sTable = oByCommonID.Schema + "." + oByCommonID.Table;
                    break;
                }
            }
            if (sTable == null || !m_oSchema.Contains(sTable))
            {
                return new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error,
                                  "Select_AsSingleTable: the table " + sTable + " is not in the schema.");
            }

            DBParameterCollection oParameters = new DBParameterCollection();
            string sWhere = p_oWhere.RenderWhere(oParameters);
            string sOrderBy = p_oOrderBy.RenderOrderBy();

            DataTablePager oTablePager = new DataTablePager(m_oProvider, sTable, sWhere, oParameters, sOrderBy);
            result += oTablePager.RefreshPage();
            if (result.IsSuccess)
            {
                p_oPager = new DataSetPager();
                p_oPager.Tables.Add(oTablePager);
            }
            return result;
        }
    }
}

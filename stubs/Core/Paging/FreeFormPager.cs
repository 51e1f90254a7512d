// Stand-in for the suite's platform: a pager over a query given as its select, from, where and order by parts.
namespace Welririx.Core.Data.Paging
{
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// Pages "select from [WHERE where] orderby". The where part comes without its keyword, the
    /// order by part with it.
    /// </summary>
    public class FreeFormPager : DataViewPager
    {
        public FreeFormPager(string p_sSelect, string p_sFrom, string p_sWhere, string p_sOrderBy, DBProvider p_oProvider)
            : base(p_oProvider, BuildSql(p_sSelect, p_sFrom, p_sWhere, p_sOrderBy), null)
        {
        }

        private static string BuildSql(string p_sSelect, string p_sFrom, string p_sWhere, string p_sOrderBy)
        {
            string sSql = p_sSelect + " " + p_sFrom;
            if (!string.IsNullOrWhiteSpace(p_sWhere))
            {
                sSql += " WHERE " + p_sWhere;
            }
            return sSql + " " + p_sOrderBy;
        }
    }
}

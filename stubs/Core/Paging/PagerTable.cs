// Stand-in for the suite's platform: the current page of a pager, as a DataTable.
namespace Welririx.Core.Data.Paging
{
    using System.Data;

    /// <summary>
    /// The rows of a pager's current page. The same DataTable is filled again on each page, so
    /// columns added to it by the caller stay.
    /// </summary>
    public class PagerTable
    {
        private readonly DataViewPager m_oPager;

        internal PagerTable(DataViewPager p_oPager)
        {
            m_oPager = p_oPager;
        }

        /// <summary>The table of the current page.</summary>
        public DataTable DataTable
        {
            get { return m_oPager.CurrentTable; }
        }

        /// <summary>The rows of the current page.</summary>
        public DataRowCollection Rows
        {
            get { return m_oPager.CurrentTable.Rows; }
        }
    }
}

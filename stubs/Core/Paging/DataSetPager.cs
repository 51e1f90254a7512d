// Stand-in for the suite's platform: the result of a DataSource select, one pager per table.
namespace Welririx.Core.Data.Paging
{
    using System.Collections.Generic;

    /// <summary>
    /// The pagers of the tables a select returned.
    /// </summary>
    public class DataSetPager
    {
        private readonly List<DataTablePager> m_lstTables = new List<DataTablePager>();

        /// <summary>One pager per table, in the order of the select.</summary>
        public List<DataTablePager> Tables
        {
            get { return m_lstTables; }
        }
    }
}

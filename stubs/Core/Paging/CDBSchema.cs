// Stand-in for the suite's platform: the tables (and their columns) a DataSource may select from.
namespace Welririx.Core.Data.Paging
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tables by "schema.table" name, each with its column names, as SchemaLoader read them.
    /// </summary>
    public class CDBSchema
    {
        private readonly Dictionary<string, List<string>> m_dicTables = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> m_lstOrder = new List<string>();

        /// <summary>The table names, in the order they were added.</summary>
        public IList<string> TableNames
        {
            get { return m_lstOrder.AsReadOnly(); }
        }

        /// <summary>The schema holds the table.</summary>
        public bool Contains(string p_sTable)
        {
            return m_dicTables.ContainsKey(p_sTable);
        }

        internal void AddTable(string p_sTable, List<string> p_lstColumns)
        {
            if (!m_dicTables.ContainsKey(p_sTable))
            {
                m_lstOrder.Add(p_sTable);
            }
            m_dicTables[p_sTable] = p_lstColumns;
        }
    }
}

// Stand-in for the suite's platform: the tables a DataSource may select from.
namespace Welririx.Core.Data.Paging
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tables by "schema.table" name, as SchemaLoader found them.
    /// </summary>
    public class CDBSchema
    {
        private readonly HashSet<string> m_setTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The schema holds the table.</summary>
        public bool Contains(string p_sTable)
        {
            return m_setTables.Contains(p_sTable);
        }

        internal void AddTable(string p_sTable)
        {
            m_setTables.Add(p_sTable);
        }
    }
}

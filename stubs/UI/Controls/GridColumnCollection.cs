// Stand-in for the suite's platform: the columns of a grid, in order and by id.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The columns in order; [name] finds a column by its ID, else by its DataField (case
    /// ignored), and gives null when there is none.
    /// </summary>
    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> m_lstColumns = new List<GridColumn>();

        public GridColumn this[string p_sName]
        {
            get
            {
                return m_lstColumns.Find(c => string.Equals(c.ID, p_sName, StringComparison.OrdinalIgnoreCase))
                    ?? m_lstColumns.Find(c => string.Equals(c.DataField, p_sName, StringComparison.OrdinalIgnoreCase));
            }
        }

        internal void Add(GridColumn p_oColumn)
        {
            m_lstColumns.Add(p_oColumn);
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return m_lstColumns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

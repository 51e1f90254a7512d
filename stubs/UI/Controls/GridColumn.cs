// Stand-in for the suite's platform: a column a Grid's markup declares.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// Markup (inside a Grid): DataField (the data column shown; the ID when not set),
    /// HeaderText (the DataField when not set), Handler (applet method: the cell is then a link
    /// calling it with the row's ArgumentFields values), ArgumentFields (data columns, comma
    /// separated; the grid's KeyColumn when not set), LinkText (fixed text of the link, shown on
    /// every row; else the cell's value, and an empty cell has no link), SelectsRow (a click first
    /// makes its row the grid's only selected row), HideAlways (the column is not shown).
    /// </summary>
    public class GridColumn : Control
    {
        private string m_sDataField;
        private string m_sHeaderText;

        /// <summary>The data column shown.</summary>
        public string DataField
        {
            get { return m_sDataField ?? ID; }
            set { m_sDataField = value; }
        }

        /// <summary>The caption of the column.</summary>
        public string HeaderText
        {
            get { return m_sHeaderText ?? DataField; }
            set { m_sHeaderText = value; }
        }

        /// <summary>The applet method a click on a cell calls; none: plain cells.</summary>
        public string Handler { get; set; }

        /// <summary>The data columns whose values a click passes, comma separated.</summary>
        public string ArgumentFields { get; set; }

        /// <summary>The text of the link on every row (else the cell's value is the link).</summary>
        public string LinkText { get; set; }

        /// <summary>A click on the link makes its row the only selected row before the handler runs.</summary>
        public bool SelectsRow { get; set; }

        /// <summary>The column is never shown.</summary>
        public bool HideAlways { get; set; }
    }
}

// Stand-in for the suite's platform: what a Grid shows and remembers between requests (its pager, selected rows, cell colours, columns, render delegate); kept in the applet state.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using Welririx.Core;
    using Welririx.Core.Data.Paging;

    /// <summary>
    /// The state of a grid. Rows are known by the value of the KeyColumn; the selected rows
    /// (from any page) are kept with the values they had when they were selected. Cell colours
    /// are set by row key (the value of CellKeyColumn, the KeyColumn when not set) and column.
    /// </summary>
    public class GridState
    {
        /// <summary>Called before the grid renders a page (the applet colours its cells).</summary>
        public delegate void RenderDelegate(GridState grid);

        private readonly Dictionary<string, DictionaryEntry> m_dicSelected = new Dictionary<string, DictionaryEntry>();
        private readonly List<string> m_lstSelectedOrder = new List<string>();
        private readonly Dictionary<string, string[]> m_dicCellColors = new Dictionary<string, string[]>();
        private GridColumnCollection m_oColumns = new GridColumnCollection();
        private IPager m_oDataSource;

        #region Properties

        /// <summary>The data column that identifies a row.</summary>
        public string KeyColumn { get; set; }

        /// <summary>The data column whose value SetCellBackground/Foreground name a row by.</summary>
        public string CellKeyColumn { get; set; }

        /// <summary>The pager whose current page is shown, or null.</summary>
        public IPager DataSource
        {
            get { return m_oDataSource; }
        }

        /// <summary>The rows of the current page (null with no data).</summary>
        public DataRowCollection Data
        {
            get { return m_oDataSource == null ? null : m_oDataSource.Table.Rows; }
        }

        /// <summary>Called before each render of the grid.</summary>
        public RenderDelegate OnRender { get; set; }

        /// <summary>The columns the grid's markup declares.</summary>
        public GridColumnCollection Columns
        {
            get { return m_oColumns; }
        }

        /// <summary>The selected rows, in the order they were selected.</summary>
        public GridRowCollection SelectedRows
        {
            get
            {
                List<GridRow> lstRows = new List<GridRow>();
                foreach (string sKey in m_lstSelectedOrder)
                {
                    lstRows.Add((GridRow)m_dicSelected[sKey].Value);
                }
                return new GridRowCollection(lstRows);
            }
        }

        #endregion

        #region Data

        /// <summary>Shows the pager's rows; the selections and cell colours are cleared.</summary>
        public Result AddData(IPager p_oPager)
        {
            return AddData(p_oPager, false, false);
        }

        /// <summary>Shows the pager's rows, keeping the selections and/or cell colours as asked.</summary>
        public Result AddData(IPager p_oPager, bool p_bKeepSelections, bool p_bKeepCellColors)
        {
            m_oDataSource = p_oPager;
            if (!p_bKeepSelections)
            {
                ClearSelections();
            }
            if (!p_bKeepCellColors)
            {
                ClearCellAttributes();
            }
            return Result.Success;
        }

        /// <summary>Forgets the pager, the selections and the cell colours.</summary>
        public Result ClearData()
        {
            m_oDataSource = null;
            ClearSelections();
            ClearCellAttributes();
            return Result.Success;
        }

        /// <summary>
        /// The grid shows the pager's current page as it is at its next render; the selections
        /// are kept when p_bKeepSelections is true.
        /// </summary>
        public Result Refresh(bool p_bKeepSelections)
        {
            Result result = Result.Success;
            if (!p_bKeepSelections)
            {
                result += ClearSelections();
            }
            return result;
        }

        #endregion

        #region Selection

        /// <summary>The selected rows: key column value -> the row (a GridRow).</summary>
        public Hashtable GetSelectedList()
        {
            Hashtable htSelected = new Hashtable();
            foreach (string sKey in m_lstSelectedOrder)
            {
                DictionaryEntry deEntry = m_dicSelected[sKey];
                htSelected[deEntry.Key] = deEntry.Value;
            }
            return htSelected;
        }

        /// <summary>Unselects every row.</summary>
        public Result ClearSelections()
        {
            m_dicSelected.Clear();
            m_lstSelectedOrder.Clear();
            return Result.Success;
        }

        /// <summary>Selects (or unselects) the row with that key; a row not on the current page is kept by its key alone.</summary>
        public Result SelectRowByKey(int p_iKey, bool p_bSelect)
        {
            DataRow drRow = FindRow(Converter.CastToString(p_iKey));
            if (drRow != null)
            {
                SetRowSelected(drRow, p_bSelect);
            }
            else if (p_bSelect)
            {
                Dictionary<string, object> dicValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                dicValues[KeyColumn ?? string.Empty] = p_iKey;
                Select(Converter.CastToString(p_iKey), p_iKey, new GridRow(this, dicValues));
            }
            else
            {
                Unselect(Converter.CastToString(p_iKey));
            }
            return Result.Success;
        }

        /// <summary>Selects the data row (a row chosen in a search window, for one).</summary>
        public Result SelectRow(DataRow p_drRow)
        {
            SetRowSelected(p_drRow, true);
            return Result.Success;
        }

        /// <summary>The row with that key is selected.</summary>
        internal bool IsSelected(string p_sKey)
        {
            return m_dicSelected.ContainsKey(p_sKey);
        }

        /// <summary>The key of a data row, as text.</summary>
        internal string KeyOf(DataRow p_drRow)
        {
            return Converter.CastToString(ValueOf(p_drRow, KeyColumn));
        }

        /// <summary>Selects or unselects the data row, keeping its values.</summary>
        internal void SetRowSelected(DataRow p_drRow, bool p_bSelect)
        {
            string sKey = KeyOf(p_drRow);
            if (!p_bSelect)
            {
                Unselect(sKey);
                return;
            }
            Dictionary<string, object> dicValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn dcColumn in p_drRow.Table.Columns)
            {
                dicValues[dcColumn.ColumnName] = p_drRow[dcColumn];
            }
            Select(sKey, ValueOf(p_drRow, KeyColumn), new GridRow(this, dicValues));
        }

        /// <summary>The row of the current page with that key, or null.</summary>
        internal DataRow FindRow(string p_sKey)
        {
            if (m_oDataSource == null)
            {
                return null;
            }
            foreach (DataRow drRow in m_oDataSource.Table.Rows)
            {
                if (KeyOf(drRow) == p_sKey)
                {
                    return drRow;
                }
            }
            return null;
        }

        private void Select(string p_sKey, object p_oKeyValue, GridRow p_oRow)
        {
            if (!m_dicSelected.ContainsKey(p_sKey))
            {
                m_lstSelectedOrder.Add(p_sKey);
            }
            m_dicSelected[p_sKey] = new DictionaryEntry(p_oKeyValue, p_oRow);
        }

        private void Unselect(string p_sKey)
        {
            m_dicSelected.Remove(p_sKey);
            m_lstSelectedOrder.Remove(p_sKey);
        }

        private static object ValueOf(DataRow p_drRow, string p_sColumn)
        {
            return p_sColumn != null && p_drRow.Table.Columns.Contains(p_sColumn) ? p_drRow[p_sColumn] : null;
        }

        #endregion

        #region Cell colours

        /// <summary>Colours the background of the cell of that row (by CellKeyColumn value) and column.</summary>
        public Result SetCellBackground(string p_sRowKey, string p_sColumn, Color p_color)
        {
            CellColors(p_sRowKey, p_sColumn)[0] = p_color.IsEmpty ? null : ColorTranslator.ToHtml(p_color);
            return Result.Success;
        }

        /// <summary>Colours the text of the cell of that row (by CellKeyColumn value) and column.</summary>
        public Result SetCellForeground(string p_sRowKey, string p_sColumn, Color p_color)
        {
            CellColors(p_sRowKey, p_sColumn)[1] = p_color.IsEmpty ? null : ColorTranslator.ToHtml(p_color);
            return Result.Success;
        }

        /// <summary>Removes every cell colour.</summary>
        public Result ClearCellAttributes()
        {
            m_dicCellColors.Clear();
            return Result.Success;
        }

        /// <summary>The background and text colours (HTML, null when not set) of the column's cell in the data row.</summary>
        internal string[] GetCellColors(DataRow p_drRow, GridColumn p_oColumn)
        {
            string sRowKey = Converter.CastToString(ValueOf(p_drRow, CellKeyColumn ?? KeyColumn));
            string[] aColors;
            if (m_dicCellColors.TryGetValue(CellKey(sRowKey, p_oColumn.ID), out aColors)
                || m_dicCellColors.TryGetValue(CellKey(sRowKey, p_oColumn.DataField), out aColors))
            {
                return aColors;
            }
            return new string[2];
        }

        private string[] CellColors(string p_sRowKey, string p_sColumn)
        {
            string sKey = CellKey(p_sRowKey, p_sColumn);
            string[] aColors;
            if (!m_dicCellColors.TryGetValue(sKey, out aColors))
            {
                aColors = new string[2];
                m_dicCellColors[sKey] = aColors;
            }
            return aColors;
        }

        private static string CellKey(string p_sRowKey, string p_sColumn)
        {
            return (p_sRowKey ?? string.Empty) + "\n" + (p_sColumn ?? string.Empty).ToLowerInvariant();
        }

        #endregion

        /// <summary>
        /// Takes the columns the grid's markup declares on this request; a column hidden at run
        /// time stays hidden.
        /// </summary>
        internal void BindColumns(GridColumnCollection p_oColumns)
        {
            foreach (GridColumn oColumn in p_oColumns)
            {
                GridColumn oKnown = m_oColumns[oColumn.ID];
                if (oKnown != null && oKnown.HideAlways)
                {
                    oColumn.HideAlways = true;
                }
            }
            m_oColumns = p_oColumns;
        }

        #region Rows and cells

        /// <summary>Rows of a grid (the selected rows).</summary>
        public class GridRowCollection
        {
            private readonly List<GridRow> m_lstRows;

            internal GridRowCollection(List<GridRow> p_lstRows)
            {
                m_lstRows = p_lstRows;
            }

            public int Count
            {
                get { return m_lstRows.Count; }
            }

            public GridRow this[int p_iIndex]
            {
                get { return m_lstRows[p_iIndex]; }
            }
        }

        /// <summary>A row: its values by data column.</summary>
        public class GridRow
        {
            private readonly GridCellCollection m_oCells;

            internal GridRow(GridState p_oOwner, Dictionary<string, object> p_dicValues)
            {
                m_oCells = new GridCellCollection(p_oOwner, p_dicValues);
            }

            /// <summary>The cells of the row.</summary>
            public GridCellCollection Cells
            {
                get { return m_oCells; }
            }
        }

        /// <summary>
        /// The cells of a row: [id] by grid column ID (its DataField's value) or data column name;
        /// GetByInternalColumnID by data column name. Case is ignored; an unknown name gives a
        /// cell whose value is null.
        /// </summary>
        public class GridCellCollection
        {
            private readonly GridState m_oOwner;
            private readonly Dictionary<string, object> m_dicValues;

            internal GridCellCollection(GridState p_oOwner, Dictionary<string, object> p_dicValues)
            {
                m_oOwner = p_oOwner;
                m_dicValues = p_dicValues;
            }

            public GridCell this[string p_sColumnID]
            {
                get
                {
                    GridColumn oColumn = m_oOwner.Columns[p_sColumnID];
                    if (oColumn != null && !m_dicValues.ContainsKey(p_sColumnID))
                    {
                        return GetByInternalColumnID(oColumn.DataField);
                    }
                    return GetByInternalColumnID(p_sColumnID);
                }
            }

            public GridCell GetByInternalColumnID(string p_sDataColumn)
            {
                object oValue;
                m_dicValues.TryGetValue(p_sDataColumn, out oValue);
                return new GridCell(oValue is DBNull ? null : oValue);
            }
        }

        /// <summary>One value of a row.</summary>
        public class GridCell
        {
            internal GridCell(object p_oValue)
            {
                Value = p_oValue;
            }

            /// <summary>The value (null for a database NULL).</summary>
            public object Value { get; private set; }
        }

        #endregion
    }
}

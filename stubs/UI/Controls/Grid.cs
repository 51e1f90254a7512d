// Stand-in for the suite's platform: the data grid: pages through a pager, shows the declared columns, row check boxes, link cells, cell colours.
namespace Welririx.UI.Web.Controls
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.Core.Data.Paging;

    /// <summary>
    /// Markup: KeyColumn (data column identifying a row: row check boxes and link arguments),
    /// CellKeyColumn (data column the cell colours name rows by; KeyColumn when not set),
    /// ComponentID (a collection of the applet's CompList shown when no pager was given),
    /// Title, GridColumn children. Its state (GridState) is kept in the applet state under
    /// "GridState." + ID; its value is that GridState.
    /// HTML: a table; each row has a check box named UniqueID + "$row" + row key (value "on"); a
    /// hidden field named by the UniqueID carries "page:N", the page shown; a link cell
    /// posts __EVENTTARGET = UniqueID, __EVENTARGUMENT = "link:columnID:rowKey" (a column not
    /// shown, HideAlways, raises none); the pager links
    /// post "page:next" / "page:prev".
    /// </summary>
    public class Grid : Control, IPostBackDataHandler, IPostBackEventHandler, IValueControl
    {
        private const string m_STATEPrefix = "GridState.";
        private const string m_PAGEMarker = "page:";
        private const string m_LINKPrefix = "link:";
        private const string m_NEXTPage = "page:next";
        private const string m_PREVIOUSPage = "page:prev";
        private const string m_ROWPrefix = "$row";

        private readonly GridColumnCollection m_oColumns = new GridColumnCollection();
        private GridState m_oState;

        #region Properties

        /// <summary>The data column that identifies a row.</summary>
        public string KeyColumn { get; set; }

        /// <summary>The data column that the cell colours name rows by.</summary>
        public string CellKeyColumn { get; set; }

        /// <summary>The id (in the applet's CompList) of a collection to show when no pager was given.</summary>
        public string ComponentID { get; set; }

        /// <summary>The caption of the grid.</summary>
        public string Title
        {
            get { return (string)ViewState["Title"]; }
            set { ViewState["Title"] = value; }
        }

        /// <summary>The grid's state, kept in the applet state.</summary>
        public GridState State
        {
            get
            {
                if (m_oState == null)
                {
                    // A page without an applet (no screen open) shows an empty grid.
                    VisualApplet oApplet = ControlSupport.GetApplet(this);
                    m_oState = oApplet == null ? null : oApplet.GetStateValue(m_STATEPrefix + ID) as GridState;
                    if (m_oState == null)
                    {
                        m_oState = new GridState();
                        if (oApplet != null)
                        {
                            oApplet.SaveStateValue(m_STATEPrefix + ID, m_oState);
                        }
                    }
                    Bind(m_oState);
                }
                return m_oState;
            }
        }

        /// <summary>The columns.</summary>
        public GridColumnCollection Columns
        {
            get { return State.Columns; }
        }

        /// <summary>The GridState.</summary>
        public object Value
        {
            get { return State; }
            set
            {
                m_oState = (GridState)value;
                ControlSupport.GetApplet(this).SaveStateValue(m_STATEPrefix + ID, m_oState);
                Bind(m_oState);
            }
        }

        #endregion

        /// <summary>Shows the pager's rows (selections and cell colours are cleared).</summary>
        public Result AddData(IPager p_oPager)
        {
            return State.AddData(p_oPager);
        }

        /// <summary>Colours the background of a cell (see GridState.SetCellBackground).</summary>
        public Result SetCellBackground(string p_sRowKey, string p_sColumn, System.Drawing.Color p_color)
        {
            return State.SetCellBackground(p_sRowKey, p_sColumn, p_color);
        }

        /// <summary>Colours the text of a cell (see GridState.SetCellForeground).</summary>
        public Result SetCellForeground(string p_sRowKey, string p_sColumn, System.Drawing.Color p_color)
        {
            return State.SetCellForeground(p_sRowKey, p_sColumn, p_color);
        }

        private void Bind(GridState p_oState)
        {
            p_oState.KeyColumn = KeyColumn;
            p_oState.CellKeyColumn = CellKeyColumn;
            p_oState.BindColumns(m_oColumns);
        }

        protected override void AddParsedSubObject(object obj)
        {
            GridColumn oColumn = obj as GridColumn;
            if (oColumn != null)
            {
                m_oColumns.Add(oColumn);
            }
        }

        #region Postback

        /// <summary>Takes the ticked check boxes of the page shown as the selection of its rows.</summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string sMarker = postCollection[postDataKey];
            GridState oState = State;
            if (sMarker == null || oState.DataSource == null || string.IsNullOrEmpty(KeyColumn)
                || sMarker != m_PAGEMarker + oState.DataSource.PageIndex)
            {
                return false;
            }
            foreach (DataRow drRow in oState.Data)
            {
                oState.SetRowSelected(drRow, postCollection[postDataKey + m_ROWPrefix + oState.KeyOf(drRow)] != null);
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        /// <summary>Pages ("page:next", "page:prev") or calls a link column's handler ("link:columnID:rowKey").</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            GridState oState = State;
            if (oState.DataSource == null || eventArgument == null)
            {
                return;
            }
            if (eventArgument == m_NEXTPage)
            {
                if (oState.DataSource.HasMoreRecords)
                {
                    oState.DataSource.PageNext();
                }
            }
            else if (eventArgument == m_PREVIOUSPage)
            {
                oState.DataSource.PagePrevious();
            }
            else if (eventArgument.StartsWith(m_LINKPrefix))
            {
                string[] aParts = eventArgument.Substring(m_LINKPrefix.Length).Split(new[] { ':' }, 2);
                GridColumn oColumn = aParts.Length == 2 ? oState.Columns[aParts[0]] : null;
                DataRow drRow = oColumn == null || oColumn.HideAlways ? null : oState.FindRow(aParts[1]);
                if (drRow != null)
                {
                    if (oColumn.SelectsRow)
                    {
                        oState.ClearSelections();
                        oState.SetRowSelected(drRow, true);
                    }
                    ControlSupport.Raise(this, oColumn.Handler, LinkArguments(oColumn, drRow));
                }
            }
        }

        /// <summary>The values of the column's ArgumentFields (else the KeyColumn) in the row.</summary>
        private object[] LinkArguments(GridColumn p_oColumn, DataRow p_drRow)
        {
            string sFields = string.IsNullOrEmpty(p_oColumn.ArgumentFields) ? KeyColumn : p_oColumn.ArgumentFields;
            ArrayList alArguments = new ArrayList();
            foreach (string sField in (sFields ?? string.Empty).Split(','))
            {
                string sName = sField.Trim();
                if (sName.Length > 0)
                {
                    alArguments.Add(p_drRow.Table.Columns.Contains(sName) ? p_drRow[sName] : null);
                }
            }
            return alArguments.ToArray();
        }

        #endregion

        #region Rendering

        /// <summary>Binds the CompList collection when there is no pager, then lets the applet colour the page.</summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            GridState oState = State;
            if (oState.DataSource == null && !string.IsNullOrEmpty(ComponentID))
            {
                VisualApplet oApplet = ControlSupport.GetApplet(this);
                IEnumerable oComponents = oApplet == null ? null : oApplet.CompList.GetByID(ComponentID) as IEnumerable;
                if (oComponents != null)
                {
                    oState.AddData(new ComponentPager(oComponents, oState.Columns, KeyColumn));
                }
            }
            if (oState.DataSource != null && oState.OnRender != null)
            {
                oState.OnRender(oState);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            GridState oState = State;
            bool bCheckBoxes = !string.IsNullOrEmpty(KeyColumn);
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.Append("<div id=\"" + ControlSupport.Attr(ClientID) + "\">");
            if (!string.IsNullOrEmpty(Title))
            {
                sbHtml.Append("<div><b>" + ControlSupport.Html(Title) + "</b></div>");
            }
            sbHtml.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\"><tr>");
            if (bCheckBoxes)
            {
                sbHtml.Append("<th></th>");
            }
            foreach (GridColumn oColumn in oState.Columns.Where(c => !c.HideAlways))
            {
                sbHtml.Append("<th>" + ControlSupport.Html(oColumn.HeaderText) + "</th>");
            }
            sbHtml.Append("</tr>");

            if (oState.DataSource != null)
            {
                string sName = ControlSupport.Attr(UniqueID);
                foreach (DataRow drRow in oState.Data)
                {
                    string sKey = oState.KeyOf(drRow);
                    sbHtml.Append("<tr>");
                    if (bCheckBoxes)
                    {
                        sbHtml.Append("<td><input type=\"checkbox\" name=\"" + ControlSupport.Attr(UniqueID + m_ROWPrefix + sKey) + "\" value=\"on\""
                                      + (oState.IsSelected(sKey) ? " checked=\"checked\"" : "") + " /></td>");
                    }
                    foreach (GridColumn oColumn in oState.Columns.Where(c => !c.HideAlways))
                    {
                        AppendCell(sbHtml, oState, oColumn, drRow, sKey);
                    }
                    sbHtml.Append("</tr>");
                }
                sbHtml.Append("</table>");
                sbHtml.Append("<input type=\"hidden\" name=\"" + sName + "\" value=\"" + m_PAGEMarker + oState.DataSource.PageIndex + "\" />");
                sbHtml.Append("<div>");
                if (oState.DataSource.PageIndex > 0)
                {
                    sbHtml.Append("<a href=\"" + ControlSupport.Attr(ControlSupport.PostBackHref(this, m_PREVIOUSPage)) + "\">&lt; Previous</a> ");
                }
                sbHtml.Append("Page " + (oState.DataSource.PageIndex + 1));
                if (oState.DataSource.HasMoreRecords)
                {
                    sbHtml.Append(" <a href=\"" + ControlSupport.Attr(ControlSupport.PostBackHref(this, m_NEXTPage)) + "\">Next &gt;</a>");
                }
                sbHtml.Append("</div>");
            }
            else
            {
                sbHtml.Append("</table>");
            }
            sbHtml.Append("</div>");
            writer.Write(sbHtml.ToString());
        }

        private void AppendCell(StringBuilder p_sbHtml, GridState p_oState, GridColumn p_oColumn, DataRow p_drRow, string p_sKey)
        {
            string sText = p_drRow.Table.Columns.Contains(p_oColumn.DataField) ? Converter.CastToString(p_drRow[p_oColumn.DataField]) : string.Empty;
            string[] aColors = p_oState.GetCellColors(p_drRow, p_oColumn);
            p_sbHtml.Append("<td");
            if (aColors[0] != null || aColors[1] != null)
            {
                p_sbHtml.Append(" style=\"" + (aColors[0] != null ? "background-color:" + aColors[0] + ";" : "")
                                + (aColors[1] != null ? "color:" + aColors[1] + ";" : "") + "\"");
            }
            p_sbHtml.Append(">");
            if (!string.IsNullOrEmpty(p_oColumn.Handler) && !string.IsNullOrEmpty(p_oColumn.LinkText))
            {
                sText = p_oColumn.LinkText;
            }
            if (!string.IsNullOrEmpty(p_oColumn.Handler) && sText.Length > 0)
            {
                string sArgument = m_LINKPrefix + p_oColumn.ID + ":" + p_sKey;
                p_sbHtml.Append("<a href=\"" + ControlSupport.Attr(ControlSupport.PostBackHref(this, sArgument)) + "\">" + ControlSupport.Html(sText) + "</a>");
            }
            else
            {
                p_sbHtml.Append(ControlSupport.Html(sText));
            }
            p_sbHtml.Append("</td>");
        }

        #endregion
    }
}

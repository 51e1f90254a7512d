// Stand-in for the suite's platform: an area of a page that groups controls; DynamicGUI adds text lines and labels to it at run time.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Generic;
    using System.Web.UI;

    /// <summary>
    /// Markup: Title, child controls. The content DynamicGUI adds is kept in the applet state
    /// (key "DynamicGUI." + ID) and built again on each request, before the events are raised,
    /// so that its links work.
    /// </summary>
    public class GroupArea : Control
    {
        private const string m_STATEPrefix = "DynamicGUI.";

        private readonly List<Control> m_lstDynamic = new List<Control>();
        private bool m_bBuilt;

        /// <summary>The caption shown above the area.</summary>
        public string Title
        {
            get { return (string)ViewState["Title"]; }
            set { ViewState["Title"] = value; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            EnsureDynamicContent();
        }

        /// <summary>Removes the content added at run time.</summary>
        internal void ClearDynamicContent()
        {
            EnsureDynamicContent();
            foreach (Control oControl in m_lstDynamic)
            {
                oControl.Parent.Controls.Remove(oControl);
            }
            m_lstDynamic.Clear();
            Entries.Clear();
        }

        /// <summary>Adds a text line (a TextTemplate) under the parent (a line added before, else the area).</summary>
        internal void AddDynamicTemplate(string p_sParentID, string p_sID, string p_sFormat, int p_iWidth, bool p_bBold)
        {
            AddDynamicEntry(new DynamicEntry { IsTemplate = true, ParentID = p_sParentID, ID = p_sID, Text = p_sFormat, Width = p_iWidth, Flag = p_bBold });
        }

        /// <summary>Adds a label under the parent (a line added before, else the area).</summary>
        internal void AddDynamicLabel(string p_sParentID, string p_sID, string p_sText, string p_sHandler, bool p_bVisible, string p_sAlign, int p_iWidth, string p_sToolTip)
        {
            AddDynamicEntry(new DynamicEntry
            {
                ParentID = p_sParentID, ID = p_sID, Text = p_sText, Handler = p_sHandler, Flag = p_bVisible,
                Align = p_sAlign, Width = p_iWidth, ToolTip = p_sToolTip
            });
        }

        /// <summary>Keeps the entry in the applet state and builds it now.</summary>
        private void AddDynamicEntry(DynamicEntry p_oEntry)
        {
            EnsureDynamicContent();
            Entries.Add(p_oEntry);
            Build(p_oEntry);
        }

        /// <summary>The description of the run-time content, kept in the applet state.</summary>
        private List<DynamicEntry> Entries
        {
            get
            {
                VisualApplet oApplet = ControlSupport.GetApplet(this);
                string sKey = m_STATEPrefix + ID;
                List<DynamicEntry> lstEntries = oApplet.GetStateValue(sKey) as List<DynamicEntry>;
                if (lstEntries == null)
                {
                    lstEntries = new List<DynamicEntry>();
                    oApplet.SaveStateValue(sKey, lstEntries);
                }
                return lstEntries;
            }
        }

        /// <summary>Builds the kept run-time content once a request.</summary>
        private void EnsureDynamicContent()
        {
            // A page without an applet (no screen open, or closed) has no run-time content.
            if (m_bBuilt || ControlSupport.GetApplet(this) == null)
            {
                return;
            }
            m_bBuilt = true;
            foreach (DynamicEntry oEntry in Entries)
            {
                Build(oEntry);
            }
        }

        private void Build(DynamicEntry p_oEntry)
        {
            Control oControl;
            if (p_oEntry.IsTemplate)
            {
                oControl = new TextTemplate { ID = p_oEntry.ID, Format = p_oEntry.Text, Width = p_oEntry.Width, Bold = p_oEntry.Flag };
            }
            else
            {
                oControl = new Label
                {
                    ID = p_oEntry.ID, Text = p_oEntry.Text, Handler = p_oEntry.Handler, Visible = p_oEntry.Flag,
                    Align = p_oEntry.Align, Width = p_oEntry.Width, ToolTip = p_oEntry.ToolTip
                };
            }
            Control oParent = this;
            if (p_oEntry.ParentID != null)
            {
                Control oTemplate = m_lstDynamic.Find(c => c is TextTemplate && c.ID == p_oEntry.ParentID);
                if (oTemplate != null)
                {
                    oParent = oTemplate;
                }
            }
            oParent.Controls.Add(oControl);
            m_lstDynamic.Add(oControl);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ControlSupport.Attr(ClientID) + "\">");
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("<div><b>" + ControlSupport.Html(Title) + "</b></div>");
            }
            RenderChildren(writer);
            writer.Write("</div>");
        }

        /// <summary>One line or label added at run time.</summary>
        private class DynamicEntry
        {
            public bool IsTemplate;
            public string ParentID;
            public string ID;
            public string Text;
            public string Handler;
            public string Align;
            public string ToolTip;
            public int Width;
            public bool Flag;
        }
    }
}

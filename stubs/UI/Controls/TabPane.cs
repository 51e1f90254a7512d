// Stand-in for the suite's platform: a set of tabs; choosing a tab calls the applet, and only the current tab's content shows.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// Markup: TabPage children, ValidateHandler (applet method called with the chosen tab's id
    /// before the change; when it is named, it makes the change itself through SetCurrentTab),
    /// SelectedTab. The captions are links posting back __EVENTTARGET = UniqueID,
    /// __EVENTARGUMENT = the tab page's id; then the tab page's Handler is called with its id.
    /// </summary>
    public class TabPane : Control, IPostBackEventHandler
    {
        /// <summary>The id of the current tab page (the first tab page when not set).</summary>
        public string SelectedTab
        {
            get
            {
                string sSelected = (string)ViewState["SelectedTab"];
                if (sSelected == null)
                {
                    foreach (Control oChild in Controls)
                    {
                        if (oChild is TabPage)
                        {
                            return oChild.ID;
                        }
                    }
                }
                return sSelected;
            }
            set { ViewState["SelectedTab"] = value; }
        }

        /// <summary>The applet method that validates (and makes) a change of tab.</summary>
        public string ValidateHandler
        {
            get { return (string)ViewState["ValidateHandler"]; }
            set { ViewState["ValidateHandler"] = value; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            TabPage oTab = FindTab(eventArgument);
            if (oTab == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(ValidateHandler))
            {
                SelectedTab = oTab.ID;
            }
            else
            {
                ControlSupport.Raise(this, ValidateHandler, oTab.ID);
            }
            ControlSupport.Raise(oTab, oTab.Handler, oTab.ID);
        }

        private TabPage FindTab(string p_sID)
        {
            foreach (Control oChild in Controls)
            {
                TabPage oTab = oChild as TabPage;
                if (oTab != null && oTab.ID == p_sID)
                {
                    return oTab;
                }
            }
            return null;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string sSelected = SelectedTab;
            writer.Write("<div id=\"" + ControlSupport.Attr(ClientID) + "\"><div>");
            foreach (Control oChild in Controls)
            {
                TabPage oTab = oChild as TabPage;
                if (oTab == null || !oTab.Visible)
                {
                    continue;
                }
                if (oTab.ID == sSelected)
                {
                    writer.Write("[<b>" + ControlSupport.Html(oTab.Title) + "</b>] ");
                }
                else
                {
                    writer.Write("[<a href=\"" + ControlSupport.Attr(ControlSupport.PostBackHref(this, oTab.ID)) + "\">"
                                 + ControlSupport.Html(oTab.Title) + "</a>] ");
                }
            }
            writer.Write("</div>");
            TabPage oCurrent = FindTab(sSelected);
            if (oCurrent != null)
            {
                oCurrent.RenderControl(writer);
            }
            writer.Write("</div>");
        }
    }
}

// Stand-in for the suite's platform: one tab of a TabPane; the applet fills it with a user control (FillTab).
namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// Markup: Title (the tab's caption), Handler (applet method called with the tab's id when
    /// the tab is chosen). A plain container for its content.
    /// </summary>
    public class TabPage : UserControlContainer
    {
        /// <summary>The caption of the tab.</summary>
        public string Title
        {
            get { return (string)ViewState["Title"] ?? ID; }
            set { ViewState["Title"] = value; }
        }

        /// <summary>The applet method called when the tab is chosen.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }
    }
}

// Stand-in for the suite's platform: a push button that calls a method of the applet.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// Markup: Text (caption), Handler (the applet method the click calls). Renders a submit
    /// input named by the UniqueID; posting that name (or __EVENTTARGET = UniqueID) clicks it.
    /// A disabled button neither renders as clickable nor raises its handler; a hidden one
    /// (Visible false) is not rendered and raises no click either.
    /// </summary>
    public class Button : Control, IPostBackEventHandler
    {
        /// <summary>The caption.</summary>
        public string Text
        {
            get { return (string)ViewState["Text"] ?? ID; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The applet method the click calls.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }

        /// <summary>The button can be clicked.</summary>
        public bool Enabled
        {
            get { return ViewState["Enabled"] == null || (bool)ViewState["Enabled"]; }
            set { ViewState["Enabled"] = value; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (Enabled && Visible)
            {
                ControlSupport.Raise(this, Handler);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"submit\" id=\"" + ControlSupport.Attr(ClientID) + "\" name=\"" + ControlSupport.Attr(UniqueID)
                         + "\" value=\"" + ControlSupport.Attr(Text) + "\"" + (Enabled ? "" : " disabled=\"disabled\"") + " />");
        }
    }
}

// Stand-in for the suite's platform: a text box; with a handler, a change of its text calls a method of the applet.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Specialized;
    using System.Web.UI;

    /// <summary>
    /// Markup: Text, Handler (applet method called when the posted text differs from the shown
    /// one; the box then also posts back on change). Renders a text input named by the UniqueID.
    /// Its value is its text.
    /// </summary>
    public class EditBox : Control, IPostBackDataHandler, IValueControl
    {
        /// <summary>The text.</summary>
        public string Text
        {
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The applet method a change of the text calls.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }

        /// <summary>The text.</summary>
        public object Value
        {
            get { return Text; }
            set { Text = Welririx.Core.Converter.CastToString(value); }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string sPosted = postCollection[postDataKey] ?? string.Empty;
            if (sPosted == Text)
            {
                return false;
            }
            Text = sPosted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            ControlSupport.Raise(this, Handler);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"text\" id=\"" + ControlSupport.Attr(ClientID) + "\" name=\"" + ControlSupport.Attr(UniqueID)
                         + "\" value=\"" + ControlSupport.Attr(Text) + "\""
                         + (string.IsNullOrEmpty(Handler) ? "" : " onchange=\"" + ControlSupport.Attr(ControlSupport.PostBackScript(this, "")) + "\"")
                         + " />");
        }
    }
}

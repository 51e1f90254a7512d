// Stand-in for the suite's platform: a check box whose value is a bool.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Specialized;
    using System.Web.UI;

    /// <summary>
    /// Markup: Text (caption), Checked, Handler (applet method called when the posted state
    /// differs from the shown one). Renders a hidden input named by the UniqueID (always posted)
    /// and a check box named UniqueID + "$on", posted (value "on") when ticked.
    /// </summary>
    public class CheckBox : Control, IPostBackDataHandler, IValueControl
    {
        private const string m_ON = "on";
        private const string m_BOXSuffix = "$on";

        /// <summary>The caption.</summary>
        public string Text
        {
            get { return (string)ViewState["Text"]; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The box is ticked.</summary>
        public bool Checked
        {
            get { return ViewState["Checked"] != null && (bool)ViewState["Checked"]; }
            set { ViewState["Checked"] = value; }
        }

        /// <summary>The applet method a change calls.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }

        /// <summary>Checked, as a bool.</summary>
        public object Value
        {
            get { return Checked; }
            set
            {
                if (value is bool)
                {
                    Checked = (bool)value;
                }
                else
                {
                    string sValue = Welririx.Core.Converter.CastToString(value).Trim().ToUpperInvariant();
                    Checked = sValue == "TRUE" || sValue == "Y" || sValue == "1" || sValue == "ON";
                }
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool bPosted = postCollection[postDataKey + m_BOXSuffix] != null;
            if (bPosted == Checked)
            {
                return false;
            }
            Checked = bPosted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            ControlSupport.Raise(this, Handler);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" name=\"" + ControlSupport.Attr(UniqueID) + "\" value=\"\" />");
            writer.Write("<input type=\"checkbox\" id=\"" + ControlSupport.Attr(ClientID) + "\" name=\"" + ControlSupport.Attr(UniqueID + m_BOXSuffix)
                         + "\" value=\"" + m_ON + "\""
                         + (Checked ? " checked=\"checked\"" : "")
                         + (string.IsNullOrEmpty(Handler) ? "" : " onclick=\"" + ControlSupport.Attr(ControlSupport.PostBackScript(this, "")) + "\"")
                         + " />");
            if (!string.IsNullOrEmpty(Text))
            {
                writer.Write("<label for=\"" + ControlSupport.Attr(ClientID) + "\">" + ControlSupport.Html(Text) + "</label>");
            }
        }
    }
}

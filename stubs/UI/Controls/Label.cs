// Stand-in for the suite's platform: a piece of text (HTML) that, with a handler, is a link calling a method of the applet.
namespace Welririx.UI.Web.Controls
{
    using System.Text;
    using System.Web.UI;

    /// <summary>
    /// Markup: Text (HTML, shown as it is), Handler (applet method; the label is then a link
    /// posting back __EVENTTARGET = UniqueID), ToolTip. Its value is its text.
    /// </summary>
    public class Label : Control, IPostBackEventHandler, IValueControl
    {
        /// <summary>The text, as HTML.</summary>
        public string Text
        {
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The applet method a click calls; none: plain text.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }

        /// <summary>The tooltip.</summary>
        public string ToolTip
        {
            get { return (string)ViewState["ToolTip"]; }
            set { ViewState["ToolTip"] = value; }
        }

        /// <summary>Width in pixels (0: as wide as the text).</summary>
        public int Width
        {
            get { return ViewState["Width"] == null ? 0 : (int)ViewState["Width"]; }
            set { ViewState["Width"] = value; }
        }

        /// <summary>Where the text sits in its width: left, right, center (empty: in line).</summary>
        public string Align
        {
            get { return (string)ViewState["Align"]; }
            set { ViewState["Align"] = value; }
        }

        /// <summary>The text.</summary>
        public object Value
        {
            get { return Text; }
            set { Text = Welririx.Core.Converter.CastToString(value); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            ControlSupport.Raise(this, Handler);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder sbAttributes = new StringBuilder(" id=\"" + ControlSupport.Attr(ClientID) + "\"");
            if (!string.IsNullOrEmpty(ToolTip))
            {
                sbAttributes.Append(" title=\"" + ControlSupport.Attr(ToolTip) + "\"");
            }
            if (Width > 0 || !string.IsNullOrEmpty(Align))
            {
                sbAttributes.Append(" style=\"display:inline-block;" + (Width > 0 ? "width:" + Width + "px;" : "")
                                    + (string.IsNullOrEmpty(Align) ? "" : "text-align:" + Align + ";") + "\"");
            }
            if (string.IsNullOrEmpty(Handler))
            {
                writer.Write("<span" + sbAttributes + ">" + Text + "</span>");
            }
            else
            {
                writer.Write("<a" + sbAttributes + " href=\"" + ControlSupport.Attr(ControlSupport.PostBackHref(this, "")) + "\">" + Text + "</a>");
            }
        }
    }
}

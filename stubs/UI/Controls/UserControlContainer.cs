// Stand-in for the suite's platform: a container that the applet loads user controls into (SwapView).
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// A plain container: renders its child controls in a div.
    /// </summary>
    public class UserControlContainer : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ControlSupport.Attr(ClientID) + "\">");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }
}

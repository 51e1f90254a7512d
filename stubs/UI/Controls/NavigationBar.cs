// Stand-in for the suite's platform: the bar of buttons at the top of a screen or popup.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// A plain container: renders its child controls in a div.
    /// </summary>
    public class NavigationBar : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ControlSupport.Attr(ClientID) + "\">");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }
}

// Stand-in for the suite's platform: a titled frame around controls (the grid's button boxes).
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// Renders its child controls in a fieldset, with the Title as legend.
    /// </summary>
    public class GroupBox : Control
    {
        /// <summary>The legend of the frame.</summary>
        public string Title
        {
            get { return (string)ViewState["Title"]; }
            set { ViewState["Title"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<fieldset id=\"" + ControlSupport.Attr(ClientID) + "\">");
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("<legend>" + ControlSupport.Html(Title) + "</legend>");
            }
            RenderChildren(writer);
            writer.Write("</fieldset>");
        }
    }
}

// Stand-in for the suite's platform: a line of text with places ({0}, {1}, ...) for its child controls and {img:path} images.
namespace Welririx.UI.Web.Controls
{
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.UI;

    /// <summary>
    /// Markup: Format, Width (pixels), Bold; its child controls fill {0}, {1}, ... in order;
    /// {img:path} shows the image at that path. Children without a place follow the text.
    /// </summary>
    public class TextTemplate : Control
    {
        private static readonly Regex s_rxToken = new Regex(@"\{img:([^}]*)\}|\{(\d+)\}");

        /// <summary>The text with its places.</summary>
        public string Format
        {
            get { return (string)ViewState["Format"]; }
            set { ViewState["Format"] = value; }
        }

        /// <summary>Width in pixels (0: as wide as the content).</summary>
        public int Width
        {
            get { return ViewState["Width"] == null ? 0 : (int)ViewState["Width"]; }
            set { ViewState["Width"] = value; }
        }

        /// <summary>The line is shown in bold (a summary line).</summary>
        public bool Bold
        {
            get { return ViewState["Bold"] != null && (bool)ViewState["Bold"]; }
            set { ViewState["Bold"] = value; }
        }

        /// <summary>Children from markup fill the places; the white space between them does not.</summary>
        protected override void AddParsedSubObject(object obj)
        {
            LiteralControl oLiteral = obj as LiteralControl;
            if (oLiteral == null || oLiteral.Text.Trim().Length > 0)
            {
                base.AddParsedSubObject(obj);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string[] aChildren = new string[Controls.Count];
            bool[] aPlaced = new bool[Controls.Count];
            for (int i = 0; i < Controls.Count; i++)
            {
                StringWriter swChild = new StringWriter();
                Controls[i].RenderControl(new HtmlTextWriter(swChild));
                aChildren[i] = swChild.ToString();
            }

            string sContent = s_rxToken.Replace(Format ?? string.Empty, m =>
            {
                if (m.Groups[1].Success)
                {
                    return "<img src=\"" + ControlSupport.Attr(m.Groups[1].Value) + "\" alt=\"\" />";
                }
                int iIndex = int.Parse(m.Groups[2].Value);
                if (iIndex >= aChildren.Length)
                {
                    return string.Empty;
                }
                aPlaced[iIndex] = true;
                return aChildren[iIndex];
            });
            StringBuilder sbHtml = new StringBuilder(sContent);
            for (int i = 0; i < aChildren.Length; i++)
            {
                if (!aPlaced[i])
                {
                    sbHtml.Append(aChildren[i]);
                }
            }

            writer.Write("<div id=\"" + ControlSupport.Attr(ClientID) + "\"" + (Width > 0 ? " style=\"width:" + Width + "px\"" : "") + ">"
                         + (Bold ? "<b>" + sbHtml + "</b>" : sbHtml.ToString()) + "</div>");
        }
    }
}

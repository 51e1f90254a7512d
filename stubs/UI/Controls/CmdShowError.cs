// Stand-in for the suite's platform: the page command that shows the description of a failed result.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// A failed result of the applet: &lt;div class="shellError"&gt;description&lt;/div&gt;.
    /// </summary>
    public class CmdShowError : PageCommand
    {
        private readonly string m_sDescription;

        public CmdShowError(string p_sDescription)
        {
            m_sDescription = p_sDescription;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            writer.WriteLine("<div class=\"shellError\">" + HttpUtility.HtmlEncode(m_sDescription) + "</div>");
        }
    }
}

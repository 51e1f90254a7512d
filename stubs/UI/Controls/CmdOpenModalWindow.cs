// Stand-in for the suite's platform: the page command that opens a popup window.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// A link to the popup's url (with the applet id) and a script that opens it:
    /// &lt;a class="shellModalWindow" href="url" target="_blank" data-width=".." data-height=".."&gt;title&lt;/a&gt;.
    /// </summary>
    public class CmdOpenModalWindow : PageCommand
    {
        private readonly string m_sUrl;
        private readonly int m_iWidth;
        private readonly int m_iHeight;
        private readonly string m_sTitle;

        public CmdOpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            m_sUrl = p_sUrl;
            m_iWidth = p_iWidth;
            m_iHeight = p_iHeight;
            m_sTitle = p_sTitle;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            writer.WriteLine("<a class=\"shellModalWindow\" href=\"" + HttpUtility.HtmlAttributeEncode(m_sUrl) + "\" target=\"_blank\" data-width=\""
                             + m_iWidth + "\" data-height=\"" + m_iHeight + "\">" + HttpUtility.HtmlEncode(m_sTitle) + "</a>");
            writer.WriteLine("<script type=\"text/javascript\">window.open('" + HttpUtility.JavaScriptStringEncode(m_sUrl) + "', '_blank', 'width="
                             + m_iWidth + ",height=" + m_iHeight + "');</script>");
        }
    }
}

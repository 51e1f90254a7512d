// Stand-in for the suite's platform: the page command that enables or disables a button of a navigation bar.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// Sets the button's Enabled (so it renders enabled or disabled) and writes a script line that
    /// does the same in the browser.
    /// </summary>
    public class CmdSetInternalButtonDisabled : PageCommand
    {
        private readonly string m_sNavigationBarID;
        private readonly string m_sButtonID;
        private readonly bool m_bDisabled;

        public CmdSetInternalButtonDisabled(string p_sNavigationBarID, string p_sButtonID, bool p_bDisabled)
        {
            m_sNavigationBarID = p_sNavigationBarID;
            m_sButtonID = p_sButtonID;
            m_bDisabled = p_bDisabled;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            Control bar = page == null ? null : page.FindControlByName(m_sNavigationBarID);
            Button button = bar == null ? null : Page.FindControlBelow(bar, m_sButtonID) as Button;
            if (button == null) return;
            button.Enabled = !m_bDisabled;
            writer.WriteLine("<script type=\"text/javascript\">var shellButton = document.getElementById('" + HttpUtility.JavaScriptStringEncode(button.ClientID)
                             + "'); if (shellButton) { shellButton.disabled = " + (m_bDisabled ? "true" : "false") + "; }</script>");
        }
    }
}

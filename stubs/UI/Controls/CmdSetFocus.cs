// Stand-in for the suite's platform: the page command that puts the focus on a control.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// Focus on the control of the decorated name: a script line.
    /// </summary>
    public class CmdSetFocus : PageCommand
    {
        private readonly string m_sControlName;

        public CmdSetFocus(string p_sDecoratedControlName)
        {
            m_sControlName = p_sDecoratedControlName;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            string sClientID = ClientIDOf(page, m_sControlName);
            if (sClientID == null) return;
            writer.WriteLine("<script type=\"text/javascript\">var shellFocus = document.getElementById('"
                             + HttpUtility.JavaScriptStringEncode(sClientID) + "'); if (shellFocus) { shellFocus.focus(); }</script>");
        }
    }
}

// Stand-in for the suite's platform: the page command that shows a validation message for a control.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// The message, as a line of the page naming the control it is about:
    /// &lt;div class="shellValidationMsg" data-control="clientId"&gt;message&lt;/div&gt;.
    /// </summary>
    public class CmdSetValidationMsg : PageCommand
    {
        private readonly string m_sControlName;
        private readonly string m_sMessage;

        public CmdSetValidationMsg(string p_sDecoratedControlName, string p_sMessage)
        {
            m_sControlName = p_sDecoratedControlName;
            m_sMessage = p_sMessage;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            string sClientID = ClientIDOf(page, m_sControlName) ?? m_sControlName;
            writer.WriteLine("<div class=\"shellValidationMsg\" data-control=\"" + HttpUtility.HtmlAttributeEncode(sClientID) + "\">"
                             + HttpUtility.HtmlEncode(m_sMessage) + "</div>");
        }
    }
}

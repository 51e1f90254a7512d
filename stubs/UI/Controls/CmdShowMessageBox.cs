// Stand-in for the suite's platform: the page command that shows a message box (plain markup; a Yes/No box posts the answer with the form).
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// A message box: &lt;div class="shellMessageBox"&gt;text&lt;/div&gt;. A Yes/No box writes
    /// one submit button a choice, named "shellAnswer_" + token, with the choice as value; the
    /// applet calls the box's delegate with the value on that postback.
    /// </summary>
    public class CmdShowMessageBox : PageCommand
    {
        /// <summary>The start of the name of an answer button.</summary>
        public const string AnswerPrefix = "shellAnswer_";

        /// <summary>The buttons of a box.</summary>
        public enum MessageBoxType
        {
            YesNo = 1
        }

        /// <summary>A button of a box.</summary>
        public enum MessageBoxButton
        {
            Yes = 1,
            No = 2
        }

        private readonly string m_sHtmlText;
        private readonly string m_sToken;
        private readonly MessageBoxButton m_defaultButton;

        /// <summary>A box that only shows the text.</summary>
        public CmdShowMessageBox(string p_sHtmlText)
        {
            m_sHtmlText = p_sHtmlText;
        }

        /// <summary>A Yes/No box whose answer is posted with the token.</summary>
        public CmdShowMessageBox(string p_sHtmlText, string p_sToken, MessageBoxButton p_defaultButton)
        {
            m_sHtmlText = p_sHtmlText;
            m_sToken = p_sToken;
            m_defaultButton = p_defaultButton;
        }

        public override void Render(Page page, HtmlTextWriter writer)
        {
            writer.Write("<div class=\"shellMessageBox\">");
            writer.Write(m_sHtmlText);
            if (m_sToken != null)
            {
                writer.Write("<br />");
                RenderButton(writer, MessageBoxButton.Yes);
                RenderButton(writer, MessageBoxButton.No);
            }
            writer.WriteLine("</div>");
        }

        private void RenderButton(HtmlTextWriter writer, MessageBoxButton button)
        {
            writer.Write("<input type=\"submit\" name=\"" + AnswerPrefix + HttpUtility.HtmlAttributeEncode(m_sToken)
                         + "\" value=\"" + button + "\"" + (button == m_defaultButton ? " autofocus=\"autofocus\"" : "") + " /> ");
        }
    }
}

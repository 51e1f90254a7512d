// Stand-in for the suite's platform: the page command that closes a popup window and posts its opener's form back.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// &lt;div class="shellCloseWindow"&gt; and a script that posts back the opener's form (whose
    /// request makes the return of the window) and closes the window.
    /// </summary>
    public class CmdCloseWindow : PageCommand
    {
        public override void Render(Page page, HtmlTextWriter writer)
        {
            writer.WriteLine("<div class=\"shellCloseWindow\">This window is closed.</div>");
            writer.WriteLine("<script type=\"text/javascript\">if (window.opener && !window.opener.closed && window.opener.document.forms.length > 0) "
                             + "{ window.opener.document.forms[0].submit(); } window.close();</script>");
        }
    }
}

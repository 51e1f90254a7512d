// Stand-in for the suite's platform: what the server controls share: their applet, its state, the events they raise on it.
namespace Welririx.UI.Web.Controls
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// The controls reach their applet through the page (Welririx.UI.Web.Controls.Page).
    /// </summary>
    internal static class ControlSupport
    {
        /// <summary>The applet of the control's page, or null.</summary>
        public static VisualApplet GetApplet(Control p_control)
        {
            Page page = p_control.Page as Page;
            return page == null ? null : page.Applet;
        }

        /// <summary>Calls the applet's handler of that name for the control; nothing when no handler is named.</summary>
        public static void Raise(Control p_control, string p_sHandler, params object[] p_args)
        {
            Page page = p_control.Page as Page;
            if (!string.IsNullOrEmpty(p_sHandler) && page != null)
            {
                page.RaiseAppletEvent(p_control, p_sHandler, p_args);
            }
        }

        /// <summary>"javascript:__doPostBack('UniqueID','argument')" for an href.</summary>
        public static string PostBackHref(Control p_control, string p_sArgument)
        {
            return "javascript:" + PostBackScript(p_control, p_sArgument);
        }

        /// <summary>"__doPostBack('UniqueID','argument')" (the page renders __doPostBack).</summary>
        public static string PostBackScript(Control p_control, string p_sArgument)
        {
            return p_control.Page.ClientScript.GetPostBackEventReference(p_control, p_sArgument);
        }

        /// <summary>Text for an HTML attribute value.</summary>
        public static string Attr(string p_sText)
        {
            return HttpUtility.HtmlAttributeEncode(p_sText ?? string.Empty);
        }

        /// <summary>Text for HTML content.</summary>
        public static string Html(string p_sText)
        {
            return HttpUtility.HtmlEncode(p_sText ?? string.Empty);
        }
    }
}

// Stand-in for the suite's platform: a command an applet gives its page (focus, message, window), written into the page as plain markup or script.
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// A command for the page; the page writes its commands at the end of its form.
    /// </summary>
    public abstract class PageCommand
    {
        /// <summary>Writes the command; the page is null on a page of the shell itself.</summary>
        public abstract void Render(Page page, HtmlTextWriter writer);

        /// <summary>The client id of the control of that (decorated) name, or null.</summary>
        protected static string ClientIDOf(Page page, string name)
        {
            Control control = page == null || name == null ? null : page.FindControlByName(name);
            return control == null ? null : control.ClientID;
        }
    }
}

// Stand-in for the suite's platform: the base page of an applet's views; it finds its applet through the query ("aid"), rebuilds the applet's dynamic content, hands control events to the applet and writes the applet's page commands.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.UI.Web;

    /// <summary>
    /// A page of an applet. Per request: OnInit rebuilds the views the applet swapped in (SwapView,
    /// FillTab, SetCurrentTab); controls raise applet events (RaiseAppletEvent) in the postback
    /// event phase; OnLoadComplete runs the applet's first load (SetDefaultValues, InitialLoad),
    /// the answers of its message boxes and the returns of its closed windows; OnPreRenderComplete
    /// writes the commands (AddCommand) at the end of the form. A failed result shows as a
    /// &lt;div class="shellError"&gt;.
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        private const string m_CLOSEDUrl = "/Shell.axd?closed=";

        private readonly List<PageCommand> m_commands = new List<PageCommand>();
        private VisualApplet m_applet;
        private bool m_bAppletFound;
        private bool m_bRedirected;

        /// <summary>The applet this page shows (query parameter "aid"), or null.</summary>
        public VisualApplet Applet
        {
            get
            {
                if (!m_bAppletFound)
                {
                    m_applet = AppletSession.Find(Request.QueryString[AppletSession.QueryKey]);
                    m_bAppletFound = true;
                }
                return m_applet;
            }
        }

        /// <summary>Adds a command; it is written into the page at the end of the form.</summary>
        public Result AddCommand(PageCommand command)
        {
            m_commands.Add(command);
            return Result.Success;
        }

        /// <summary>
        /// Calls the applet's handler of that name for the control: VContext.SourceID is the
        /// control's ID; the arguments go to a handler taking params object[], none to a handler
        /// taking nothing.
        /// </summary>
        public void RaiseAppletEvent(Control source, string handlerName, params object[] args)
        {
            ShowResult(Applet.RaiseEvent(source.ID, handlerName, args));
        }

        /// <summary>The control of that name: a decorated name (UniqueID), else the first control of that ID (depth first).</summary>
        public Control FindControlByName(string name)
        {
            if (String.IsNullOrEmpty(name)) return null;
            return FindControl(name) ?? FindControlBelow(this, name);
        }

        /// <summary>The first control below the root (depth first) whose ID or UniqueID is the name, or null.</summary>
        public static Control FindControlBelow(Control root, string name)
        {
            foreach (Control child in root.Controls)
            {
                if (child.ID == name || child.UniqueID == name) return child;
                Control found = FindControlBelow(child, name);
                if (found != null) return found;
            }
            return null;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Applet != null)
            {
                Applet.ApplyViews(this);
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            if (Applet == null)
            {
                AddCommand(new CmdShowError("No screen is open for this page: open it through Shell.axd?applet=<moniker>."));
                return;
            }
            ShowResult(Applet.HandleRequest(this));
            if (Applet.IsClosed && Applet.Opener == null)
            {
                Response.Redirect(Applet.PagePath + m_CLOSEDUrl + Applet.AppletID, false);
                Context.ApplicationInstance.CompleteRequest();
                m_bRedirected = true;
            }
        }

        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            if (Applet != null)
            {
                m_commands.InsertRange(0, Applet.TakeShellCommands());
                if (Header != null && Applet.ViewTabTitle != null)
                {
                    Header.Title = Applet.ViewTabTitle;
                }
            }
            if (m_commands.Count == 0) return;
            StringWriter text = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(text);
            foreach (PageCommand command in m_commands)
            {
                command.Render(this, writer);
            }
            writer.Flush();
            Control target = (Control)Form ?? this;
            target.Controls.Add(new LiteralControl(text.ToString()));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (m_bRedirected) return;
            base.Render(writer);
        }

        private void ShowResult(Result result)
        {
            if (result.HasFailed)
            {
                AddCommand(new CmdShowError(result.Description));
            }
        }
    }
}

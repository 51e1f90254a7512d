// Stand-in for the suite's shell: Shell.axd opens an applet by moniker and shows its view page, and serves the generic search window (reading cycles).
namespace Welririx.UI.Web
{
    using System;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Shell.axd?applet=&lt;moniker&gt; creates the applet, keeps it in the session, calls InitView
    /// and redirects to its view page (with "aid"), or shows a page saying it has no view.
    /// Shell.axd?search=&lt;token&gt;&amp;aid=&lt;id&gt; lists the reading cycles, each code a link
    /// (class "shellSearchPick") that adds pick=&lt;code&gt;: the chosen row goes back to the
    /// search's delegate as a GridState and the window closes. Shell.axd?closed=&lt;id&gt; says
    /// the screen is closed.
    /// </summary>
    public class ShellHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>The query parameter of the applet's moniker.</summary>
        public const string AppletKey = "applet";

        /// <summary>The query parameter of a search window's token.</summary>
        public const string SearchKey = "search";

        /// <summary>The query parameter of the chosen code of a search window.</summary>
        public const string PickKey = "pick";

        /// <summary>The query parameter of a closed screen.</summary>
        public const string ClosedKey = "closed";

        private const string m_CYCLESSql = "SELECT code, description FROM metermanagement_water.readingcycle";
        private const string m_CYCLESOrder = " ORDER BY code";
        private const string m_CODEColumn = "code";
        private const string m_DESCRIPTIONColumn = "description";

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            if (request.QueryString[AppletKey] != null)
            {
                OpenApplet(context, request.QueryString[AppletKey]);
            }
            else if (request.QueryString[SearchKey] != null)
            {
                Search(context, request.QueryString[SearchKey]);
            }
            else if (request.QueryString[ClosedKey] != null)
            {
                WritePage(context, "Closed", "<p>The screen is closed.</p>");
            }
            else
            {
                WritePage(context, "Shell", "<p>Open a screen with Shell.axd?applet=&lt;moniker&gt;.</p>");
            }
        }

        private static void OpenApplet(HttpContext context, string sMoniker)
        {
            Type type = ServerApplication.FindType(sMoniker);
            if (type == null)
            {
                LoadBinAssemblies();
                type = ServerApplication.FindType(sMoniker);
            }
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
            {
                context.Response.StatusCode = 404;
                WritePage(context, "Shell", "<p>No applet has the moniker " + HttpUtility.HtmlEncode(sMoniker) + ".</p>");
                return;
            }

            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            AppletSession.Add(applet);
            Result result = applet.InitView();
            if (result.IsSuccess && applet.ViewPageUrl != null)
            {
                context.Response.Redirect(AppletSession.AddAppletID(applet.ViewPageUrl, applet), false);
                return;
            }

            AppletSession.Remove(applet);
            StringBuilder body = new StringBuilder();
            body.Append("<p>The applet " + HttpUtility.HtmlEncode(sMoniker) + " has no view.</p>");
            if (result.HasFailed)
            {
                body.Append(RenderCommand(new CmdShowError(result.Description)));
            }
            foreach (PageCommand command in applet.TakeShellCommands())
            {
                body.Append(RenderCommand(command));
            }
            WritePage(context, "Shell", body.ToString());
        }

        private static void Search(HttpContext context, string sToken)
        {
            VisualApplet applet = AppletSession.Find(context.Request.QueryString[AppletSession.QueryKey]);
            if (applet == null || !applet.HasSearchWindow(sToken))
            {
                WritePage(context, "Search", RenderCommand(new CmdShowError("The search window is no longer open.")));
                return;
            }

            DBParameterCollection parameters = new DBParameterCollection();
            string sPick = context.Request.QueryString[PickKey];
            string sSql = m_CYCLESSql;
            if (sPick != null)
            {
                sSql += " WHERE " + m_CODEColumn + " = " + parameters.AddValue(sPick);
            }
            DataSet cycles = new DataSet();
            Result result = DataServices.ExecSQL(applet.CurrentUser.GetProvider(), sSql + m_CYCLESOrder, parameters, ref cycles);
            if (result.HasFailed)
            {
                WritePage(context, "Search", RenderCommand(new CmdShowError(result.Description)));
                return;
            }
            DataTable table = cycles.Tables[0];

            if (sPick != null)
            {
                if (table.Rows.Count > 0)
                {
                    result += applet.ReturnSearchRow(sToken, ChosenRow(table.Rows[0]));
                }
                WritePage(context, "Search", result.HasFailed ? RenderCommand(new CmdShowError(result.Description)) : RenderCommand(new CmdCloseWindow()));
                return;
            }

            StringBuilder body = new StringBuilder();
            body.Append("<table class=\"shellSearch\"><tr><th>Code</th><th>Description</th></tr>");
            foreach (DataRow row in table.Rows)
            {
                string sCode = Converter.CastToString(row[m_CODEColumn]);
                string sUrl = context.Request.Path + "?" + SearchKey + "=" + HttpUtility.UrlEncode(sToken) + "&" + AppletSession.QueryKey + "="
                              + HttpUtility.UrlEncode(applet.AppletID) + "&" + PickKey + "=" + HttpUtility.UrlEncode(sCode);
                body.Append("<tr><td><a class=\"shellSearchPick\" href=\"" + HttpUtility.HtmlAttributeEncode(sUrl) + "\">" + HttpUtility.HtmlEncode(sCode)
                            + "</a></td><td>" + HttpUtility.HtmlEncode(Converter.CastToString(row[m_DESCRIPTIONColumn])) + "</td></tr>");
            }
            body.Append("</table>");
            WritePage(context, "Search", body.ToString());
        }

        /// <summary>The chosen cycle as a grid state with one selected row (columns Code, Description).</summary>
        private static GridState ChosenRow(DataRow row)
        {
            GridState chosen = new GridState();
            chosen.KeyColumn = m_CODEColumn;
            chosen.SelectRow(row);
            return chosen;
        }

        /// <summary>Loads the assemblies of the web application's bin folder (where the applets are).</summary>
        private static void LoadBinAssemblies()
        {
            foreach (string sFile in Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll"))
            {
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(sFile));
                }
                catch (BadImageFormatException)
                {
                    // Not an assembly.
                }
            }
        }

        private static string RenderCommand(PageCommand command)
        {
            StringWriter text = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(text);
            command.Render(null, writer);
            writer.Flush();
            return text.ToString();
        }

        private static void WritePage(HttpContext context, string sTitle, string sBody)
        {
            context.Response.ContentType = "text/html";
            context.Response.Write("<html><head><title>" + HttpUtility.HtmlEncode(sTitle) + "</title></head><body>" + sBody + "</body></html>");
        }
    }
}

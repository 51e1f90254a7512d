// Stand-in for the suite's platform: the base of a screen ("applet"); it lives in the ASP.NET session and drives its pages.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Web;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    /// <summary>
    /// An applet: created by moniker (Shell.axd or CallChildApplet), kept in the session under an
    /// id that its pages carry in the query ("aid"). Lifecycle: InitView; on the first request of
    /// one of its pages SetDefaultValues, then InitialLoad; then the events its controls raise;
    /// CleanUpStateSettings when it closes. Its state, components and dynamic views live here
    /// between requests.
    /// </summary>
    public class VisualApplet
    {
        #region Fields

        private const string m_VIEWSuffix = "_view";
        private const string m_SEARCHUrl = "/Shell.axd";
        private const int m_iCHILDWidth = 800;
        private const int m_iCHILDHeight = 600;

        private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
        private readonly ComponentList m_compList = new ComponentList();
        private readonly VisualContext m_context = new VisualContext();
        private readonly List<ViewRecord> m_views = new List<ViewRecord>();
        private readonly List<AppletReturn> m_returns = new List<AppletReturn>();
        private readonly Dictionary<string, AppletReturn> m_answers = new Dictionary<string, AppletReturn>();
        private readonly Dictionary<string, string> m_windowOpeners = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<PageCommand> m_shellCommands = new List<PageCommand>();
        private int m_iToken;

        #endregion

        #region Shell side (internal)

        /// <summary>The id of the applet in the session (query parameter "aid" of its pages).</summary>
        internal string AppletID { get; set; }

        /// <summary>The applet that called this one (CallChildApplet), or null.</summary>
        internal VisualApplet Opener { get; private set; }

        /// <summary>The opener's page, where the return is made.</summary>
        internal string OpenerPagePath { get; private set; }

        /// <summary>The opener's delegate, called when this child closes.</summary>
        internal EventDelegate OnClose { get; private set; }

        /// <summary>The page SetViewPage named, or null.</summary>
        internal string ViewPageUrl { get; private set; }

        /// <summary>The title SetViewTabTitle gave, or null.</summary>
        internal string ViewTabTitle { get; private set; }

        /// <summary>SetDefaultValues and InitialLoad have run.</summary>
        internal bool IsLoaded { get; private set; }

        /// <summary>The applet has closed and left the session.</summary>
        internal bool IsClosed { get; private set; }

        /// <summary>The applet opened a window of its own (OpenModalWindow).</summary>
        internal bool HasOpenedWindow { get; private set; }

        /// <summary>The path of the page being requested, or the view page outside a page request.</summary>
        internal string CurrentPagePath
        {
            get
            {
                Welririx.UI.Web.Controls.Page page = Page;
                if (page != null) return page.Request.FilePath;
                return ViewPageUrl == null ? null : AppletSession.PathOf(ViewPageUrl);
            }
        }

        /// <summary>Commands given while no page ran (they go to the next page shown).</summary>
        internal List<PageCommand> TakeShellCommands()
        {
            List<PageCommand> commands = new List<PageCommand>(m_shellCommands);
            m_shellCommands.Clear();
            return commands;
        }

        /// <summary>Rebuilds the dynamic content recorded for the page (OnInit of the page).</summary>
        internal void ApplyViews(Welririx.UI.Web.Controls.Page p_page)
        {
            string sPath = p_page.Request.FilePath;
            List<ViewRecord> pending = m_views.Where(v => v.Url != null && SamePath(v.PagePath, sPath)).ToList();
            bool bProgress = true;
            while (pending.Count > 0 && bProgress)
            {
                bProgress = false;
                foreach (ViewRecord record in pending.ToArray())
                {
                    Control container = p_page.FindControlByName(record.Container);
                    if (container != null)
                    {
                        LoadInto(p_page, container, record.Url);
                        pending.Remove(record);
                        bProgress = true;
                    }
                }
            }
            // Content whose container is gone (its outer content changed) is forgotten.
            foreach (ViewRecord record in pending) m_views.Remove(record);

            foreach (ViewRecord record in m_views.Where(v => v.Url == null && SamePath(v.PagePath, sPath)))
            {
                TabPane pane = p_page.FindControlByName(record.Container) as TabPane;
                if (pane != null) pane.SelectedTab = record.TabID;
            }
        }

        /// <summary>
        /// The applet's part of a page request, after the controls have loaded and raised their
        /// events: the first load, the answers of message boxes, the returns of closed windows.
        /// </summary>
        internal Result HandleRequest(Welririx.UI.Web.Controls.Page p_page)
        {
            Result result = Result.Success;
            if (!IsLoaded)
            {
                IsLoaded = true;
                result += SetDefaultValues();
                if (result.IsSuccess)
                {
                    result += InitialLoad();
                }
            }

            foreach (string sKey in p_page.Request.Form.AllKeys.Where(k => k != null && k.StartsWith(CmdShowMessageBox.AnswerPrefix)).ToArray())
            {
                string sToken = sKey.Substring(CmdShowMessageBox.AnswerPrefix.Length);
                AppletReturn answer;
                if (m_answers.TryGetValue(sToken, out answer))
                {
                    m_answers.Remove(sToken);
                    if (answer.Callback != null)
                    {
                        result += answer.Callback(p_page.Request.Form[sKey]);
                    }
                }
            }

            string sPath = p_page.Request.FilePath;
            foreach (AppletReturn appletReturn in m_returns.Where(r => SamePath(r.PagePath, sPath)).ToList())
            {
                m_returns.Remove(appletReturn);
                if (appletReturn.HandlerName != null)
                {
                    result += Call(FindHandler(appletReturn.HandlerName), appletReturn.Values);
                }
                else
                {
                    result += appletReturn.Callback(appletReturn.Values);
                }
            }
            return result;
        }

        /// <summary>
        /// Calls the applet's handler of that name for the control that raised the event.
        /// </summary>
        internal Result RaiseEvent(string p_sSourceID, string p_sHandlerName, object[] p_args)
        {
            VContext.SourceID = p_sSourceID;
            MethodInfo handler = FindHandler(p_sHandlerName);
            if (handler == null)
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                                  "The applet " + GetType().FullName + " has no handler " + p_sHandlerName + ".");
            }
            return Call(handler, p_args);
        }

        /// <summary>The chosen row of a search window: returned to the window's delegate.</summary>
        internal Result ReturnSearchRow(string p_sToken, object p_oChosen)
        {
            AppletReturn answer;
            if (!m_answers.TryGetValue(p_sToken, out answer))
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "The search window is no longer open.");
            }
            m_returns.Add(new AppletReturn(answer.PagePath, answer.Callback, null, new object[] { p_oChosen }));
            m_answers.Remove(p_sToken);
            return Result.Success;
        }

        /// <summary>The search window of that token is open.</summary>
        internal bool HasSearchWindow(string p_sToken)
        {
            return p_sToken != null && m_answers.ContainsKey(p_sToken);
        }

        /// <summary>Runs InitView, the overload whose parameters fit the arguments.</summary>
        internal Result CallInitView(object[] p_args)
        {
            if (p_args == null || p_args.Length == 0)
            {
                return InitView();
            }
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "InitView"))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == p_args.Length && parameters.Select((p, i) => Fits(p.ParameterType, p_args[i])).All(f => f))
                {
                    return Call(method, p_args);
                }
            }
            return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                              "The applet " + GetType().FullName + " has no InitView for " + p_args.Length + " arguments of these types.");
        }

        #endregion

        #region Lifecycle (overridden by the applets)

        /// <summary>The applet's view page; none unless the applet names one.</summary>
        protected virtual string PageUrl
        {
            get { return null; }
        }

        /// <summary>Opens the applet: shows its PageUrl, if it has one.</summary>
        public virtual Result InitView()
        {
            Result result = Result.Success;
            if (!String.IsNullOrEmpty(PageUrl))
            {
                result += SetViewPage(PageUrl);
            }
            return result;
        }

        /// <summary>Sets the applet's start values (first request of its page, before InitialLoad).</summary>
        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        /// <summary>Fills the page the first time it is shown.</summary>
        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Forgets what the applet kept for its pages (on close).</summary>
        protected virtual void CleanUpStateSettings()
        {
            m_views.Clear();
            m_returns.Clear();
            m_answers.Clear();
            m_windowOpeners.Clear();
            m_compList.Clear();
        }

        #endregion

        #region Context

        /// <summary>The signed-in user.</summary>
        public ApplicationUser CurrentUser
        {
            get { return ServerApplication.CurrentUser; }
        }

        /// <summary>The folder of the applet's pages and controls (the web application's root).</summary>
        public string PagePath
        {
            get
            {
                string sRoot = HttpRuntime.AppDomainAppVirtualPath;
                return sRoot == null ? String.Empty : sRoot.TrimEnd('/');
            }
        }

        /// <summary>The page of the current request (null outside a page request).</summary>
        public Welririx.UI.Web.Controls.Page Page
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context == null ? null : context.Handler as Welririx.UI.Web.Controls.Page;
            }
        }

        /// <summary>The event being handled.</summary>
        public VisualContext VContext
        {
            get { return m_context; }
        }

        /// <summary>The applet's components, by id.</summary>
        public ComponentList CompList
        {
            get { return m_compList; }
        }

        /// <summary>Creates the component of the moniker.</summary>
        public object NewComponent(string p_sMoniker, ApplicationUser p_user)
        {
            return ServerApplication.NewComponent(p_sMoniker);
        }

        /// <summary>Creates the component class Foo for interface IFoo.</summary>
        public T NewComponent<T>()
        {
            return ServerApplication.NewComponent<T>();
        }

        #endregion

        #region State

        /// <summary>The value kept under the key, or null.</summary>
        public object GetStateValue(string p_sKey)
        {
            object value;
            m_state.TryGetValue(p_sKey, out value);
            return value;
        }

        /// <summary>Keeps the value under the key across requests.</summary>
        public Result SaveStateValue(string p_sKey, object p_oValue)
        {
            m_state[p_sKey] = p_oValue;
            return Result.Success;
        }

        /// <summary>Forgets the value of the key.</summary>
        public Result ClearStateValue(string p_sKey)
        {
            m_state.Remove(p_sKey);
            return Result.Success;
        }

        #endregion

        #region Views

        /// <summary>Names the page that shows the applet (Shell.axd redirects there).</summary>
        public Result SetViewPage(string p_sUrl)
        {
            ViewPageUrl = p_sUrl;
            return Result.Success;
        }

        /// <summary>The title of the applet's page.</summary>
        public Result SetViewTabTitle(string p_sTitle)
        {
            ViewTabTitle = p_sTitle;
            return Result.Success;
        }

        /// <summary>Loads the user control into the container (its id, plain or decorated).</summary>
        public Result SwapView(string p_sContainerID, string p_sControlUrl)
        {
            Control container = FindControl(p_sContainerID);
            if (container == null)
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                                  "SwapView: no container " + p_sContainerID + " on the page.");
            }
            return LoadView(container, p_sControlUrl);
        }

        /// <summary>Loads the user control into the tab page of the tab pane.</summary>
        public Result FillTab(string p_sTabPaneID, string p_sTabPageID, string p_sControlUrl)
        {
            Control pane = FindControl(p_sTabPaneID);
            Control tabPage = pane == null ? null : Welririx.UI.Web.Controls.Page.FindControlBelow(pane, p_sTabPageID);
            if (tabPage == null)
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                                  "FillTab: no tab page " + p_sTabPageID + " in " + p_sTabPaneID + " on the page.");
            }
            return LoadView(tabPage, p_sControlUrl);
        }

        /// <summary>Makes the tab page the current tab of the tab pane.</summary>
        public Result SetCurrentTab(string p_sTabPaneID, string p_sTabPageID)
        {
            TabPane pane = FindControl(p_sTabPaneID) as TabPane;
            if (pane == null)
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                                  "SetCurrentTab: no tab pane " + p_sTabPaneID + " on the page.");
            }
            pane.SelectedTab = p_sTabPageID;
            RecordView(new ViewRecord(CurrentPagePath, pane.UniqueID, null, p_sTabPageID));
            return Result.Success;
        }

        /// <summary>The decorated name (UniqueID) of the control of that id, or null if the page has none.</summary>
        public string GetDecoratedName(string p_sControlID)
        {
            Control control = FindControl(p_sControlID);
            return control == null ? null : control.UniqueID;
        }

        /// <summary>The control of that id (plain or decorated) on the current page, or null.</summary>
        public Control FindControl(string p_sControlID)
        {
            Welririx.UI.Web.Controls.Page page = Page;
            return page == null ? null : page.FindControlByName(p_sControlID);
        }

        /// <summary>The control of that id, as T (null if there is none or it is no T).</summary>
        public T FindControl<T>(string p_sControlID) where T : class
        {
            return FindControl(p_sControlID) as T;
        }

        #endregion

        #region Control values

        /// <summary>The value of the control whose decorated id contains the text (EditBox text, DropDownBox value, CheckBox bool, Grid state).</summary>
        public object GetControlValueContaining(string p_sIDPart)
        {
            IValueControl control = FindValueControl(p_sIDPart);
            return control == null ? null : control.Value;
        }

        /// <summary>Same as GetControlValueContaining.</summary>
        public object GetControlValContaining(string p_sIDPart)
        {
            return GetControlValueContaining(p_sIDPart);
        }

        /// <summary>The value of the control of that (decorated) id, or null.</summary>
        public object GetControlValue(string p_sControlID)
        {
            IValueControl control = FindControl(p_sControlID) as IValueControl;
            return control == null ? null : control.Value;
        }

        /// <summary>Sets the value of the control whose decorated id contains the text.</summary>
        public Result SetControlValueContaining(string p_sIDPart, object p_oValue)
        {
            IValueControl control = FindValueControl(p_sIDPart);
            if (control == null)
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error,
                                  "No control on the page has an id containing " + p_sIDPart + ".");
            }
            control.Value = p_oValue;
            return Result.Success;
        }

        #endregion

        #region Windows

        /// <summary>Shows the text (HTML) in a message box.</summary>
        public Result OpenMessageBox(string p_sHtmlText)
        {
            return AddPageCommand(new CmdShowMessageBox(p_sHtmlText));
        }

        /// <summary>Shows the text with the Yes and No buttons (YesNo is the only type); the delegate gets the button's name ("Yes", "No").</summary>
        public Result OpenMessageBox(string p_sHtmlText, CmdShowMessageBox.MessageBoxType p_type, EventDelegate p_callback, CmdShowMessageBox.MessageBoxButton p_defaultButton)
        {
            return AddPageCommand(new CmdShowMessageBox(p_sHtmlText, NewAnswer(p_callback), p_defaultButton));
        }

        /// <summary>Opens the page of this applet in a popup window.</summary>
        public Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            HasOpenedWindow = true;
            m_windowOpeners[AppletSession.PathOf(p_sUrl)] = Page != null ? CurrentPagePath : (OpenerPagePath ?? CurrentPagePath);
            return AddPageCommand(new CmdOpenModalWindow(AppletSession.AddAppletID(p_sUrl, this), p_iWidth, p_iHeight, p_sTitle));
        }

        /// <summary>
        /// Closes the popup window of this applet. When the first value names a handler of the
        /// applet that gets the return, that handler is called with the other values; otherwise the
        /// opener's delegate gets all the values. The call is made on the next request of the
        /// page that opened the window. A child applet closes with its window.
        /// </summary>
        public Result CloseModalView(params object[] p_values)
        {
            Result result = Result.Success;
            VisualApplet target = Opener ?? this;
            string sOpenerPage = OpenerPageOfCurrentWindow();
            string sHandler = p_values != null && p_values.Length > 0 ? p_values[0] as string : null;
            if (sHandler != null && target.FindHandler(sHandler) != null)
            {
                target.m_returns.Add(new AppletReturn(sOpenerPage, null, sHandler, p_values.Skip(1).ToArray()));
            }
            else if (OnClose != null)
            {
                target.m_returns.Add(new AppletReturn(sOpenerPage, OnClose, null, p_values ?? new object[0]));
            }
            result += AddPageCommand(new CmdCloseWindow());
            if (Opener != null)
            {
                Close();
            }
            return result;
        }

        /// <summary>Closes the applet: a child closes its window (the opener's delegate gets no values); a screen leaves the session.</summary>
        public Result CloseView()
        {
            if (Opener != null)
            {
                return CloseModalView();
            }
            Close();
            return Result.Success;
        }

        /// <summary>
        /// Creates the applet of the moniker, calls the InitView that fits the arguments and shows
        /// its page in a popup; the delegate is called with its values when it closes.
        /// </summary>
        public Result CallChildApplet(string p_sMoniker, EventDelegate p_onClose, params object[] p_initViewArgs)
        {
            Type type = ServerApplication.FindType(p_sMoniker);
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
            {
                return new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "No applet has the moniker " + p_sMoniker + ".");
            }
            VisualApplet child = (VisualApplet)Activator.CreateInstance(type);
            child.Opener = this;
            child.OnClose = p_onClose;
            child.OpenerPagePath = CurrentPagePath;
            AppletSession.Add(child);

            Result result = child.CallInitView(p_initViewArgs);
            if (result.IsSuccess && !child.HasOpenedWindow && child.ViewPageUrl != null)
            {
                result += child.OpenModalWindow(child.ViewPageUrl, m_iCHILDWidth, m_iCHILDHeight, type.Name);
            }
            if (result.HasFailed)
            {
                AppletSession.Remove(child);
            }
            return result;
        }

        /// <summary>
        /// Opens the search window of the reading cycles; the chosen row comes back to the delegate
        /// as a GridState (column "Code", "Description"). The window is always a popup with one
        /// choice, whatever the two flags say.
        /// </summary>
        public Result OpenGenericSearchWindow(EventDelegate p_onClose, bool p_bModal, bool p_bSingleSelect)
        {
            string sUrl = PagePath + m_SEARCHUrl + "?" + ShellHandler.SearchKey + "=" + NewAnswer(p_onClose);
            return AddPageCommand(new CmdOpenModalWindow(AppletSession.AddAppletID(sUrl, this), 500, 400, "Search"));
        }

        #endregion

        #region Helpers

        /// <summary>Adds the command to the current page, or keeps it for the next page shown.</summary>
        private Result AddPageCommand(PageCommand p_command)
        {
            Welririx.UI.Web.Controls.Page page = Page;
            if (page != null)
            {
                return page.AddCommand(p_command);
            }
            m_shellCommands.Add(p_command);
            return Result.Success;
        }

        /// <summary>The page that opened the window being shown (where its return is made).</summary>
        private string OpenerPageOfCurrentWindow()
        {
            string sOpener;
            string sPath = CurrentPagePath;
            if (sPath != null && m_windowOpeners.TryGetValue(sPath, out sOpener) && sOpener != null)
            {
                return sOpener;
            }
            return OpenerPagePath ?? (ViewPageUrl == null ? null : AppletSession.PathOf(ViewPageUrl));
        }

        /// <summary>Cleans up and leaves the session.</summary>
        private void Close()
        {
            CleanUpStateSettings();
            IsClosed = true;
            AppletSession.Remove(this);
        }

        /// <summary>Loads the user control into the container now and records it for the next requests.</summary>
        private Result LoadView(Control p_container, string p_sUrl)
        {
            Welririx.UI.Web.Controls.Page page = Page;
            string sPath = CurrentPagePath;
            // The content being replaced takes its own dynamic content with it.
            foreach (Control old in p_container.Controls.Cast<Control>().Where(c => c is INamingContainer).ToList())
            {
                string sPrefix = old.UniqueID + page.IdSeparator;
                m_views.RemoveAll(v => SamePath(v.PagePath, sPath) && v.Container.StartsWith(sPrefix, StringComparison.Ordinal));
            }
            LoadInto(page, p_container, p_sUrl);
            RecordView(new ViewRecord(sPath, p_container.UniqueID, p_sUrl, null));
            return Result.Success;
        }

        /// <summary>Records the content for the next requests, in place of the record of the same kind (view or current tab) of its container.</summary>
        private void RecordView(ViewRecord p_record)
        {
            m_views.RemoveAll(v => (v.Url == null) == (p_record.Url == null) && SamePath(v.PagePath, p_record.PagePath) && v.Container == p_record.Container);
            m_views.Add(p_record);
        }

        /// <summary>Replaces the container's content by the user control (ID: container ID + "_view").</summary>
        private static void LoadInto(System.Web.UI.Page p_page, Control p_container, string p_sUrl)
        {
            p_container.Controls.Clear();
            Control view = p_page.LoadControl(p_sUrl);
            view.ID = p_container.ID + m_VIEWSuffix;
            p_container.Controls.Add(view);
        }

        /// <summary>The value control with that id, else the first whose decorated id contains the text.</summary>
        private IValueControl FindValueControl(string p_sIDPart)
        {
            Welririx.UI.Web.Controls.Page page = Page;
            if (page == null || String.IsNullOrEmpty(p_sIDPart)) return null;
            Control containing = null;
            Stack<Control> pending = new Stack<Control>();
            pending.Push(page);
            while (pending.Count > 0)
            {
                Control control = pending.Pop();
                if (control is IValueControl)
                {
                    if (control.ID == p_sIDPart || control.UniqueID == p_sIDPart) return (IValueControl)control;
                    if (containing == null && control.UniqueID != null && control.UniqueID.Contains(p_sIDPart)) containing = control;
                }
                for (int i = control.Controls.Count - 1; i >= 0; i--)
                {
                    pending.Push(control.Controls[i]);
                }
            }
            return containing as IValueControl;
        }

        /// <summary>The applet's method of that name (public or not): one taking params object[], else one taking nothing, else the first.</summary>
        internal MethodInfo FindHandler(string p_sName)
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            for (Type type = GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                methods.AddRange(type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                                     .Where(m => m.Name == p_sName));
            }
            return methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? methods.FirstOrDefault();
        }

        /// <summary>Calls the method with the arguments, as it takes them (params object[], none, or one by one).</summary>
        private Result Call(MethodInfo p_method, object[] p_args)
        {
            ParameterInfo[] parameters = p_method.GetParameters();
            object[] arguments;
            if (parameters.Length == 0)
            {
                arguments = new object[0];
            }
            else if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]))
            {
                arguments = new object[] { p_args ?? new object[0] };
            }
            else
            {
                arguments = p_args;
            }
            try
            {
                return p_method.Invoke(this, arguments) as Result ?? Result.Success;
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static bool Fits(Type p_type, object p_oValue)
        {
            if (p_oValue == null) return !p_type.IsValueType || Nullable.GetUnderlyingType(p_type) != null;
            return p_type.IsInstanceOfType(p_oValue);
        }

        private static bool SamePath(string p_sA, string p_sB)
        {
            return String.Equals(p_sA, p_sB, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Keeps the delegate (and the current page) under a new token, until the answer comes; returns the token.</summary>
        private string NewAnswer(EventDelegate p_callback)
        {
            m_iToken++;
            string sToken = m_iToken.ToString();
            m_answers[sToken] = new AppletReturn(CurrentPagePath, p_callback, null, null);
            return sToken;
        }

        #endregion
    }
}

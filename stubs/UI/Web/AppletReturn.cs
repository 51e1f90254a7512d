// Stand-in for the suite's platform: values a closed window hands back, waiting for the next request of the page that opened the window.
namespace Welririx.UI.Web
{
    using Welririx.UI.Web.Events;

    /// <summary>
    /// A delegate (or a named handler of the applet) to call with the values, on the opener page.
    /// Without values: the delegate of a message box or search window waiting for its answer.
    /// </summary>
    internal class AppletReturn
    {
        public AppletReturn(string pagePath, EventDelegate callback, string handlerName, object[] values)
        {
            PagePath = pagePath;
            Callback = callback;
            HandlerName = handlerName;
            Values = values;
        }

        /// <summary>The path of the page whose next request makes the call.</summary>
        public string PagePath { get; private set; }

        public EventDelegate Callback { get; private set; }

        public string HandlerName { get; private set; }

        public object[] Values { get; private set; }
    }
}

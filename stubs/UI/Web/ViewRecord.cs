// Stand-in for the suite's platform: one piece of dynamic content of a page (a swapped view, a filled tab, the current tab), kept by the applet so that each request rebuilds it.
namespace Welririx.UI.Web
{
    /// <summary>
    /// A user control loaded into a container of a page, or (Url null) the current tab of a tab pane.
    /// </summary>
    internal class ViewRecord
    {
        public ViewRecord(string pagePath, string container, string url, string tabID)
        {
            PagePath = pagePath;
            Container = container;
            Url = url;
            TabID = tabID;
        }

        /// <summary>The page (its path) the content belongs to.</summary>
        public string PagePath { get; private set; }

        /// <summary>The UniqueID of the container (or of the tab pane).</summary>
        public string Container { get; private set; }

        /// <summary>The user control loaded into the container; null for a current-tab record.</summary>
        public string Url { get; private set; }

        /// <summary>The id of the current tab page, for a current-tab record.</summary>
        public string TabID { get; private set; }
    }
}

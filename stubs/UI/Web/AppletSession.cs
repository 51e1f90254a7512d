// Stand-in for the suite's platform: where the running applets of a user live (the ASP.NET session).
namespace Welririx.UI.Web
{
    using System;
    using System.Web;
    using System.Web.SessionState;

    /// <summary>
    /// Keeps each applet in the session under an id of its own; a page finds its applet through the
    /// query parameter "aid".
    /// </summary>
    public static class AppletSession
    {
        /// <summary>The query parameter that names the applet of a page.</summary>
        public const string QueryKey = "aid";

        private const string m_KEYPrefix = "Welririx.Applet.";
        private const string m_COUNTERKey = "Welririx.AppletCounter";

        /// <summary>Stores the applet under a new id and returns the id.</summary>
        public static string Add(VisualApplet applet)
        {
            HttpSessionState session = HttpContext.Current.Session;
            int counter = session[m_COUNTERKey] == null ? 0 : (int)session[m_COUNTERKey];
            counter++;
            session[m_COUNTERKey] = counter;
            string id = counter.ToString();
            session[m_KEYPrefix + id] = applet;
            applet.AppletID = id;
            return id;
        }

        /// <summary>The applet of that id, or null.</summary>
        public static VisualApplet Find(string id)
        {
            HttpContext context = HttpContext.Current;
            if (String.IsNullOrEmpty(id) || context == null || context.Session == null) return null;
            return context.Session[m_KEYPrefix + id] as VisualApplet;
        }

        /// <summary>Takes the applet out of the session.</summary>
        public static void Remove(VisualApplet applet)
        {
            HttpContext.Current.Session.Remove(m_KEYPrefix + applet.AppletID);
        }

        /// <summary>The url with the applet's id added to its query.</summary>
        public static string AddAppletID(string url, VisualApplet applet)
        {
            return url + (url.IndexOf('?') >= 0 ? "&" : "?") + QueryKey + "=" + HttpUtility.UrlEncode(applet.AppletID);
        }

        /// <summary>The path of a url without its query, as the request's FilePath gives it.</summary>
        public static string PathOf(string url)
        {
            int query = url.IndexOf('?');
            string path = query >= 0 ? url.Substring(0, query) : url;
            if (path.StartsWith("~")) path = VirtualPathUtility.ToAbsolute(path);
            return path;
        }
    }
}

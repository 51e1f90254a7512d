// Stand-in for the suite's platform: the application object that creates components and holds the strings.
namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Web;
    using Welririx.Core.Data.Provider;

    public class ServerApplication
    {
        private const string m_USERKey = "Welririx.CurrentUser";
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly LocalStrings s_strings = new LocalStrings();
        private static readonly ConfigContext s_configContext = new ConfigContext();
        private static ApplicationUser s_defaultUser;

        /// <summary>The module's localized strings.</summary>
        public static LocalStrings Strings { get { return s_strings; } }

        /// <summary>The application's configuration sections.</summary>
        public static ConfigContext ConfigContext { get { return s_configContext; } }

        /// <summary>The user of the current session; outside a request, one user for the process.</summary>
        public static ApplicationUser CurrentUser
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context != null && context.Session != null)
                {
                    ApplicationUser user = context.Session[m_USERKey] as ApplicationUser;
                    if (user == null)
                    {
                        user = new ApplicationUser();
                        context.Session[m_USERKey] = user;
                    }
                    return user;
                }
                if (s_defaultUser == null) s_defaultUser = new ApplicationUser();
                return s_defaultUser;
            }
        }

        /// <summary>The current user's provider.</summary>
        public static DBProvider Provider { get { return CurrentUser.GetProvider(); } }

        /// <summary>Creates the class named by the moniker (its full name; case is ignored).</summary>
        public static object NewComponent(string moniker)
        {
            Type type = FindType(moniker);
            if (type == null) throw new TypeLoadException("No component has the moniker " + moniker + ".");
            return Activator.CreateInstance(type);
        }

        /// <summary>Creates the class named by the moniker for the user.</summary>
        public static object NewComponent(string moniker, ApplicationUser user)
        {
            return NewComponent(moniker);
        }

        /// <summary>Creates class Foo of IFoo's namespace.</summary>
        public static T NewComponent<T>()
        {
            Type type = typeof(T);
            string name = type.Name.StartsWith("I") ? type.Name.Substring(1) : type.Name;
            return (T)NewComponent(type.Namespace + "." + name);
        }

        public static Type FindType(string fullName)
        {
            lock (s_types)
            {
                Type found;
                if (s_types.TryGetValue(fullName, out found)) return found;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic) continue;
                    Type type = assembly.GetType(fullName, false, true);
                    if (type != null && !type.IsAbstract && !type.IsInterface)
                    {
                        found = type;
                        break;
                    }
                }
                if (found != null) s_types[fullName] = found;
                return found;
            }
        }
    }
}

// Stand-in for the suite's platform: the signed-in user, read from Web.config (no sign-in service here).
namespace Welririx.Core
{
    using System;
    using System.Configuration;
    using System.Linq;
    using Welririx.Core.Business;
    using Welririx.Core.Data.Provider;
    using Welririx.Core.Prefs;

    /// <summary>
    /// appSettings "EmployeeID" and "Roles" (role ids, comma separated) give the user. The licence
    /// server is not here: HasLicense always refuses.
    /// </summary>
    public class ApplicationUser : IReadOnlyComponent
    {
        private readonly DBProvider m_provider = new DBProvider();
        private readonly ObjectPreferences m_preferences = new ObjectPreferences();

        public ApplicationUser()
        {
            Employee = new Employee(ConfigurationManager.AppSettings["EmployeeID"] ?? "");
        }

        public Employee Employee { get; private set; }

        public ObjectPreferences Preferences { get { return m_preferences; } }

        public bool IsLoaded { get { return true; } }

        public DBProvider GetProvider()
        {
            return m_provider;
        }

        public bool HasAccess(int roleId)
        {
            string roles = ConfigurationManager.AppSettings["Roles"] ?? "";
            return roles.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(r => r.Trim() == roleId.ToString());
        }

        public bool HasLicense(string name)
        {
            return false;
        }
    }
}

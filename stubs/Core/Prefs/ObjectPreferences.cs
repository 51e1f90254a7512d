// Stand-in for the suite's platform: the user's saved preferences, kept per employee in core_prefs.preference.
namespace Welririx.Core.Prefs
{
    using System.Data;
    using Welririx.Core.Data;

    public class ObjectPreferences
    {
        /// <summary>The value saved under employee, family and name; null when there is none.</summary>
        public object Get(string employeeID, string family, string name)
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string sql = "SELECT value FROM core_prefs.preference WHERE employeeid = " + parameters.AddValue(employeeID)
                + " AND family = " + parameters.AddValue(family) + " AND name = " + parameters.AddValue(name);
            return DataServices.ExecScalar(ServerApplication.Provider, sql, parameters);
        }

        /// <summary>Saves the value under the key path: employee, family, name.</summary>
        public Result Set(object value, string[] keyPath)
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string sql = "INSERT INTO core_prefs.preference (employeeid, family, name, value) VALUES ("
                + parameters.AddValue(keyPath[0]) + ", " + parameters.AddValue(keyPath[1]) + ", " + parameters.AddValue(keyPath[2])
                + ", " + parameters.AddValue(Converter.CastToString(value))
                + ") ON CONFLICT (employeeid, family, name) DO UPDATE SET value = EXCLUDED.value";
            return DataServices.ExecSQLNonSelect(ServerApplication.Provider, sql, parameters);
        }
    }
}

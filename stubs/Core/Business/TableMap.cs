// Stand-in for the suite's platform: which properties of a component are columns of its table.
namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using Welririx.Core.Data;

    /// <summary>
    /// A public read-write property of a simple type is a column when the table has a column of its
    /// name in lower case. The columns are read from information_schema once per table.
    /// </summary>
    internal class TableMap
    {
        private static readonly Dictionary<string, TableMap> s_maps = new Dictionary<string, TableMap>();

        public readonly Dictionary<string, PropertyInfo> Properties = new Dictionary<string, PropertyInfo>();
        public readonly Dictionary<string, string> ColumnTypes = new Dictionary<string, string>();

        public static TableMap Get(Type type, string table)
        {
            string cacheKey = type.FullName + "|" + table;
            lock (s_maps)
            {
                TableMap map;
                if (s_maps.TryGetValue(cacheKey, out map)) return map;
                map = new TableMap();
                string[] parts = table.Split('.');
                DBParameterCollection parameters = new DBParameterCollection();
                string sql = "SELECT column_name, data_type FROM information_schema.columns WHERE table_schema = "
                    + parameters.AddValue(parts[0]) + " AND table_name = " + parameters.AddValue(parts[1]);
                DataSet dataSet = null;
                DataServices.ExecSQL(ServerApplication.Provider, sql, parameters, ref dataSet);
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        map.ColumnTypes[(string)row[0]] = (string)row[1];
                    }
                }
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    string column = property.Name.ToLowerInvariant();
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                        && IsSimple(property.PropertyType) && map.ColumnTypes.ContainsKey(column)
                        && !map.Properties.ContainsKey(column))
                    {
                        map.Properties[column] = property;
                    }
                }
                s_maps[cacheKey] = map;
                return map;
            }
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        /// <summary>The column value as the property's type.</summary>
        public static object ToProperty(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                if (target == typeof(string)) return NullDefault.StringDefault;
                if (target == typeof(DateTime)) return NullDefault.DateTimeDefault;
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsEnum)
            {
                if (value is string) return Enum.Parse(target, (string)value, true);
                return Enum.ToObject(target, Convert.ToInt32(value));
            }
            if (target == typeof(bool) && value is string)
            {
                string text = ((string)value).Trim().ToUpperInvariant();
                return text == "Y" || text == "YES" || text == "TRUE" || text == "1";
            }
            return Convert.ChangeType(value, target);
        }

        /// <summary>The property value as the column's type.</summary>
        public object ToColumn(string column, object value)
        {
            string columnType = ColumnTypes[column];
            if (value == null) return DBNull.Value;
            if (value is DateTime && (DateTime)value == NullDefault.DateTimeDefault) return DBNull.Value;
            if (value is bool && columnType.StartsWith("char")) return (bool)value ? "Y" : "N";
            if (value is Enum) return columnType.StartsWith("char") ? (object)value.ToString() : Convert.ToInt32(value);
            if (columnType == "numeric" && !(value is decimal)) return Convert.ToDecimal(value);
            if (columnType == "integer" && !(value is int)) return Convert.ToInt32(value);
            return value;
        }
    }
}

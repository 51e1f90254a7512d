// Stand-in for the suite's platform: the SQL dialect of PostgreSQL.
namespace Welririx.Core.Data.Provider.Dialect
{
    using System;
    using System.Globalization;

    public class Dialect
    {
        /// <summary>The column, or the value where the column is null.</summary>
        public string RenderNullExpression(string column, object value)
        {
            return "COALESCE(" + column + ", " + Literal(value) + ")";
        }

        /// <summary>A whole predicate: the upper-case column equals the given SQL value.</summary>
        public string RenderUpperExpression(string column, string value)
        {
            return "UPPER(" + column + ") = " + value;
        }

        private static string Literal(object value)
        {
            if (value is string) return "'" + ((string)value).Replace("'", "''") + "'";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

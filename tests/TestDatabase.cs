namespace Welririx.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Npgsql;

    /// <summary>SQL on the web application's database, for setting up and checking what a test needs.</summary>
    public static class TestDatabase
    {
        /// <summary>Runs the SQL (parameters @p0, @p1, ...); the first value it returns.</summary>
        public static object Scalar(string p_sSql, params object[] p_aValues)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString()))
            using (NpgsqlCommand command = new NpgsqlCommand(p_sSql, connection))
            {
                connection.Open();
                for (int i = 0; i < p_aValues.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, p_aValues[i]);
                }
                return command.ExecuteScalar();
            }
        }

        /// <summary>Runs the SQL; the first value it returns, as text.</summary>
        public static string Text(string p_sSql)
        {
            return Convert.ToString(Scalar(p_sSql), CultureInfo.InvariantCulture);
        }

        private static string ConnectionString()
        {
            string sConnection = Environment.GetEnvironmentVariable("WELRIRIX_DB");
            if (string.IsNullOrEmpty(sConnection))
            {
                XmlDocument config = new XmlDocument();
                config.Load(Path.Combine(Path.GetDirectoryName(typeof(AspNetHost).Assembly.Location), "..", "..", "src", "Web.config"));
                sConnection = ((XmlElement)config.SelectSingleNode("//appSettings/add[@key='ConnectionString']")).GetAttribute("value");
            }
            return sConnection;
        }
    }
}

// Stand-in for the suite's platform: plain SQL through the user's provider.
namespace Welririx.Core
{
    using System;
    using System.Data;
    using Npgsql;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    public static class DataServices
    {
        /// <summary>Hands back a new data set, filled with the rows of the query, each call.</summary>
        public static Result ExecSQL(DBProvider provider, string sql, DBParameterCollection parameters, ref DataSet dataSet)
        {
            try
            {
                dataSet = new DataSet();
                using (NpgsqlCommand command = CreateCommand(provider, sql, parameters))
                using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                {
                    try
                    {
                        adapter.Fill(dataSet);
                    }
                    finally
                    {
                        Release(command);
                    }
                }
                if (dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0) return Result.NoDataFound;
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(typeof(DataServices), CommonResultCodes.System, ResultSeverity.Error, ex.Message + " SQL: " + sql, ex);
            }
        }

        public static Result ExecSQLNonSelect(DBProvider provider, string sql, DBParameterCollection parameters)
        {
            try
            {
                using (NpgsqlCommand command = CreateCommand(provider, sql, parameters))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        Release(command);
                    }
                }
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(typeof(DataServices), CommonResultCodes.System, ResultSeverity.Error, ex.Message + " SQL: " + sql, ex);
            }
        }

        /// <summary>The first column of the first row, or null.</summary>
        public static object ExecScalar(DBProvider provider, string sql, DBParameterCollection parameters)
        {
            using (NpgsqlCommand command = CreateCommand(provider, sql, parameters))
            {
                try
                {
                    object value = command.ExecuteScalar();
                    return value is DBNull ? null : value;
                }
                finally
                {
                    Release(command);
                }
            }
        }

        private static NpgsqlCommand CreateCommand(DBProvider provider, string sql, DBParameterCollection parameters)
        {
            DBProvider current = provider ?? ServerApplication.Provider;
            bool owned;
            NpgsqlConnection connection = current.OpenConnection(out owned);
            NpgsqlCommand command = new NpgsqlCommand(sql, connection, owned ? null : current.Transaction);
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                }
            }
            return command;
        }

        /// <summary>Closes the command's connection unless it is a transaction's.</summary>
        private static void Release(NpgsqlCommand command)
        {
            if (command.Transaction == null)
            {
                command.Connection.Dispose();
            }
        }
    }
}

// Stand-in for the suite's platform: the data provider over PostgreSQL (Npgsql), with named transactions.
namespace Welririx.Core.Data.Provider
{
    using System;
    using System.Configuration;
    using Npgsql;
    using Welririx.Core;

    /// <summary>
    /// One provider per user. Outside a transaction each call opens its own connection; inside one
    /// every call shares the transaction's connection. Nested BeginTransaction calls join the outer one.
    /// </summary>
    public class DBProvider
    {
        private readonly Dialect.Dialect m_dialect = new Dialect.Dialect();
        private NpgsqlConnection m_connection;
        private NpgsqlTransaction m_transaction;
        private int m_depth;
        private bool m_rollbackOnly;

        public static string ConnectionString
        {
            get
            {
                string text = Environment.GetEnvironmentVariable("WELRIRIX_DB");
                if (string.IsNullOrEmpty(text))
                {
                    text = ConfigurationManager.AppSettings["ConnectionString"];
                }
                return text;
            }
        }

        public Dialect.Dialect Dialect { get { return m_dialect; } }

        /// <summary>The open transaction's connection, or a new open connection the caller disposes.</summary>
        internal NpgsqlConnection OpenConnection(out bool owned)
        {
            if (m_transaction != null)
            {
                owned = false;
                return m_connection;
            }
            NpgsqlConnection connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            owned = true;
            return connection;
        }

        internal NpgsqlTransaction Transaction { get { return m_transaction; } }

        public Result BeginTransaction(string name)
        {
            try
            {
                if (m_depth == 0)
                {
                    m_connection = new NpgsqlConnection(ConnectionString);
                    m_connection.Open();
                    m_transaction = m_connection.BeginTransaction();
                    m_rollbackOnly = false;
                }
                m_depth++;
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, CommonResultCodes.System, ResultSeverity.Error, "BeginTransaction " + name + ": " + ex.Message, ex);
            }
        }

        public Result Commit(string name)
        {
            return End(name, !m_rollbackOnly);
        }

        public Result Rollback(string name)
        {
            m_rollbackOnly = true;
            return End(name, false);
        }

        private Result End(string name, bool commit)
        {
            if (m_depth == 0)
            {
                return new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error, "No transaction " + name + " is open.");
            }
            m_depth--;
            if (m_depth > 0)
            {
                return Result.Success;
            }
            try
            {
                if (commit) m_transaction.Commit(); else m_transaction.Rollback();
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, CommonResultCodes.System, ResultSeverity.Error, "End of transaction " + name + ": " + ex.Message, ex);
            }
            finally
            {
                m_transaction.Dispose();
                m_connection.Dispose();
                m_transaction = null;
                m_connection = null;
            }
        }
    }
}

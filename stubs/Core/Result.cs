// Stand-in for the suite's platform: the result value every platform and module call returns.
namespace Welririx.Core
{
    using System;

    /// <summary>
    /// Outcome of a call: severity and description (the callers' source, code and exception are not
    /// kept: nothing reads them). A success may carry the NoDataFound flag.
    /// </summary>
    public class Result
    {
        private readonly ResultSeverity m_severity;
        private readonly string m_description;
        private readonly bool m_noDataFound;

        public Result(object source, long code, ResultSeverity severity, string message)
            : this(severity, message, false)
        {
        }

        public Result(object source, long code, ResultSeverity severity, string message, Exception ex)
            : this(severity, message, false)
        {
        }

        /// <summary>A failure with the message.</summary>
        public Result(long code, string message)
            : this(ResultSeverity.Error, message, false)
        {
        }

        private Result(ResultSeverity severity, string description, bool noDataFound)
        {
            m_severity = severity;
            m_description = description ?? "";
            m_noDataFound = noDataFound;
        }

        /// <summary>A fresh success each time.</summary>
        public static Result Success
        {
            get { return new Result(ResultSeverity.Success, "", false); }
        }

        /// <summary>A success that found no data.</summary>
        public static Result NoDataFound
        {
            get { return new Result(ResultSeverity.Success, "", true); }
        }

        public string Description { get { return m_description; } }

        public bool IsSuccess { get { return m_severity <= ResultSeverity.Warning; } }

        public bool HasFailed { get { return !IsSuccess; } }

        public bool IsNoDataFound { get { return m_noDataFound; } }

        /// <summary>Joins the descriptions; keeps the worst severity and the NoDataFound flag.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b;
            if (b == null) return a;
            string description = a.m_description.Length == 0 ? b.m_description
                : b.m_description.Length == 0 ? a.m_description : a.m_description + " " + b.m_description;
            return new Result(b.m_severity > a.m_severity ? b.m_severity : a.m_severity, description, a.m_noDataFound || b.m_noDataFound);
        }
    }
}

// Stand-in for the suite's platform: the result value every platform and module call returns.
namespace Welririx.Core
{
    using System;

    /// <summary>
    /// Outcome of a call: severity, code and description. A success may carry the NoDataFound flag.
    /// </summary>
    public class Result
    {
        private readonly ResultSeverity m_severity;
        private readonly long m_code;
        private readonly string m_description;
        private readonly bool m_noDataFound;
        private readonly Exception m_exception;

        public Result(object source, long code, ResultSeverity severity, string message)
            : this(source, code, severity, message, null)
        {
        }

        public Result(object source, long code, ResultSeverity severity, string message, Exception ex)
            : this(severity, code, message, false, ex)
        {
        }

        /// <summary>A failure with the code and message.</summary>
        public Result(long code, string message)
            : this(ResultSeverity.Error, code, message, false, null)
        {
        }

        private Result(ResultSeverity severity, long code, string description, bool noDataFound, Exception ex)
        {
            m_severity = severity;
            m_code = code;
            m_description = description ?? "";
            m_noDataFound = noDataFound;
            m_exception = ex;
        }

        /// <summary>A fresh success each time.</summary>
        public static Result Success
        {
            get { return new Result(ResultSeverity.Success, CommonResultCodes.Success, "", false, null); }
        }

        /// <summary>A success that found no data.</summary>
        public static Result NoDataFound
        {
            get { return new Result(ResultSeverity.Success, CommonResultCodes.NoDataFound, "", true, null); }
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
            Result worst = b.m_severity > a.m_severity ? b : a;
            string description = a.m_description.Length == 0 ? b.m_description
                : b.m_description.Length == 0 ? a.m_description : a.m_description + " " + b.m_description;
            return new Result(worst.m_severity, worst.m_code, description,
                a.m_noDataFound || b.m_noDataFound, worst.m_exception ?? a.m_exception ?? b.m_exception);
        }

        public override string ToString()
        {
            return m_severity + " " + m_code + ": " + m_description;
        }
    }
}

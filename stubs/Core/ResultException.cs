// Stand-in for the suite's platform: an exception that carries a Result.
namespace Welririx.Core
{
    using System;

    public class ResultException : Exception
    {
        public ResultException(Result result)
            : this("", result)
        {
        }

        public ResultException(string message, Result result)
            : base(message + " " + result.Description)
        {
            Result = result;
        }

        public Result Result { get; private set; }
    }
}

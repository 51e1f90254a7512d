// Stand-in for the suite's platform: an exception whose message tells a failed Result's description.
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
        }
    }
}

// Stand-in for the suite's platform: error levels, cast to ResultSeverity by the callers.
namespace Welririx.Core
{
    public enum ErrorLevel
    {
        Error = ResultSeverity.Error
    }
}

// Stand-in for the suite's platform: error levels, cast to ResultSeverity by the callers.
namespace Welririx.Core
{
    public enum ErrorLevel
    {
        Success = ResultSeverity.Success,
        Warning = ResultSeverity.Warning,
        Error = ResultSeverity.Error,
        Critical = ResultSeverity.Critical
    }
}

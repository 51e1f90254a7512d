// Stand-in for the suite's platform: how bad a Result is, from best to worst.
namespace Welririx.Core
{
    public enum ResultSeverity
    {
        Success = 0,
        Warning = 2,
        Alert = 3,
        Error = 4,
        Severe = 5,
        Critical = 6
    }
}

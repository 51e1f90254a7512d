// Stand-in for the suite's platform: comparison of a column with a value.
namespace Welririx.Core.Data
{
    public enum ComparisonOperator
    {
        EqualsTo = 0,
        NotEqualTo = 1,
        LessThan = 2,
        LessThanOrEqual = 3,
        GreaterThan = 4,
        GreaterThanOrEqual = 5
    }
}

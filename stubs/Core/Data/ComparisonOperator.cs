// Stand-in for the suite's platform: comparison of a column with a value.
namespace Welririx.Core.Data
{
    public enum ComparisonOperator
    {
        EqualsTo = 0,
        GreaterThanOrEqual = 1
    }
}

// Stand-in for the suite's platform: the older name of ComparisonOperator, cast to it by callers.
namespace Welririx.Core.Data
{
    public enum OperandEvaluation
    {
        Equal = ComparisonOperator.EqualsTo
    }
}

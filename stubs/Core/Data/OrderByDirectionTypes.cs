// Stand-in for the suite's platform: the older name of OrderByDirection, cast to it by callers.
namespace Welririx.Core.Data
{
    public enum OrderByDirectionTypes
    {
        Desc = OrderByDirection.Descending
    }
}

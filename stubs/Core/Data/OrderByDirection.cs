// Stand-in for the suite's platform: sort direction.
namespace Welririx.Core.Data
{
    public enum OrderByDirection
    {
        Ascending = 0,
        Descending = 1
    }
}

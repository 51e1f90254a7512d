// Stand-in for the suite's platform: how conditions are joined.
namespace Welririx.Core.Data
{
    public enum Concatinator
    {
        AND = 0,
        OR = 1
    }
}

// Stand-in for the suite's platform: the common result codes.
namespace Welririx.Core
{
    public static class CommonResultCodes
    {
        public const long NoDataFound = 1;
        public const long Unknown = 2;
        public const long System = 3;
        public const long UIMethodFailure = 4;
    }
}

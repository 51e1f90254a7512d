// Stand-in for the suite's platform: the values that stand for "no value".
namespace Welririx.Core
{
    using System;

    public static class NullDefault
    {
        public const int IntDefault = 0;
        public const string StringDefault = "";
        public const double DoubleDefault = 0;
        public const bool BoolDefault = false;
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }
}

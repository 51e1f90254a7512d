// Stand-in for the suite's platform: casts that turn null and DBNull into the NullDefault values.
namespace Welririx.Core
{
    using System;
    using System.Globalization;

    public static class Converter
    {
        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        public static string CastToString(object value)
        {
            if (IsNull(value)) return NullDefault.StringDefault;
            if (value is Enum) return Enum.GetName(value.GetType(), value) ?? value.ToString();
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object value)
        {
            if (IsNull(value)) return NullDefault.IntDefault;
            if (value is string)
            {
                int parsed;
                return int.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed) ? parsed : NullDefault.IntDefault;
            }
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static int ConvertToInt32(object value)
        {
            return CastToInt(value);
        }

        public static double CastToDouble(object value)
        {
            if (IsNull(value)) return NullDefault.DoubleDefault;
            if (value is string)
            {
                double parsed;
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed) ? parsed : NullDefault.DoubleDefault;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Formats values with the invariant culture so text does not depend on the machine's locale: 1.5
 * always gives "1.5", never "1,5".
 */
using System;
using System.Globalization;

namespace InfinityWarclicker.Tools
{
    public static class StringExtension
    {
        public static string ToInvariantString<T>(this T value) where T : IConvertible
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToInvariantString<T>(this T value, string format) where T : IFormattable
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}

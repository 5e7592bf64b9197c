// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
using System;
using System.Globalization;
using System.Linq;

namespace COSystemLib.Base
{
    /// <summary>
    /// Null- and DBNull-safe conversions, callable as static methods or as extension methods.
    /// </summary>
    public static class PublicFuction
    {
        public static string CNullToStr(this object v)
        {
            return v == null || v == DBNull.Value ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static int CNullToInt(this object v)
        {
            return (int)CNullToDec(v);
        }

        public static long CNullToInt64(this object v)
        {
            return (long)CNullToDec(v);
        }

        public static decimal CNullToDec(this object v)
        {
            if (v is bool b)
            {
                return b ? 1 : 0;
            }
            decimal result;
            return decimal.TryParse(CNullToStr(v), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Turns a list of IDs separated by commas, semicolons, bars or blanks into "1,2,3" for an IN (…).
        /// </summary>
        public static string FormatStrIN(string ids)
        {
            return string.Join(",", CNullToStr(ids).Split(new[] { ',', ';', '|', ' ', '，' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
        }
    }
}

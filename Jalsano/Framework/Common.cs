using System;
using System.Globalization;

namespace Jalsano.Framework
{
    public static class Common
    {
        public static readonly DateTime DefaultDate = new DateTime(1900, 1, 1);

        public static int ConvertToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        public static string ConvertToString(int value)
        {
            return value.ToString();
        }

        public static double ConvertToDouble(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static DateTime ConvertToDateTime(string value)
        {
            DateTime result;
            return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DefaultDate;
        }
    }
}

/*
 * Counts the decimal places of a decimal from its string form and formats prices to at least two
 * places.
 */
using System;
using FENRARA.Common.Utils;

namespace FENRARA.Frame.Utils
{
    public class MathEx
    {
        public static int decimalCount(decimal dec)
        {
            string str = dec.ToString() ?? "";

            if (str.IndexOf('.') >= 0) return str.Length - str.IndexOf('.') - 1;
            else return 0;
        }

        public static string PriceFormat(decimal price)
        {
            // Example: 1234.5 has one place and prints with N2 as 1,234.50 in an en-US culture,
            // while 1.2345 has four and prints as 1.2345.
            return decimalCount(price) < 2 ? price.ToString("N2") : price.ToString();
        }
    }
}

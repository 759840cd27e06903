/*
 * Converts field values, usually strings from received FIX data, into typed values by calling
 * ToString on the object and then the target type's TryParse. The numeric and boolean converters
 * map null, empty or unparsable input to the type's default (0 or false), so a failed parse cannot
 * be told apart from a genuine zero. Parsing follows the current culture's number formats.
 */
using System;

namespace FENRARA.Common.Model.Fix
{
    /// <summary>
    /// 收到的fix数据，基本上都转成了string。该类将string类型的数据转换为请求的数据类型
    /// </summary>
    public class DataTypeConverter
    {
        /// <summary>
        /// 转换为string类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>string类型的数据</returns>
        public static string ToString(Object o)
        {
            if (o == null)
                return null;

            // Null in gives null out; the ?? only matters for an object whose ToString returns
            // null, which becomes an empty string.
            return (o.ToString() ?? "");
        }

        /// <summary>
        /// 转换为Int类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Int类型的数据</returns>
        public static Int32 ToInt(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Int32 val = 0;
            // TryParse with the default integer style rejects a decimal point, so "12.5" yields 0,
            // as does "3000000000" because it overflows Int32.
            Int32.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Float类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Float类型数据</returns>
        public static Single ToFloat(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            float val = 0; ;
            // The decimal and group separators accepted here come from the current thread culture,
            // so the same text can parse differently on another machine setting.
            Single.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Double类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Double类型的数据</returns>
        public static double ToDouble(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            double val = 0.0;
            double.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Char类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Char类型的数据</returns>
        public static Char ToChar(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            char val = '?';
            // TryParse overwrites the '?' start value: the input must be exactly one character,
            // otherwise the result is '\0'. Example: "B" gives 'B', while "AB" or null gives '\0'.
            Char.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Boolean类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Boolean类型的数据</returns>
        public static Boolean ToBool(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Boolean val = false;
            // Only "true" or "false" in any letter case, with surrounding whitespace allowed,
            // parse; "1" or "Y" give false.
            Boolean.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Decimal类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Decimal类型的数据</returns>
        public static Decimal ToDecimal(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Decimal val = 0.0m;
            // The default decimal style allows no exponent, so "1e3" yields 0m, while "1,000.5"
            // parses under a culture using those separators.
            Decimal.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Short类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Short类型的数据</returns>
        public static Int16 ToShort(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Int16 val = 0;
            // The Int16 range is -32768 to 32767; "40000" overflows and returns 0.
            Int16.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Long类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Long类型的数据</returns>
        public static Int64 ToLong(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Int64 val = 0;
            Int64.TryParse(strval, out val);
            return val;
        }

        /// <summary>
        /// 转换为Byte类型
        /// </summary>
        /// <param name="o">待转换的对象</param>
        /// <returns>Byte类型的数据</returns>
        public static Byte ToByte(Object o)
        {
            string strval = (o == null ? "" : o.ToString());
            Byte val = 0;
            // "-1" and "256" fall outside 0 to 255 and both return 0.
            Byte.TryParse(strval, out val);
            return val;
        }
    }
}

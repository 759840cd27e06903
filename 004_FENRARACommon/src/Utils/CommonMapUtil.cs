/*
 * Gathers shared string constants, a repeating-key XOR transform for text, and static helpers that
 * turn code values into display labels and loosely convert strings to numbers, dates and shortened
 * times. CommonMapUtil serves label lists from hard-coded switch cases through a static cache:
 * FindEnum and GetComboSource both go through CreateBindSource, which builds a list with
 * InitByEnum on the first request for a type name and stores it. Most converters swallow parse
 * failures and return a fallback such as 0, null, the input string, DateTime.MinValue or
 * DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FENRARA.Common.Utils
{
	/// <summary>
	/// Queue的名字
	/// </summary>
	public class Consts
	{
		/// <summary>
		/// 发布订阅 行情topic
		/// </summary>
		public static readonly string Topic_Clear = "STC_Clear";
        public static readonly string BNC = "BNC";
        public static readonly string NCD = "NCD";
        public static readonly string BCO = "BCO";
        public static readonly string ABS = "ABS";
	}


	/// <summary>
	/// Each char is XORed with a key char, and XOR undoes itself, so applying the same key twice
	/// restores the text; the encrypt and decrypt methods perform the same transform and differ
	/// only in their input and return types.
	/// </summary>
	public class TextEncryptHelper
	{
		/// <summary>
		/// 加密TEXT数据
		/// </summary>
		/// <param name="content">要加密的数据字符串</param>
		/// <param name="secretKey">密钥</param>
		/// <returns>加密后的新数据</returns>
		public static char[] TextEncryptBinary(string content, string secretKey)
		{
			char[] ChrArrContent = content.ToCharArray();
			char[] ChrArrSecretKey = secretKey.ToCharArray();
			for (int i = 0; i < ChrArrContent.Length; i++)
			{
				// Key chars cycle by index: with a 3-char key, content index 4 uses key[4 % 3],
				// which is key[1]. An empty key makes the modulo throw DivideByZeroException.
				ChrArrContent[i] ^= ChrArrSecretKey[i % ChrArrSecretKey.Length];
			}
			return ChrArrContent;
		}
		/// <param name="content">解密前的数据字符串</param>
		/// <param name="secretKey">密钥</param>
		/// <returns>解密后的数据字符串</returns>
		public static string TextDecryptBinary(string content, string secretKey)
		{
			char[] ChrArrContent = content.ToCharArray();
			char[] ChrArrSecretKey = secretKey.ToCharArray();
			for (int i = 0; i < ChrArrContent.Length; i++)
			{
				ChrArrContent[i] ^= ChrArrSecretKey[i % ChrArrSecretKey.Length];
			}
			return new string(ChrArrContent);
		}
		/// <summary>
		/// This overload works on the caller's array in place, so afterwards data holds the result
		/// rather than the original chars.
		/// </summary>
		public static string TextDecryptBinary(char[] data, string secretKey)
		{
			char[] ChrArrSecretKey = secretKey.ToCharArray();
			for (int i = 0; i < data.Length; i++)
			{
				data[i] ^= ChrArrSecretKey[i % ChrArrSecretKey.Length];
			}
			return new string(data);
		}
		public static string TextDecryptBinary(Byte[] content, string secretKey)
		{
			// The bytes are first decoded as UTF-8, so the XOR acts on the decoded chars, not on
			// the raw bytes.
			char[] ChrArrContent = System.Text.Encoding.UTF8.GetChars(content);
			char[] ChrArrSecretKey = secretKey.ToCharArray();
			for (int i = 0; i < ChrArrContent.Length; i++)
			{
				ChrArrContent[i] ^= ChrArrSecretKey[i % ChrArrSecretKey.Length];
			}
			return new string(ChrArrContent);
		}
	}
    public class CommonMapUtil
    {
        /// <summary>
        /// Keyed by the type name exactly as passed, while InitByEnum matches it
        /// case-insensitively, so "Side" and "side" get separate entries with equal contents.
        /// </summary>
        private static readonly Dictionary<string, List<KeyValuePair<string, string>>> BindSourceCache = new Dictionary<string, List<KeyValuePair<string, string>>>();

        public static void ClearComboSource()
        {
            BindSourceCache.Clear();
        }

        /// <summary>
        /// Maps a code to its label by linear scan, e.g. FindEnum("2", "side") returns "Ofr"; an
        /// unknown type name or an absent code returns key unchanged.
        /// </summary>
        public static string FindEnum(string key,string param)
        {
            List<KeyValuePair<string, string>> list = GetComboSource(param);
            if (list == null)
            {
                return key;
            }
            foreach (KeyValuePair<string, string> item in list)
            {
                if (item.Key == key)
                {
                    return item.Value;
                }
            }
            return key;
        }

        public static List<KeyValuePair<string, string>> GetComboSource(string typeName)
        {
            return CreateBindSource(typeName);
        }

        private static List<KeyValuePair<string, string>> CreateBindSource(string typeName)
        {
            List<KeyValuePair<string, string>> result;
            // A hit returns the same list instance every time, so a caller that changes it changes
            // what later lookups see; a null typeName throws here before reaching InitByEnum.
            if (BindSourceCache.TryGetValue(typeName, out result))
            {
                return result;
            }
            result = InitByEnum(typeName);
            // Unknown names give null and are not cached, so every request for them runs
            // InitByEnum again.
            if (result == null)
            {
                return null;
            }
            return BindSourceCache[typeName] = result;
        }

        private static List<KeyValuePair<string, string>> InitByEnum(string typeName)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            if(!string.IsNullOrEmpty(typeName))
            {
                // Names are compared in lower case; each call builds a new list in the order
                // shown, and a name with no matching case falls through to null.
                switch(typeName.ToLower())
                {
                    case "side":
                        {
                            list.Add(new KeyValuePair<string, string>("1", "Bid"));
                            list.Add(new KeyValuePair<string, string>("2", "Ofr"));
                            list.Add(new KeyValuePair<string, string>("X", "TKN"));
                            list.Add(new KeyValuePair<string, string>("Y", "GVN"));
                            list.Add(new KeyValuePair<string, string>("Z", "TRD"));
                            return list;
                        }
                    case "settletype":
                        {
                            list.Add(new KeyValuePair<string, string>("1", "T+0"));
                            list.Add(new KeyValuePair<string, string>("2", "T+1"));
                            list.Add(new KeyValuePair<string, string>("3", "明天+0"));
                            list.Add(new KeyValuePair<string, string>("4", "明天+1"));
                            return list;
                        }
                    case "venues":
                        {
                            list.Add(new KeyValuePair<string, string>("TPSC", "国利"));
                            list.Add(new KeyValuePair<string, string>("CTTJ", "信唐"));
                            list.Add(new KeyValuePair<string, string>("CNEX", "国际"));
                            list.Add(new KeyValuePair<string, string>("CCTB", "中诚"));
                            list.Add(new KeyValuePair<string, string>("PTCN", "平安"));
                            list.Add(new KeyValuePair<string, string>("ODM", "X-Bond"));
                            list.Add(new KeyValuePair<string, string>("IDB", "销售"));
                            list.Add(new KeyValuePair<string, string>("QDM", "RFQ"));
                            list.Add(new KeyValuePair<string, string>("HTQDM", "RFQ"));
                            list.Add(new KeyValuePair<string, string>("INNER", "内部"));
                            list.Add(new KeyValuePair<string, string>("QDMESP", "双边做市"));
                            list.Add(new KeyValuePair<string, string>("MANUAL", "人工"));
                            list.Add(new KeyValuePair<string, string>("QUANT", "量化"));
                            return list;
                        }
                    case "dealpermission":
                        {
                            list.Add(new KeyValuePair<string, string>("TPSC", "401002"));
                            list.Add(new KeyValuePair<string, string>("CTTJ", "401001"));
                            list.Add(new KeyValuePair<string, string>("CNEX", "401003"));
                            list.Add(new KeyValuePair<string, string>("CCTB", "401004"));
                            list.Add(new KeyValuePair<string, string>("PTCN", "401005"));
                            list.Add(new KeyValuePair<string, string>("ODM", "X-Bond"));
                            list.Add(new KeyValuePair<string, string>("IDB", "销售"));
                            list.Add(new KeyValuePair<string, string>("QDM", "RFQ"));
                            list.Add(new KeyValuePair<string, string>("HTQDM", "RFQ"));
                            list.Add(new KeyValuePair<string, string>("INNER", "内部"));
                            list.Add(new KeyValuePair<string, string>("QDMESP", "双边做市"));
                            list.Add(new KeyValuePair<string, string>("MANUAL", "人工"));
                            list.Add(new KeyValuePair<string, string>("QUANT", "量化"));
                            return list;
                        }
                    case "ordstatus":
                        {
                            list.Add(new KeyValuePair<string, string>("N", "新增"));
                            list.Add(new KeyValuePair<string, string>("0", "正常"));
                            list.Add(new KeyValuePair<string, string>("4", "撤销"));
                            list.Add(new KeyValuePair<string, string>("8", "拒绝"));
                            list.Add(new KeyValuePair<string, string>("1", "部分成交"));
                            list.Add(new KeyValuePair<string, string>("2", "全部成交"));
                            list.Add(new KeyValuePair<string, string>("S", "报价中"));
                            list.Add(new KeyValuePair<string, string>("6", "撤销中"));
                            list.Add(new KeyValuePair<string, string>("C", "异常"));
                            return list;
                        }
                    case "firmflag":
                        {
                            list.Add(new KeyValuePair<string, string>("0", "nonfirm"));
                            list.Add(new KeyValuePair<string, string>("1", "firm"));
                            return list;
                        }
                    case "venueordstatus":
                        {
                            list.Add(new KeyValuePair<string, string>("N", "新增"));
                            list.Add(new KeyValuePair<string, string>("0", "待处理"));
                            list.Add(new KeyValuePair<string, string>("3", "处理中"));
                            list.Add(new KeyValuePair<string, string>("1", "部分成交"));
                            list.Add(new KeyValuePair<string, string>("2", "已成交"));
                            list.Add(new KeyValuePair<string, string>("4", "已撤销"));
                            list.Add(new KeyValuePair<string, string>("6", "待撤销"));
                            list.Add(new KeyValuePair<string, string>("7", "撤销中"));
                            list.Add(new KeyValuePair<string, string>("8", "已拒绝"));
                            return list;
                        }
                    case "venuestatus":
                        {
                            // Holds the same codes and labels as venueordstatus with key and value
                            // swapped, so a label looks up its code.
                            list.Add(new KeyValuePair<string, string>("新增", "N"));
                            list.Add(new KeyValuePair<string, string>("待处理", "0"));
                            list.Add(new KeyValuePair<string, string>("处理中", "3"));
                            list.Add(new KeyValuePair<string, string>("部分成交", "1"));
                            list.Add(new KeyValuePair<string, string>("已成交", "2"));
                            list.Add(new KeyValuePair<string, string>("已撤销", "4"));
                            list.Add(new KeyValuePair<string, string>("待撤销", "6"));
                            list.Add(new KeyValuePair<string, string>("撤销中", "7"));
                            list.Add(new KeyValuePair<string, string>("已拒绝", "8"));
                            return list;
                        }
                    case "rejecterreason":
                        {
                            list.Add(new KeyValuePair<string, string>("5", "10006"));//无交易员
                            list.Add(new KeyValuePair<string, string>("4", "10007"));//价格滑动超出设置
                            list.Add(new KeyValuePair<string, string>("6", "10008"));//限价委托-买入价格小于市场价
                            list.Add(new KeyValuePair<string, string>("7", "10009"));//限价委托-卖出价格大于市场价
                            list.Add(new KeyValuePair<string, string>("8", "10005"));//其他原因
                            return list;
                        }
                    case "sourcetrader":
                        {
                            list.Add(new KeyValuePair<string, string>("TPSC", "报价方1"));
                            list.Add(new KeyValuePair<string, string>("PTCN", "报价方2"));
                            list.Add(new KeyValuePair<string, string>("CCTB", "报价方3"));
                            list.Add(new KeyValuePair<string, string>("CTTJ", "报价方4"));
                            list.Add(new KeyValuePair<string, string>("CNEX", "报价方5"));
                            list.Add(new KeyValuePair<string, string>("STBM", "报价方6"));
                            list.Add(new KeyValuePair<string, string>("CFETS", "CFETS"));
                            return list;
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// 数字对象转string
        /// </summary>
        /// <param name="obj">输入的数字对象</param>
        /// <returns>如果能转成string,返回，否则返回空字符串</returns>
        public static string ConvertToString(Object obj)
        {
            // Null gives an empty string; any other object uses its own ToString.
            if (obj != null)
                return obj.ToString();
            return string.Empty;
        }

        /// <summary>
        /// 数字对象转string
        /// </summary>
        /// <param name="obj">数字对象</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>如果能转成string,返回，否则返回默认值</returns>
        public static string ConvertToString(Object obj, string defaultValue)
        {
            // Falls back to defaultValue when obj is null or its text is empty.
            if (obj != null && obj.ToString().Length > 0)
                return obj.ToString();
            return defaultValue;
        }
        public static int ConvertToInt(Object obj)
        {
            try
            {
                // Parsing through double accepts strings such as "12.7"; Convert.ToInt32(double)
                // rounds to the nearest integer with halves going to even, so "2.5" gives 2 and
                // "3.5" gives 4. Null, unparsable or out-of-range input returns 0.
                if (obj != null)
                    return Convert.ToInt32(Convert.ToDouble(obj));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static long ConvertToLong(string obj)
        {
            try
            {
                // Takes the same double route as ConvertToInt under the current culture; a null
                // string converts to 0 and a failure also returns 0, so the two cannot be told
                // apart.
                return Convert.ToInt64(Convert.ToDouble(obj));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static decimal? ConvertToDecimalOrNull(string obj)
        {
            try
            {
                decimal dec = 0;
                // Returns null rather than 0 when parsing fails, letting callers tell "0" from bad
                // input.
                if (decimal.TryParse(obj, out dec))
                    return dec;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static decimal ConvertToDecimal(string obj)
        {
            try
            {
                decimal dec = 0;
                // A failed TryParse sets dec to 0, so bad or null input returns 0.
                decimal.TryParse(obj, out dec);
                return dec;
            }
            catch (Exception)
            {
            }
            return decimal.Zero;
        }
        
        public static string formatString(string obj,int decimals)
        {
            try
            {
                decimal dec = 0;
                // Formats with "N" and the given decimal count, grouping digits by the current
                // culture, e.g. "1234.5" with 2 gives "1,234.50" under an en-US culture; input
                // that is not a decimal comes back unchanged.
                if (decimal.TryParse(obj, out dec))
                    return dec.ToString("N" + decimals.ToString());
                return obj;
            }
            catch (Exception)
            {
            }
            return obj;

        }

        public static double ConvertToDouble(string obj)
        {
            try
            {
                double db = 0;
                // double.TryParse sets db to 0 on failure, so bad input returns 0 without reaching
                // the catch.
                double.TryParse(obj, out db);
                return db;
            }
            catch (Exception ex)
            {
                LogHelper.Error("转换" + ex);
            }
            return 0.0;
        }

        public static DateTime ConvertToDateTime(string obj)
        {
            try
            {
                // Unparsable or null input returns the current local time instead of throwing.
                return DateTime.Parse(obj);
            }
            catch (Exception)
            {
            }
            return DateTime.Now;
        }
        public static string ConvertTime2(string obj)
        {
            try
            {
                var dateTime = DateTime.Parse(obj);
                var datetmp = dateTime.Date;
                // A timestamp on today's local date shows the time only; any other date adds month
                // and day, and unparsable input is returned as given.
                if (datetmp.Equals(DateTime.Now.Date))
                {
                    return dateTime.ToString("HH:mm:ss");
                }
                return dateTime.ToString("MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
            }
            return obj;
        }
        public static string ConvertTime(string time)
        {
            try
            {
                // Splitting on spaces and dots separates the time from a leading date part and
                // from trailing fractions, e.g. "3:13:12.500" gives "3:13:12" and "500".
                var arr = time.Split(new string[] { " ", "." }, StringSplitOptions.RemoveEmptyEntries);
                // Input that yields a single token, such as "3:13:12" with no space or fraction,
                // skips all reshaping and comes back unpadded; null fails in Split and comes back
                // as null.
                if(arr != null && arr.Length>1)
                {
                    // 修改 GridView、OPICS时间 MM-dd/HH:mm:ss -> HH:mm:ss
                    time = time.Contains("/") ? arr[1] : arr[0];
                    //补齐 0:00:00 3:13:12 
                    arr = time.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                    // Only a three-part time with a one-digit hour is padded, so "3:13:12" taken
                    // from "3:13:12.500" becomes "03:13:12".
                    if(arr != null && arr.Length >2)
                    {
                        if(arr[0].Length == 1)
                        {
                            time = string.Format("0{0}:{1}:{2}", arr[0], arr[1], arr[2]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return time;
        }

        public static DateTime ConvertToDateTime(string year, string month, string day)
        {
            try
            {
                int iyear = 0;
                int imon = 0;
                int iday = 0;
                DateTime dt = DateTime.MinValue;
                // Any part that is not an integer leaves the result at DateTime.MinValue; integers
                // that form no real date, e.g. month "13", throw in the constructor and also yield
                // DateTime.MinValue.
                if (int.TryParse(year, out iyear)
                    && int.TryParse(month, out imon)
                    && int.TryParse(day, out iday)
                    )
                {
                    dt = new DateTime(iyear, imon, iday);

                }
                return dt;
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }

        public static string ParseTimeString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Strings longer than 10 chars keep their first 10 with dashes removed, turning
                // "yyyy-MM-dd HH:mm" into "yyyyMMdd"; shorter strings, null and empty come back as
                // given.
                if (str.Length > 10)
                {
                    return str.Substring(0, 10).Replace("-", "");
                }
            }
            return str;
        }

        /// <summary>
        /// yyyyMMdd转换为datetime
        /// </summary>
        public static DateTime ConvertToDateTime2(string dateStr)
        {
            try
            {
                // Only 8-char input is split into 4, 2 and 2 chars; any other length or null
                // returns DateTime.Now, while 8 chars that are not all digits return
                // DateTime.MinValue from the three-part overload.
                if (dateStr.Length == 8)
                {
                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);
                    return ConvertToDateTime(year, month, day);
                }
            }
            catch
            {
                return DateTime.Now;
            }
            return DateTime.Now;
        }

        public static string ConvertTimeFormat(string time)
        {
            string result = time;
            // Drops the last four chars of anything longer than 19, so "yyyy-MM-dd HH:mm:ss.fff"
            // (23 chars) becomes "yyyy-MM-dd HH:mm:ss"; null throws.
            if (time.Length > 19)
            {
                result = time.Substring(0, (time.Length - 4));
            }
            return result;
        }
        /// <summary>
        /// 是否整数或者浮点数
        /// </summary>
        public static bool IsNumeric(string value)
        {
            // Accepts an optional sign, digits and at most one dot anywhere among them, e.g.
            // "-12.5" or ".5"; null and empty give false.
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }


        /// <summary>
        /// 根据给定的位数判断是不是数字
        /// </summary>
        public static bool IsNumber(string s, int precision, int scale)
        {
            // Precision and scale both 0 return false before any pattern is built.
            if (precision == 0 && scale == 0)
            {
                return false;
            }
            // With precision 3 and scale 2 the pattern becomes (^\d{1,3}\.\d{0,2}$)|(^\d{1,3}$),
            // so "123.45", "123." and "123" match but "1234" and "1.234" do not; scale 0 keeps
            // only the integer branch.
            string pattern = "(^\\d{1," + precision + "}";

            if (scale > 0)
            {
                pattern += "\\.\\d{0," + scale + "}$)|" + pattern;
            }
            pattern += "$)";
            return Regex.IsMatch(s, pattern);
        }
        /// <summary>
        /// 根据给定的位数判断是不是负数
        /// </summary>
        public static bool IsNegative(string s, int precision, int scale)
        {
            if (precision == 0 && scale == 0)
            {
                return false;
            }
            // Builds the same pattern shape as IsNumber with a leading minus in each branch, so
            // with precision 2 and scale 1 "-12.5" matches while "12.5" does not.
            string pattern = "(^-\\d{1," + precision + "}";

            if (scale > 0)
            {
                pattern += "\\.\\d{0," + scale + "}$)|" + pattern;
            }
            pattern += "$)";
            return Regex.IsMatch(s, pattern);
        }
    }
}

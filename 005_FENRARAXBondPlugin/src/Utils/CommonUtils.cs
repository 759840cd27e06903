/*
 * Provides static helpers for a WPF bond plugin. They search a shared bond table kept in the
 * application object store, convert strings to numbers and dates with fallbacks instead of
 * exceptions, walk the visual tree, assign window icons per thread, test a scroll viewer's
 * position, label bond categories, and translate settlement types and dates. Every bond lookup
 * fetches the same SortedDictionary under one key and locks that instance while it enumerates. The
 * settlement helpers chain together: ConvertToDateTime2 parses eight-character dates for
 * SetSettleType and FormatSettlType, while CalSettlDate and CalTradeDate hand requests to
 * CalHandler.Instance.
 */
using FENRARA.Common.Handler.Cal;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Cal;
using FENRARA.Common.Utils;
using FENRARA.Frame.Common;
using FENRARA.Frame.Enums;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Command;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FENRARA.XBond.Plugin.Utils
{
    public class CommonUtils
    {
        /// <summary>
        /// A single command instance shared by every caller, created when the class is first used.
        /// </summary>
        public static PopupWindowCommand PopupWindowCommand = new PopupWindowCommand();

        /// <summary>
        /// Key of the shared bond table in AppUtils.Application. Each lookup here casts the stored
        /// object to SortedDictionary&lt;string, BondsInfoPo&gt;, so a missing entry or an object
        /// of another type reads as null.
        /// </summary>
        private const String BondKey = "2_Bond";

        /// <summary>
        /// Maps the search text given to GetBondsInfoPoBySecurityID to the bond it first matched.
        /// Nothing in this class removes entries, so a cached answer is returned even if the shared
        /// table changes later.
        /// </summary>
        private static Dictionary<string, BondsInfoPo> bondsInfoWithSecurityIDDic = new Dictionary<string, BondsInfoPo>();

        /// <summary>
        /// Matches keys case-insensitively as substrings, in the table's sorted key order, and
        /// stops once the count reaches resultNum. For example, keys "A1", "B1", "C1" with
        /// condition "1" and resultNum 2 give the bonds for "A1" and "B1".
        /// </summary>
        public static List<BondsInfoPo> GetBondsInfoPo(string condition, int resultNum)
        {
            List<BondsInfoPo> infos = new List<BondsInfoPo>();
            var allbonds = AppUtils.Application.GetObject(BondKey) as SortedDictionary<string, BondsInfoPo>;
            if (allbonds == null) return infos;
            // Locks the table instance itself, so this enumeration cannot overlap other code that
            // locks the same object.
            lock (allbonds)
            {
                int count = 0;
                foreach (var key in allbonds.Keys)
                {
                    if (key.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        count++;
                        infos.Add(allbonds[key]);
                    }
                    // The limit is tested after every key, whether that key matched or not.
                    if (count >= resultNum) break;
                }
            }
            return infos;
        }

        /// <summary>
        /// Checks the cache first. Otherwise it takes the first key in sorted order that contains
        /// securityID, using an ordinal, case-sensitive substring test, then caches and returns
        /// that bond. A short ID can therefore match a longer key that contains it. A null
        /// securityID makes the dictionary throw ArgumentNullException.
        /// </summary>
        public static BondsInfoPo GetBondsInfoPoBySecurityID(string securityID)
        {
            if (bondsInfoWithSecurityIDDic.ContainsKey(securityID))
            {
                return bondsInfoWithSecurityIDDic[securityID];
            }
            // Like the search methods, a bond list that is not yet registered gives null.
            var allbonds = AppUtils.Application.GetObject(BondKey) as SortedDictionary<string, BondsInfoPo>;
            if (allbonds == null) return null;
            lock (allbonds)
            {
                // Where is lazy; it is evaluated by ToArray and First, and both run inside the
                // lock.
                var pairs = allbonds.Where(item => item.Key.Contains(securityID));
                if (pairs != null && pairs.ToArray().Count() > 0)
                {
                    var bondsInfo = pairs.First().Value;
                    bondsInfoWithSecurityIDDic[securityID] = bondsInfo;
                    return bondsInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the live shared instance, the same object the search methods lock, not a copy.
        /// </summary>
        public static SortedDictionary<string, BondsInfoPo> GetAllBaseBondsInfo()
        {
            return AppUtils.Application.GetObject(BondKey) as SortedDictionary<string, BondsInfoPo>;
        }

        private static string IsEndOfLoadFromDBKey = "2_IsEndOfLoadFromDB";
        public static bool IsEndofLoadFromDB()
        {
            if (IsEndOfLoadFromDBKey == null) return false;
            var flagList = AppUtils.Application.GetObject(IsEndOfLoadFromDBKey) as List<Boolean>;
            // Returns true only when the first element of the stored flag list is true; a missing
            // list or an empty one returns false.
            if (flagList != null && flagList.Count > 0 && flagList[0]) return true;
            else return false;
        }

        public static string ConvertToString(object obj)
        {
            if (obj != null)
            {
                return obj.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public static int ConvertToInt(string obj)
        {
            try
            {
                return Convert.ToInt32(Convert.ToDouble(obj));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same path as ConvertToInt but to Int64. Because the value passes through double,
        /// integers beyond about 15 significant digits lose precision.
        /// </summary>
        public static long ConvertToLong(string obj)
        {
            try
            {
                return Convert.ToInt64(Convert.ToDouble(obj));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 转化为Decimal 或 空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static decimal? ConvertToDecimalOrNull(string obj)
        {
            // TryParse does not throw on null, so null, empty and unparseable text all reach the
            // final return null, while "0" gives 0.
            try
            {
                decimal result = 0;
                if (decimal.TryParse(obj, out result))
                {
                    return result;
                }
            }
            catch { }
            return null;
        }

        public static decimal ConvertToDecimal(string obj)
        {
            // A failed parse leaves result at 0, so "0" and "abc" give the same answer;
            // ConvertToDecimalOrNull keeps the two apart.
            try
            {
                decimal result = 0;
                decimal.TryParse(obj, out result);
                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static String formatString(string obj, int decimals)
        {
            try
            {
                decimal result = 0;
                if (decimal.TryParse(obj, out result))
                {
                    // "N" + decimals gives grouped digits with that many decimals, for example
                    // "1234.5" with 2 becomes "1,234.50" in an en-US culture; non-numeric text
                    // comes back unchanged.
                    return result.ToString("N" + decimals.ToString());
                }
                else {
                    return obj;
                }
            }
            catch (Exception)
            {
                return obj;
            }
        }

        public static double ConvertToDouble(string obj)
        {
            try
            {
                // Parses with the current culture, and a failed parse yields 0.
                double result = 0;
                double.TryParse(obj, out result);
                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static DateTime ConvertToDateTime(string obj)
        {
            // Null or unparseable text falls back to DateTimeEx.ServerTime rather than throwing,
            // so a bad input cannot be told apart from a real timestamp.
            try
            {
                return DateTime.Parse(obj);
            }
            catch (Exception)
            {
                return DateTimeEx.ServerTime;
            }
        }

        public static DateTime ConvertToDateTime(string year, string month, string day)
        {
            // Any part that is not an integer leaves the result at DateTime.MinValue. Integers
            // that form an impossible date, such as month 13, make the constructor throw, and that
            // also gives MinValue.
            try
            {
                int yearInt = 0;
                int monthInt = 0;
                int dayInt = 0;
                DateTime result = DateTime.MinValue;
                if (int.TryParse(year, out yearInt) && int.TryParse(month, out monthInt) && int.TryParse(day, out dayInt))
                {
                    result = new DateTime(yearInt, monthInt, dayInt);
                }
                return result;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        public static String ParseTimeString(String str)
        {
            // Keeps the first 10 characters and removes hyphens, so a string in "yyyy-MM-dd
            // HH:mm:ss" form becomes "yyyyMMdd". Strings of 10 characters or fewer, null and empty
            // are returned unchanged, hyphens included.
            if ((!string.IsNullOrEmpty(str)) && str.Length > 10)
            {
                return str.Substring(0, 10).Replace("-", "");
            }
            else
            {
                return str;
            }
        }

        public static DateTime ConvertToDateTime2(string dateStr)
        {
            try
            {
                // Only exact eight-character input is split 4/2/2 as yyyyMMdd; any other length,
                // or null, gives DateTimeEx.ServerTime. An eight-character string that is not a
                // real date gives DateTime.MinValue from the three-part overload, not server time.
                if (dateStr != null && dateStr.Length == 8)
                {
                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);
                    return ConvertToDateTime(year, month, day);
                }
            }
            catch
            {
                return DateTimeEx.ServerTime;
            }
            return DateTimeEx.ServerTime;
        }

        public static string ConvertTimeFormat(string time)
        {
            string result = time;
            // Drops the last four characters of anything longer than 19, so "yyyy-MM-dd
            // HH:mm:ss.fff" (23 characters) becomes the 19-character "yyyy-MM-dd HH:mm:ss". time
            // must not be null, because its Length is read directly.
            if (time.Length > 19)
            {
                result = time.Substring(0, time.Length - 4);
            }
            return result;
        }

        /// <summary>
        /// Searches depth first, in child order. It descends only into children that are not T, so
        /// below a T child that fails the predicate nothing is searched. It returns null when no
        /// match is found.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent, Func<T, bool> predicate) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject v = VisualTreeHelper.GetChild(parent, i);
                T child = v as T;
                if (child == null)
                {
                    child = GetVisualChild(v, predicate);
                    if (child != null)
                    {
                        return child;
                    }
                }
                else if (predicate(child))
                {
                    return child;
                }
            }

            return default(T);
        }

        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            // Returns the first T in depth-first pre-order, with no filter, and descends into
            // every child that is not T.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // Starts at obj's visual parent, so obj itself is never tested. A null or empty name
            // matches the nearest ancestor of type T.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is T && (((T)parent).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        public static T GetParentObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            // Walks up the visual parents until it finds a T; it returns null at the root.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// One ImageSource per managed thread ID. WPF objects belong to the thread that created
        /// them, so each UI thread other than the one that owns AppImage gets its own BitmapImage.
        /// </summary>
        private static ConcurrentDictionary<int, ImageSource> iconDic = new ConcurrentDictionary<int, ImageSource>();

        /// <summary>
        /// On the dispatcher thread that owns AppImage, the shared image is used. On any other
        /// thread, a BitmapImage is built from AppImageUri the first time and reused afterwards.
        /// RemoveIcon must run on the same thread, because the entry is keyed by the current thread
        /// ID.
        /// </summary>
        public static void SetIcon(Window win)
        {
            if (LocalEnv.ServerInfo.AppImage.Dispatcher.CheckAccess())
            {
                win.Icon = LocalEnv.ServerInfo.AppImage;
            }
            else
            {
                if (!iconDic.ContainsKey(System.Threading.Thread.CurrentThread.ManagedThreadId))
                {
                    iconDic[System.Threading.Thread.CurrentThread.ManagedThreadId] = new BitmapImage(LocalEnv.ServerInfo.AppImageUri);
                }
                win.Icon = iconDic[System.Threading.Thread.CurrentThread.ManagedThreadId];
            }
        }

        public static void RemoveIcon()
        {
            ImageSource result = null;
            iconDic.TryRemove(System.Threading.Thread.CurrentThread.ManagedThreadId, out result);
        }

        public static bool IsVerticalScrollBarAtButtom(ScrollViewer scrollViewer)
        {
            // The result is true only when the offset is nonzero and offset plus viewport exactly
            // equals the extent. For example, offset 50, viewport 50 and extent 100 give true, but
            // offset 0 gives false even when all the content fits.
            bool verticalBarAtButtom = false;
            double verticalOffset = scrollViewer.VerticalOffset;
            double viewportHeight = scrollViewer.ViewportHeight;
            double extentHeight = scrollViewer.ExtentHeight;
            if (verticalOffset != 0)
            {
                if (verticalOffset + viewportHeight == extentHeight)
                {
                    verticalBarAtButtom = true;
                }
                else
                {
                    verticalBarAtButtom = false;
                }
            }
            else
            {
                verticalBarAtButtom = false;
            }

            // A disabled or hidden vertical bar overrides the result above and counts as at the
            // bottom.
            if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled
                || scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
            {
                verticalBarAtButtom = true;
            }
            return verticalBarAtButtom;
        }

        /// <summary>
        /// Matches lower-cased keys as substrings and keeps only bonds whose flag is "Y", at most
        /// resultNum of them. The limit is tested before adding, so resultNum 0 gives an empty
        /// list.
        /// </summary>
        public static List<BondsInfoPo> GetODMBondsInfoPo(string condition, int resultNum)
        {
            List<BondsInfoPo> infos = new List<BondsInfoPo>();
            var allbonds = AppUtils.Application.GetObject(BondKey) as SortedDictionary<string, BondsInfoPo>;
            if (allbonds == null) return infos;
            lock (allbonds)
            {
                var pairs = allbonds.Where(d => d.Key.ToLower().Contains(condition.ToLower()));
                int count = 0;
                foreach (var pair in pairs)
                {
                    if ("Y".Equals(pair.Value.flag))
                    {
                        if (count >= resultNum) break;
                        infos.Add(pair.Value);
                        count++;
                    }
                }
            }
            return infos;
        }

        public static bool IsNumeric(String value)
        {
            // Sign, digits, a single dot and more digits are all optional, so "+", "." and "-."
            // also pass. Exponents and group separators do not pass.
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }

        public static String FormatPrice(String price)
        {
            // Numeric text is formatted with four grouped decimals, so "1234.5" becomes
            // "1,234.5000" in an en-US culture. Text that passes IsNumeric but does not parse,
            // such as ".", becomes "0.0000".
            if (CommonUtils.IsNumeric(price))
            {
                price = CommonUtils.ConvertToDecimal(price).ToString("N4");
            }
            else if (String.IsNullOrEmpty(price))
            {
                // Null or empty text becomes "--"; any other text is returned as given.
                price = "--";
            }

            return price;
        }

        public static Boolean IsRate(String goodsType)
        {
            // An exact, case-sensitive comparison.
            return ("BNC" == goodsType);
        }

        /// <summary>
        /// 债券分类
        /// </summary>
        /// <param name="bond_subType"></param>
        /// <param name="ent_cor"></param>
        /// <returns></returns>
        public static string GetBondCategoryName(string bond_subType, string ent_cor)
        {
            if (!String.IsNullOrEmpty(bond_subType))
            {
                // bond_subType is upper-cased before matching, but ent_cor is compared
                // case-sensitively as given. Unknown subtypes, and a null or empty one, give
                // string.Empty.
                switch (bond_subType.ToUpper())
                {
                    case "BGB":
                    case "SGB":
                    case "EGB":
                        return "国债";
                    case "SCB":
                        return "央票";
                    case "PBB":
                        return "金融债";
                    case "TLB":
                    case "LLB":
                        return "地方政府债";
                    case "CCP":
                    case "CSP":
                    case "LCP":
                    case "LSP":
                        return "短融";
                    case "CMN":
                    case "LMN":
                        return "中票";
                    case "CEB":
                    case "LEB":
                        // For these subtypes the label depends on ent_cor: "ENT" and "COP" each
                        // select a label, and any other value gives an empty string.
                        if (ent_cor == "ENT")
                        {
                            return "企业债";
                        }
                        else if (ent_cor == "COP")
                        {
                            return "公司债";
                        }
                        return string.Empty;
                    case "PPN":
                        // A null ent_cor gives "PPN", but an empty string or any other value gives
                        // string.Empty.
                        if (ent_cor == "COP")
                        {
                            return "公司债";
                        }
                        else if (ent_cor == null)
                        {
                            return "PPN";
                        }
                        return string.Empty;
                    case "AMP":
                    case "LBS":
                    case "CBS":
                    case "MBS":
                        return "ABS";
                    case "PSB":
                    case "CBB":
                    case "CSB":
                    case "CXB":
                    case "NCB":
                    case "SFB":
                    case "SEB":
                    case "SSB":
                    case "SES":
                    case "HJB":
                        return "金融机构债";
                    case "CCB":
                    case "COB":
                        return "集合债";
                    case "SCV":
                    case "CVB":
                        return "可转债";
                    case "MCD":
                    case "SPD":
                    case "SHD":
                    case "CCD":
                    case "RRD":
                    case "RTD":
                    case "FRD":
                    case "OTD":
                        return "NCD";
                    case "CRM":
                    case "CLN":
                        return "CRM";
                    case "RAB":
                    case "TET":
                    case "INT":
                    case "PDB":
                        return "其他";
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        public static string IsSpotSettle(DateTime createTime, DateTime? selectDate, int selectSettleIndex)
        {
            // Only calendar days are compared, because the time of day is dropped from both
            // values. For example, a createTime one afternoon and a selectDate the next morning
            // give days 1, so index 0 returns "3". Any other combination, or a null selectDate,
            // gives an empty string. The codes are the strings SetSettleType accepts back.
            if (selectDate != null)
            {
                DateTime nowDay = new DateTime(createTime.Year, createTime.Month, createTime.Day);
                int days = (new DateTime(selectDate.Value.Year, selectDate.Value.Month, selectDate.Value.Day) - nowDay).Days;

                if (days == 0 && selectSettleIndex == 0) return "1";
                if (days == 0 && selectSettleIndex == 1) return "2";
                if (days == 1 && selectSettleIndex == 0) return "3";
            }
            return string.Empty;
        }
        public static Boolean IsTomorrow(DateTime createTime, DateTime? selectDate, int selectSettleIndex)
        {
            Boolean result = false;
            // Compares dates as yyyyMMdd strings. The result is true for the day after createTime
            // with index 0, or for the same day with index 1.
            if (selectDate != null)
            {
                String nowDayAddOne = createTime.AddDays(1).ToString("yyyyMMdd");
                String settleDateStr = selectDate.Value.ToString("yyyyMMdd");
                String nowDay = createTime.ToString("yyyyMMdd");
                if ((nowDayAddOne.CompareTo(settleDateStr) == 0 && selectSettleIndex == 0) ||
                    (nowDay.CompareTo(settleDateStr) == 0 && selectSettleIndex == 1))
                {
                    result = true;
                }
            }
            return result;
        }

        public static void SetSettleType(string settlType, string tradeDate, out DateTime selectDateTime, out int selectIndex)
        {
            // Defaults to the parsed tradeDate with index 0. Codes "1" and "3" keep index 0, and
            // codes "2" and "4" set index 1.
            var result = ConvertToDateTime2(tradeDate);
            selectDateTime = result;
            selectIndex = 0;
            if (settlType == "1")
            {
                selectDateTime = result;
                selectIndex = 0;
                return;
            }

            if (settlType == "2")
            {
                selectDateTime = result;
                selectIndex = 1;
                return;
            }

            if (settlType == "3")
            {
                selectDateTime = result;
                selectIndex = 0;
                return;
            }

            if (settlType == "4")
            {
                selectDateTime = result;
                selectIndex = 1;
                return;
            }

            // Reads the "MM.dd+n" text that FormatSettlType produces, such as "05.20+1", which
            // gives month 5, day 20 and index 1.
            if (settlType != null && settlType.Contains("+"))
            {
                // RemoveEmptyEntries means that text such as "+1" yields one part and is skipped
                // entirely.
                string[] splits = settlType.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                int month = 0;
                int day = 0;
                if (splits != null && splits.Length > 1)
                {
                    //月.日+类型，为日期格式
                    string[] dates = splits[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    if (dates != null && dates.Length > 1)
                    {
                        if (int.TryParse(dates[0], out month) && int.TryParse(dates[1], out day))
                        {
                            try
                            {
                                // The year comes from DateTimeEx.ServerTime, not from tradeDate.
                                // An impossible month or day is caught and leaves the trade date
                                // in place.
                                selectDateTime = new DateTime(DateTimeEx.ServerTime.Year, month, day);
                            }
                            catch (Exception) { }
                        }
                    }

                    // A suffix other than "0" or "1" leaves the index at its default of 0.
                    if (splits[1].Equals("0"))
                    {
                        selectIndex = 0;
                    }
                    else if (splits[1].Equals("1"))
                    {
                        selectIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// 格式化fastSettlType
        /// </summary>
        /// <param name="tradedate"></param>
        /// <param name="fastSettlType"></param>
        /// <returns></returns>
        public static string FormatSettlType(string tradedate, string fastSettlType)
        {
            // Does the reverse of SetSettleType. Codes "1" and "3" become the trade date as
            // "MM.dd+0", and codes "2" and "4" become "MM.dd+1". If tradeDate is not eight
            // characters, the date shown is DateTimeEx.ServerTime. Any other value is returned
            // unchanged, including text that is already formatted.
            DateTime t = CommonUtils.ConvertToDateTime2(tradedate);
            if (fastSettlType == "1" || fastSettlType == "3")
            {
                return t.ToString("MM.dd") + "+0";
            }
            if (fastSettlType == "2" || fastSettlType == "4")
            {
                return t.ToString("MM.dd") + "+1";
            }
            return fastSettlType;
        }

        public static String CalSettlDate(String baseDate, String settleType, out String newSettleType)
        {
            newSettleType = settleType;
            try
            {
                // baseDate is set only when it is non-empty; otherwise the request carries just
                // the settlement type.
                CalWeekDateReq request = new CalWeekDateReq();
                request.settlementType = settleType;
                if (!string.IsNullOrEmpty(baseDate))
                {
                    request.baseDate = baseDate;
                }

                // On success the out parameter takes settlementType2 and the settlement date is
                // returned. When Data is null, or any exception occurs, the error is logged,
                // string.Empty is returned, and newSettleType keeps the input value.
                CalWeekDateResult result = CalHandler.Instance.calSettlementDate(request);
                if ((request != null) && (result.Data != null))
                {
                    newSettleType = result.Data.settlementType2;
                    return result.Data.settlementDate;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return string.Empty;
        }

        public static String CalTradeDate(String settleType)
        {
            try
            {
                // A null or empty settleType skips the handler call and returns string.Empty.
                if (!string.IsNullOrEmpty(settleType))
                {
                    CalWeekDateReq request = new CalWeekDateReq();
                    request.settlementType = settleType;

                    // Uses the same settlement calculation as CalSettlDate without a base date,
                    // but returns the deal date.
                    CalWeekDateResult result = CalHandler.Instance.calSettlementDate(request);
                    if ((request != null) && (result.Data != null))
                    {
                        return result.Data.dealDate;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Like GetODMBondsInfoPo without the flag filter: case-insensitive substring match on
        /// keys, in sorted order, with the limit tested before adding, so resultNum 0 gives an
        /// empty list.
        /// </summary>
        public static List<BondsInfoPo> GetTransBondsInfoPo(string condition, int resultNum)
        {
            List<BondsInfoPo> infos = new List<BondsInfoPo>();
            var allbonds = AppUtils.Application.GetObject(BondKey) as SortedDictionary<string, BondsInfoPo>;
            if (allbonds == null) return infos;
            lock (allbonds)
            {
                var pairs = allbonds.Where(d => d.Key.ToLower().Contains(condition.ToLower()));
                int count = 0;
                foreach (var pair in pairs)
                {
                    if (count >= resultNum) break;
                    infos.Add(pair.Value);
                    count++;
                }
            }
            return infos;
        }
    }
}

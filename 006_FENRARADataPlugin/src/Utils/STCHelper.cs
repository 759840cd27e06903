/*
 * Date helpers that turn yyyyMMdd strings into tenor labels such as "306D" or "2.16Y", measured
 * from today's server date or from a given start. Whole years are counted first by moving the
 * start to the last anniversary at or before the end. The leftover days are then shown as days
 * when under a year, or as a fraction of a year added to the count. SetShowTenor chooses which
 * spans to measure from a bond's option and maturity dates and joins them with " + ". A separate
 * helper copies an object through MsgHelper serialization.
 */
using Ats.Foundation.Message;
using FENRARA.Common.Model.Base;
using FENRARA.Frame.Utils;
using System;
using System.Globalization;
using System.Linq;

namespace FENRARA.Data.Plugin.Utils
{
    public class STCHelper
    {
        /// <summary>
        /// Builds the copy by serializing source with MsgHelper and deserializing that result back
        /// to T, so T must round-trip through MsgHelper.
        /// </summary>
        public static T Copy<T>(T source)
        {
            return MsgHelper.Deserialize<T>(MsgHelper.Serializer(source));
        }
        /// <summary>
        /// Gives the tenor from today's server date to date. Same-year dates on or after today's
        /// month-day give "0D" or "nD". An earlier date in the same year, or any earlier year,
        /// falls through to the empty string. Unlike CalcTenor, whole-year results keep two
        /// decimals, so exactly three years reads "3.00Y".
        /// </summary>
        public static string CalcLeftTenor(string date)
        {
            try
            {
                string dateFormat = "yyyyMMdd";
                // Formatting ServerTime as yyyyMMdd and parsing it back drops the time of day, so
                // day counts run midnight to midnight.
                DateTime start = DateTime.ParseExact(DateTimeEx.ServerTime.ToString(dateFormat), dateFormat, CultureInfo.CurrentCulture);
                DateTime end = DateTime.ParseExact(date, dateFormat, CultureInfo.CurrentCulture);

                TimeSpan ts = end.Subtract(start);
                int day = ts.Days;
                int year = end.Year - start.Year;
                // Month-day parts are compared as four-digit strings, which orders them the same
                // way as calendar days within a year.
                string mmdd = string.Format("{0:yyyyMMdd}", start).Substring(4, 4);
                string emmdd = date.Substring(4, 4);
                if (year == 0)
                {
                    if (emmdd.CompareTo(mmdd) == 0)
                        return "0D";
                    else if (emmdd.CompareTo(mmdd) > 0)
                        return day.ToString() + "D";
                }
                else if (year > 0)
                {
                    // If the end's month-day is before the start's, the last full anniversary
                    // falls one year earlier, so one fewer whole year is counted.
                    if (emmdd.CompareTo(mmdd) >= 0)
                        start = start.AddYears(year);
                    else
                    {
                        start = start.AddYears(year - 1);
                        year--;
                    }
                    ts = end.Subtract(start);
                    day = ts.Days;
                    // Leftover days are divided by the length of the end date's year, which is 366
                    // when that year is a leap year.
                    double d = day / (DateTime.IsLeapYear(end.Year) ? 366.0 : 365.0);
                    d = Math.Round(d, 2);
                    if (year == 0)
                    {
                        return day.ToString() + "D";
                    }
                    d += year;
                    return d.ToString("#0.00") + "Y";
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public static string SetShowTenor(BondsInfoPo bond)
        {
            string dateFormat = "yyyyMMdd";
            string Show_Tenor = string.Empty;
            string Option_Date = bond.Option_Date;
            // Only the first non-empty entry of a comma-separated option date list is used.
            if (Option_Date != null && Option_Date.Contains(","))
            {
                Option_Date = Option_Date.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0];
            }

            if (!string.IsNullOrEmpty(bond.Option_Type) && bond.Option_Type.Equals("ETS"))
            {
                // Here and in both fallbacks below, Maturity_Date must have a value whose string
                // form reads as yyyyMMdd for CalcTenor to return a label.
                Show_Tenor = STCHelper.CalcTenor(string.Empty, bond.Maturity_Date.Value.ToString());
                Show_Tenor = string.Format("{0} + N", Show_Tenor);
            }
            else if (!string.IsNullOrEmpty(Option_Date))
            {
                DateTime start = DateTime.ParseExact(DateTimeEx.ServerTime.ToString(dateFormat), dateFormat, CultureInfo.CurrentCulture);
                // This compares yyyyMMdd strings: i is 1 when the option date is today or later,
                // and 0 once it has passed, which falls back to the plain maturity tenor. Example:
                // today 20240115, option 20260115 and maturity 20290115 give "2Y + 3Y".
                int i = start.ToString(dateFormat).CompareTo(Option_Date) > 0 ? 0 : 1;
                if (i == 1)
                {
                    Show_Tenor = STCHelper.CalcTenor(string.Empty, Option_Date);
                    Show_Tenor = string.Format("{0} + {1}", Show_Tenor, STCHelper.CalcTenor(Option_Date, bond.Maturity_Date.Value.ToString()));
                }
                else
                {
                    Show_Tenor = STCHelper.CalcTenor(string.Empty, bond.Maturity_Date.Value.ToString());
                }
            }
            else
            {
                Show_Tenor = STCHelper.CalcTenor(string.Empty, bond.Maturity_Date.Value.ToString());
            }
            return Show_Tenor;
        }

        /// <summary>
        /// An empty start means today's server date. Example: 20240115 to 20260315 gives year 2;
        /// since 0315 &gt;= 0115 the start moves to 20260115, leaving 59 days. 59/365 rounds to
        /// 0.16, so the result is "2.16Y".
        /// </summary>
        public static string CalcTenor(string start, string end)
        {
            try
            {
                string dateFormat = "yyyyMMdd";
                DateTime temp_start;
                if (!string.IsNullOrEmpty(start))
                {
                    temp_start = DateTime.ParseExact(start, dateFormat, CultureInfo.CurrentCulture);
                }
                else
                {
                    temp_start = DateTime.ParseExact(DateTimeEx.ServerTime.ToString(dateFormat), dateFormat, CultureInfo.CurrentCulture);
                }
                DateTime Tend = DateTime.ParseExact(end, dateFormat, CultureInfo.CurrentCulture);

                TimeSpan ts = Tend.Subtract(temp_start);
                int day = ts.Days;
                int year = Tend.Year - temp_start.Year;
                string mmdd = string.Format("{0:yyyyMMdd}", temp_start).Substring(4, 4);
                string emmdd = end.Substring(4, 4);
                if (year == 0)
                {
                    if (emmdd.CompareTo(mmdd) == 0)
                        return "0D";
                    else if (emmdd.CompareTo(mmdd) > 0)
                        return day.ToString() + "D";
                }
                else if (year > 0)
                {
                    // Example: for 20240315 to 20250115, 0115 < 0315, so the start stays 20240315
                    // through AddYears(0) and year drops to 0. The 306 days left give "306D".
                    if (emmdd.CompareTo(mmdd) >= 0)
                        temp_start = temp_start.AddYears(year);
                    else
                    {
                        temp_start = temp_start.AddYears(year - 1);
                        year--;
                    }
                    ts = Tend.Subtract(temp_start);
                    day = ts.Days;
                    double d = day / (DateTime.IsLeapYear(Tend.Year) ? 366.0 : 365.0);
                    d = Math.Round(d, 2);
                    // After whole years are counted, an exact anniversary (d == 0) prints as, say,
                    // "3Y". A fraction that rounds up to a whole number also drops its decimals:
                    // 20240116 to 20270115 leaves 364/365, which rounds to 1.00, so d becomes 3
                    // and the d % 1 check prints "3Y".
                    if (year == 0)
                    {
                        return day.ToString() + "D";
                    }
                    else if (d == 0)
                    {
                        return year.ToString() + "Y";
                    }
                    d += year;
                    if (d % 1 == 0)
                        return d.ToString() + "Y";
                    else
                        return d.ToString("#0.00") + "Y";
                }
            }
            catch (Exception)
            {
            }
            // Reached when a parse or substring call throws, such as for a date shorter than eight
            // characters, and also when the end year is before the start year.
            return string.Empty;
        }
    }
}

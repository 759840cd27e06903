/*
 * Classifies a chosen settlement date, together with an integer settle code, against the current
 * local date: spot, same day, next-day message or forward. Each check returns false when no date
 * is given. The first three compare calendar days only. IsFwdSettle measures from the current
 * moment, so the time of day changes its answer.
 */
using System;

namespace FENRARA.XBond.Plugin.Utils
{
    public class SettleParseHelper
    {
        /// <summary>
        /// 是否为即期
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle"></param>
        /// <returns></returns>
        public static bool IsSpotSettle(DateTime? selectDate, int selectSettle)
        {
            bool isSpot = false;
            if (selectDate.HasValue)
            {
                string fomateCurrentDate = DateTime.Now.ToString("yyyyMMdd");
                string formateSelectDate = selectDate.Value.ToString("yyyyMMdd");
                // Both dates are rebuilt at midnight so the difference counts whole calendar days,
                // not elapsed hours.
                DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                DateTime selectDateForYearMonthDay = new DateTime(selectDate.Value.Year, selectDate.Value.Month, selectDate.Value.Day);
                int days = (selectDateForYearMonthDay - currentDate).Days;
                // Spot means the date is today with code 0 or 1, or tomorrow with code 0; tomorrow
                // with code 1 gives false.
                if ((days == 0 && (selectSettle == 0 || selectSettle == 1)) || (days == 1 && (selectSettle == 0)))
                {
                    isSpot = true;
                }
            }
            return isSpot;
        }


        /// <summary>
        /// 是否为当日
        /// </summary>
        /// <param name="selectDate"></param>
        /// <returns></returns>
        public static bool IsToday(DateTime? selectDate)
        {
            bool isSpot = false;
            if (selectDate.HasValue)
            {
                string fomateCurrentDate = DateTime.Now.ToString("yyyyMMdd");
                string formateSelectDate = selectDate.Value.ToString("yyyyMMdd");
                // Time of day is dropped, so any moment of today matches.
                DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                DateTime selectDateForYearMonthDay = new DateTime(selectDate.Value.Year, selectDate.Value.Month, selectDate.Value.Day);
                int days = (selectDateForYearMonthDay - currentDate).Days;
                if (days == 0)
                {
                    isSpot = true;
                }
            }
            return isSpot;
        }

        /// <summary>
        /// 是否为次日报文
        /// 即期T+1 或者远期s3s4 s1不算
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle"></param>
        /// <returns></returns>
        public static bool IsTomorrow(DateTime? selectDate, int selectSettle)
        {
            bool isTomorrow = false;
            if (selectDate.HasValue)
            {
                // Dates are compared as yyyyMMdd text, so only the calendar day matters: true for
                // tomorrow with code 0 or for today with code 1.
                string fomateCurrentDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd");
                string formateSelectDate = selectDate.Value.ToString("yyyyMMdd");
                string currentDate = DateTime.Now.ToString("yyyyMMdd");
                //次日
                if ((fomateCurrentDate.CompareTo(formateSelectDate) == 0 && selectSettle == 0)||
                    (currentDate.CompareTo(formateSelectDate) == 0 && selectSettle == 1))
                {
                    isTomorrow = true;
                }
            }
            return isTomorrow;
        }

        /// <summary>
        /// 是否远期结算
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle">S2,S3,S4</param>
        /// <returns></returns>
        public static bool IsFwdSettle(DateTime? selectDate, int selectSettle)
        {
            bool isFwd = false;
            if (selectDate.HasValue)
            {
                // The span runs from now, time included; a date at midnight tomorrow seen at 10:00
                // gives 14 hours, so Days is 0 and TotalMinutes is 840.
                TimeSpan span = selectDate.Value - DateTime.Now;
                int days = span.Days;

                // With code 1 any future moment counts as forward, so the 14-hour example returns
                // true here.
                if ((days == 1 || span.TotalMinutes > 0) && selectSettle == 1)
                {
                    isFwd = true;
                    return isFwd;
                }

                // Other codes need at least one whole day ahead: the 14-hour example gives false,
                // while midnight two days ahead seen at 10:00 gives Days 1 and true.
                if (days > 1 || (days == 1 && span.TotalMinutes > 0))
                {
                    isFwd = true;
                }
            }
            return isFwd;
        }
    }
}

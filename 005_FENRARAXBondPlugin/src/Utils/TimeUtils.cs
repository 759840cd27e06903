/*
 * Singleton helpers that compare a date span and format date strings parsed with the current
 * culture.
 */
using System;

namespace FENRARA.XBond.Plugin.Utils
{
    public class TimeUtils
    {
        private static TimeUtils timeUtils = new TimeUtils();
      
        public static TimeUtils Instance
        {
            get { return timeUtils; }
        }

        /// <summary>
        /// Returns true only when end is later than begin plus six months, so exactly six months
        /// returns false.
        /// </summary>
        public Boolean TimeLengthMoreThanMonth(DateTime begin, DateTime end)
        {
            if (begin.AddMonths(6) >= end)
            {
                return false;
            }
            return true;
        }
        public string ToDate(string time)
        {
          return  Convert.ToDateTime(time).ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Null or empty input gives an empty string; ToDate has no such check.
        /// </summary>
        public string ToTime(string time)
        {
            if (time == null||"".Equals(time))
            {
                return "";
            }
            return Convert.ToDateTime(time).ToString("HH:mm:ss");
        }
    }

}

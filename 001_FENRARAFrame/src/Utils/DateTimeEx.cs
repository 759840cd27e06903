/*
 * Converts between DateTime values and whole-second timestamps counted from 1970, and shifts the
 * local clock by a stored server offset.
 */
using System;
using System.Timers;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// 时间帮助类
    /// </summary>
    public class DateTimeEx
    {
        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetDatetime(long timestamp)
        {
            var now = DateTime.Now;
            DateTime dtStart = new DateTime(1970, 1, 1);
            // 10000 * 1000 ticks is one second. ToLocalTime treats the unspecified-kind value as
            // UTC, so timestamp 60 gives one minute past the epoch, shown in local time.
            return new DateTime(dtStart.Ticks + timestamp * 10000 * 1000).ToLocalTime();
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public static DateTime ServerTime
        {
            get
            {
                // Add_ServerTicks is a tick count added to the local clock.
                return new DateTime(DateTime.Now.Ticks  + LocalEnv.ServerInfo.Add_ServerTicks);
            }
        }

        /// <summary>
        /// Datetime时间转换成int类 型 时间戳
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static int GetTimeStamp(DateTime dt)
        {
            // Starting at 08:00 makes the result Unix seconds when dt is a UTC+8 local time, so
            // 08:01:00 on that day gives 60. Convert.ToInt32 rounds the seconds and throws past
            // the int range.
            DateTime dtStart = new DateTime(1970, 1, 1, 8, 0, 0);
            TimeSpan toNow = dt - dtStart;
            int timeStamp = Convert.ToInt32(toNow.TotalSeconds);
            return timeStamp;
        }
    }
}

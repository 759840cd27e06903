/*
 * Schedules a once-a-day bond resync. Start takes a time of day from ResetDataTime given as H:M:S.
 * When that setting is unset or has fewer than three parts, it picks a random time between
 * 02:10:10 and 05:58:58 instead. It then starts a timer that fires at the next such time and every
 * 24 hours after. Each tick hands SyncBond to the thread pool when bond loading is enabled.
 */
using System;
using System.Threading;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;

namespace FENRARA.Data.Plugin.Handler
{
    public class SyncDataHandler
    {
        private static SyncDataHandler syncDataHelper = new SyncDataHandler();
        /// <summary>
        /// Held in a field so the timer stays referenced and keeps firing.
        /// </summary>
        private Timer timer;

        public static SyncDataHandler Instance
        {
            get { return syncDataHelper; }
        }

        Random random = new Random();

        private SyncDataHandler()
        {
        }

        public void Start()
        {
            int hour = 0;
            int min = 0;
            int sec = 0;
            bool isOtherTime = true; //用户没有配置则是true
            if (!string.IsNullOrEmpty(LocalEnv.ConfInfo.ResetDataTime))
            {
                string[] ss = LocalEnv.ConfInfo.ResetDataTime.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (ss != null && ss.Length > 2)
                {
                    // An unparsable part becomes 0; an out-of-range value, such as hour 25, makes
                    // the DateTime constructor below throw.
                    int.TryParse(ss[0], out hour);
                    int.TryParse(ss[1], out min);
                    int.TryParse(ss[2], out sec);
                    isOtherTime = false;
                }
                else
                {
                    hour = random.Next(2, 6);
                    min = random.Next(10, 59);
                    sec = random.Next(10, 59);
                }
            }
            else
            {
                hour = random.Next(2, 6);
                min = random.Next(10, 59);
                sec = random.Next(10, 59);
            }

            DateTime expiredDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, min, sec);
            if (isOtherTime)
            {
                expiredDate.AddDays(1);
            }
            // A time already past today moves to tomorrow: at 10:00 with 03:00:00 configured, the
            // first run is tomorrow at 03:00, about 17 hours away.
            if (expiredDate < DateTime.Now)
            {
                expiredDate = expiredDate.AddDays(1);
            }
            TimeSpan ts = expiredDate - DateTime.Now;
            TimeSpan period = new TimeSpan(1, 0, 0, 0);
            timer = new Timer(SyncData, null, ts, period);
            LogHelper.Debug($"Sync data time {expiredDate.Hour}:{expiredDate.Minute}:{expiredDate.Second}");
        }

        /// <summary>
        /// Runs on the timer thread and only queues the work, catching and logging exceptions so
        /// none escapes the pool callback.
        /// </summary>
        private void SyncData(object obj)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (LoadConfig.LoadBond)
                    {
                        LogHelper.Debug("Start sync bond.");
                        DataHandler.Instance.SyncBond();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Debug("Sync bond exception.");
                    LogHelper.Error(ex);
                }
            });
        }
    }
}

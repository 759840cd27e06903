/*
 * A static logging facade. InitLog passes the path and level to LoggerFactory's classic
 * configuration, and every other method forwards its arguments unchanged to the LogHelper overload
 * of the same name.
 */
using FENRARA.Common.Utils;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// 日志
    /// </summary>
    public class LogHandler
    {
        public static void InitLog(string logPath, string logLevel)
        {
            LoggerFactory.Instance().ConfigureClassic(logPath, logLevel);
        }

        public static void Debug(object msg) { LogHelper.Debug(msg); }

        /// <summary>
        /// The format string and its arguments go to LogHelper as they are, so any formatting
        /// happens there.
        /// </summary>
        public static void Debug(string format, params object[] msgs) { LogHelper.Debug(format, msgs); }

        public static void Error(object msg, System.Exception ex) { LogHelper.Error(msg, ex); }
        public static void Error(object msg) { LogHelper.Error(msg); }

        public static void Warn(object msg) { LogHelper.Warn(msg); }
        public static void Warn(object msg, System.Exception ex) { LogHelper.Warn(msg, ex); }

        public static void Info(object msg) { LogHelper.Info(msg); }

        public static void Info(string format, params object[] ps) { LogHelper.Info(format, ps); }

    }
}

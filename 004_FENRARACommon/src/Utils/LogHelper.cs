/*
 * Static logging facade over the root Logger, fetched once from LoggerFactory when the class is
 * initialized. Every call goes to that one logger.
 */
using System;

namespace FENRARA.Common.Utils
{
    public class LogHelper
    {

        private static Logger logger = LoggerFactory.Instance().GetRootLogger();

        public static void Debug(object msg)
        {
            logger.Debug(msg);
        }

        /// <summary>
        /// With no arguments, the text is logged as is, so braces in a plain message do not cause a
        /// format error. With arguments, it goes through DebugFormat.
        /// </summary>
        public static void Debug(string format, params object[] msgs)
        {
            if (msgs.Length > 0)
                logger.DebugFormat(format, msgs);
            else
                logger.Debug(format);
        }

        public static void Error(Object msg, Exception ex)
        {
            logger.Error(msg, ex);
        }



        public static void Error(Object msg)
        {
            logger.Error(msg);
        }

        public static void Warn(Object msg)
        {
            logger.Warn(msg);
        }

        public static void Warn(Object msg, Exception ex)
        {
            logger.Warn(msg, ex);
        }
        public static void Info(Object msg)
        {
            logger.Info(msg);
        }

        public static void Info(string format, params object[] ps)
        {
            if (ps.Length > 0)
                logger.InfoFormat(format, ps);
            else
                logger.Info(format);
        }


    }
}

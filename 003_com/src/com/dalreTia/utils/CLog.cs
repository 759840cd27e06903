/*
 * Routes the API's log text to the console, or to the root logger from LoggerManager once initLog
 * has run. Each call picks the target by checking whether log is still null. The numeric code and
 * level arguments only label call sites, since printError and printDebug never read them.
 */
using System;
using Ats.Foundation.Utils.Logger;

namespace com.dalreTia.utils
{
    public class CLog
    {
        /// <summary>
        /// LOW, NORMAL and HIGH are 0, 1 and 2, and the LEVEL_ and other level aliases below reuse
        /// these same numbers.
        /// </summary>
        public const int LOW = 0;
        public const int NORMAL = 1;
        public const int HIGH = 2;

        public const int LEVEL_LOW = LOW;
        public const int LEVEL_MEDIUM = NORMAL;
        public const int LEVEL_HIGH = HIGH;

        /// <summary>Error levels and log codes the API passes to printError and printDebug.</summary>
        public const int LOG_F = NORMAL;
        public const int ELEMENT_CLIENT = LOW;
        public const int DEBUG_INFO = HIGH;
        public const int LOG_DALVEVEX_PARAM = 100;
        public const int LOG_DALVEVEX_PARAM_CONVERT = 101;
        public const int LOG_DALVEVEX_PARAM_API = 102;
        public const int LOG_DALVEVEX_PARAM_API4 = 104;
        public const int LOG_DALVEVEX_PARAM_API1000 = 1000;
        public const int NET_ABS_SRV_SOCK = 250;
        public const int NET_WRITE_ERROR = 262;

        private static bool bInitialised = false;

        private static BrivalinLog log = null;
        private static int iDebugLevel = 0;

        /// <summary> Initialise LOG component of ADE environment 
        /// </summary>
        public static void initLog(int level)
        {
            log = LoggerManager.Instance().GetRootLogger();
            iDebugLevel = level;
        }

        /// <summary> Set Debug Level
        /// </summary> 
        public static void setDebugLevel(int level)
        {
            // Changes only the threshold and never attaches the logger, so output stays on the
            // console until initLog is called.
            iDebugLevel = level;
        }

        #region printInfo
        /// <summary> Print Information to system out</summary>
        public static void printInfo(System.String strInfo)
        {
            if (log == null)
            {
                System.Console.WriteLine(strInfo);
            }
            else
            {
                log.Info(strInfo);
            }
        }
        #endregion

        #region printDebug
        /// <summary> Print Debug Information to system error</summary>
        public static void printDebug(int nDebugLevel, System.String strDebug)
        {
            // Debug output needs a level of at least 3. HIGH is only 2, so
            // setDebugLevel(CLog.HIGH) still suppresses every printDebug call.
            if (3 > iDebugLevel)
                return;
            if (log == null)
                System.Console.WriteLine(strDebug);
            else
                log.Debug(strDebug);
        }
        #endregion

        #region printError

        /// <summary> Print Error Information to system error</summary>
        public static void printError(int nCode, int nErrorLevel, System.String strError)
        {
            // Errors print whatever the configured debug level.
            if (log == null)
                System.Console.WriteLine(strError);
            else
                log.Error(strError);
        }
        #endregion


    }
}

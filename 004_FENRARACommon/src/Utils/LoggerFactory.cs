/*
 * Configures log4net either from an XML file or in code, and hands out Logger wrappers around
 * log4net loggers through a lazily created single instance. ConfigureClassic builds a file
 * appender that rolls by date and size and filters by a level name.
 */
using System;
using log4net.Appender;
namespace FENRARA.Common.Utils
{
    /// <summary>
    /// Logger的工厂
    /// </summary>
    public class LoggerFactory
    {
        private LoggerFactory() { }
        private static object lockObject = new object();
        private static LoggerFactory _instance = null;
        /// <summary>
        /// LoggerFactory的实例
        /// </summary>
        public static LoggerFactory Instance()
        {
            // Double-checked lock so that concurrent first callers still share one instance.
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new LoggerFactory();
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// 使用xml文件配置,设置改变的时候，会自动加载。
        /// </summary>
        /// <param name="config">路径。</param>
        public void ConfigureAndWatch(string config)
        {
            // log4net watches the file and reapplies it whenever it changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(config));
        }
        /// <summary>
        /// 使用xml文件配置
        /// </summary>
        /// <param name="config">路径</param>
        public void Configure(string config)
        {
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(config));
        }
        /// <summary>
        /// 使用简便代码配置。
        /// </summary>
        /// <param name="logPath">写入的日志路径。</param>
        /// <param name="logLevel">写入的日志级别,debug/info/warn/error。</param>
        public void ConfigureClassic(string logPath, string logLevel)
        {
            RollingFileAppender appender = new RollingFileAppender();
            // Composite rolls by both date and size: a new file starts when the date pattern
            // changes or the current file reaches 10 MB, keeping up to 10 size backups.
            appender.RollingStyle = RollingFileAppender.RollingMode.Composite;
            // MinimalLock holds the file open only during each write, so other processes can write
            // to the same file at some cost in speed.
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.File = logPath;
            appender.AppendToFile = true;
            // With StaticLogFileName false, this date pattern is appended to logPath to form each
            // file name.
            appender.DatePattern = "yyyyMMdd'.LOG'";
            appender.MaxFileSize = 10 * 1024 * 1024;
            appender.MaxSizeRollBackups = 10;
            appender.StaticLogFileName = false;//动态文件名称
            appender.Layout = new log4net.Layout.PatternLayout("%-30d{yyyy/MM/dd HH:mm:ss fff} [%t] %level  %m %n");
            var rangeFilter = new log4net.Filter.LevelRangeFilter();
            rangeFilter.LevelMax = log4net.Core.Level.Fatal;
            // Matches the level name ignoring case and passes events from that level up to Fatal;
            // null or any unrecognised name falls back to Info.
            if ("debug".Equals(logLevel, StringComparison.OrdinalIgnoreCase))
                rangeFilter.LevelMin = log4net.Core.Level.Debug;
            else if ("info".Equals(logLevel, StringComparison.OrdinalIgnoreCase))
                rangeFilter.LevelMin = log4net.Core.Level.Info;
            else if ("warn".Equals(logLevel, StringComparison.OrdinalIgnoreCase))
                rangeFilter.LevelMin = log4net.Core.Level.Warn;
            else if ("error".Equals(logLevel, StringComparison.OrdinalIgnoreCase))
                rangeFilter.LevelMin = log4net.Core.Level.Error;
            else
                rangeFilter.LevelMin = log4net.Core.Level.Info;
            appender.AddFilter(rangeFilter);
            // ActivateOptions applies the settings above, so it must run after they are set and
            // before the appender is attached.
            appender.ActivateOptions();
            // Attaches the appender to the root logger; each further call attaches another one,
            // writing every event once per call.
            log4net.Config.BasicConfigurator.Configure(appender);
        }


        /// <summary>
        /// 拿到当前Type的logger
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>Logger</returns>
        public Logger GetLogger(Type type)
        {
            return new Logger(log4net.LogManager.GetLogger(type));
        }
        /// <summary>
        /// 拿到跟Logger。
        /// </summary>
        /// <returns>Logger</returns>
        public Logger GetRootLogger()
        {
            // Looks up the logger named "Root" through the same lookup that GetLogger(string)
            // uses.
            return new Logger(log4net.LogManager.GetLogger("Root"));
        }
        /// <summary>
        /// 拿到Logger
        /// </summary>
        public Logger GetLogger(string LogName)
        {
            return new Logger(log4net.LogManager.GetLogger(LogName));
        }
    }
}

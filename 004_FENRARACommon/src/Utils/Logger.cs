/*
 * Thin wrapper over a log4net ILog. Each Debug, Info, Warn, Error and Fatal method, with or
 * without an exception, and each Format overload forwards its arguments unchanged to the wrapped
 * ILog. The Is*Enabled properties report that logger's level checks. Instance exposes the
 * underlying log4net ILogger for lower-level access. The wrapper adds no filtering, buffering or
 * formatting of its own.
 */
using log4net;
using log4net.Core;
using System;

namespace FENRARA.Common.Utils
{
    public class Logger
    {
        /// <summary>
        /// Set only in the constructor. A null ILog is not rejected, so the first logging call on
        /// such a Logger throws NullReferenceException.
        /// </summary>
        private ILog _ILog;
        public Logger(ILog iLog)
        {
            _ILog = iLog;
        }
        /// <summary>
        /// Every level has a message-and-exception form; the message-only forms log no exception.
        /// </summary>
        public void Debug(object message, Exception exception)
        {
            _ILog.Debug(message, exception);
        }
        public void Debug(object message)
        {
            _ILog.Debug(message);
        }
        /// <summary>
        /// The IFormatProvider overloads let the caller choose the culture used to format the
        /// arguments.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            _ILog.DebugFormat(provider, format, args);
        }
        /// <summary>
        /// These fixed-arity overloads match ILog's own, so calls with one to three arguments bind
        /// here instead of building a params array.
        /// </summary>
        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            _ILog.DebugFormat(format, arg0, arg1, arg2);
        }
        public void DebugFormat(string format, object arg0, object arg1)
        {
            _ILog.DebugFormat(format, arg0, arg1);
        }
        public void DebugFormat(string format, object arg0)
        {
            _ILog.DebugFormat(format, arg0);
        }
        public void DebugFormat(string format, params object[] args)
        {
            _ILog.DebugFormat(format, args);
        }
        /// <summary>
        /// The exception is passed to log4net separately from the message, so its details are
        /// rendered by log4net rather than folded into the message text.
        /// </summary>
        public void Error(object message, Exception exception)
        {
            _ILog.Error(message, exception);
        }
        public void Error(object message)
        {
            _ILog.Error(message);
        }
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            _ILog.ErrorFormat(provider, format, args);
        }
        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            _ILog.ErrorFormat(format, arg0, arg1, arg2);
        }
        public void ErrorFormat(string format, object arg0, object arg1)
        {
            _ILog.ErrorFormat(format, arg0, arg1);
        }
        public void ErrorFormat(string format, object arg0)
        {
            _ILog.ErrorFormat(format, arg0);
        }
        public void ErrorFormat(string format, params object[] args)
        {
            _ILog.ErrorFormat(format, args);
        }
        /// <summary>
        /// The Fatal overloads mirror Error's, logging at log4net's Fatal level.
        /// </summary>
        public void Fatal(object message, Exception exception)
        {
            _ILog.Fatal(message, exception);
        }
        public void Fatal(object message)
        {
            _ILog.Fatal(message);
        }
        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            _ILog.FatalFormat(provider, format, args);
        }
        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            _ILog.FatalFormat(format, arg0, arg1, arg2);
        }
        public void FatalFormat(string format, object arg0, object arg1)
        {
            _ILog.FatalFormat(format, arg0, arg1);
        }
        public void FatalFormat(string format, object arg0)
        {
            _ILog.FatalFormat(format, arg0);
        }
        public void FatalFormat(string format, params object[] args)
        {
            _ILog.FatalFormat(format, args);
        }
        public void Info(object message, Exception exception)
        {
            _ILog.Info(message, exception);
        }
        public void Info(object message)
        {
            _ILog.Info(message);
        }
        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            _ILog.InfoFormat(provider, format, args);
        }
        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            _ILog.InfoFormat(format, arg0, arg1, arg2);
        }
        public void InfoFormat(string format, object arg0, object arg1)
        {
            _ILog.InfoFormat(format, arg0, arg1);
        }
        public void InfoFormat(string format, object arg0)
        {
            _ILog.InfoFormat(format, arg0);
        }
        public void InfoFormat(string format, params object[] args)
        {
            _ILog.InfoFormat(format, args);
        }
        /// <summary>
        /// Callers can check these before building a costly message. If the level is off, the
        /// logging methods still accept the call and log4net discards it.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return _ILog.IsDebugEnabled; }
        }
        public bool IsErrorEnabled
        {
            get { return _ILog.IsErrorEnabled; }
        }
        public bool IsFatalEnabled
        {
            get { return _ILog.IsFatalEnabled; }
        }
        public bool IsInfoEnabled
        {
            get { return _ILog.IsInfoEnabled; }
        }
        public bool IsWarnEnabled
        {
            get { return _ILog.IsWarnEnabled; }
        }
        /// <summary>
        /// The Warn overloads follow the same forwarding pattern at Warn level.
        /// </summary>
        public void Warn(object message, Exception exception)
        {
            _ILog.Warn(message, exception);
        }
        public void Warn(object message)
        {
            _ILog.Warn(message);
        }
        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            _ILog.WarnFormat(provider, format, args);
        }
        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            _ILog.WarnFormat(format, arg0, arg1, arg2);
        }
        public void WarnFormat(string format, object arg0, object arg1)
        {
            _ILog.WarnFormat(format, arg0, arg1);
        }
        public void WarnFormat(string format, object arg0)
        {
            _ILog.WarnFormat(format, arg0);
        }
        public void WarnFormat(string format, params object[] args)
        {
            _ILog.WarnFormat(format, args);
        }
        /// <summary>
        /// In log4net, ILog derives from ILoggerWrapper, so this cast succeeds for any ILog and
        /// returns the logger it wraps.
        /// </summary>
        public ILogger Instance
        {
            get
            {
                return ((ILoggerWrapper)_ILog).Logger;
            }
        }
    }
}

/*
 * Logs every connection error with code 110 as the exception is built, so each throw leaves a log
 * entry even if the exception is caught.
 */
using System;
using com.dalreTia.utils;

namespace com.dalreTia.client
{
	[Serializable]
	public sealed class ConnectionException : Exception
	{
		public ConnectionException(string strMessage)
			: base(strMessage)
		{
			CLog.printError(110, 1, "Connection getErrorStringList : "+strMessage);
		}

		public ConnectionException(string strMessage, Exception innerException)
			: base(strMessage, innerException)
		{
			CLog.printError(110, 1, "Connection getErrorStringList : "+strMessage+", "+innerException);
		}
	}
}

/*
 * Defines the exception thrown when message conversion fails; its constructor also writes the
 * message text to the error log.
 */
namespace com.dalreTia.convert
{
	using System;
	using System.Runtime.CompilerServices;
	using com.dalreTia.message;
	using com.dalreTia.utils;

	[Serializable]
	public class MessageConvertException:Exception
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal MessageConvertException(String strMessage):base(strMessage)
		{
			CLog.printError(CLog.LOG_DALVEVEX_PARAM_CONVERT, CLog.LOG_F, "MessageConvertException->" + strMessage);
		}
	}
}

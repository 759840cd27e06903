/*
 * Exception for body field errors that writes an error log line as soon as it is constructed.
 */
using System;

namespace com.dalreTia.message
{
	[Serializable()]
	public class MessageBodyException:System.Exception
	{
		public MessageBodyException(string strMessage):base(strMessage)
		{
			com.dalreTia.utils.CLog.printError(170, 1, Lang.Get(331) + strMessage);
		}
	}
}

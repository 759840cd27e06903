/*
 * Builds the control messages a client sends for login, session updates and destination batches,
 * and reads fields back from server replies. Each builder creates a ControlMessage, sets its type
 * and control code, and stores its values as tagged fields in the message body. The two login
 * builders return null instead of a message when input is missing or storing a field throws.
 * parseLoginResult reads tagged fields from a received body. parseDateTime turns a packed numeric
 * timestamp into text for ShakehandsResult.
 */
namespace com.dalreTia.convert
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Text;

	using com.dalreTia.message;
	using com.dalreTia.utils;

	public sealed class MessageUtils
	{
        /// <summary>
        /// Returns null when szSID is null or storing it fails. Otherwise it returns a
        /// CTRL_UPDATE_SAT_INFO_BORKER control message that holds the SID under TAG_SAT_VALUE.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControlMessage getSIDLoginInfo(String szSID, int nLoginConnID)
		{
			if (szSID == null)
			{
				CLog.printError(CLog.LOG_DALVEVEX_PARAM, CLog.LOG_F, "satuLogin is null.");
				return null;
			}
			ControlMessage msg = new ControlMessage();
			msg.MessageType =  Message.APP_MSG_ID_CONTROL;
			msg.ControlCode = Message.CTRL_UPDATE_SAT_INFO_BORKER;
	
			try
			{
				msg.MessageBody.addString(MessageRecord.TAG_SAT_VALUE, szSID);
			}
            catch (Exception)
			{
				return null;
			}
	
			return msg;
		}

        /// <summary>
        /// Carries every field of the given message's body over into a CTRL_UPDATE_VSINFO control
        /// message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControlMessage getVsLogin(Message msg)
		{
			ControlMessage lgMsg = new ControlMessage();
			lgMsg.MessageType = Message.APP_MSG_ID_CONTROL;
			lgMsg.ControlCode = Message.CTRL_UPDATE_VSINFO;
			copyRecord(msg.MessageBody, lgMsg.MessageBody);
			return lgMsg;
		}

        /// <summary>
        /// Passes each field of the origin record to the new record at that field's own position,
        /// so positions are kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void copyRecord(MessageRecord pOriginRecord, MessageRecord pNewRecord)
		{
			IEnumerator fieldEnumerator = pOriginRecord.Values;
			while (fieldEnumerator.MoveNext())
			{
				MessageRecord.CField cfld = (MessageRecord.CField) fieldEnumerator.Current;
				pNewRecord.addField(cfld.nPosition, cfld);
			}
		}

        /// <summary>
        /// All three strings are required. If any of them is null or storing one throws, null is
        /// returned instead of a message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControlMessage getUserInfo(String szUsername, String szPassword, String szClientID, int nLoginConnID)
		{
			if (szUsername == null || szPassword == null || szClientID == null)
			{
				CLog.printError(CLog.LOG_DALVEVEX_PARAM, CLog.LOG_F, "satuLogin is null.");
				return null;
			}
			ControlMessage msg = new ControlMessage();
			msg.MessageType = Message.APP_MSG_ID_CONTROL;
			msg.ControlCode = Message.CTRL_LOGIN;
			MessageBody body = msg.MessageBody;
	
			try
			{
				body.addString(MessageRecord.TAG_USERNAME_VALUE, szUsername);
				body.addString(MessageRecord.TAG_PASSWORD_VALUE, szPassword);
				body.addString(MessageRecord.TAG_CLIENTID_VALUE, szClientID);
			}
            catch (Exception)
			{
				CLog.printError(CLog.LOG_DALVEVEX_PARAM, CLog.LOG_F, "satuLogin is null.");
				return null;
			}
	
			return msg;
		}

		public class ShakehandsResult
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override String ToString()
			{
				// Joins the version, the connection ID and the formatted server time with hyphens.
				return szVersion+"-"+nConnID+"-"+parseDateTime(lServerTime);
			}
			public String szVersion;
			public int nConnID;
			public long lServerTime;
		}

		public class CmdResult
		{
			public byte nCode;
			public String szCmdString;
		}

		public class LoginResult
		{
			public int nCode;
			public String szCmdString;
			public int nConnID;
		}

        /// <summary>
        /// Joins the destinations with semicolons and no trailing separator, so a and b are stored
        /// as a;b under TAG_NAME_VALUE. An empty list logs and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControlMessage getBatchDestination(List<String> destinationList, byte msgCode, byte nControlCode)
		{
			ControlMessage msg = null;
	
			if (destinationList.Count < 1)
			{
				CLog.printError(CLog.LOG_DALVEVEX_PARAM_API, CLog.LOG_F, "destination len<1");
				return null;
			}
	
			StringBuilder szBuilder = new StringBuilder();
			int nListCount = destinationList.Count;
			int nLooop = 0;
			foreach (String szDestinationItem in destinationList)
			{
				szBuilder.Append(szDestinationItem);
				if (nLooop < (nListCount - 1))
				{
					szBuilder.Append(";");
				}
				nLooop++;
			}
			msg = new ControlMessage();
			String szTemp = szBuilder.ToString();
			byte[] szData = SupportClass.ToByteArray(szTemp + ";\n");
			msg.MessageType = msgCode;
			msg.ControlCode = nControlCode;
			msg.MessageBody.addString(MessageRecord.TAG_NAME_VALUE, szTemp);
	
			return msg;
		}

        /// <summary>
        /// A result code of 1 means success and reads the connection ID. Any other code reads the
        /// error text instead. If reading throws, the error is logged and the partly filled result
        /// is still returned, with nConnID set to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LoginResult parseLoginResult(MessageBody body)
		{
			if (body == null)
			{
				CLog.printError(CLog.LOG_DALVEVEX_PARAM_API4, CLog.LOG_F, "MessageBody param is null.");
				return null;
			}
	
			LoginResult result = new LoginResult();
			try
			{
				result.nCode = body.getInt(MessageRecord.TAG_RESULT_VALUE);
				if (result.nCode == 1)
				{
					result.nConnID = body.getInt(MessageRecord.TAG_LOGIN_CONNID);
				}
				else
				{
					result.szCmdString = body.getString(MessageRecord.TAG_ERROR_VALUE);
				}
			}
            catch (Exception e)
			{
				result.nConnID = 0;
                CLog.printError(1002, 0, "parseLoginResult Error." + e);
			}

			return result;
		}

        /// <summary>
        /// Reads the value as the decimal digits yyyyMMddHHmmss, peeling off each part by division
        /// and remainder. Month, day, hour, minute and second are padded to two digits, so a value
        /// of 5 gives 0-00-00 00:00:05.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String parseDateTime(long lDateTime)
        {
            String result = null;
            long temp = lDateTime;
            int year = (int)(temp / 10000000000L);
            temp = temp % 10000000000L;
            int mon = (int)(temp / 100000000);
            temp = temp % 100000000;
            int day = (int)(temp / 1000000);
            temp = temp % 1000000;
            int hour = (int)(temp / 10000);
            temp = temp % 10000;
            int min = (int)(temp / 100);
            int sec = (int)(temp % 100);

            result = year + "-";
            if (mon < 10) result += "0";
            result += mon;
            result += "-";
            if (day < 10) result += "0";
            result += day;
            result += " ";
            if (hour < 10) result += "0";
            result += hour;
            result += ":";
            if (min < 10) result += "0";
            result += min;
            result += ":";
            if (sec < 10) result += "0";
            result += sec;

            return result;
        }

	}
}

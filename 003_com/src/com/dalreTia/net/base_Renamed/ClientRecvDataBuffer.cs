/*
 * Reassembles messages from received byte chunks and routes each parsed message. addData puts any
 * bytes left over from the previous call in front of the new chunk and lets
 * MessageConverter.Byte2VaildMsg parse as many messages as it can. It keeps the unparsed remainder
 * as a tail for the next call. Messages typed below the data-publish type go onto the session's
 * task queue; others go through a group dispatcher.
 */
using System;
using System.Runtime.CompilerServices;
using com.dalreTia.utils;
using com.dalreTia.convert;
using com.dalreTia.message;

using D9SRMq8VZ56ADM46Ur;
using RP46sknywlTKWfveRQ;

namespace com.dalreTia.net.base_Renamed
{
	public sealed class ClientRecvDataBuffer
	{
		private const int LOG_PAGE_BUFFER_PARSE = 260;
		private const int LOG_LEVEL_ERROR = 1;
		private const int CRITICAL_MESSAGE_TYPE_LIMIT = ConstsMessage.MSG_TYPE_DATA_PUB;

		[MethodImpl(MethodImplOptions.NoInlining)] static ClientRecvDataBuffer()
		{
			J9WHV0xXXPUUCestLu.r7LZfXYzhEhqv();
		}
		
		private ClientSession session;
		private GroupDispatch.GroupMessageDispatcher messageDispatcher;
		private BufferByte bufferByte;
		/// <summary>
		/// Unparsed bytes carried between calls; only the first tailLength bytes are valid.
		/// </summary>
		private byte[] tailBuffer;
		private int tailLength;
		/// <summary>
		/// The tail is copied here first and the new chunk after it, so the buffer must hold
		/// tailLength plus chunkLength bytes.
		/// </summary>
		private byte[] parseBuffer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClientRecvDataBuffer(ClientSession session)
		{
			this.session = null;
			messageDispatcher = null;
			tailBuffer = new byte[Consts.MAX_RECEIVE_LEN];
			parseBuffer = new byte[Consts.MAX_RECEIVE_2X_LEN];
			this.session = session;
			messageDispatcher = new GroupDispatch.GroupMessageDispatcher(this.session);
			bufferByte = new BufferByte();
			tailLength = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void close()
		{
			tailLength = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addData(byte[] buffer)
		{
			MessageConverter.strByte2MsgOutput output = null;
			int chunkLength = buffer.Length;

			try
			{
				int totalLength = tailLength + chunkLength;
				// With a 1-byte tail and a 1-byte chunk, totalLength is 2, so both bytes are only
				// stored and parsing waits for more data.
				if (totalLength < 3)
				{
					// 将Tail数据保留下来, 并返回;
					Array.Copy(buffer, 0, tailBuffer, tailLength, chunkLength);
					tailLength = totalLength;
					return;
				}
				if (tailLength > 0) { Array.Copy(tailBuffer, 0, parseBuffer, 0, tailLength); }
				Array.Copy(buffer, 0, parseBuffer, tailLength, chunkLength);
				output = MessageConverter.Byte2VaildMsg(bufferByte, parseBuffer, totalLength);
				int consumed = output.iVaildByte;

				// Example: 12 bytes with 9 consumed leave tailLength 3, and bytes 9 to 11 move to
				// the front of tailBuffer; if nothing is consumed, all the input becomes the tail.
				tailLength = totalLength - consumed;
				if (tailLength > 0)
				{ // copy剩余部分作为tail供下次继续解析;
					Array.Copy(parseBuffer, consumed, tailBuffer, 0, tailLength);
				}
				if (consumed < 1)
				{
					return;
				}
			}
			catch (Exception e)
			{
				CLog.printError(LOG_PAGE_BUFFER_PARSE, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4166) + e);
				// On a parse failure all buffered bytes are dropped, so the next chunk is parsed
				// from its own start.
				tailLength = 0;
				return;
			}

			IMessage message = output.oMessage;
			// Follows the chain through linkMessage and stops at the reported count or at a null
			// link, whichever comes first.
			for (int i = 0; ((message != null) && (i < output.iMessageNumber)); i++)
			{
				if (message.MessageType < CRITICAL_MESSAGE_TYPE_LIMIT)
				{ 
					//critical message procedure, do it immediately, in a seperate thread;
					session.addCriticalMessage(message);
				}
				else
				{
					try
					{
						messageDispatcher.dispatch((Message)message); //Normal message procedure, do it in background thread;
					}
					catch (Exception e)
					{
						CLog.printError(LOG_PAGE_BUFFER_PARSE, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4262) + e);
					}
				}
				message = message.linkMessage();
			}
		}
	}
}

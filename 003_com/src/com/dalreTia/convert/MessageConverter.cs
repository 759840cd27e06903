/*
 * Converts messages to and from the byte frames of a WebSocket-style binary stream. msg2Byte
 * serializes one message into a type byte, header fields and a body from MessageBodyConverter.
 * getWsStream wraps that payload in a frame marker and length. Byte2VaildMsg reverses both steps,
 * walking a received buffer frame by frame and linking each decoded message into a chain.
 * getGroupMessage splits a message whose group append is larger than the group field size into
 * several messages. The BufferByte arguments are scratch buffers that each method clears before
 * use, so their contents do not carry over from one call to the next.
 */
namespace com.dalreTia.convert
{
	using System;
	using System.Runtime.CompilerServices;

	using com.dalreTia.message;
	using com.dalreTia.utils;

	public sealed class MessageConverter
	{
		/// <summary>
		/// Each read draws 16 fresh random bytes, which Base64 turns into a 24-character string.
		/// </summary>
		public static string WebSocketKey
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				byte[] salt = new byte[16];
				_rng.NextBytes(salt);
				return System.Convert.ToBase64String(salt);
			}
		}

		/// <summary>
		/// Each read draws a new non-negative int from the shared generator.
		/// </summary>
		public static int MaskInt
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _rng.Next();
			}
		}

		/// <summary>
		/// One generator instance serves both random properties above.
		/// </summary>
		private static readonly Random _rng = new Random();
		/// <summary>
		/// Goes between the destination and a new GUID to form the ReplyTo topic that msg2Byte
		/// assigns when it promotes a P2P message that has a blob field.
		/// </summary>
		private static string ackTopicPrefix = "@@U-";

        /// <summary>
        /// Splits the group append of a message whose type is above 90 into one message per chunk
        /// of at most Message.MAX_GROUP_FIELD_LENGTH bytes. Returns null when the type is 90 or
        /// lower or the body has no group append. The first chunk reuses the caller's message, so
        /// that message is changed in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Message[] getGroupMessage(BufferByte btBodyBuf, IMessage msg)
		{
			Message[] msgArray = null;
			if (msg.MessageType > 90)
			{
				Message pMsg = (Message) msg;
				MessageAppend append = pMsg.MessageBody.Append;
				if (append == null || !(append.AppendType == MessageAppend.MSG_GROUP))
				{
					return msgArray;
				}
                // Rounds the chunk count up. With DataLength 2500 and a maximum of 1000,
                // groupCount is 2.5 and messageTotal is 2, and the leftover 0.5 adds a third
                // message. A DataLength of 0 yields an empty array.
                double groupCount = ((double) append.DataLength / (double) Message.MAX_GROUP_FIELD_LENGTH);
                short messageTotal = (short) groupCount;
				short appendMessageNum = messageTotal;
                if (Math.Abs((double) ((groupCount - ((long) messageTotal)))) > 1.0E-06)
                {
				    appendMessageNum++;
                }

				bool firstMessageFlag = true;
				byte[] headBuf = null;
				int offset = 0;
				short startMsgPosition = append.Position;
				msgArray = new Message[appendMessageNum];
				for (short messageLoop = 0; messageLoop < appendMessageNum; messageLoop++)
				{
					byte[] blobField = null;
					int blobLength;
					// Every chunk but the last is full size, and the last takes what is left: 500
					// bytes in the example above.
					if (messageLoop + 1 < appendMessageNum)
					{
						blobLength = Message.MAX_GROUP_FIELD_LENGTH;
					}
					else
					{
						blobLength = append.DataLength - offset;
					}
					// The scratch buffer is rebuilt for each chunk, and it always starts with the
					// group marker byte.
					btBodyBuf.clear();
					btBodyBuf.putByte(MessageAppend.MSG_GROUP);
					Message msgNew;
					MessageBody msgBodyNew;
					// Only the first chunk's header carries the chunk index, total count, full
					// data length, start position and chunk length, so the totals travel with it.
					// Later headers hold just the index and the length.
					if (firstMessageFlag)
					{
						firstMessageFlag = false;
						msgNew = pMsg;
						msgBodyNew = msgNew.MessageBody;
						msgNew.ReplyTo = pMsg.ReplyTo;
						btBodyBuf.putShort(messageLoop);
						btBodyBuf.putShort(appendMessageNum);
						btBodyBuf.putInt(append.DataLength);
						btBodyBuf.putShort(startMsgPosition);
						btBodyBuf.putInt(blobLength);
					}
					else
					{
						// Later chunks are new messages that copy the routing fields. ReplyTo is
						// copied only for the two multicast P2P types.
						msgNew = new Message();
						msgBodyNew = msgNew.MessageBody;
						msgNew.MessageType = pMsg.MessageType;
                        if (pMsg.MessageType == Message.APP_MSG_ID_MULTICAST_P2P || pMsg.MessageType == Message.SVC_ID_MULTICAST_P2P_REQUEST)
                        {
				            msgNew.ReplyTo = pMsg.ReplyTo;
                        }
                        
				        msgNew.Destination = pMsg.Destination;
						msgNew.ConnectionID = pMsg.ConnectionID;
						msgNew.SvrID = pMsg.SvrID;
						btBodyBuf.putShort(messageLoop);
						btBodyBuf.putInt(blobLength);
					}
		
					headBuf = btBodyBuf.convertBytes();
					blobField = new byte[blobLength];
					System.Array.Copy(append.BlobData, offset, blobField, 0, blobLength);
					offset += blobLength;
					// In every message of the group, the header sits at field position 0 and the
					// chunk at the append's original position.
					msgBodyNew.addBytes(0, headBuf);
					msgBodyNew.addBytes(startMsgPosition, blobField);
					msgArray[messageLoop] = msgNew;
				}
	
			}
			return msgArray;
		}

        /// <summary>
        /// Writes the low 16 bits of nlen big-endian, so 300 gives 0x01 0x2C. Higher bits are
        /// dropped, so 65536 gives 0x00 0x00.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] wsInt2Byte(int nlen)
		{
			byte[] bAryLen = new byte[2];
			bAryLen[0] = (byte)((nlen >> 8) & 0xFF);
			bAryLen[1] = (byte)(nlen & 0xFF);
			return bAryLen;
		}

        /// <summary>
        /// Reads the first two bytes as a big-endian unsigned value from 0 to 65535, so 0x01 0x2C
        /// gives 300. The array must hold at least two bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int wsByte2Int(byte[] bBytes)
		{
			int nBytes = ((bBytes[0] << 8) & 0xFF00) | (bBytes[1] & 0xFF);
			return nBytes;
		}

		/// <summary>
		/// Throws when a field of nFieldLen bytes starting at nPos would run past nEnd, the end of
		/// the current frame. For example, at nPos 10 with nEnd 14, any length above 4 fails.
		/// </summary>
		private static void checkFieldLength(int nPos, int nFieldLen, int nEnd)
		{
			if (nFieldLen > nEnd - nPos)
			{
				throw new MessageConvertException("field length " + nFieldLen + " exceeds frame end " + nEnd);
			}
		}

        /// <summary>
        /// Serializes one message into a payload made of the type byte, header fields and body,
        /// without the frame header that getWsStream adds. When the type is not handled, it logs
        /// and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] msg2Byte(BufferByte btMsgBuf, BufferByte btBodyBuf, IMessage msg)
		{
			if (msg == null)
			{
				throw new MessageConvertException("Message is NULL.");
			}

			short length = 0;
			byte msgCode = 0;
			byte[] btOutput = null;
			btMsgBuf.clear();
			btBodyBuf.clear();
			msgCode = msg.MessageType;

			ControlMessage controlMsg = null;
			Message oMessage = null;
			// A P2P message that carries a blob field is sent as a multicast P2P request. The
			// caller's message gets the new type and a generated ReplyTo, so the change stays
			// visible after the call. The switch below then takes the multicast branch, not the
			// P2P one.
			if (msg.MessageType == Message.APP_MSG_ID_P2P)
			{
				oMessage = (Message) msg;
				if (msg.MessageBody.getBlobField() != null)
				{
					msgCode = Message.SVC_ID_MULTICAST_P2P_REQUEST;
					String sReplyTo = oMessage.Destination + ackTopicPrefix + Guid.NewGuid() ;
                    // A ReplyTo longer than 200 characters throws a plain Exception, not a
                    // MessageConvertException.
                    if (sReplyTo.Length > 200)
				    {
                        throw new Exception("Destination string is too long!");
				    }
					msg.MessageType = Message.SVC_ID_MULTICAST_P2P_REQUEST;
					oMessage.ReplyTo = sReplyTo;
				}
			}
			btMsgBuf.putByte(msgCode);
			length = 1;
			// Each string field below is written as one length byte followed by its bytes, in the
			// order Byte2VaildMsg reads them back.
			switch (msgCode)
			{
				case Message.SVC_ID_HELLO:
				case ConstsMessage.MSG_TYPE_CTRL_SUB:
				case ConstsMessage.MSG_TYPE_CTRL_UNSUB:
				case Message.APP_MSG_ID_CONTROL:
				case ConstsMessage.MSG_TYPE_CTRL_LOGOUT:
				controlMsg = (ControlMessage) msg;
				// HELLO is the type byte alone, while the other control types add the control code
				// and the body.
				if (msgCode == Message.SVC_ID_HELLO)
				{
					btOutput = btMsgBuf.convertBytes();
				}
				else
				{
					btMsgBuf.putByte(controlMsg.ControlCode);
					length++;
					byte[] childBuf = MessageBodyConverter.Msg2Byte(btBodyBuf, controlMsg.MessageBody);
					if (childBuf != null)
					{
						btMsgBuf.put(childBuf);
					}
	
					btOutput = btMsgBuf.convertBytes();
				}
	
				break;
				case Message.APP_MSG_ID_P2P:
                    oMessage = (Message)msg;
                    String szDestination0 = oMessage.Destination;
                    if (String.IsNullOrEmpty(szDestination0))
                    {
                        throw new MessageConvertException("Destination is NULL.");
                    }
                    byte numTopic0 = (byte)SupportClass.ToByteArray(szDestination0).Length;
                    btMsgBuf.putByte(numTopic0);
                    length++;
                    btMsgBuf.put(SupportClass.ToByteArray(szDestination0));
                    length += numTopic0;
                    byte[] childBuf0 = MessageBodyConverter.Msg2Byte(btBodyBuf, oMessage.MessageBody);
                    if (childBuf0 != null)
                    {
                        btMsgBuf.put(childBuf0);
                    }
                    btOutput = btMsgBuf.convertBytes();
                    break;

				case Message.APP_MSG_ID_MULTICAST_P2P:
				case ConstsMessage.MSG_TYPE_DATA_REPLY:
				case ConstsMessage.MSG_TYPE_DATA_P2P:
				case Message.SVC_ID_MULTICAST_P2P_REQUEST:
                oMessage = (Message) msg;
				String szDestination = oMessage.Destination;
                if (String.IsNullOrEmpty(szDestination))
				{
					throw new MessageConvertException("Destination is NULL.");
				}
				byte numTopic = (byte) SupportClass.ToByteArray(szDestination).Length;
				btMsgBuf.putByte(numTopic);
				length++;
				btMsgBuf.put(SupportClass.ToByteArray(szDestination));
				length += numTopic;
				// The connection ID takes exactly three bytes, matching the three-byte read in
				// Byte2VaildMsg.
				btMsgBuf.put(Utils.intToByte(oMessage.ConnectionID, 3)); 
				byte numsvrId = (byte) oMessage.SvrID.Length;
				btMsgBuf.putByte(numsvrId);
				length++;
				btMsgBuf.put(SupportClass.ToByteArray(oMessage.SvrID));
				length += numsvrId;
				byte nSequenceIdLen = (byte) SupportClass.ToByteArray(oMessage.SignalID).Length;
				btMsgBuf.putByte(nSequenceIdLen);
				length++;
				btMsgBuf.put(SupportClass.ToByteArray(oMessage.SignalID));
				length += nSequenceIdLen;

				// Only the two request types carry ReplyTo. For reply and data types the header
				// ends after the signal ID.
				if (msgCode == Message.APP_MSG_ID_MULTICAST_P2P || msgCode == Message.SVC_ID_MULTICAST_P2P_REQUEST)
				{
					String szReplyTo = oMessage.ReplyTo;
					byte numTopicMP2P = (byte) SupportClass.ToByteArray(szReplyTo).Length;
					btMsgBuf.putByte(numTopicMP2P);
					length++;
					btMsgBuf.put(SupportClass.ToByteArray(szReplyTo));
					length += numTopicMP2P;
				}
				byte[] childBuf1 = MessageBodyConverter.Msg2Byte(btBodyBuf, oMessage.MessageBody);
				if (childBuf1 != null)
				{
					btMsgBuf.put(childBuf1);
				}
	
				btOutput = btMsgBuf.convertBytes();
				break;

				default:
				CLog.printError(120, CLog.LOG_F, "MessageConverter::msg2Byte MessageType=" + msgCode + "");
				break;
			}
	
			return btOutput;
		}

        /// <summary>
        /// Decodes as many whole frames as the first iInputLen bytes of btInput hold and links the
        /// messages into a chain. The result gives the head message, the frame count and
        /// iVaildByte, the offset just past the last frame fully handled, so a caller can keep the
        /// bytes of a partial frame. Throws on null input, fewer than 3 bytes, a bad frame marker
        /// or length code, or a field that runs past its frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static strByte2MsgOutput Byte2VaildMsg(BufferByte btMsgBuf, byte[] btInput, int iInputLen)
		{
			if (btInput == null)
			{
				throw new MessageConvertException("btInput is NULL.");

			}
			if (iInputLen < 3)
			{
				throw new MessageConvertException("csPkt.length lack 3.");
			}
			// length is the running read offset into btInput across all frames, while iCurrPos
			// moves only when a frame is finished.
			int length = 0;
			int iCurrPos = 0;

			byte msgCode;
			IMessage oIMsg = null;
			IMessage pMsg = null;
			int iMessageNumber = 0;
			int iVaildByte = 0;
			bool isencom = false;
			strByte2MsgOutput strByte2MsgOutput = new strByte2MsgOutput();
			btMsgBuf.clear();
			btMsgBuf.put(btInput, 0, iInputLen);

			// Each pass handles one frame and stops when 2 bytes or fewer remain past the last
			// whole frame read.
			while (iInputLen - iCurrPos > 2)
			{
				byte frameMarker = btMsgBuf.getByte();

				int payloadLength;
				if (frameMarker != ConstsMessage.WEBSOCKET_BIN)
				{
					throw new MessageConvertException("Convert Websocket Stream Error." + frameMarker);
				}

				length++;
				byte lengthslot = btMsgBuf.getByte();
				length++;

				payloadLength = 0;
				// A length byte below 126 is the payload size itself. 126 means a two-byte
				// big-endian size follows, so 0x7E 0x01 0x2C gives 300 and length reaches 4 for
				// the first frame. Any other value throws.
				if (lengthslot < ConstsMessage.BYTE126)
				{
					payloadLength = lengthslot;
				}
				else if (lengthslot == ConstsMessage.BYTE126)
				{
					byte[] bLenBytes = new byte[2];
					btMsgBuf.get_Renamed(bLenBytes);
					payloadLength = wsByte2Int(bLenBytes);
					length += 2;
				}
				else
				{
					throw new MessageConvertException("protocol error x7E != 126/127");
				}

				// A frame that runs past the input stops the loop, and iCurrPos stays at the end
				// of the previous frame. With 300 payload bytes after a 4-byte header, an input of
				// 200 bytes returns iVaildByte 0.
				if ((length + payloadLength) > iInputLen)
				{
					isencom = true;
					break;
				}
				// nOffsetPos is the frame end. The payload includes the type byte read next,
				// matching getWsStream, which frames the whole output of msg2Byte.
				int nOffsetPos = length + payloadLength;

				msgCode = btMsgBuf.getByte();
				length++;
				switch (msgCode)
				{
					case Message.SVC_ID_HELLO:
					case ConstsMessage.MSG_TYPE_CTRL_SUB:
					case ConstsMessage.MSG_TYPE_CTRL_UNSUB:
					case Message.APP_MSG_ID_CONTROL:
					case ConstsMessage.MSG_TYPE_CTRL_LOGOUT:
					// The first decoded message becomes the head returned to the caller. Each
					// later one is linked to the previous message and becomes the new tail.
					if (oIMsg == null)
					{
						oIMsg = new ControlMessage();
						pMsg = oIMsg;
					}
					else
					{
						pMsg.linkMessage(new ControlMessage());
						pMsg = pMsg.linkMessage();
					}
					pMsg.MessageType = msgCode;
					// HELLO and LOGOUT frames have no body. Their count is raised here because
					// continue skips the increment at the end of the loop.
					if (msgCode == Message.SVC_ID_HELLO || msgCode == ConstsMessage.MSG_TYPE_CTRL_LOGOUT)
					{

						iCurrPos = length;
						iMessageNumber++;
						continue;
					}
					else
					{
						// The frame needs the control code plus a body of at least 4 bytes.
						// Anything shorter counts as incomplete and ends the loop.
						if (iInputLen - length < 3)
						{
							isencom = true;
							break;
						}
                        ControlMessage oICtrlMsg = (ControlMessage)pMsg;
                        oICtrlMsg.ControlCode = btMsgBuf.getByte();
						length++;

						int bodyLenCtl = nOffsetPos - length;
						if (bodyLenCtl < 4)
						{
							isencom = true;
							break;
						}
						oICtrlMsg.MessageBody = MessageBodyConverter.Byte2Body(btMsgBuf, bodyLenCtl);
						length = nOffsetPos;
						iCurrPos = nOffsetPos;
					}

					break;

					case Message.APP_MSG_ID_P2P:
					// At least 8 bytes must remain after the type byte, or the frame counts as
					// incomplete.
					if (iInputLen - length < 8)
					{
						isencom = true;
						break;
					}

					if (oIMsg == null)
					{
						oIMsg = new Message();
						pMsg = oIMsg;
					}
					else
					{
						pMsg.linkMessage(new Message());
						pMsg = pMsg.linkMessage();
					}
					pMsg.MessageType = msgCode;
					Message o_p2p = (Message) pMsg;

					int tmplength1 = nOffsetPos - length;
					if (tmplength1 < 0 || iInputLen - length - tmplength1 < 0)
					{
						isencom = true;
						break;
					}
					byte nDisLen = btMsgBuf.getByte();
					length++;
					// Each length-prefixed field is checked against the frame end before its bytes
					// are read.
					checkFieldLength(length, nDisLen, nOffsetPos);
					byte[] p2pDestBytes = new byte[nDisLen];
					btMsgBuf.get_Renamed(p2pDestBytes);
					o_p2p.Destination = SupportClass.ToString(p2pDestBytes);
					length += nDisLen;
					p2pDestBytes = null;

					// The body is whatever lies between the end of the destination and the frame
					// end.
					int bodyLen0 = nOffsetPos - length;
					if (iInputLen < (bodyLen0 + length))
					throw new MessageConvertException("too long:" + bodyLen0 + " buff length" + iInputLen + "");

					o_p2p.MessageBody = MessageBodyConverter.Byte2Body(btMsgBuf, bodyLen0);
					length = nOffsetPos;
					iCurrPos = nOffsetPos;
					break;

					case Message.APP_MSG_ID_MULTICAST_P2P:
					case ConstsMessage.MSG_TYPE_DATA_REPLY:
					case ConstsMessage.MSG_TYPE_DATA_P2P:
					case Message.SVC_ID_MULTICAST_P2P_REQUEST:
					// These types need at least 16 bytes after the type byte.
					if (iInputLen - length < 16)
					{
						isencom = true;
						break;
					}

					if (oIMsg == null)
					{
						oIMsg = new Message();
						pMsg = oIMsg;
					}
					else
					{
						pMsg.linkMessage(new Message());
						pMsg = pMsg.linkMessage();
					}
					pMsg.MessageType = msgCode;
					Message o_dm = (Message) pMsg;

					int tmplength = nOffsetPos - length;
					if (tmplength < 0 || iInputLen - length - tmplength < 0)
					{
						isencom = true;
						break;
					}
					// iCurrPos moves to the frame end before the fields are read. A field that
					// overruns the frame throws instead of returning a partial result.
					iCurrPos = nOffsetPos;
					o_dm.DataType = Message.DATA_P2P;
					// Fields come in the order msg2Byte writes them: destination, three-byte
					// connection ID, SvrID, signal ID, and then ReplyTo for the two request types
					// only.
					byte nDestLen = btMsgBuf.getByte();
					length++;
					checkFieldLength(length, nDestLen, nOffsetPos);
					byte[] destBytes = new byte[nDestLen];
					btMsgBuf.get_Renamed(destBytes);
					length += nDestLen;
					o_dm.Destination = SupportClass.ToString(destBytes);
					destBytes = null;
					checkFieldLength(length, 3, nOffsetPos);
					byte[] connIdBytes = new byte[3];
					btMsgBuf.get_Renamed(connIdBytes);
					int nConnID = Utils.byteToInt(connIdBytes,3);
					o_dm.ConnectionID = nConnID;
					length += 3;
					connIdBytes = null;
					byte nPortIDLenRe = btMsgBuf.getByte();
					length++;
					checkFieldLength(length, nPortIDLenRe, nOffsetPos);
					byte[] szPortIDBytes = new byte[nPortIDLenRe];
					btMsgBuf.get_Renamed(szPortIDBytes);
					o_dm.SvrID = SupportClass.ToString(szPortIDBytes);
					length += nPortIDLenRe;
					szPortIDBytes = null;
					byte nSequenceIdLen = btMsgBuf.getByte();
					length++;
					checkFieldLength(length, nSequenceIdLen, nOffsetPos);
					byte[] szSequenceIdBytes = new byte[nSequenceIdLen];
					btMsgBuf.get_Renamed(szSequenceIdBytes);
					o_dm.SignalID = SupportClass.ToString(szSequenceIdBytes);
					length += nSequenceIdLen;
					szSequenceIdBytes = null;
					// Request types are marked P2P_TYPE_REQUEST and carry ReplyTo. Reply and data
					// types are marked P2P_TYPE_REPLY.
					if (msgCode == Message.APP_MSG_ID_MULTICAST_P2P || msgCode == Message.SVC_ID_MULTICAST_P2P_REQUEST)
					{
						o_dm.p2pType = Message.P2P_TYPE_REQUEST;
						byte nArrayTopicLen = btMsgBuf.getByte();

						length++;
						checkFieldLength(length, nArrayTopicLen, nOffsetPos);
						byte[] replyToBytes = new byte[nArrayTopicLen];
						btMsgBuf.get_Renamed(replyToBytes);
						o_dm.ReplyTo = SupportClass.ToString(replyToBytes);
						length += nArrayTopicLen;
						replyToBytes = null;
					}
					else
					{
						o_dm.p2pType = Message.P2P_TYPE_REPLY;
					}

					int bodyLen = nOffsetPos - length;
					if (iInputLen < nOffsetPos || bodyLen < 0)
					{
						throw new MessageConvertException("too long:" + bodyLen + " buff length" + iInputLen + "");
					}
					o_dm.MessageBody = MessageBodyConverter.Byte2Body(btMsgBuf, bodyLen);

					length = nOffsetPos;
					iCurrPos = nOffsetPos;
					break;

					default:
					iMessageNumber = 0;
					CLog.printError(121, CLog.LOG_F, "MessageConverter::Byte2VaildMsg MessageType=" + msgCode + "");
					break;
				}
				// After an incomplete frame, iMessageNumber and iCurrPos keep the values they had
				// before that frame.
				if (isencom)
				{
					break;
				}
				iMessageNumber++;
			}

			strByte2MsgOutput.iMessageNumber = iMessageNumber;
			strByte2MsgOutput.oMessage = oIMsg;
			strByte2MsgOutput.iVaildByte = iCurrPos;
	
			return strByte2MsgOutput;
		}
	
        /// <summary>
        /// Frames a payload for the stream that Byte2VaildMsg reads. A 100-byte payload becomes the
        /// marker, 100, then the payload. A 300-byte payload becomes the marker, BYTE126, 0x01,
        /// 0x2C, then the payload. At 65536 bytes or more it logs and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] getWsStream(byte[] btOutput, BufferByte buffByte)
		{
	
			buffByte.clear();
			buffByte.putByte(ConstsMessage.WEBSOCKET_BIN);
			byte[] ret;
            // Lengths under 126 go in one byte and lengths up to 65535 use the 126 marker and a
            // 2-byte length. Longer payloads take the default branch and are not framed.
            switch (btOutput.Length < 126 ? 1 : (btOutput.Length < 65536 ? 2 : 3))
            {
			    case 1:
			    buffByte.putByte((byte) btOutput.Length);
			    break;
			    case 2:
			    buffByte.putByte(ConstsMessage.BYTE126);
			    byte[] wsHeadLen = wsInt2Byte(btOutput.Length);
			    buffByte.put(wsHeadLen);
			    break;
			    default:
			    CLog.printError(CLog.LOG_DALVEVEX_PARAM_API1000, 0, "Too long message? MessageType=" + btOutput.Length);
			    return null;
            }
			buffByte.put(btOutput);

			ret = buffByte.convertBytes();
			return ret;
		}
		/// <summary>
		/// Holds the result of Byte2VaildMsg: the head of the decoded message chain, the number of
		/// frames counted, and the byte offset up to which input was consumed.
		/// </summary>
		public class strByte2MsgOutput
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            public strByte2MsgOutput()
			{
			}
            public IMessage oMessage;
            public int iMessageNumber;
            public int iVaildByte;
		}
	}
}

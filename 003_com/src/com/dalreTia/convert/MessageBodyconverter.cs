/*
 * Converts a message body to a flat byte sequence of tagged fields and parses such bytes back into
 * a body. Each field is a two-byte flag, with the field position in bits 4–15 and the type code in
 * bits 1–3, followed by its value. Strings and byte arrays also carry a two-byte length before
 * their bytes. Msg2Byte clears the caller's buffer, fills it and copies it out. Byte2Body reads
 * from the buffer's current position until iLen bytes are consumed.
 */
using System;
using BufferByte = com.dalreTia.utils.BufferByte;
using TypeConverter = com.dalreTia.utils.TypeConverter;
using MessageBody = com.dalreTia.message.MessageBody;
using MessageRecord = com.dalreTia.message.MessageRecord;
using Consts = com.dalreTia.utils.Consts;
namespace com.dalreTia.convert{
	/// <summary>
	/// MessageBody转换器
	/// 包括：将MessageBody转换为字节数组
	/// 将字节数组转换为MessageBody
	/// </summary>
	public sealed class MessageBodyConverter
	{
		/// <summary>
		/// 将消息体转换为字节数组
		/// </summary>
		/// <param name="btBodyBuf">缓冲区用于转换消息</param>
		///  <param name="oMessageBody">消息体接口</param>
		/// <returns>字节数组</returns>
		public static byte[] Msg2Byte(BufferByte btBodyBuf,  MessageBody oMessageBody)
		{
			if (oMessageBody == null)
				throw new MessageConvertException("The messagebody is empty.");
			
			int index = 0;
			int messageLength = 0;
			btBodyBuf.clear();
			System.Collections.IEnumerator iter = oMessageBody.Values;
			while (iter.MoveNext())
			{
				MessageRecord.CField field = (MessageRecord.CField) iter.Current;
				// The limit is checked before each field against the length accumulated so far, so
				// the field that crosses it is still written and the exception comes on the next
				// field.
				if (messageLength - 4 >= Consts.MAX_MESSAGE_BODY_LENGTH)
				{
					throw new MessageConvertException("The messagebody's length is longer than 65000 limits,be currently "+messageLength+" bytes . ");
				}
				// Example: position 5 with type code 3 gives (5 << 4) | (3 << 1) = 0x50 | 0x06 =
				// 0x56. The masks keep only 12 position bits and 3 type bits, so larger values
				// lose their high bits.
				short flag = (short) (((field.nPosition << 4 ) & 0xFFF0)|((field.nFieldType << 1) & 0x000E));
				btBodyBuf.putShort(flag);
				messageLength += 2;
				switch (field.nFieldType)
				{
					case MessageRecord.INT: 
						btBodyBuf.putInt((int) (field.oField));
						break;
					
					case MessageRecord.LONG: 
						btBodyBuf.putLong((long) (field.oField));
						break;
					
					case MessageRecord.SHORT: 
						btBodyBuf.putShort((short) (field.oField));
						break;
					
					case MessageRecord.FLOAT: 
						btBodyBuf.putFloat((float) (field.oField));
						break;
					
					case MessageRecord.DOUBLE: 
						btBodyBuf.putDouble((double) (field.oField));
						break;
					
					case MessageRecord.STRING: 
						byte[] temp = dalreTia.utils.SupportClass.ToByteArray((string)field.oField);
						// Strings are written as a length prefix and then the converted bytes, and
						// Byte2Body reads them back the same way.
						btBodyBuf.putShort((short)temp.Length);
						messageLength += 2;
						btBodyBuf.put(temp);
						break;
					
					case MessageRecord.BYTES: 
						btBodyBuf.putShort((short) (((byte[]) field.oField).Length));
						messageLength += 2;
						btBodyBuf.put((byte[]) field.oField);
						break;
					}
				// iLen is the record's own size for the value; the flag and any length prefix were
				// already counted above.
				messageLength += field.iLen;
			}
			
			byte[] msgout = new byte[btBodyBuf.size()];
			if (msgout.Length >= 2)
				Array.Copy(TypeConverter.short2byte((short) index), 0, msgout, 0, 2);
			Array.Copy(btBodyBuf.convertBytes(), 0, msgout, 0, btBodyBuf.size());
			return msgout;
		}
		
		
		/// <summary>
		/// 将字节数组转换为消息体
		/// </summary>
		/// <param name="btBodyBuf">缓冲区</param>
		/// <param name="iLen">长度</param>
		/// <returns>消息体</returns>
		public static MessageBody Byte2Body(BufferByte btBodyBuf, int iLen)
		{
			MessageBody oMessageBody = null;
			int tlen;
			short flag = 0;
			short nPosition;
			int index = 0;
			MessageRecord record = null;
			oMessageBody = new MessageBody();
			record = oMessageBody;
			
			// index counts the bytes consumed, so every case must advance it by exactly what it
			// reads. A type code matching no case consumes only the flag.
			while (index < iLen)
			{
				flag = btBodyBuf.Short;
				index += 2;
				// Reverses the packing in Msg2Byte: flag 0x56 yields position 5 and type code 3.
				nPosition = (short) ((flag >> 4) & 0xFFF);
				switch ((byte) ((flag >> 1) & 0x07))
				{
					
					case MessageRecord.INT: 
						record.addInt(nPosition, btBodyBuf.Int);
						index += 4;
						break;
					
					case MessageRecord.LONG: 
						record.addLong(nPosition, btBodyBuf.Long);
						index += 8;
						break;
					
					case MessageRecord.SHORT: 
						record.addShort(nPosition, btBodyBuf.Short);
						index += 2;
						break;
					
					case MessageRecord.FLOAT: 
						record.addFloat(nPosition, btBodyBuf.Float);
						index += 4;
						break;
					
					case MessageRecord.DOUBLE: 
						record.addDouble(nPosition, btBodyBuf.Double);
						index += 8;
						break;
					
					case MessageRecord.STRING: 
						// Read as unsigned, so the prefix ranges from 0 to 65535 before the 65000
						// check.
						tlen = btBodyBuf.UShort;
						index += 2;
						if (tlen > 65000)
							throw new MessageConvertException("The string is too long .(the length is " + tlen + ",it should less than " + 65000);
						// A zero-length string is skipped and adds no field to the record, so it
						// comes back absent rather than empty.
						if (tlen > 0)
						{
							byte[] bytes = new byte[tlen];
							btBodyBuf.get_Renamed(bytes);
							string temp = com.dalreTia.utils.SupportClass.ToString(bytes);
							record.addString(nPosition, temp);
							bytes = null;
						}
						index += tlen;
						break;
					
					case MessageRecord.BYTES: 
						tlen = btBodyBuf.UShort;
						index += 2;
						if (tlen > 65000)
							throw new MessageConvertException("The data is too long (the length is " + tlen + ",it should less than " + 65000);
						if (tlen > 0)
						{
							byte[] bytes = new byte[tlen];
							
							btBodyBuf.get_Renamed(bytes);
							record.addBytes(nPosition, bytes);
						}
						index += tlen;
						break;
					}
			}
			return oMessageBody;
		}
	}
}

/*
 * Round-trips a request through MessageConverter and checks that header fields and body fields
 * come back unchanged, and checks that MappingDictionary reads only lines that carry an id.
 */
using com.dalreTia.convert;
using com.dalreTia.message;
using com.dalreTia.utils;
using Xunit;

namespace FENRARA.Tests
{
	public class MessageCodecTests
	{
		static Message Request()
		{
			Message msg = new Message();
			msg.MessageType = ConstsMessage.MSG_TYPE_DATA_REQ;
			msg.Destination = "garriza.base.search";
			msg.ReplyTo = "REPLY.1";
			msg.SvrID = "BaseSvr";
			return msg;
		}

		static Message ReadBack(Message msg)
		{
			// The message is encoded to a payload, wrapped as a frame, then parsed back; one
			// message must consume the whole frame.
			byte[] payload = MessageConverter.msg2Byte(new BufferByte(), new BufferByte(), msg);
			byte[] frame = MessageConverter.getWsStream(payload, new BufferByte());
			MessageConverter.strByte2MsgOutput output = MessageConverter.Byte2VaildMsg(new BufferByte(), frame, frame.Length);

			Assert.Equal(1, output.iMessageNumber);
			Assert.Equal(frame.Length, output.iVaildByte);
			Message back = (Message)output.oMessage;
			Assert.Equal("garriza.base.search", back.Destination);
			Assert.Equal("REPLY.1", back.ReplyTo);
			Assert.Equal("BaseSvr", back.SvrID);
			return back;
		}

		[Fact]
		public void RequestFrameReadsBackWithItsHeaderAndFields()
		{
			Message msg = Request();
			msg.ConnectionID = 12;
			msg.MessageBody.addInt(5, 42);
			msg.MessageBody.addString(3, "{\"a\":1}");

			Message back = ReadBack(msg);
			Assert.Equal(12, back.ConnectionID);
			Assert.Equal(42, back.MessageBody.getInt(5));
			Assert.Equal("{\"a\":1}", back.MessageBody.getString(3));

			// A request with no body fields also round-trips, reading back with zero fields.
			Assert.Equal(0, ReadBack(Request()).MessageBody.size());
		}

		[Fact]
		public void MappingFileSkipsLinesWithoutAnId()
		{
			string file = System.IO.Path.GetTempFileName();
			// Of four lines only "BondID 12" and "Price 13" carry an id; the blank line and
			// "NameOnly" are skipped.
			System.IO.File.WriteAllText(file, "BondID 12\n   \nNameOnly\nPrice 13\n");
			var dict = new MappingDictionary();

			// Setting MappingFile reads the file at once, since it is deleted on the next line.
			dict.MappingFile = file;
			System.IO.File.Delete(file);

			// Lookup by name ignores case, and names come back upper-case.
			Assert.Equal(12, dict.getIDByName("bondid"));
			Assert.Equal("PRICE", dict.getNameByID(13));
		}
	}
}

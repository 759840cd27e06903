using com.dalreTia.convert;
using com.dalreTia.message;
using com.dalreTia.utils;
using Xunit;

namespace FENRARA.Tests
{
	public class MessageCodecTests
	{
		[Fact]
		public void RequestFrameReadsBackWithItsHeaderAndFields()
		{
			Message msg = new Message();
			msg.MessageType = ConstsMessage.MSG_TYPE_DATA_REQ;
			msg.Destination = "garriza.base.search";
			msg.ReplyTo = "REPLY.1";
			msg.SvrID = "BaseSvr";
			msg.ConnectionID = 12;
			msg.MessageBody.addInt(5, 42);
			msg.MessageBody.addString(3, "{\"a\":1}");

			byte[] payload = MessageConverter.msg2Byte(new BufferByte(), new BufferByte(), msg);
			byte[] frame = MessageConverter.getWsStream(payload, new BufferByte());
			MessageConverter.strByte2MsgOutput output = MessageConverter.Byte2VaildMsg(new BufferByte(), frame, frame.Length);

			Assert.Equal(1, output.iMessageNumber);
			Assert.Equal(frame.Length, output.iVaildByte);
			Message back = (Message)output.oMessage;
			Assert.Equal("garriza.base.search", back.Destination);
			Assert.Equal("REPLY.1", back.ReplyTo);
			Assert.Equal("BaseSvr", back.SvrID);
			Assert.Equal(12, back.ConnectionID);
			Assert.Equal(42, back.MessageBody.getInt(5));
			Assert.Equal("{\"a\":1}", back.MessageBody.getString(3));
		}

		[Fact]
		public void RequestFrameWithNoFieldsReadsBackWithItsHeader()
		{
			Message msg = new Message();
			msg.MessageType = ConstsMessage.MSG_TYPE_DATA_REQ;
			msg.Destination = "garriza.base.search";
			msg.ReplyTo = "REPLY.1";
			msg.SvrID = "BaseSvr";

			byte[] payload = MessageConverter.msg2Byte(new BufferByte(), new BufferByte(), msg);
			byte[] frame = MessageConverter.getWsStream(payload, new BufferByte());
			MessageConverter.strByte2MsgOutput output = MessageConverter.Byte2VaildMsg(new BufferByte(), frame, frame.Length);

			Assert.Equal(1, output.iMessageNumber);
			Assert.Equal(frame.Length, output.iVaildByte);
			Message back = (Message)output.oMessage;
			Assert.Equal("garriza.base.search", back.Destination);
			Assert.Equal("REPLY.1", back.ReplyTo);
			Assert.Equal("BaseSvr", back.SvrID);
			Assert.Equal(0, back.MessageBody.size());
		}
	}
}

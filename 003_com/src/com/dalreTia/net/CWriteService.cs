/*
 * Frames each outgoing message as a WebSocket binary frame and writes it to the connection's
 * output stream. A connection supplies the stream with setStream and, for WebSocket connections,
 * turns on masking with setMask. For each message, output builds the header byte, the length
 * field, an optional mask key and the payload in one reused buffer, then writes and flushes the
 * whole frame at once.
 */
using MessageProcessor = com.dalreTia.messagemgr.MessageProcessor;
using MessageConverter = com.dalreTia.convert.MessageConverter;
using AbstractClientConnection = com.dalreTia.net.base_Renamed.AbstractClientConnection;
using ConstsMessage = com.dalreTia.utils.ConstsMessage;
using CLog = com.dalreTia.utils.CLog;
using TypeConverter = com.dalreTia.utils.TypeConverter;
using System.IO;
using BufferByte = com.dalreTia.utils.BufferByte;
using AbstractWriteService = com.dalreTia.net.base_Renamed.AbstractWriteService;
using System.Runtime.CompilerServices;

namespace com.dalreTia.net
{
	/// <summary> 
	/// 消息发送服务
	/// </summary> 
	public sealed class CWriteService:AbstractWriteService
	{
private System.IO.Stream m_oOutStream;
/// <summary>
/// Set by setMask and never cleared here; when true, each frame carries the mask flag, a four-byte
/// key and a masked payload.
/// </summary>
private bool m_bMask;
private BufferByte m_oBuffer;
[MethodImpl(MethodImplOptions.NoInlining)]
public CWriteService(MessageProcessor msgProcessor, AbstractClientConnection aConnection):base(msgProcessor, aConnection)
{
m_oOutStream = null;
m_bMask = false;
m_oBuffer = new BufferByte();
}
[MethodImpl(MethodImplOptions.NoInlining)]
public  void  setStream(System.IO.Stream outstream)
{
m_oOutStream = outstream;
}
[MethodImpl(MethodImplOptions.NoInlining)]
public  void  setMask()
{
m_bMask = true;
}
///<summary> 
///发送
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
public override void  output(byte[] btOutput)
{
m_oBuffer.clear();
// 消息类型
m_oBuffer.putByte(com.dalreTia.utils.ConstsMessage.WEBSOCKET_BIN);

// 计算字节类型
int bytemark = (btOutput.Length < 126)?1:((btOutput.Length < 65536)?2:3);


byte[] bytesend;

if (m_bMask == true)
{
int nMask;
byte[] btMask;

switch (bytemark)
{
case 1:
// ORs the length with the flag constant so that one byte carries both the length and the masked
// marker.
m_oBuffer.putByte((byte)(btOutput.Length | com.dalreTia.utils.ConstsMessage.NEGATIVE_BYTE128));
break;

case 2:
m_oBuffer.putByte((byte)(com.dalreTia.utils.ConstsMessage.BYTE126 | com.dalreTia.utils.ConstsMessage.NEGATIVE_BYTE128));
byte[] lengthBytes = com.dalreTia.convert.MessageConverter.wsInt2Byte(btOutput.Length);
m_oBuffer.put(lengthBytes);
break;

default:
CLog.printError(1000, 0, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2792) + btOutput.Length);
return ;
}

// 获取随机mask
nMask = com.dalreTia.convert.MessageConverter.MaskInt;
btMask = com.dalreTia.utils.TypeConverter.int2byte(nMask);
m_oBuffer.put(btMask);


for (int i = 0; i < btOutput.Length; i++)
{
// Each payload byte is XORed with the key byte at its index modulo 4, so payload byte 5 uses key
// byte 1.
m_oBuffer.putByte((byte)(btOutput[i] ^ btMask[i % 4]));
}
}
else
{
switch (bytemark)
{
case 1:
m_oBuffer.putByte((byte)btOutput.Length);
break;

case 2:
m_oBuffer.putByte(com.dalreTia.utils.ConstsMessage.BYTE126);
byte[] lengthBytes = com.dalreTia.convert.MessageConverter.wsInt2Byte(btOutput.Length);
m_oBuffer.put(lengthBytes);
break;

default:
CLog.printError(1000, 0, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2792) + btOutput.Length);
return ;
}

m_oBuffer.put(btOutput);
}

bytesend = m_oBuffer.convertBytes();
CLog.printDebug(2, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2844) + bytesend.Length + RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2872));
m_oOutStream.Write(bytesend, 0, bytesend.Length);
m_oOutStream.Flush();
}
	}
}

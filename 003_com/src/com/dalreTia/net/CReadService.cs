/*
 * Adapts the shared read service to a concrete input: a connection builds it with a message
 * processor and session, then hands it the stream to read from.
 */
using AbstractReadService = com.dalreTia.net.base_Renamed.AbstractReadService;
using MessageProcessor = com.dalreTia.messagemgr.MessageProcessor;
using ClientSession = com.dalreTia.net.base_Renamed.ClientSession;
using System.IO;
using com.dalreTia.messagemgr;
using System.Runtime.CompilerServices;

namespace com.dalreTia.net
{
	/// <summary> 
	/// 消息读取服务
	/// </summary> 
	public sealed class CReadService:AbstractReadService
	{
[MethodImpl(MethodImplOptions.NoInlining)]
public CReadService(MessageProcessor msgProcessor, ClientSession session):base(msgProcessor, session)
{
}
[MethodImpl(MethodImplOptions.NoInlining)]
public  void  setStream(System.IO.Stream instream)
{
// Stores the stream in the inherited input field; the connections set it before starting the
// reader's work loop.
m_oInput = instream;
}
	}
}

using System;
using System.Net.Sockets;
using System.IO;
using Ats.Foundation;
using com.dalreTia.messagemgr;
using com.dalreTia.client;
using com.dalreTia.event_c;
using com.dalreTia.utils;

namespace com.dalreTia.net.base_Renamed
{
    /// <summary>
    /// Reads raw bytes from the connected stream and passes each chunk to the receive buffer,
    /// raising DISCONNECTED at end of stream or on error.
    /// </summary>
    public abstract class AbstractReadService
    {
        ////////////////////////////
		/// <summary> InputStream when do block-read</summary>
		//----------------------------------------
		protected Stream m_oInput = null;
		
		private MessageProcessor m_oMsgProcessor = null;
        private ClientRecvDataBuffer m_oCacheBuffer = null;
		private ITrafficListener m_oTrafListener = null;
		private BufferedStream bis = null;
		
		private bool m_bRunning = true;
		private byte[] m_lsInputBuffer = null;
		private int m_iInputLen = 0;
		
		/* Override */
		public virtual ITrafficListener TrafficListener
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				m_oTrafListener = value;
			}
			
		}
		
		////////////////////////////
		/// <summary> Constructs AbstractReadService object.
		/// </summary>
		/// <param name="msgProcessor">:  for bussines use.
		/// </param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AbstractReadService(MessageProcessor msgProcessor, ClientSession session)
		{
			m_oMsgProcessor = msgProcessor;
			m_oCacheBuffer = new ClientRecvDataBuffer(session);
			m_lsInputBuffer = new byte[Consts.MAX_RECEIVE_LEN];
		}
		
		////////////////////////////
		/// <summary> Declared as virtual to be overridden in inherited classes
		/// When connection ok to do after here; should be override.
		/// </summary>
		//Declared as virtual to be overridden in inherited classes
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void work()
		{
			m_bRunning = true;
			
			// Cached partial data from any earlier connection is dropped before reading the new
			// stream.
			m_oCacheBuffer.close();
			m_oInput.ReadTimeout = 10 * 60 * 1000; // 600 seconds
			// Needs setStream to have been called first, otherwise m_oInput is null.
			bis = new BufferedStream(m_oInput, 65535);
		}
		
		////////////////////////////
		/// <summary> Do receive the stream from networks
		/// copy the data to the class ClientRecvDataBuffer.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void recive()
		{
			try
			{
				m_iInputLen = bis.Read(m_lsInputBuffer, 0, Consts.MAX_RECEIVE_LEN);

				// A read returning 0 bytes is treated as end of stream, not as data.
				if (m_iInputLen > 0)
				{
					// The chunk is copied because the input buffer is reused on the next read.
					byte[] data = new byte[m_iInputLen];
					
					Array.Copy(m_lsInputBuffer, 0, data, 0, m_iInputLen);
                    CLog.printDebug(CLog.DEBUG_INFO, "Recived cocket data, len:" + m_iInputLen);
					m_oCacheBuffer.addData(data);
					
				}
				else
				{
					// reached the stream end:
                    CLog.printInfo("input stream closed");
					m_oMsgProcessor.sendEvent(Connection.DISCONNECTED);
				}
			}
			catch (System.Exception e)
			{
				// Once close has cleared the running flag, a read failing on the closed stream is
				// not logged. DISCONNECTED is still raised either way.
				if (m_bRunning)
				{
                    CLog.printError(261, CLog.ELEMENT_CLIENT, "read: " + e);
				}
				m_oMsgProcessor.sendEvent(Connection.DISCONNECTED);
			}
		}
		
		////////////////////////////
		/// <summary> close </summary>
		//Declared as virtual to be overridden in inherited classes
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void close()
		{
			m_bRunning = false;
		}
	}
}

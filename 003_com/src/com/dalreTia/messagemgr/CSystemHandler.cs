namespace com.dalreTia.messagemgr
{
	using com.dalreTia.utils;
	using System;
	using System.Collections.Generic;
	using ServiceListener = com.dalreTia.event_c.IServiceListener;
	using ServiceInfo = com.adaptiveMQ3.service.ServiceInfo;
	using Message = message.Message;
	using MessageBody = message.MessageBody;
	
	
	/// <summary> 系统消息处理器
	/// 处理系统相关的消息
	/// </summary>
	/// <since>	4.0
	/// </since>
	public class CSystemHandler
	{
		
		/// <summary>
		/// 消息处理器
		/// </summary>
		private MessageProcessor m_messageProcess;
		
		/// <summary>
		/// 服务侦听器
		/// </summary>
		private ServiceListener m_serviceListener;
		
		
		/// <summary>
		/// 服务列表
		/// </summary>
		private Dictionary<string, List<ServiceInfo>> m_mapServices;
		
		/// <summary>
		/// Scratch list refilled by each procSvrData call; the listener is handed a copy of it
		/// taken under the lock.
		/// </summary>
		private List<ServiceInfo> m_tempSrvList;
		
		/// <summary>
		/// Lock object guarding m_mapServices and m_tempSrvList.
		/// </summary>
		private System.Object m_serviceLock;
		
		
		/// <param name="msgProcess">
		/// </param>
		public CSystemHandler(MessageProcessor msgProcess)
		{
			m_messageProcess = null;
			m_serviceListener = null;
			m_mapServices = null;
			m_tempSrvList = null;
			m_serviceLock = new System.Object();
			
			m_messageProcess = msgProcess;
			
			m_mapServices = new Dictionary<string, List<ServiceInfo>>();
			m_tempSrvList = new List<ServiceInfo>();
		}
		
		/// <returns> ServiceListener
		/// </returns>
		public ServiceListener getServiceListener()
		{
			return this.m_serviceListener;
		}
		
		
		/// <returns>
		/// </returns>
		public System.String[] getServciesName()
		{
			System.String[] names = new System.String[m_mapServices.Keys.Count];
			m_mapServices.Keys.CopyTo(names, 0);
			return names;
		}
		
		/// <param name="msg">
		/// </param>
		public void  onMessage(Message msg)
		{
			MessageBody msgBody = msg.MessageBody;
			try
			{
				
				//消息的命令
				int cmd = msgBody.getInt(1);
				
				//服务数据的条数
				int rscNum = msgBody.getInt(2);
				
				//将每条服务数据字符分析放到list中 
				for (int idx = 0; idx < rscNum; idx++)
				{
					// Field positions 1 and 2 hold the command and the record count, so record idx
					// sits at position idx + 3.
					string SvrIpPort = msgBody.getString((short) (idx + 3));
					//将字符串数据转为服务数据
					procSvrData(cmd, SvrIpPort);
				}
				// Command 1 carries the full service list; the listener hears about it only once,
				// after every record is stored. If m_serviceListener was never set, this throws
				// and the catch below swallows it.
				if (cmd == 1)
				{
					//通知初始化结束
					m_serviceListener.onInitComplet();
				}
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine(ex);
			}
		}
		
		/// <summary>数据格式：服务名,地址:端口[,地址:端口]
		/// </summary>
		/// <param name="Command">	命令类型 1全部服务		2集群服务		3集群消失
		/// </param>
		/// <param name="SvrIpPort">	服务地址端口字符
		/// </param>
		private void  procSvrData(int Command, string SvrIpPort)
		{
			// Records are split on ';': part 0 starts with the service name, and each later part
			// is one "sequence,host,port" entry.
			string[] tmpArr = SvrIpPort.Split(new char[]{';'});
			if (tmpArr.Length == 0)
			{
				return ;
			}
			string[] tmpSnameArr = tmpArr[0].Split(new char[]{','});
			if (tmpSnameArr.Length == 0)
			{
				return ;
			}
			string sname = tmpSnameArr[0];
			List<ServiceInfo> changed;
			lock (m_serviceLock)
			{
				List<ServiceInfo> sInfo = null;
				if (m_mapServices.ContainsKey(sname))
				{
					sInfo = m_mapServices[sname];
				}
				else
				{
					sInfo = new List<ServiceInfo>();
					this.m_mapServices.Add(sname, sInfo);
				}
				// Cleared under the lock so the list passed to the listener holds only this
				// record's added or removed nodes.
				this.m_tempSrvList.Clear();
				//循环处理单个服务数据
				for (int i = 1; i < tmpArr.Length; i++)
				{
					if (Command == 3)
					{//删除sName服务中以Server中指定的部分
						foreach (ServiceInfo si in sInfo)
						{
							
							//判断删除标志
							if (si.SequenceName.Equals(tmpArr[i]))
							{
								m_tempSrvList.Add(si);
								// Removing inside foreach is allowed here only because of the
								// break right after it; without it, the enumerator would throw on
								// the next step.
								sInfo.Remove(si);
								break;
							}
						}
					}
					else
					{
						procSingleSvrData(Command, sname, tmpArr[i], sInfo);
					}
				}
				changed = new List<ServiceInfo>(this.m_tempSrvList);
			}
			//如果是服务撤销命令则通知ServicesListener
			if (Command == 3)
			{
				// Listener calls run outside the lock on a copy taken under it, so another
				// thread refilling m_tempSrvList does not affect them. Command 1 notifies nothing here.
				m_serviceListener.onServerClose(changed);
			}
			else if (Command == 2)
			{
				m_serviceListener.onServerAdd(changed);
			}
		}
		
		
		/// <summary>单服务数据格式：sSequenceName,address地址:port端口
		/// </summary>
		/// <param name="Command">	命令类型 1全部服务		2集群服务		3集群消失
		/// </param>
		/// <param name="sname">	服务名字
		/// </param>
		/// <param name="oneSvr">	服务数据字符
		/// </param>
		/// <param name="sInfo">	服务列表
		/// </param>
		private void  procSingleSvrData(int Command, string sname, string oneSvr, List<ServiceInfo> sInfo)
		{
			string[] tmpArr = oneSvr.Split(new char[]{','});
			if (tmpArr.Length != 3)
			{
				return ;
			}
			ServiceInfo newSrvInfo = new ServiceInfo();
			newSrvInfo.Name = sname;
			newSrvInfo.SequenceName = tmpArr[0];
			try
			{
				newSrvInfo.Host = tmpArr[1];
				// A non-numeric port throws before Add, so the entry is dropped and the exception
				// is swallowed.
				newSrvInfo.Port = System.Convert.ToInt32(tmpArr[2]);
				sInfo.Add(newSrvInfo);
				if (Command == 2)
				{
					this.m_tempSrvList.Add(newSrvInfo);
				}
			}
			catch (System.Exception)
			{
			}
		}
		
		
		/// <param name="sname"> 
		/// </param>
		/// <returns> 返回指定服务名的服务列表 目前这个方法不判断各个服务是否可用,并不返回下线的服务
		/// </returns>
		public ServiceInfo[] getServices(string sname)
		{
			ServiceInfo[] srvInfo;
			lock (m_serviceLock)
			{
				// Throws KeyNotFoundException for a service name that has never been seen.
				srvInfo = new ServiceInfo[m_mapServices[sname].Count];
				m_mapServices[sname].CopyTo(srvInfo, 0);
			}
			return srvInfo;
		}
	}
}

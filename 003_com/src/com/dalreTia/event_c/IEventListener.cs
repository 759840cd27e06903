namespace com.dalreTia.event_c
{
	
	/// <summary> Event 的事件处理类
	/// </summary>
	public class IEventListener
	{
		/// <summary>
		/// Default does nothing; subclasses override it to receive one of the codes below.
		/// </summary>
		virtual public void  onEvent(int nEvent)
		{
		}
		/// <summary> 连接正在进行中
		/// </summary>
		public const int CONNECTION_CONNECTING = 0;
		
		/// <summary> 连接成功
		/// </summary>
		public const int CONNECTION_CONNECTED = 1;
		/// <summary> 连接关闭
		/// </summary>
		public const int CONNECTION_CLOSED = 2;
		
		/// <summary> I/O错误
		/// </summary>
		public const int CONNECTION_IO_EXCEPTION = 3;
		
		/// <summary> 重新连接
		/// </summary>
		public const int CONNECTION_RECONNECT = 4;
		
		/// <summary> 正在登陆
		/// </summary>
		public const int CONNECTION_LOGINING = 6;
		
		/// <summary> 登陆成功
		/// </summary>
		public const int CONNECTION_LOGIN_SUCCESS = 7;
		
		/// <summary> 断线
		/// </summary>
		public const int CONNECTION_LOST = 8;
		
		/// <summary> 连接超时
		/// </summary>
		public const int CONNECTION_TIMEOUT = 9;
		
		
		/// <summary> 未知原因
		/// </summary>
		public const int ERR_CONNECTION_UNKNOW = 40;
		
		/// <summary> 用户名||密码为空
		/// </summary>
		public const int ERR_CONNECTION_NULL_USER_PASSWD = 41;
		
		/// <summary> 用户名||密码不合法
		/// </summary>
		public const int ERR_CONNECTION_USER_PASSWD = 42;
		
		/// <summary> 用户名已存在
		/// </summary>
		public const int ERR_CONNECTION_CLIENTID_EXIST = 43;
		
		/// <summary>
		/// 未找到授权内容
		/// </summary>
		public const int ERR_CONNECTION_AUTHORIZE_CA = 44;
		
		/// <summary>
		/// 校验授权信息失败
		/// </summary>
		public const int ERR_CONNECTION_CHECK_CA = 45;
		
		/// <summary>
		/// 获取文件的信息失败
		/// </summary>
		public const int ERR_CONNECTION_READ_CA = 46;
		
		
		/// <summary> 未知原因
		/// </summary>
		public const int ERR_SUBSCRIB_UNKNOW = 60;
		
		/// <summary>
		/// 订阅消息之成功通知
		/// </summary>
		public const int SUCCESS_SUBSCRIB = 61;
		/// <summary>
		/// 订阅无权限
		/// </summary>
		public const int ERR_SUBSCRIB_PERIMISSION = 62;
		
		/// <summary>
		/// 订阅之前必须先登陆
		/// </summary>
		public const int ERR_SUBSCRIB_LOGIN = 63;
		
		
		/// <summary> 未知原因
		/// </summary>
		public const int ERR_PUBLISH_UNKNOW = 70;
		
		/// <summary> 发送之前必须先登陆
		/// </summary>
		public const int ERR_PUBLISH_LOGIN = 71;
		
		/// <summary> 发送无权限
		/// </summary>
		public const int ERR_PUBLISH_PERIMISSION = 72;
	}
}

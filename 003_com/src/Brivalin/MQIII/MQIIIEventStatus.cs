namespace Brivalin.MQIII
{
	/// <summary>
	/// 定义事件的类型，根据class名称就可以知道是什么事件。
	/// </summary>
	public enum MQIIIEventStatus
	{
		/// <summary>
		/// Zero is the default for an unset field, so a status that was never assigned reads as
		/// UNKNOWN.
		/// </summary>
		UNKNOWN = 0, 
		/// <summary>
		/// 开始连接到服务器，
		/// 用户一连接
		/// </summary>
		CONNECTION_CONNECTING, 
		/// <summary>
		/// 连接操作已经成功, 
		/// 服务器连接, 
		/// 可以进行数据传输）
		/// </summary>
		CONNECTION_CONNECTED, 
		/// <summary>
		/// 服务器连接已经关闭
		/// 服务器关闭或网络异常
		/// </summary>
		CONNECTION_CLOSED, 
		/// <summary>
		/// 开始重新连接服务器，在与服务器失去联系与API发现连接有问题后触发
		/// </summary>
		CONNECTION_RECONNECT, 
		/// <summary>
		/// 连接到服务器后开始操作用户登录
		/// </summary>
		CONNECTION_LOGINING, 
		/// <summary>
		/// 用户登录操作已经成功
		/// (完成用户登录, 
		/// 服务器连接, 
		/// 可以传送数据）
		/// </summary>
		CONNECTION_LOGIN_SUCCESS, 
		/// <summary>
		/// 接收与发送数据时IO异常
		/// </summary>
		CONNECTION_IO_EXCEPTION, 
		/// <summary>
		/// 当服务器连接失败时，
		/// 多次尝试后会发送该事件，
		/// 这个过程可能相当长，有两种情况会执行时间过长
		/// 1. 服务器地址没有打开
		/// 2. 网络拥挤或网速很慢
		/// </summary>
		CONNECTION_LOST, 
		/// <summary>
		/// 连接MQIII入口服务器发生异常
		/// </summary>
		CONNECTION_TIMEOUT
	}
}

using com.dalreTia.event_c;
using com.dalreTia.message;

namespace FENRARA.Common.Api
{
    /// <summary>
    /// dalreTia.0消息监听接口
    /// </summary>
    public abstract class BaseListener : IEventListener, IMessageListener
    {
        #region Abstract方法
        /// <summary>
        /// 消息监听事件触发后会调用此方法
        /// </summary>
        /// <param name="msg">消息对象</param>
        public abstract void onMessage(Message msg);
        #endregion
    }
}

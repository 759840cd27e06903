/*
 * Handles messages on the SYS.ATS.LOGIN destination. A logout result whose session id matches the
 * local session forces this client to log out. Any other result records the session id, user name,
 * message-log flag and group id on ClientApi and caches the result under "login". Connection
 * events are only logged.
 */
using System;
using Ats.Foundation.Message;
using com.dalreTia.message;
using FENRARA.Common.Api;
using FENRARA.Common.Model.Login;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// 监听登录事件消息
    /// </summary>
    public class LoginMsgListener : BaseListener
    {
        public override void onMessage(Message msg)
        {
            //监听消息
            if (msg.Destination.Equals("SYS.ATS.LOGIN"))
            {
                try
                {
                    // Field 3 of the record is read as a string and deserialized into a
                    // LoginResult. A malformed body or a missing field ends in the catch and is
                    // only logged.
                    var result = MsgHelper.Deserialize<LoginResult>(((MessageRecord)msg.MessageBody).getString((short)3));
                    if ("logout".Equals(result.type) || "logout".Equals(result.type))
                    {
                        // Only a logout for this client's own session acts. Logouts for other
                        // sessions are ignored.
                        if (LocalEnv.UserInfo.SessionID.Equals(result.sid))
                        {
                            LoginHelper.Instance.Logout2("账号已在其他地方登录，请重新登录！");
                        }
                    }
                    else
                    {
                        // The chained assignment writes the same session id to LocalEnv and
                        // ClientApi, so the two stay equal.
                        ClientApi.Instance.Sid = LocalEnv.UserInfo.SessionID = result.sid;
                        ClientApi.Instance.UserName = result.userName;
                        ClientApi.Instance.EnabledMsgLog = LocalEnv.ConfInfo.EnabledMsgLog;
                        // A non-empty groupids gets a "G" prefix, so "12" becomes "G12". Null or
                        // empty gives an empty string.
                        ClientApi.Instance.GroupId = !string.IsNullOrEmpty(result.groupids) ? "G" + result.groupids : string.Empty;
                        LoginHandler.Instance.MsgCache["login"] = result;
                    }
                }
                catch (Exception err)
                {
                    LogHelper.Error(err.Message, err);
                }
            }
        }

        public override void onEvent(int nEvent)
        {
            // Only CONNECTION_CLOSED and CONNECTION_LOGIN_SUCCESS are logged; all other events are
            // ignored.
            switch (nEvent)
            {
                case CONNECTION_CLOSED:
                    {
                        LogHelper.Info("Login: CONNECTION_CLOSED");
                        break;
                    }
                case CONNECTION_LOGIN_SUCCESS:
                    {
                        LogHelper.Info("Login: CONNECTION_LOGIN_SUCCESS");
                        break;
                    }
            }
        }
    }
}

/*
 * Performs client login over the MQIII messaging layer and keeps the session state for the
 * process. A login call serializes a request into the login message of a new ClientInfo. The
 * request holds the method name, user name, local IP, encrypted or plain password and MAC address.
 * The call then starts the default server with the caller's listener and polls msgCache every 100
 * ms for a "login" entry holding a LoginResult. Code "0001" sets isLoginSuccess and copies the
 * session id into the ClientInfo; any other outcome stops the server. The constructor is private,
 * so Instance is the only object, and all callers share msgCache and info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using com.dalreTia.client;
using com.dalreTia.message;
using FENRARA.Common.Api;
using FENRARA.Common.Model.Login;
using FENRARA.Common.Model;
using Ats.Foundation.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Handler.Admin;
using Brivalin.MQIII;
using FENRARA.Common.Model.Garriza;

namespace FENRARA.Common.Utils
{
    public class LoginHandler
    {
        private static LoginHandler loginHandler = new LoginHandler();
        /// <summary>
        /// Only ever set to true, by a login that returns "0001". A later failed login leaves it
        /// true.
        /// </summary>
        public bool isLoginSuccess = false;
        private LoginHandler() { }

        public static LoginHandler Instance
        {
            get { return loginHandler; }
        }

        /// <summary>
        /// Replaced by each login call. It receives the session id only when that login succeeds.
        /// </summary>
        private ClientInfo info = null;

        /// <summary>
        /// Nothing in this class adds the "login" entry. Other code must store it through MsgCache
        /// while a login call is polling.
        /// </summary>
        private Dictionary<string, object> msgCache = new Dictionary<string, object>();

        //获取本机Ip（sysyem.net）
        public static string GetLocalIp()
        {
            var ip = LoginHandler.GetLocalIpAddress();
            foreach (var i in ip)
            {
                if (i.StartsWith("10.80."))
                {
                    return i;
                }
            }
            foreach (var i in ip)
            {
                if (i.Contains("."))
                {
                    return i;
                }
            }
            return "127.0.0.1";
        }

        public static string[] GetLocalIpAddress()
        {
            // Returns every address the host name resolves to, in the order DNS returns them, as
            // text that may include IPv6.
            IPAddress[] myIPs = Dns.GetHostAddresses(Dns.GetHostName());
            string[] r = new string[myIPs.Length];
            for (int i = 0; i < myIPs.Length; i++)
            {
                r[i] = myIPs[i].ToString();
            }
            return r;
        }

        public Dictionary<string, object> MsgCache
        {
            get { return msgCache; }
            set { msgCache = value; }
        }

        /// <summary>
        /// Same flow as Login, but sends method "login2" and adds phone and email to the parameters
        /// when they are not null.
        /// </summary>
        public LoginResult Login2(string username, string password, bool isEncrypt, string host, string port, string protocal, BaseListener loginMsgListener, string phone, string email)
        {
            Message loginMessage = new Message();
            loginMessage.MessageBody = new MessageBody();

            Dictionary<string, object> loginInfoDic = new Dictionary<string, object>();
            loginInfoDic.Add("method", "login2");


            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("userName", username);
            param.Add("ip", GetLocalIp());

            Dictionary<string, object> encryptDic = null;
            if (isEncrypt)
            {
                // When isEncrypt is true, password must already be a serialized dictionary of
                // encryption fields. Otherwise the plain password is encrypted here.
                encryptDic = MsgHelper.Deserialize<Dictionary<string, object>>(password);
            }
            else
            {
                encryptDic = EncrypterHelper.getEncryptDic(password);
            }

            // Exactly two entries means usable encryption output: its keys overwrite any
            // same-named parameters, and isEncrypt "Y" is sent. Any other result falls back to
            // sending the password as typed, under "password".
            if (encryptDic != null && encryptDic.Count == 2)
            {
                loginInfoDic.Add("isEncrypt", "Y");

                foreach (string key in encryptDic.Keys)
                {
                    if (param.ContainsKey(key))
                    {
                        param.Remove(key);
                    }
                    param.Add(key, encryptDic[key]);
                }
            }
            else
            {
                param.Add("password", password);
            }

            // A null phone or email is left out entirely, but an empty string is still added.
            if (phone != null)
            {
                param.Add("phone", phone);
            }

            if (email != null)
            {
                param.Add("email", email);
            }

            loginInfoDic.Add("isManage", "N");
            param.Add("mac", EngineHelper.GetMacByNetworkInterface());

            MsgHelper.Serializer(param);
            loginInfoDic.Add("parameter", param);

            string value = MsgHelper.Serializer(loginInfoDic);
            loginMessage.MessageBody.addString(MessageRecord.FldParaValue1, value);

            info = new ClientInfo();
            // int.Parse runs outside the try block, so a non-numeric port throws FormatException
            // to the caller before any connection starts.
            info.setAddress(host, int.Parse(port));
            // The real credential travels only in the login message; ClientInfo gets a masked
            // password.
            info.setUser(username, "******");
            // Unrecognised protocol names fall back to HTTP. Matching is case-sensitive, so "tcp"
            // also falls back.
            info.Protocol = ClientInfo.PROTOCOL_HTTP;

            if (protocal == "TCP" || protocal == "PROTOCOL_TCP")
            {
                info.Protocol = ClientInfo.PROTOCOL_TCP;
            }
            else if (protocal == "TCPS" || protocal == "PROTOCOL_TCPS")
            {
                info.Protocol = ClientInfo.PROTOCOL_TCPS;
            }
            else if (protocal == "HTTP" || protocal == "PROTOCOL_HTTP")
            {
                info.Protocol = ClientInfo.PROTOCOL_HTTP;
            }
            else if (protocal == "HTTPS" || protocal == "PROTOCOL_HTTPS")
            {
                info.Protocol = ClientInfo.PROTOCOL_HTTPS;
            }

            info.LoginMessage = loginMessage;

            LoginResult loginResult = null;
            try
            {
                // StartDefaultServer receives info, whose LoginMessage carries the serialized
                // request, together with the caller's listener.
                MQIIIManager.Instance.StartDefaultServer(info, loginMsgListener);
                // Polls at most 300 times at 100 ms, so the calling thread blocks for up to about
                // 30 seconds waiting for the reply.
                int count = 0;
                while ((!msgCache.ContainsKey("login")) && count < 300)
                {
                    count++;
                    System.Threading.Thread.Sleep(100);
                }
                if (msgCache.ContainsKey("login"))
                {
                    // A non-LoginResult entry throws InvalidCastException, which the catch logs,
                    // leaving loginResult null.
                    loginResult = (LoginResult)msgCache["login"];
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("LoginHandler login failed", ex);
            }
            finally
            {
                // The entry is removed in every case, so a stale reply cannot satisfy the next
                // login's polling loop.
                msgCache.Remove("login");
            }
            // Success here is "0001", unlike BaseReplyPo's "0000". A timeout (null) or a code such
            // as "0002" stops the default server; only "0001" keeps it running.
            if (loginResult == null || (!("0001".Equals(loginResult.Code))))
            {
                MQIIIManager.Instance.StopDefaultServer();
            }
            else if ("0001".Equals(loginResult.Code))
            {
                isLoginSuccess = true;
                info.SID = loginResult.sid;
            }
            // Logs the reply code, or "null" when no reply arrived in time or the cast failed.
            LogHelper.Info(string.Format("Login Result:{0}", loginResult != null ? loginResult.Code : "null"));
            return loginResult;
        }

        /// <summary>
        /// Sends method "login" with no phone or email. Otherwise it matches Login2, including the
        /// 30-second wait and the "0001" success code.
        /// </summary>
        public LoginResult Login(string username, string password, bool isEncrypt, string host, string port, string protocal, BaseListener loginMsgListener)
        {
            Message loginMessage = new Message();
            loginMessage.MessageBody = new MessageBody();

            Dictionary<string, object> loginInfoDic = new Dictionary<string, object>();
            loginInfoDic.Add("method", "login");


            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("userName", username);
            param.Add("ip", GetLocalIp());

            Dictionary<string, object> encryptDic = null;
            if (isEncrypt)
            {
                encryptDic = MsgHelper.Deserialize<Dictionary<string, object>>(password);
            }
            else
            {
                encryptDic = EncrypterHelper.getEncryptDic(password);
            }

            if (encryptDic != null && encryptDic.Count == 2)
            {
                loginInfoDic.Add("isEncrypt", "Y");

                foreach (string key in encryptDic.Keys)
                {
                    if (param.ContainsKey(key))
                    {
                        param.Remove(key);
                    }
                    param.Add(key, encryptDic[key]);
                }
            }
            else
            {
                param.Add("password", password);
            }

            loginInfoDic.Add("isManage", "N");
            param.Add("mac", EngineHelper.GetMacByNetworkInterface());

            MsgHelper.Serializer(param);
            loginInfoDic.Add("parameter", param);

            string value = MsgHelper.Serializer(loginInfoDic);
            loginMessage.MessageBody.addString(MessageRecord.FldParaValue1, value);

            info = new ClientInfo();
            info.setAddress(host, int.Parse(port));
            info.setUser(username, "******");
            // Same protocol mapping as Login2, with HTTP as the default.
            info.Protocol = ClientInfo.PROTOCOL_HTTP;

            if (protocal == "TCP" || protocal == "PROTOCOL_TCP")
            {
                info.Protocol = ClientInfo.PROTOCOL_TCP;
            }
            else if (protocal == "TCPS" || protocal == "PROTOCOL_TCPS")
            {
                info.Protocol = ClientInfo.PROTOCOL_TCPS;
            }
            else if (protocal == "HTTP" || protocal == "PROTOCOL_HTTP")
            {
                info.Protocol = ClientInfo.PROTOCOL_HTTP;
            }
            else if (protocal == "HTTPS" || protocal == "PROTOCOL_HTTPS")
            {
                info.Protocol = ClientInfo.PROTOCOL_HTTPS;
            }

            info.LoginMessage = loginMessage;

            LoginResult loginResult = null;
            try
            {
                MQIIIManager.Instance.StartDefaultServer(info, loginMsgListener);
                int count = 0;
                while ((!msgCache.ContainsKey("login")) && count < 300)
                {
                    count++;
                    System.Threading.Thread.Sleep(100);
                }
                if (msgCache.ContainsKey("login"))
                {
                    loginResult = (LoginResult)msgCache["login"];
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("LoginHandler login failed", ex);
            }
            finally
            {
                msgCache.Remove("login");
            }
            if (loginResult == null || (!("0001".Equals(loginResult.Code))))
            {
                MQIIIManager.Instance.StopDefaultServer();
            }
            else if ("0001".Equals(loginResult.Code))
            {
                isLoginSuccess = true;
                info.SID = loginResult.sid;
            }
            LogHelper.Info(string.Format("Login Result:{0}", loginResult != null ? loginResult.Code : "null"));
            return loginResult;
        }

        /// <summary>
        /// Serializes only the user name and plain password into one string; nothing here is
        /// encrypted or sent.
        /// </summary>
        public string getLoginInfo(string username, string password)
        {
            Dictionary<string, string> loginInfoDic = new Dictionary<string, string>
            {
                { "userName", username },
                { "password", password }
            };

            MsgHelper.Serializer(loginInfoDic);
            string loginInfo = MsgHelper.Serializer(loginInfoDic);
            return loginInfo;
        }

        /// <summary>
        /// True only when msgCache holds a LoginResult under "login" whose userId equals the
        /// argument. Both login methods remove that entry before returning, so this depends on it
        /// being stored again afterwards.
        /// </summary>
        public bool IsMySelf(string userId)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                if (msgCache != null)
                {
                    if (msgCache.ContainsKey("login"))
                    {
                        object value = msgCache["login"];
                        if (value != null)
                        {
                            LoginResult loginRsult = value as LoginResult;
                            if (loginRsult != null)
                            {
                                return loginRsult.userId.Equals(userId);
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}

/*
 * Keeps application-wide settings in static fields, and Load fills them from appSettings. When
 * StartUrl is configured, Load queues a thread-pool job. The job downloads a JSON server
 * description, falls back to a copy cached through IniFileHelper, and replaces ServerInfo with the
 * server named there. Load returns before that job ends, so code needing the fetched server must
 * wait for GetStart to turn false. UserInfo carries the logged-in user's fields and identity
 * checks.
 */
using System;
using System.Threading;
using System.Configuration;
using System.Collections.Generic;
using MDT.Tools.Wpf.AutoUpdater;
using Ats.Foundation.Message;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// 本地变量，本地变量缓存
    /// </summary>
    public class LocalEnv
    {
        /// <summary>
        /// Replaces the four info objects first, so values from an earlier call do not survive.
        /// </summary>
        public static void Load()
        {
            UserInfo = new UserInfo();
            ServerInfo = new ServerInfo();
            LogInfo = new LogInfo();
            ConfInfo = new ConfInfo();
            int startnum = 0;
            // StartNum keeps the ConfInfo default when the setting is missing or is not an
            // integer.
            if(int.TryParse(ConfigurationManager.AppSettings["StartNum"],out startnum))
            {
                ConfInfo.StartNum=startnum;
            }
            // The pack URI resolves a resource built into the application. The image made from it
            // is later shared with the fetched server entry.
            ServerInfo.AppImageUri = new Uri("pack://application:,,,/Images/garriza-favicon.ico");
            ServerInfo.AppImage = new System.Windows.Media.Imaging.BitmapImage(ServerInfo.AppImageUri);
            ServerInfo.Version = System.Configuration.ConfigurationManager.AppSettings["Version"];

            LogInfo.LogPath= ConfigurationManager.AppSettings["LogPath"];
            LogInfo.LogLevel="debug";
            var l= ConfigurationManager.AppSettings["LogLevel"];
            if(!string.IsNullOrEmpty(l)) LogInfo.LogLevel=l;
            // Flags like this are true only when the setting equals "true" ignoring case. A
            // missing or different value gives false.
            ConfInfo.BridgeVisible ="true".Equals(ConfigurationManager.AppSettings["BridgeVisible"], StringComparison.InvariantCultureIgnoreCase) ?true: false;
            ConfInfo.CanGoodsQuickSearch = "true".Equals(ConfigurationManager.AppSettings["CanGoodsQuickSearch"], StringComparison.InvariantCultureIgnoreCase) ? true : false;
            ConfInfo.MaxWarningCount = ConfigurationManager.AppSettings["MaxWarningCount"];

            ConfInfo.UISendQQ = "true".Equals(ConfigurationManager.AppSettings["UISendQQ"], StringComparison.OrdinalIgnoreCase);
            ConfInfo.ShowPosition = ConfigurationManager.AppSettings["ShowPosition"];
            ConfInfo.QuoteBtnVisual = "true".Equals(ConfigurationManager.AppSettings["QuoteBtnVisual"], StringComparison.OrdinalIgnoreCase);
            ConfInfo.DetailPosition = "true".Equals(ConfigurationManager.AppSettings["DetailPosition"], StringComparison.OrdinalIgnoreCase);
            ConfInfo.ExecPosition = "true".Equals(ConfigurationManager.AppSettings["ExecPosition"], StringComparison.OrdinalIgnoreCase);
            ConfInfo.ResetDataTime = ConfigurationManager.AppSettings["ResetDataTime"];

            ConfInfo.BrokerBConfirmTime = ConfigurationManager.AppSettings["BrokerBConfirmTime"];
            ConfInfo.TaskDelayTime = ConfigurationManager.AppSettings["TaskDelayTime"];
            ConfInfo.CalType = ConfigurationManager.AppSettings["CalType"];
            ConfInfo.EnabledMsgLog = ConfigurationManager.AppSettings["EnableMsgLog"];

            ConfInfo.UserDrag = "true".Equals(ConfigurationManager.AppSettings["UserDrag"], StringComparison.OrdinalIgnoreCase);
            
            ConfInfo.EnvironmentFlag = ConfigurationManager.AppSettings["EnvironmentFlag"];
            string startUrl = ConfigurationManager.AppSettings["StartUrl"];
            // Without a StartUrl setting, no fetch happens and ServerInfo stays the object built
            // above.
            if (!string.IsNullOrEmpty(startUrl))
            {
                LogHandler.Info("StartUrl:{0}", startUrl);
                StartUrl = startUrl;
                GetStart = true;
                ThreadPool.QueueUserWorkItem(x=> 
                {
                    bool fromCache = false;
                    GetStart = true;
                    string startstr = "";
                    using (HttpWebClient client = new HttpWebClient())
                    {
                        try
                        {
                            // Any download failure goes to the catch, which reads the last stored
                            // response from section "Start", key "Url".
                            client.TimeOut = 3;
                            startstr = client.DownloadString(startUrl);
                        }
                        catch (Exception ex)
                        {
                            LogHandler.Error(ex);
                            // ReadValue returns null when the cache file is missing, and the
                            // IsNullOrEmpty check below then leaves the server unchanged.
                            startstr = IniFileHelper.ReadValue("Start", "Url");
                            fromCache = true;
                        }

                    }
                    LogHandler.Info("StartUrl content:{0}", startstr);
                    try
                    {
                        if (!string.IsNullOrEmpty(startstr))
                        {
                            if (!fromCache)
                            {
                                // Only a fresh download is cached, so the fallback copy is always
                                // the last response the server actually returned.
                                IniFileHelper.WriteValue("Start", "Url", startstr);
                            }
                         
                            ConfInfo.ServerUrl = MsgHelper.Deserialize<ServerUrl>(startstr, Ats.Foundation.Message.Serializer.MsgSerializerType.Json);
                            LogHandler.Info("StartUrl ServerUrl:{0}", ConfInfo.ServerUrl);
                            if(ConfInfo.ServerUrl!=null && ConfInfo.ServerUrl.Data != null)
                            {
                                if (ConfInfo.ServerUrl.Data.Web.StartsWith("http://")
                                    || ConfInfo.ServerUrl.Data.Web.StartsWith("https://"))
                                {
                                    ConfInfo.InformationHtml = ConfInfo.ServerUrl.Data.Web;
                                }
                                else
                                {
                                    ConfInfo.InformationHtml = "http://" + ConfInfo.ServerUrl.Data.Web;
                                }
                                if (!string.IsNullOrEmpty(ConfInfo.ServerUrl.Data.Client)
                                    && ConfInfo.ServerUrl.Data.Client.Contains(":"))
                                {
                                    // Client must be "host:port" with exactly one colon.
                                    // "srv:9000" gives host "srv" and port "9000", while a value
                                    // with more colons is skipped.
                                    var arr = ConfInfo.ServerUrl.Data.Client.Split(':');
                                    if(arr.Length==2)
                                    {
                                        ConfInfo.ServerInfos = new List<ServerInfo>();
                                        var serverInfo = new ServerInfo();
                                        serverInfo.Id = "1";
                                        serverInfo.Host = arr[0];
                                        serverInfo.Name = "";
                                        serverInfo.Port = arr[1];
                                        serverInfo.Protocal = "TCP";
                                        // These application fields come from the ServerInfo filled
                                        // earlier in Load, before it is replaced below.
                                        serverInfo.AppExe = ServerInfo.AppExe;
                                        serverInfo.AppName = ServerInfo.AppName;
                                        serverInfo.AppImage = ServerInfo.AppImage;
                                        serverInfo.Version = ServerInfo.Version;
                                        serverInfo.AppImageUri = ServerInfo.AppImageUri;

                                        ConfInfo.ServerInfos.Add(serverInfo);
                                        // From here, LocalEnv.ServerInfo refers to the new entry,
                                        // which is also the only item in ServerInfos.
                                        ServerInfo = serverInfo;
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while parsing or applying the response are logged and dropped.
                        // The finally block still clears GetStart so that waiting code can
                        // continue.
                        LogHandler.Error(ex);
                    }
                    finally
                    {
                        GetStart = false;
                    }
                });

            }
           
        }
        public static string key = "YOUR_KEY_HERE";

        /// <summary>
        /// True from Load until the background start-URL fetch has finished.
        /// </summary>
        public static bool GetStart = false;
        public static string StartUrl = "";
        /// <summary>
        /// Created when the type loads, so these fields are non-null before Load runs. Load then
        /// swaps in new objects.
        /// </summary>
        public static UserInfo UserInfo = new UserInfo();
        public static ServerInfo ServerInfo = new ServerInfo();
        public static LogInfo LogInfo = new LogInfo();
        public static ConfInfo ConfInfo = new ConfInfo();

    }

    public class UserInfo
    {
        public string prods;
        public string UserId;

        private string userName;

        public string Termids;

        public string FullName;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password;
        /// <summary>
        /// 支付密码
        /// </summary>
        public string Password2;
        public string SessionID;
        public ServerInfo ServerInfo;
        /// <summary>
        /// 用户所属组
        /// </summary>
        public string GroupIds;
        /// <summary>
        /// 经纪公司ID
        /// </summary>
        public string GroupNames;
        /// <summary>
        /// 经纪公司
        /// </summary>
        public string InstitutionShortname;

        public string UserType;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public bool IsMyself(string userid) 
        {
            // Case-sensitive match against UserId. UserId must be set, or the call throws.
            return this.UserId.Equals(userid);
        }

        public bool IsMySelfByName(string name)
        {
            // Compares against FullName, not UserName.
            return this.FullName.Equals(name);
        }

    }
}

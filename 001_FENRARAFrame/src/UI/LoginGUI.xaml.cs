/*
 * Runs the login window. It restores remembered credentials and the server choice from an INI
 * section, checks the input, and hands the network login to a thread-pool worker so the UI stays
 * responsive. The worker fills in host and port from a start URL when they are missing and calls
 * the login handler. On code "0001" it loads permissions, saves history, records the server clock
 * offset and opens Window1, which hides this window once loaded; code "0002" switches to a profile
 * panel whose new password login2 submits. Worker code reaches controls only through
 * Dispatcher.Invoke, and isMemory, memoryPwd and memoryPwdNum are shared by the password-box
 * handlers, history reading and writing, and login.
 */
using Ats.Foundation.Message;
using MDT.Tools.Wpf.AutoUpdater;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Utils;
using FENRARA.Frame.Update;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// LoginGUI.xaml 的交互逻辑
    /// </summary>
    public partial class LoginGUI : Window
    {
        /// <summary>
        /// Section name and key names in the INI file that ReadHistory reads and WriteHistory
        /// writes.
        /// </summary>
        const string LoginData = "Login";
        const string UserName = "UserName";
        const string Password = "Password";
        const string Password2 = "Password2";
        const string ServerName = "ServerName";
        const string Number = "Number";
        const string AutoLogin = "AutoLogin";
        const string IsTest="IsTest";
        const string StartUrl = "Url";
        /// <summary>
        /// Filled from the AutoLogin key in ReadHistory; when true, LoginGUI_Loaded starts a login
        /// by itself.
        /// </summary>
        private bool IsAutoLogin = false;
        /// <summary>
        /// True while the password box shows a placeholder for the remembered password rather than
        /// typed text. It must be set after any assignment to pbPwd.Password, because
        /// PbPwd_PasswordChanged resets it to false on every change.
        /// </summary>
        bool isMemory = false;
        /// <summary>
        /// Decrypted remembered value. This is the stored form WriteHistory produced (the
        /// serialized result of getEncryptDic), not typed text, and login sends it when isMemory is
        /// true.
        /// </summary>
        string memoryPwd;

        /// <summary>
        /// Length of the last saved password, as text from the Number key; it sets how many '*' the
        /// placeholder shows, e.g. "8" gives "********".
        /// </summary>
        string memoryPwdNum;

        /// <summary>
        /// Main window created after a successful login; its Loaded handler hides this window.
        /// </summary>
        private Window1 window1;
        /// <summary>
        /// Wires the password-box focus and change handlers that swap the placeholder in and out,
        /// plus a username handler that drops the remembered password.
        /// </summary>
        public LoginGUI()
        {
            InitializeComponent();
            Loaded += LoginGUI_Loaded;
            pbPwd.GotKeyboardFocus += PbPwd_GotKeyboardFocus;
            pbPwd.PasswordChanged += PbPwd_PasswordChanged;
            pbPwd.LostKeyboardFocus += PbPwd_LostKeyboardFocus;
            this.tbUsername.TextChanged += TbUsername_TextChanged;

            // The icon comes from whatever server entry LocalEnv holds at construction;
            // ReadHistory may later select another entry without changing the icon.
            Icon = LocalEnv.ServerInfo.AppImage;
        }

        /// <summary>
        /// Hides this window when the main window raises Loaded, so the login window stays on
        /// screen until the main window is ready.
        /// </summary>
        private void Window1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            finally
            {
                this.Hide();
            }
        }
        /// <summary>
        /// When the box loses focus while empty and a remembered password exists, this puts the
        /// placeholder back. With a stored Number the placeholder is that many '*'; an unparsable
        /// Number gives an empty box, which btnLogin_Click rejects as a missing password. With no
        /// Number, the remembered value itself goes into the box.
        /// </summary>
        private void PbPwd_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.pbPwd.Password)
                && !string.IsNullOrWhiteSpace(memoryPwd))
            {

                if (!string.IsNullOrEmpty(memoryPwdNum))
                {
                    var maskLength = 0;
                    var mask = string.Empty;
                    if (int.TryParse(memoryPwdNum, out maskLength))
                    {
                        for (var i = 0; i < maskLength; i++)
                        {
                            mask += "*";
                        }
                    }
                    this.pbPwd.Password = mask;
                }
                else
                {
                    this.pbPwd.Password = memoryPwd;
                }
                // Set after the assignment above, since that assignment raises PasswordChanged,
                // which clears the flag.
                isMemory = true;
            }
        }
        /// <summary>
        /// Any change to the box, typed or set in code, marks the content as no longer the
        /// placeholder.
        /// </summary>
        private void PbPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            isMemory = false;
        }
        /// <summary>
        /// Entering the box clears the placeholder so the user types into an empty field; this
        /// assignment also clears isMemory through PasswordChanged.
        /// </summary>
        private void PbPwd_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (isMemory)
            {
                this.pbPwd.Password = "";
            }
        }
        /// <summary>
        /// The remembered password was encrypted with the username as key, so editing the username
        /// clears every password box and drops memoryPwd. Clearing pbPwd also clears isMemory
        /// through PasswordChanged.
        /// </summary>
        private void TbUsername_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.pbPwd.Password = string.Empty;
            this.txtPwd.Password = string.Empty;
            this.txtPwdSec.Password = string.Empty;
            memoryPwd = string.Empty;
        }

        /// <summary>
        /// Runs in order: version from the config file, saved history, environment label, a
        /// background wait for startup, then optional auto-login.
        /// </summary>
        private void LoginGUI_Loaded(object sender, RoutedEventArgs e)
        {
            var config = Config.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstFile.FILENAME));
            LocalEnv.ServerInfo.Version = config.Version;
            // For example, version "1.2.3" shows as "版本号 V_1.2.3".
            this.tbVersion.Text = "版本号 V_" + LocalEnv.ServerInfo.Version;

            this.pbLoginProcess.Visibility = Visibility.Collapsed;

            ReadHistory(); 

            // The label reads production environment unless the config marks this as a test setup.
            if (!LocalEnv.ConfInfo.IsTest)
                this.uiPrdEnvironment.Text = "生产环境";
            else
                this.uiPrdEnvironment.Text = "测试环境";

            // A pool thread polls LocalEnv.GetStart every 500 ms and enables btnLogin only once it
            // turns false. The enable goes through Dispatcher.Invoke because the button belongs to
            // the UI thread.
            ThreadPool.QueueUserWorkItem((x) =>
            {
                while (LocalEnv.GetStart)
                {
                    LogHandler.Info("Get the prefix address and wait 0.5 second");
                    Thread.Sleep(500);
                }

                this.Dispatcher.Invoke(() =>
                {
                    this.btnLogin.IsEnabled = true;
                });
            });


            //如果是自动登录
            if (IsAutoLogin)
                this.btnLogin_Click(null, null);
        }

        /// <summary>
        /// Restores the saved login state. The username goes into tbUsername before the password is
        /// handled, because that assignment raises TbUsername_TextChanged, which clears memoryPwd
        /// and the password box; the reverse order would wipe the restored password.
        /// </summary>
        private void ReadHistory()
        {
            string username = IniFileHelper.ReadValue(LoginData, UserName);
            string pwd = IniFileHelper.ReadValue(LoginData, Password);
            string pwd2 = IniFileHelper.ReadValue(LoginData, Password2);
            string serverid = IniFileHelper.ReadValue(LoginData, ServerName);
            memoryPwdNum = IniFileHelper.ReadValue(LoginData, Number);
            // bool.TryParse accepts "True" and "false" in any case, matching what WriteHistory
            // writes; a missing or unreadable value leaves IsAutoLogin false.
            bool.TryParse(IniFileHelper.ReadValue(LoginData, AutoLogin), out IsAutoLogin);
            if (IsAutoLogin)
            {
                this.cbAutoLogin.IsChecked = true;
            }
            else
            {
                this.cbAutoLogin.IsChecked = false;
            }
            if (!string.IsNullOrWhiteSpace(username))
                this.tbUsername.Text = username;
            // The password is restored only when a username is also present, since the username is
            // the decryption key.
            if (!string.IsNullOrWhiteSpace(pwd) && !string.IsNullOrWhiteSpace(username))
            {
                this.cbRemember.IsChecked = true;
                memoryPwd = EncrypterHelper.Decrypt(pwd,username);

                var maskLength = 0;
                var mask = string.Empty;
                if (int.TryParse(memoryPwdNum, out maskLength))
                {
                    for (var i = 0; i < maskLength; i++)
                    {
                        mask += "*";
                    }
                }
                // The mask is built from memoryPwdNum; isMemory is set afterwards because this
                // assignment clears it.
                this.pbPwd.Password = mask;

                isMemory = true;
            }
            // Password2 is copied into LocalEnv.UserInfo as read, even when empty, and
            // WriteHistory saves it again when the remember box is checked.
            LocalEnv.UserInfo.Password2 = pwd2;
            // A saved server name selects the entry with that Name; with no match
            // LocalEnv.ServerInfo keeps its current entry. With no saved name, the first
            // configured entry is used if the list has any.
            if (!string.IsNullOrEmpty(serverid))
            {
                foreach (var x in LocalEnv.ConfInfo.ServerInfos)
                {
                    if (x.Name.Equals(serverid))
                    {
                        LocalEnv.ServerInfo = x;
                        break;
                    }
                }
            }
            else
            {
                if (LocalEnv.ConfInfo.ServerInfos != null && LocalEnv.ConfInfo.ServerInfos.Count > 0)
                    LocalEnv.ServerInfo = LocalEnv.ConfInfo.ServerInfos[0];
            }
        }

        private void SetLogoBorder(string id)
        {
        }

        /// <summary>
        /// Called from worker threads after a successful login, so every control read and INI write
        /// runs inside Dispatcher.Invoke. With remember checked it saves username, encrypted
        /// password, Password2 and password length; otherwise it blanks those keys and the server
        /// name. The AutoLogin key is written in both cases.
        /// </summary>
        private void WriteHistory()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (this.cbRemember.IsChecked.HasValue && this.cbRemember.IsChecked.Value)
                {
                    var pwd = pbPwd.Password;
                    // A typed password is converted with getEncryptDic and serialized. A
                    // placeholder means memoryPwd already holds that stored form, so it is reused.
                    // Either result is then encrypted with the username as key, matching the
                    // Decrypt call in ReadHistory.
                    if (!isMemory)
                    {
                        pwd = MsgHelper.Serializer(EncrypterHelper.getEncryptDic(pbPwd.Password));
                    }
                    else
                    {
                        pwd = memoryPwd;
                    }
                    pwd = EncrypterHelper.Encrypt(pwd, tbUsername.Text);

                    IniFileHelper.WriteValue(LoginData, UserName, tbUsername.Text);
                    IniFileHelper.WriteValue(LoginData, Password, pwd);
                    IniFileHelper.WriteValue(LoginData, Password2, LocalEnv.UserInfo.Password2);
                    // Saves the length of what is in the box: the typed password, or the
                    // placeholder, whose length equals the previous Number, so the count survives
                    // repeat logins with a remembered password. A 9-character password saves "9".
                    IniFileHelper.WriteValue(LoginData, Number, pbPwd.Password.Length.ToString());
                }
                else
                {
                    IniFileHelper.WriteValue(LoginData, UserName, string.Empty);
                    IniFileHelper.WriteValue(LoginData, Password, string.Empty);
                    IniFileHelper.WriteValue(LoginData, Password2, string.Empty);
                    IniFileHelper.WriteValue(LoginData, ServerName, string.Empty);
                    IniFileHelper.WriteValue(LoginData, Number, string.Empty);
                }
                if (this.cbAutoLogin.IsChecked.HasValue && this.cbAutoLogin.IsChecked.Value)
                {
                    // bool.ToString gives "True" here, which ReadHistory parses back as true.
                    IniFileHelper.WriteValue(LoginData, AutoLogin, this.cbAutoLogin.IsChecked.Value.ToString());
                }
                else
                {
                    IniFileHelper.WriteValue(LoginData, AutoLogin, "false");
                }
            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            LoginHelper.Instance.AppExit();
        }

        /// <summary>
        /// Drags the window while the left mouse button is held down on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Returns the form to a ready-to-retry state with a message: progress hidden, both login
        /// buttons and Back enabled again, and both input borders set to the error color. It uses
        /// Dispatcher.Invoke so worker threads can call it; validation on the UI thread uses it
        /// too.
        /// </summary>
        private void SetInfo(string str)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.pbLoginProcess.Visibility = Visibility.Collapsed;
                this.btnLogin.Content = "登录";
                this.btnLogin.IsEnabled = true;
                this.btnLogin2.Content = "登录";
                this.btnLogin2.IsEnabled = true;
                this.btnBack.IsEnabled = true;
                this.tbTips.Visibility = Visibility.Visible;
                this.tbTips.Text = str;
                this.bdUsername.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
                this.bdPwd.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
                this.tbLoginPercent.Text = string.Empty;
            });
        }

        /// <summary>
        /// Checks the input on the UI thread, then runs the client update check and login(), in
        /// that order, on a pool thread. Auto-login calls this with null arguments, which the
        /// method never reads.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (ClientApi.Instance.EnabledMsgLog == "1")
            {
                LogHandler.Info("点击登陆按钮");
            }

            // The button is disabled first; each early return below goes through SetInfo, which
            // enables it again.
            this.btnLogin.IsEnabled = false;
            this.btnLogin.Content = "登录中...";

            if (string.IsNullOrWhiteSpace(this.tbUsername.Text))
            {
                SetInfo("请填写用户名后再登录！");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.pbPwd.Password))
            {
                SetInfo("请填写密码后再登录！");
                return;
            }

            LocalEnv.UserInfo.UserName = tbUsername.Text;
            LocalEnv.UserInfo.Password = this.pbPwd.Password;

            // While the placeholder shows, the box holds only '*', so the remembered stored value
            // replaces it. An empty stored value stops the login and asks for the password again.
            if (isMemory)
            {
                LocalEnv.UserInfo.Password = memoryPwd;

                if (string.IsNullOrEmpty(memoryPwd))
                {
                    SetInfo("密码失效，请重新输入");
                    return;
                }
            }


            this.bdUsername.BorderBrush =
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E7E8D"));
            this.bdPwd.BorderBrush =
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E7E8D"));
            this.tbTips.Visibility = Visibility.Collapsed;
            this.pbLoginProcess.Visibility = Visibility.Visible;
            // Progress then runs 20, 40, 60, 70, 80 and 100 as login() moves through its steps.
            SetProcess(20);

            // Init runs on the UI thread before the worker calls StartUpdateClient.
            ClientUpdate.Instance.Init();

            ThreadPool.QueueUserWorkItem(o =>
            {
                ClientUpdate.Instance.StartUpdateClient(string.Empty);

                this.login();
            });
        }

        /// <summary>
        /// Second-stage login from the profile panel after code "0002". It sends the new password,
        /// phone and email with the stored-form flag false. On "0001" it loads role permissions by
        /// the returned role id, home-page permissions and user data, saves history and opens
        /// Window1 as login() does. Other codes show their mapped message, and a null result
        /// reports that the server could not be reached.
        /// </summary>
        private void login2(string username, string password, string phone, string email)
        {
            SetProcess(20);
            var result = LoginHandler.Instance.Login2(username, password, false,
                LocalEnv.ServerInfo.Host, LocalEnv.ServerInfo.Port, LocalEnv.ServerInfo.Protocal, new LoginMsgListener(), phone, email);

            LogHelper.Info("login2:" + result);

            SetProcess(40);
            if (result != null)
            {
                if ("0001".Equals(result.Code ?? "", StringComparison.OrdinalIgnoreCase))
                {
                    //获取角色模块权限
                    var req = new RoleModulesActionQueryReq();
                    req.roleid = result.roleid;
                    AdminHandler.Instance.roleModulesActionQuery(req);

                    SetProcess(60);

                    //获取首页模块权限
                    AdminHandler.Instance.homeGroupSecurityidsQuery();

                    SetProcess(70);
                    AdminHandler.Instance.stcUserQuery();

                    // History is written only after a successful login, so a failed attempt never
                    // overwrites the saved credentials. The box takes the new password first (which
                    // also clears isMemory), so the new one is remembered, not the old.
                    this.Dispatcher.Invoke(() => this.pbPwd.Password = password);
                    WriteHistory();

                    LocalEnv.UserInfo.UserId = result.userId;
                    LocalEnv.UserInfo.UserName = result.userName;
                    LocalEnv.UserInfo.FullName = result.Name;
                    LocalEnv.UserInfo.Termids = result.accountTermIds;
                    LocalEnv.UserInfo.prods = string.IsNullOrEmpty(result.prods) ? "FENRARA" : result.prods;
                    // For example, groupids "12" gives "G12", and an empty value gives "G".
                    LocalEnv.UserInfo.GroupIds = "G" + result.groupids;
                    LocalEnv.UserInfo.GroupNames = result.groupnames;
                    LocalEnv.UserInfo.InstitutionShortname = result.institution_shortname;
                    LocalEnv.UserInfo.UserType = result.user_type;
                    var ServerTime = DateTimeEx.GetDatetime(result.ServerTime);
                    // Offset between server and local clocks in ticks of 100 ns; a server time 5 s
                    // ahead of local gives 50,000,000.
                    LocalEnv.ServerInfo.Add_ServerTicks = ServerTime.Ticks - DateTime.Now.Ticks;
                    this.Dispatcher.Invoke(() =>
                    {
                        SetProcess(80);
                        // Window1 is created, initialized and made MainWindow before Show;
                        // progress reaches 100 before it appears, and its Loaded handler hides
                        // this window.
                        window1 = new FENRARA.Frame.Window1();
                        window1.Loaded += Window1_Loaded;
                        window1.Initialize();
                        Application.Current.MainWindow = window1;
                        SetProcess(100);
                        window1.Show();
                    });

                }
                else
                {
                    // Any other code is turned into a message by ConstCode.
                    SetInfo(ConstCode.Instance.getMsg(result.Code));
                }
            }
            else
            {
                SetInfo("无法连接到服务器");
            }
        }

        /// <summary>
        /// Tries to fill host and port from the configured start URL. A download error is logged
        /// and leaves the result empty, so nothing changes; a reply is deserialized as ServerUrl.
        /// </summary>
        private void GetHostAndPort()
        {
            var url = LocalEnv.StartUrl;
            LogHandler.Info("Try startUrl:{0}", url);
            if (!string.IsNullOrEmpty(url))
            {
                var result = "";
                using (var client = new HttpWebClient())
                {
                    try
                    {

                        client.TimeOut = 3;
                        result = client.DownloadString(url);
                    }
                    catch (Exception E1)
                    {
                        LogHandler.Error(E1);
                    }
                }
                LogHandler.Info("Try startUrl content:{0}", result);
                if (!string.IsNullOrEmpty(result))
                {
                    LocalEnv.ConfInfo.ServerUrl = MsgHelper.Deserialize<ServerUrl>(result);

                    LogHandler.Info("Try startUrl ServerUrl:{0}", LocalEnv.ConfInfo.ServerUrl);
                    if (LocalEnv.ConfInfo.ServerUrl != null && LocalEnv.ConfInfo.ServerUrl.Data != null)
                    {
                        if (LocalEnv.ConfInfo.ServerUrl.Data.Web.StartsWith("http://") ||
                            LocalEnv.ConfInfo.ServerUrl.Data.Web.StartsWith("https://"))
                        {
                            LocalEnv.ConfInfo.InformationHtml = LocalEnv.ConfInfo.ServerUrl.Data.Web;
                        }
                        else
                        {
                            LocalEnv.ConfInfo.InformationHtml = $"http://{LocalEnv.ConfInfo.ServerUrl.Data.Web}";
                        }
                        if (!string.IsNullOrEmpty(LocalEnv.ConfInfo.ServerUrl.Data.Client) &&
                          LocalEnv.ConfInfo.ServerUrl.Data.Client.Contains(":"))
                        {
                            var clients = LocalEnv.ConfInfo.ServerUrl.Data.Client.Split(':');
                            if (clients.Length == 2)
                            {
                                // The server list is replaced by this single TCP entry. It copies
                                // the application fields from the current entry and becomes
                                // LocalEnv.ServerInfo.
                                LocalEnv.ConfInfo.ServerInfos = new List<ServerInfo>();
                                var newInfo = new ServerInfo();
                                newInfo.Id = "1";
                                newInfo.Host = clients[0];
                                newInfo.Name = "";
                                newInfo.Port = clients[1];
                                newInfo.Protocal = "TCP";
                                newInfo.AppExe = LocalEnv.ServerInfo.AppExe;
                                newInfo.AppName = LocalEnv.ServerInfo.AppName;
                                newInfo.AppImage = LocalEnv.ServerInfo.AppImage;
                                newInfo.Version = LocalEnv.ServerInfo.Version;
                                newInfo.AppImageUri = LocalEnv.ServerInfo.AppImageUri;
                                LocalEnv.ConfInfo.ServerInfos.Add(newInfo);
                                LocalEnv.ServerInfo = newInfo;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread. Host and port are fetched from the start URL only when either is
        /// missing; if still missing, the attempt ends with the cannot-connect message. isMemory is
        /// passed along because Password then holds the stored form from WriteHistory rather than
        /// typed text.
        /// </summary>
        private void login()
        {
            if (string.IsNullOrEmpty(LocalEnv.ServerInfo.Host) || string.IsNullOrEmpty(LocalEnv.ServerInfo.Port))
            {
                GetHostAndPort();

                if (string.IsNullOrEmpty(LocalEnv.ServerInfo.Host) || string.IsNullOrEmpty(LocalEnv.ServerInfo.Port))
                {
                    LogHelper.Error("Host或者Port为空，不能登录");
                    SetInfo("无法连接到服务器");
                    return;
                }
            }

            var result = LoginHandler.Instance.Login(LocalEnv.UserInfo.UserName, LocalEnv.UserInfo.Password,
                isMemory, LocalEnv.ServerInfo.Host, LocalEnv.ServerInfo.Port, LocalEnv.ServerInfo.Protocal, new LoginMsgListener());
            LogHelper.Info(result);

            SetProcess(40);

            if (result != null)
            {
                if ("0001".Equals(result.Code ?? "", StringComparison.OrdinalIgnoreCase))
                {
                    //获取角色模块权限
                    RoleModulesCache.GetInstance();

                    SetProcess(60);
                    //获取首页模块权限
                    AdminHandler.Instance.homeGroupSecurityidsQuery();

                    SetProcess(70);

                    // History is written before UserInfo is overwritten with the server's values;
                    // WriteHistory reads the form, not UserInfo, except for Password2.
                    WriteHistory();
                    LocalEnv.UserInfo.UserId = result.userId;
                    LocalEnv.UserInfo.UserName = result.userName;
                    LocalEnv.UserInfo.FullName = result.Name;
                    LocalEnv.UserInfo.Termids = result.accountTermIds;
                    LocalEnv.UserInfo.prods = string.IsNullOrEmpty(result.prods) ? "FENRARA" : result.prods;
                    LocalEnv.UserInfo.GroupIds = "G" + result.groupids;
                    LocalEnv.UserInfo.GroupIds = "G" + result.groupids;
                    LocalEnv.UserInfo.UserType = result.user_type;
                    LocalEnv.UserInfo.InstitutionShortname = result.institution_shortname;
                    var ServerTime = DateTimeEx.GetDatetime(result.ServerTime);
                    LocalEnv.ServerInfo.Add_ServerTicks = ServerTime.Ticks - DateTime.Now.Ticks;
                    this.Dispatcher.Invoke(() =>
                    {
                        SetProcess(80);
                        window1 = new FENRARA.Frame.Window1();
                        window1.Loaded += Window1_Loaded;
                        window1.Initialize();
                        Application.Current.MainWindow = window1;

                        SetProcess(100);
                        window1.Show();
                    });

                }
                else if ("0002".Equals(result.Code ?? "", StringComparison.OrdinalIgnoreCase))
                {
                    // Code "0002": the account must complete its profile and set a new password
                    // before entering. The user fields are stored now so login2 can send the
                    // returned username.
                    LocalEnv.UserInfo.UserId = result.userId;
                    LocalEnv.UserInfo.UserName = result.userName;
                    LocalEnv.UserInfo.FullName = result.Name;
                    LocalEnv.UserInfo.Termids = result.accountTermIds;
                    LocalEnv.UserInfo.prods = string.IsNullOrEmpty(result.prods) ? "FENRARA" : result.prods;
                    LocalEnv.UserInfo.GroupIds = "G" + result.groupids;
                    LocalEnv.UserInfo.GroupNames = result.groupnames;
                    LocalEnv.UserInfo.InstitutionShortname = result.institution_shortname;
                    this.Dispatcher.Invoke(() =>
                    {
                        // Each profile field the server returned is shown read-only; a missing one
                        // is blanked and left editable.
                        if (string.IsNullOrEmpty(result.Name))
                        {
                            txtName.IsReadOnly = false;
                            txtName.Text = string.Empty;
                        }
                        else
                        {
                            txtName.Text = result.Name;
                            txtName.IsReadOnly = true;
                        }
                        if (string.IsNullOrEmpty(result.phone))
                        {
                            txtPhone.IsReadOnly = false;
                            txtPhone.Text = string.Empty;
                        }
                        else
                        {
                            txtPhone.Text = result.phone;
                            txtPhone.IsReadOnly = true;
                        }
                        if (string.IsNullOrEmpty(result.email))
                        {
                            txtEmail.IsReadOnly = false;
                            txtEmail.Text = string.Empty;
                        }
                        else
                        {
                            txtEmail.Text = result.email;
                            txtEmail.IsReadOnly = true;
                        }
                        if (string.IsNullOrEmpty(result.institution_cn))
                        {
                            txtInstitution.IsReadOnly = false;
                            txtInstitution.Text = string.Empty;
                        }
                        else
                        {
                            txtInstitution.Text = result.institution_cn;
                            txtInstitution.IsReadOnly = true;
                        }

                        // Switches to the profile panel; btnLogin keeps its busy text and stays
                        // disabled until btnBack resets it.
                        this.btnMsgLogin_Click(null, null);
                        this.pbLoginProcess.Visibility = Visibility.Collapsed;
                        this.tbLoginPercent.Text = string.Empty;
                    });

                }
                else
                {
                    SetInfo(ConstCode.Instance.getMsg(result.Code));
                }
            }
            else
            {
                SetInfo("无法连接到服务器");
            }
        }

        /// <summary>
        /// Shows the progress bar at v percent, e.g. 60 shows "60%". It runs through the bar's
        /// Dispatcher so worker threads can report progress.
        /// </summary>
        private void SetProcess(double v)
        {
            this.pbLoginProcess.Dispatcher.Invoke(() =>
            {
                this.pbLoginProcess.Visibility = Visibility.Visible;
                this.pbLoginProcess.Value = v;
                this.tbLoginPercent.Text = $"{v}%";
            });
        }

        private void TextBlock_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Moves the login panel to grid column 1 and hides the environment button.
        /// </summary>
        private void BtnLoginPrd_Click(object sender, RoutedEventArgs e)
        {
            this.loginBorder.SetValue(Grid.ColumnProperty, 1);
            this.btnPrdEnvironment.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Moves the login panel to grid column 0 and hides the environment button.
        /// </summary>
        private void BtnLoginTest_Click(object sender, RoutedEventArgs e)
        {
            this.loginBorder.SetValue(Grid.ColumnProperty, 0);
            this.btnPrdEnvironment.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Selects the server entry whose Id equals id; with no match, LocalEnv.ServerInfo stays as
        /// it was. ReadHistory matches entries by Name instead.
        /// </summary>
        private void ResetServerInfo(string id)
        {
            foreach (var x in LocalEnv.ConfInfo.ServerInfos)
            {
                if (x.Id.Equals(id))
                {
                    LocalEnv.ServerInfo = x;
                    break;
                }
            }
        }

        /// <summary>
        /// Focus turns the username border white; losing focus sets the neutral color, which also
        /// replaces the error color SetInfo applied.
        /// </summary>
        private void tbUsername_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bdUsername.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        }

        private void tbUsername_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bdUsername.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E7E8D"));
        }

        /// <summary>
        /// Same focus coloring for the password border.
        /// </summary>
        private void pbPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bdPwd.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        }

        private void pbPwd_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bdPwd.BorderBrush =
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E7E8D"));
        }

        /// <summary>
        /// gdNormal, gdWeChart and gdMsg are shown one at a time; this shows gdWeChart.
        /// </summary>
        private void btnWeChartLogin_Click(object sender, RoutedEventArgs e)
        {
            this.gdNormal.Visibility = Visibility.Collapsed;
            this.gdWeChart.Visibility = Visibility.Visible;
            this.gdMsg.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the profile panel; login() also calls this directly for code "0002".
        /// </summary>
        private void btnMsgLogin_Click(object sender, RoutedEventArgs e)
        {
            this.gdNormal.Visibility = Visibility.Collapsed;
            this.gdWeChart.Visibility = Visibility.Collapsed;
            this.gdMsg.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns to the normal panel and enables btnLogin again, which the "0002" path leaves
        /// disabled.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.gdNormal.Visibility = Visibility.Visible;
            this.gdWeChart.Visibility = Visibility.Collapsed;
            this.gdMsg.Visibility = Visibility.Collapsed;
            this.btnLogin.Content = "登录";
            this.btnLogin.IsEnabled = true;
            this.pbLoginProcess.Visibility = Visibility.Collapsed;
            this.tbLoginPercent.Text = string.Empty;
        }

        /// <summary>
        /// Checks the new password on the UI thread: not blank, at least 6 characters, and equal to
        /// the confirmation box. Each failure calls SetInfo, which enables the buttons disabled
        /// here again.
        /// </summary>
        private void btnLogin2_Click(object sender, RoutedEventArgs e)
        {
            if (ClientApi.Instance.EnabledMsgLog == "1")
            {
                LogHandler.Info("点击登陆2按钮");
            }

            this.btnLogin2.IsEnabled = false;
            this.btnBack.IsEnabled = false;
            this.btnLogin2.Content = "登录中...";

            if (string.IsNullOrWhiteSpace(this.txtPwd.Password))
            {
                SetInfo("请填写密码后再登录！");
                return;
            }

            if (this.txtPwd.Password.Length < 6)
            {
                SetInfo("密码不可小于6位，请确认！");
                return;
            }

            if (!this.txtPwd.Password.Equals(this.txtPwdSec.Password))
            {
                SetInfo("两次输入的密码不一致，请确认！");
                return;
            }

            LocalEnv.UserInfo.Password = this.txtPwd.Password;

            this.tbTips.Visibility = Visibility.Collapsed;
            this.pbLoginProcess.Visibility = Visibility.Visible;
            // Values are copied into locals here because the pool thread below must not touch the
            // controls. The username is the one the "0002" path in login() stored.
            var username = LocalEnv.UserInfo.UserName;
            var password = this.txtPwd.Password.ToString();
            var phone = this.txtPhone.Text;
            var email = this.txtEmail.Text;
            ThreadPool.QueueUserWorkItem(o =>
            {
                this.login2(username, password, phone, email);
            });
        }
    }
}

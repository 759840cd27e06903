/*
 * Compares a remote update manifest with the local update configuration. When files are changed or
 * missing, or the local version is below a required minimum, it asks the user and starts an
 * external updater process before shutting the application down. The singleton must have Init
 * called first, because CheckVersion reads the config that Init loads. CheckVersion returns a code
 * (0 nothing, 2 files to fetch, 3 forced). Update, StartUpdateClient, NeedUpdateClient and
 * CheckLastVersion turn that code into prompts or booleans. FileDetail, LocalFileParam and
 * FileDetailList model a separate file-type list, read either by XmlSerializer or from a raw
 * XmlDocument.
 */
using MDT.Tools.Wpf.AutoUpdater;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml;

namespace FENRARA.Frame.Update
{
    public class ClientUpdate
    {
        /// <summary>
        /// Created eagerly and the constructor is private, so all callers share one config, one
        /// fileConfig and one bNeedRestart flag.
        /// </summary>
        private static ClientUpdate clientUpdate = new ClientUpdate();
        public static ClientUpdate Instance { get { return clientUpdate; } }
        private AutoUpdater autoUpdater = new AutoUpdater();
        /// <summary>
        /// Set to true by CheckVersion when a changed remote file is flagged NeedRestart; nothing
        /// in this class sets it back to false.
        /// </summary>
        bool bNeedRestart;
        private Config config;
        private FileDetail fileConfig;
        /// <summary>
        /// 构造函数
        /// </summary>
        ClientUpdate()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Replaces the process-wide ServicePointManager callback, so every HTTPS request using
            // it accepts a server certificate only when there are no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
            // Both files are resolved against the application base directory, not the working
            // directory; FileDetail.LoadConfig falls back to an empty object when its file is
            // missing or invalid.
            config = Config.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstFile.FILENAME));
            fileConfig = FileDetail.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Consts.FILENAME));
        }

        /// <summary>
        /// 检测客户端最新版本
        /// </summary>
        public bool CheckLastVersion()
        {

            // True for both result 2 (files to download) and result 3 (below the minimum version).
            return CheckVersion() > 0 ? true : false;
        }


        /// <summary>
        /// 自动更新client
        /// </summary>
        private void Update()
        {
            try
            {
                int checkResult = CheckVersion();
                LogHelper.Info("checkResult:{0}", checkResult);
                if (checkResult > 0)
                {
                    //等客户端加载完成之后再弹出更新提示窗口
                    try
                    {
                        // Runs on the background thread started by UpdateClient, so this delay
                        // lets the client finish loading without blocking the UI.
                        Thread.Sleep(2000);
                    }
                    catch { }
                    // The dialog must be created on the UI thread; Invoke blocks this worker until
                    // the user answers.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var msgBox = new DiyMessageBox.MessageBoxOkCancel();
                        msgBox.Owner = Application.Current.MainWindow;
                        if (checkResult == 3)
                        {
                            // Result 3 means the local version is below the remote minimum, so
                            // ForceChange is applied to the dialog before it is shown.
                            msgBox.ForceChange();
                        }
                        msgBox.ShowDialog();
                        if (msgBox.resultBox == DiyMessageBox.ResultBox.OK)
                        {
                            string curPath = Process.GetCurrentProcess().MainModule.FileName + "|admin|Beta版 本:4.0.0.00001";
                            int currentProcessId = Process.GetCurrentProcess().Id;
                            LogHelper.Info("AutoUpdater Parameter: " + "-i " + checkResult + " -c " + false + " -uc " + string.Empty + " -p " + currentProcessId + " -e " + curPath);
                            // The updater is started by bare file name, so it is looked up
                            // relative to the current working directory; the boolean argument
                            // formats as False.
                            Process.Start("MDT.Tools.AutoUpdater.exe", string.Format("-i {0} -c {1} -uctemp {2} -p {3} -e {4}", checkResult, false, string.Empty, currentProcessId, curPath));
                            LogHelper.Info(string.Format("AutoUpdate Logout [{0}]", true));
                            // Shutdown happens only after the updater has been launched; declining
                            // the dialog leaves the application running.
                            Application.Current.Shutdown();
                        }


                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Update client exception:{0}", ex);
            }
        }

        public void UpdateClient()
        {
            // A background thread keeps the download and the two-second delay off the caller, and
            // it won't keep the process alive at exit.
            var updateThread = new Thread(Update)
            {
                IsBackground = true
            };
            updateThread.Start();
        }

        /// <summary>
        /// 检查版本
        /// </summary>
        /// <returns></returns>
        public int CheckVersion()
        {
            // Result codes: 0 means no update, or the check is disabled or failed; 2 means at
            // least one file to download; 3 means the local version is below the remote minimum.
            // No path returns 1.
            int checkResult = 0;
            if (config.Enabled)
            {
                var xml = "";
                LogHelper.Debug(string.Format("ServerUrl:{0}", config.ServerUrl));
                // Type 0 downloads the list of manifest locations from ServerUrl, and type 1
                // treats ServerUrl itself as that list. Any other type leaves xml empty and the
                // method returns 0.
                if (config.Type == 0)
                {
                    using (var client = new HttpWebClient())
                    {
                        try
                        {
                            xml = client.DownloadString(config.ServerUrl);
                        }
                        catch (Exception ex)
                        {
                            // A download failure is only logged; xml stays empty, so the method
                            // falls through to return 0.
                            LogHelper.Error(ex);
                        }
                    }
                    LogHelper.Debug(string.Format("AutoUpdaterUrl:{0}", xml));
                }
                else if (config.Type == 1)
                {
                    xml = config.ServerUrl;
                }
                // Split on Environment.NewLine with empty entries removed, so each line is one
                // candidate manifest location; for example, two lines give a primary and one
                // fallback, tried in order.
                var strs = string.IsNullOrEmpty(xml) ? null : xml.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null)
                {
                    LogHelper.Debug(string.Format("strs:{0}", strs));
                }
                if (strs != null && strs.Length > 0)
                {
                    RemoteConfig remoteConfig = null;
                    foreach (var s in strs)
                    {
                        try
                        {
                            LogHelper.Debug(string.Format("str:{0}", s));
                            // XmlDocument.Load treats the line as a URI or file path, not as XML
                            // text. The first line that loads wins, and later lines are never
                            // tried.
                            remoteConfig = ParseRemoteXml(s);
                            LogHelper.Debug(string.Format("remoteConfig:{0}", remoteConfig));
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                        // remoteConfig is only assigned when parsing succeeds, so a failed line
                        // leaves it null and the loop moves on to the next line.
                        if (remoteConfig != null)
                        {
                            break;
                        }
                    }
                    if (remoteConfig != null)
                    {
                        var mandatoryVersion = remoteConfig.MinimumRequiredVersion;
                        LogHelper.Debug(string.Format("remote MinimumRequiredVersion:{0}", mandatoryVersion));
                        try
                        {
                            // Example: local "1.2.0" against minimum "1.3.0" gives vc < mv, so 3
                            // is returned at once and no files are compared. If either string is
                            // not a valid version, the error is logged and the file comparison
                            // still runs.
                            var mv = new Version(mandatoryVersion);
                            var vc = new Version(config.Version);
                            LogHelper.Debug(string.Format("mv:{0}", mv));
                            LogHelper.Debug(string.Format("vc:{0}", vc));
                            if (vc < mv)
                            {
                                LogHelper.Debug(string.Format("local version:{0}", vc));
                                checkResult = 3;
                                return checkResult;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }

                        var remoteFiles = remoteConfig.RemoteFiles;
                        var downloadList = new List<DownloadFileInfo>();
                        foreach (var file in config.UpdateFileList)
                        {
                            // Only files already listed locally are compared here; remote files
                            // with no local entry stay in remoteFiles for CheckFilePermission.
                            if (remoteFiles.ContainsKey(file.Path))
                            {
                                LogHelper.Debug(string.Format("file.Path:{0}", file.Path));
                                try
                                {
                                    var rf = remoteFiles[file.Path];
                                    var v1 = new Version(rf.LastVer);
                                    var v2 = new Version(file.LastVer);
                                    LogHelper.Debug(string.Format("v1:{0}, v2:{1}, rf.Size:{2}, file.Size:{3}, rf.MD5:{4}, file.MD5:{5}", v1, v2, rf.Size, file.Size, rf.MD5, file.MD5));
                                    // Any single difference queues a download: a higher remote
                                    // version, a different size, or a different MD5. For example,
                                    // equal versions with sizes 100 and 120 still download.
                                    if (v1 > v2 || rf.Size != file.Size || rf.MD5 != file.MD5)
                                    {
                                        downloadList.Add(new DownloadFileInfo(rf.Url, file.Path, rf.LastVer, rf.Size));
                                        // The local entry takes the remote version and size in
                                        // memory only; its MD5 is not copied.
                                        file.LastVer = rf.LastVer;
                                        file.Size = rf.Size;

                                        if (rf.NeedRestart)
                                        {
                                            bNeedRestart = true;
                                        }
                                    }

                                    // Removing matched paths leaves remoteFiles holding only files
                                    // the client doesn't have. If the comparison above throws,
                                    // this line is skipped and the file is later queued as new.
                                    remoteFiles.Remove(file.Path);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Error(ex);
                                }
                            }

                        }
                        // Appends the remaining new remote files to downloadList and reports
                        // whether anything, changed or new, is queued.
                        if (CheckFilePermission(remoteFiles, downloadList, LocalEnv.UserInfo.prods))
                        {//找到客户端最新文件
                            checkResult = 2;
                        }
                        return checkResult;
                    }
                    else
                    { //没有找到对应文件
                        LogHelper.Error("AutoUpdater IsUpdate no autoUpdaterUrl:" + config.ServerUrl);
                        return checkResult;
                    }
                }
                else
                {
                    //没有找到对应文件 
                    LogHelper.Error("AutoUpdater IsUpdate no autoUpdaterUrl:" + config.ServerUrl);
                    return checkResult;
                }
            }

            return checkResult;
        }

        /// <summary>
        /// 获得filetype
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="remoteFileConfig"></param>
        /// <returns></returns>
        private string GetFileType(string filePath, FileDetail remoteFileConfig)
        {
            // Returns an empty string when filePath is null or empty or nothing matches; the match
            // is exact and case-sensitive, and the first match wins.
            string fileType = string.Empty;
            if (!string.IsNullOrEmpty(filePath))
            {
                foreach (LocalFileParam file in remoteFileConfig.UpdateFileList)
                {

                    if (file.Path.Equals(filePath))
                    {
                        fileType = file.Filetype;
                        break;
                    }
                }
            }
            return fileType;
        }

        private bool CheckFilePermission(Dictionary<string, RemoteFile> listRemotFile, List<DownloadFileInfo> downloadList, string loginType)
        {
            bool isGetFileWithPermission = false;
            // Each leftover remote file is queued for download and also appended to
            // config.UpdateFileList, so the in-memory local list records it with the remote
            // version, size and MD5.
            foreach (var value in listRemotFile.Values)
            {
                downloadList.Add(new DownloadFileInfo(value.Url, value.Path, value.LastVer, value.Size));
                LocalFile localFile = new LocalFile(value.Path, value.LastVer, value.Size, value.MD5);
                config.UpdateFileList.Add(localFile);
            }
            //找到客户端最新文件
            if (downloadList != null && downloadList.Count > 0)
            {
                // downloadList already holds the changed files queued by CheckVersion, so this is
                // true if either changed or new files exist.
                return true;
            }
            return isGetFileWithPermission;
        }

        /// <summary>
        /// 解析XML
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private RemoteConfig ParseRemoteXml(string xml)
        {
            var xmlDoc = new XmlDocument();
            // The argument is a location to load from, not XML content; a bad location or
            // malformed document throws to the caller, and CheckVersion catches that per line.
            xmlDoc.Load(xml);
            return new RemoteConfig(xmlDoc);
        }
        private FileDetail ParseRemoteFileXml(string url)
        {
            var xmlDoc = new XmlDocument();
            // Loads the same way as ParseRemoteXml but builds a FileDetail from the document.
            xmlDoc.Load(url);
            return new FileDetail(xmlDoc);
        }

        public bool NeedUpdateClient(string startType)
        {

            // Runs the full CheckVersion, including any network download, on the calling thread,
            // so a UI-thread caller waits for it.
            int checkResult = CheckVersion();
            LogHelper.Info(string.Format("checkResult:{0}", checkResult));
            return checkResult > 0 ? true : false;
        }

        /// <summary>
        /// 直接开始更新程序
        /// </summary>
        /// <param name="startType"></param>
        public void StartUpdateClient(string startType)
        {
            // Unlike UpdateClient, this checks synchronously on the calling thread and prompts
            // without the two-second delay.
            int checkResult = CheckVersion();
            LogHelper.Info(string.Format("checkResult:{0}", checkResult));
            if (checkResult > 0)
            {
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    var msgBox = new DiyMessageBox.MessageBoxOkCancel();
                    msgBox.Owner = Application.Current.MainWindow;
                    // Topmost keeps the prompt above other windows, since this path can run before
                    // the main window is ready.
                    msgBox.Topmost = true;
                    if (checkResult == 3)
                    {
                        msgBox.ForceChange();
                    }
                    msgBox.ShowDialog();
                    if (msgBox.resultBox == DiyMessageBox.ResultBox.OK)
                    {
                        string curPath = Process.GetCurrentProcess().MainModule.FileName + "|admin|Beta版 本:4.0.0.00001";
                        int currentProcessId = Process.GetCurrentProcess().Id;
                        LogHelper.Info("AutoUpdater Parameter: " + "-i " + checkResult + " -c " + false + " -uc " + string.Empty + " -p " + currentProcessId + " -e " + curPath);

                        // Looks in the working directory first, then in its IDCClient subfolder;
                        // the fallback path is used without checking that it exists.
                        string updaterPath = string.Format("{0}\\MDT.Tools.AutoUpdater.exe", Environment.CurrentDirectory);
                        if (!File.Exists(updaterPath))
                        {
                            // 先从当前路径查找客户端，如果找不到，就从当前路径下的子目录IDCClient中查找
                            updaterPath = string.Format("{0}\\IDCClient\\MDT.Tools.AutoUpdater.exe", Environment.CurrentDirectory);
                        }

                        // Only startType "1" adds -u1 and -u2 with the user name and password,
                        // each wrapped by QuoteArgument so spaces or quotes stay inside one
                        // argument.
                        if (!string.IsNullOrEmpty(startType) && startType.Equals("1"))
                        {
                            // 启动时传递账户密码，以便自动更新后启动直接登录
                            Process.Start(updaterPath, string.Format("-i {0} -c {1} -uctemp {2} -p {3} -e {4} -u1 {5} -u2 {6}", checkResult, false, string.Empty, currentProcessId, curPath,
                                QuoteArgument(LocalEnv.UserInfo.UserName), QuoteArgument(LocalEnv.UserInfo.Password)));
                        }
                        else
                        {
                            Process.Start(updaterPath, string.Format("-i {0} -c {1} -uctemp {2} -p {3} -e {4}", checkResult, false, string.Empty, currentProcessId, curPath));
                        }

                        // 升级器启动后，要退出主程序
                        LogHelper.Info(string.Format("AutoUpdate Logout [{0}]", checkResult));
                        Application.Current.Shutdown();
                        // Shutdown only asks the dispatcher to stop once this callback returns;
                        // Environment.Exit(0) ends the process immediately with exit code 0.
                        Environment.Exit(0);
                    }
                }));
            }
        }

        /// <summary>
        /// 将值作为单个命令行参数加引号
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Null or empty becomes "" so the argument still takes its place on the command line.
            if (string.IsNullOrEmpty(value))
            {
                return "\"\"";
            }
            // Follows the Windows command-line parsing rules: backslashes before a quote are
            // doubled and the quote is escaped, so a\"b becomes a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the closing quote added next would
            // otherwise be escaped; for example, C:\dir\ becomes C:\dir\\ and is returned as
            // "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

    }



    /// <summary>
    /// A relative path, resolved against the application base directory in Init; the field is
    /// static but not readonly.
    /// </summary>
    public class Consts
    {
        /*
         检测文件
         控件配置文件
         */

        public static string FILENAME = @"control\filedetail.config";
    }

    /// <summary>
    /// Filled either by XmlSerializer through LoadConfig or by hand from an XmlDocument through the
    /// second constructor; both read a path and a filetype for each entry.
    /// </summary>
    public class FileDetail
    {
        private int type;
        private string serverUrl = string.Empty;
        private FileDetailList updateFileList = new FileDetailList();

        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public string ServerUrl
        {
            get { return serverUrl; }
            set { serverUrl = value; }
        }
        public FileDetailList UpdateFileList
        {
            get { return updateFileList; }
            set { updateFileList = value; }
        }

        /// <summary>
        /// Never returns null: a missing file or a deserialization error is written to the console,
        /// and an empty FileDetail with type 0 and no entries is returned.
        /// </summary>
        public static FileDetail LoadConfig(string file)
        {
            FileDetail result = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(FileDetail));
                System.IO.StreamReader reader = new System.IO.StreamReader(file);
                result = xs.Deserialize(reader) as FileDetail;
                reader.Close();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            if (result == null)
            {
                result = new FileDetail();
            }
            return result;
        }

        /// <summary>
        /// Overwrites the file; unlike LoadConfig, any error here propagates to the caller.
        /// </summary>
        public void SaveConfig(string file)
        {
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(FileDetail));
            System.IO.StreamWriter writer = new System.IO.StreamWriter(file);
            xs.Serialize(writer, this);
            writer.Close();
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public FileDetail()
        {
        }

        /*
         *  文件 检测属性解析
         */
        public FileDetail(System.Xml.XmlDocument document)
        {
            if (document.DocumentElement != null)
            {
                foreach (System.Xml.XmlNode node in document.DocumentElement.ChildNodes)
                {
                    // Element names are lowercased before matching, so ServerUrl and serverurl are
                    // treated alike; unknown elements fall to the default case and are ignored.
                    string nodeName = node.Name.ToLower();
                    switch (nodeName)
                    {
                        case "type":
                            {
                                // TryParse writes 0 into type when the text is not an integer.
                                int.TryParse(node.InnerText, out type);
                                break;
                            }
                        case "serverurl":
                            {
                                serverUrl = node.InnerText;
                                break;
                            }
                        case "filedetaillist":
                            {
                                foreach (System.Xml.XmlNode fnode in node.ChildNodes)
                                {
                                    try
                                    {
                                        // Children without attributes, such as text or comment
                                        // nodes, are skipped.
                                        if (fnode.Attributes != null)
                                        {
                                            // A child missing either attribute throws here; the
                                            // catch skips only that child and keeps reading the
                                            // rest.
                                            string path = fnode.Attributes["path"].Value;
                                            string filetype = fnode.Attributes["filetype"].Value;

                                            // Duplicate paths keep the first entry and its
                                            // filetype: two entries for the same path with
                                            // different filetypes keep the earlier one.
                                            if (updateFileList.Count > 0)
                                            {
                                                bool isOK = false;
                                                foreach (LocalFileParam item in updateFileList)
                                                {
                                                    if ((item.Path ?? "").Equals(path))
                                                    {
                                                        isOK = true;
                                                        break;
                                                    }
                                                }

                                                if (!isOK)
                                                {
                                                    this.updateFileList.Add(new LocalFileParam(path, filetype));
                                                }
                                            }
                                            else
                                            {
                                                this.updateFileList.Add(new LocalFileParam(path, filetype));
                                            }
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        System.Console.WriteLine(ex.Message);
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }
    }

    public class LocalFileParam
    {
        private string path = "";
        private string filetype = "";
        /// <summary>
        /// Serialized as XML attributes named path and filetype, the same names the FileDetail
        /// XmlDocument constructor reads.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("path")]
        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        [System.Xml.Serialization.XmlAttribute("filetype")]
        public string Filetype
        {
            get { return filetype; }
            set { filetype = value; }
        }

        public LocalFileParam()
        {
        }

        public LocalFileParam(string path, string filetype)
        {
            this.path = path;
            this.filetype = filetype;
        }
    }

    /// <summary>
    /// A named list type that FileDetail exposes as UpdateFileList, so XmlSerializer sees a
    /// concrete collection of LocalFileParam items.
    /// </summary>
    public class FileDetailList : List<LocalFileParam>
    {
        public FileDetailList() : base() { }
    }

}

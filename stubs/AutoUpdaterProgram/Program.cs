// Stand-in for the updater program MDT.Tools.AutoUpdater.exe that the frame's ClientUpdate starts
// when an update is due: it waits for the client (-p pid) to exit, fetches every file the remote
// config offers that differs from AutoUpdater.config, records the new versions there, and starts
// the client again (-e "path|..."). Arguments: -i <check result> -c <bool> -uctemp <dir> -p <pid>
// -e <client path|user|title> [-u1 <user> -u2 <password>].
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using MDT.Tools.Wpf.AutoUpdater;

namespace MDT.Tools.AutoUpdater
{
    public static class Program
    {
        private static readonly string[] Keys = { "-i", "-c", "-uctemp", "-p", "-e", "-u1", "-u2" };

        public static int Main(string[] args)
        {
            var options = ParseArgs(args);
            try
            {
                if (options.TryGetValue("-p", out var pid) && int.TryParse(pid, out var id))
                {
                    WaitForExit(id);
                }
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string configFile = Path.Combine(baseDir, ConstFile.FILENAME);
                var config = Config.LoadConfig(configFile);
                var remote = ReadRemoteConfig(config);
                if (remote != null)
                {
                    foreach (var file in remote.RemoteFiles.Values)
                    {
                        var local = config.UpdateFileList.Find(f => f.Path == file.Path);
                        if (local != null && local.LastVer == file.LastVer && local.Size == file.Size && local.MD5 == file.MD5)
                        {
                            continue;
                        }
                        Download(new DownloadFileInfo(file.Url, file.Path, file.LastVer, file.Size), baseDir);
                        if (local == null)
                        {
                            config.UpdateFileList.Add(new LocalFile(file.Path, file.LastVer, file.Size, file.MD5));
                        }
                        else
                        {
                            local.LastVer = file.LastVer;
                            local.Size = file.Size;
                            local.MD5 = file.MD5;
                        }
                    }
                    if (!string.IsNullOrEmpty(remote.MinimumRequiredVersion)
                        && (!Version.TryParse(config.Version, out var current) || current < new Version(remote.MinimumRequiredVersion)))
                    {
                        config.Version = remote.MinimumRequiredVersion;
                    }
                    config.SaveConfig(configFile);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            // The client is started again whether or not the update went through.
            if (options.TryGetValue("-e", out var exe) && exe.Length > 0)
            {
                string path = exe.Split('|')[0].Trim();
                if (File.Exists(path))
                {
                    Process.Start(path);
                }
            }
            return 0;
        }

        /// <summary>
        /// Each key takes the words up to the next key, joined by spaces: the client path and title
        /// after -e may hold spaces, and -uctemp may be empty.
        /// </summary>
        public static Dictionary<string, string> ParseArgs(string[] args)
        {
            var options = new Dictionary<string, string>();
            string key = null;
            foreach (var arg in args)
            {
                if (Array.IndexOf(Keys, arg) >= 0)
                {
                    key = arg;
                    options[key] = string.Empty;
                }
                else if (key != null)
                {
                    options[key] = options[key].Length == 0 ? arg : options[key] + " " + arg;
                }
            }
            return options;
        }

        private static void WaitForExit(int pid)
        {
            try
            {
                Process.GetProcessById(pid).WaitForExit(30000);
            }
            catch (ArgumentException)
            {
                // Already gone.
            }
        }

        /// <summary>The first remote config location (one a line) that loads.</summary>
        private static RemoteConfig ReadRemoteConfig(Config config)
        {
            if (!config.Enabled || string.IsNullOrEmpty(config.ServerUrl))
            {
                return null;
            }
            string list = config.ServerUrl;
            if (config.Type == 0)
            {
                using (var client = new HttpWebClient())
                {
                    list = client.DownloadString(config.ServerUrl);
                }
            }
            foreach (var line in list.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    var doc = new XmlDocument();
                    doc.Load(line.Trim());
                    return new RemoteConfig(doc);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
            return null;
        }

        /// <summary>Fetches into a temporary file first, so a broken download leaves the old file.</summary>
        private static void Download(DownloadFileInfo info, string baseDir)
        {
            string target = Path.Combine(baseDir, info.FileFullName);
            string temp = target + ".download";
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (var client = new HttpWebClient())
            {
                client.DownloadFile(info.DownloadUrl, temp);
            }
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(temp, target);
            Console.WriteLine("updated {0} to {1}", info.FileFullName, info.LastVer);
        }
    }
}

// Stand-in for the updater library MDT.Tools.Wpf.AutoUpdater, which is not to be had: the local
// update config (AutoUpdater.config, XML), the remote config it is compared with, the file records,
// the web client the frame downloads with, the update prompt and the AutoUpdater type. The config
// files are read and written for real; see README for their form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace MDT.Tools.Wpf.AutoUpdater
{
    public class ConstFile
    {
        /// <summary>The local update config, beside the program.</summary>
        public const string FILENAME = "AutoUpdater.config";
    }

    /// <summary>
    /// The local update config: whether the check runs, where the remote config is (Type 0: a URL
    /// whose text lists remote config locations one a line; Type 1: ServerUrl is that list itself),
    /// the installed version and the installed files.
    /// </summary>
    public class Config
    {
        public bool Enabled { get; set; }
        public int Type { get; set; }
        public string ServerUrl { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public UpdateFileList UpdateFileList { get; set; } = new UpdateFileList();

        /// <summary>Reads the config; a missing or unreadable file gives an empty, disabled one.</summary>
        public static Config LoadConfig(string file)
        {
            try
            {
                using (var reader = new StreamReader(file))
                {
                    return (Config)new XmlSerializer(typeof(Config)).Deserialize(reader) ?? new Config();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new Config();
            }
        }

        public void SaveConfig(string file)
        {
            using (var writer = new StreamWriter(file))
            {
                new XmlSerializer(typeof(Config)).Serialize(writer, this);
            }
        }
    }

    public class UpdateFileList : List<LocalFile>
    {
    }

    /// <summary>An installed file: path relative to the program folder, version, size and MD5.</summary>
    public class LocalFile
    {
        [XmlAttribute("path")]
        public string Path { get; set; } = string.Empty;
        [XmlAttribute("lastver")]
        public string LastVer { get; set; } = string.Empty;
        [XmlAttribute("size")]
        public int Size { get; set; }
        [XmlAttribute("md5")]
        public string MD5 { get; set; } = string.Empty;

        public LocalFile()
        {
        }

        public LocalFile(string path, string lastVer, int size, string md5)
        {
            Path = path;
            LastVer = lastVer;
            Size = size;
            MD5 = md5;
        }
    }

    /// <summary>A file the server offers: &lt;RemoteFile path url lastver size md5 needRestart/&gt;.</summary>
    public class RemoteFile
    {
        public string Path { get; }
        public string Url { get; }
        public string LastVer { get; }
        public int Size { get; }
        public string MD5 { get; }
        public bool NeedRestart { get; }

        public RemoteFile(XmlNode node)
        {
            Path = Attr(node, "path");
            Url = Attr(node, "url");
            LastVer = Attr(node, "lastver");
            int.TryParse(Attr(node, "size"), out var size);
            Size = size;
            MD5 = Attr(node, "md5");
            NeedRestart = "true".Equals(Attr(node, "needRestart"), StringComparison.OrdinalIgnoreCase);
        }

        private static string Attr(XmlNode node, string name)
        {
            return node.Attributes?[name]?.Value ?? string.Empty;
        }
    }

    /// <summary>
    /// The remote config: &lt;RemoteConfig&gt;&lt;MinimumRequiredVersion/&gt;&lt;UpdateFileList&gt;
    /// RemoteFile elements &lt;/UpdateFileList&gt;&lt;/RemoteConfig&gt;, files keyed by path.
    /// </summary>
    public class RemoteConfig
    {
        public string MinimumRequiredVersion { get; } = string.Empty;
        public Dictionary<string, RemoteFile> RemoteFiles { get; } = new Dictionary<string, RemoteFile>();

        public RemoteConfig(XmlDocument document)
        {
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "minimumrequiredversion":
                        MinimumRequiredVersion = node.InnerText.Trim();
                        break;
                    case "updatefilelist":
                        foreach (XmlNode fileNode in node.ChildNodes)
                        {
                            if (fileNode.NodeType == XmlNodeType.Element)
                            {
                                var file = new RemoteFile(fileNode);
                                RemoteFiles[file.Path] = file;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>A file to fetch: where from, where to (relative to the program folder), version, size.</summary>
    public class DownloadFileInfo
    {
        public string DownloadUrl { get; }
        public string FileFullName { get; }
        public string LastVer { get; }
        public int Size { get; }

        public DownloadFileInfo(string url, string name, string ver, int size)
        {
            DownloadUrl = url;
            FileFullName = name;
            LastVer = ver;
            Size = size;
        }
    }

    /// <summary>A WebClient with a timeout in seconds (TimeOut; 0 keeps the default).</summary>
    public class HttpWebClient : WebClient
    {
        public int TimeOut { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (TimeOut > 0)
            {
                request.Timeout = TimeOut * 1000;
            }
            return request;
        }
    }

    /// <summary>The updater itself; the frame only holds an instance.</summary>
    public class AutoUpdater
    {
    }
}

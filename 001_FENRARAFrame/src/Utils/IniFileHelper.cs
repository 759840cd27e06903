/*
 * Reads and writes INI-style section/key values through the Win32 profile-string functions. It
 * always uses one file, data\history.data under the application base directory. A write prepares
 * the path first when the file is missing. A read returns null without calling Win32 when the file
 * is absent.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Ats.Foundation.Message;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// ini文件操作类
    /// </summary>
    public class IniFileHelper
    {
        public const string LoginData = "Login";

        /// <summary>
        /// Fixed when the type loads; every read and write in this class uses this path.
        /// </summary>
        private static string inipath = AppDomain.CurrentDomain.BaseDirectory + "data\\history.data";

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString
            (string section,string key,string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString
            (string section,string key,string def,StringBuilder retVal, int size,string filePath);

        /// <summary>
        /// 判断inifile是否存在
        /// </summary>
        /// <returns>如果存在，true，反之</returns>
        private static bool ExistINIFile()
        {
            return File.Exists(inipath);
        }

        /// <summary>
        /// 向ini文件中写数据
        /// </summary>
        /// <param name="Section">配置的节点</param>
        /// <param name="Key">key值</param>
        /// <param name="Value">value</param>
        public static void WriteValue(string Section, string Key, string Value)
        {
            if (!ExistINIFile())
            {
                // Runs only when the file is absent, passing the full file path to FileHelper
                // before the Win32 call writes the entry.
                FileHelper.CreateDirectory(inipath);
            }
            WritePrivateProfileString(Section, Key, Value, inipath);
        }

         /// <summary>
        /// 向ini文件中读取数据
        /// </summary>
        /// <param name="Section">配置的节点key的上层key</param>
        /// <param name="Key">key值</param>
        /// <returns>值</returns>
        public static string ReadValue(string Section, string Key)
        {
            if (ExistINIFile())
            {
                StringBuilder temp = new StringBuilder(500);
                // An absent key gives the "" default. The 500-character buffer holds at most 499
                // characters plus the terminator, so longer values come back cut short.
                GetPrivateProfileString(Section, Key, "", temp, 500, inipath);
                return temp.ToString();
            }
            else
            {
                // null means the file does not exist, which is distinct from "" for a missing key
                // in an existing file.
                return null;
            }
        }

        /// <summary>
        /// ini文件操作
        /// </summary>
        public IniFileHelper()
        {
        }
    }
}

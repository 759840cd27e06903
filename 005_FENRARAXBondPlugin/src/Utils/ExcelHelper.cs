using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FENRARA.Common.Utils;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// Writes the history exports as CSV files that Excel opens (UTF-8 with BOM). A row's columns
    /// are the properties the first row of a file sets (not null), in declaration order; row 0
    /// writes the header first.
    /// </summary>
    public class ExcelHelper
    {
        private static readonly ExcelHelper instance = new ExcelHelper();
        public static ExcelHelper Instance => instance;

        private readonly ConcurrentDictionary<string, PropertyInfo[]> _columns = new ConcurrentDictionary<string, PropertyInfo[]>();

        private ExcelHelper()
        {
        }

        /// <summary>
        /// Opens (overwrites) the file for writing; null when it cannot be opened.
        /// </summary>
        public StreamWriter createStream(string fileName)
        {
            try
            {
                return new StreamWriter(fileName, false, new UTF8Encoding(true));
            }
            catch (Exception ex)
            {
                LogHelper.Error("createStream " + fileName, ex);
                return null;
            }
        }

        public void SaveDataToCSVFile(object data, string fileName, StreamWriter sw, int count, string type)
        {
            if (data == null || sw == null) return;
            string key = fileName + "#" + type;
            if (count == 0)
            {
                var props = data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetValue(data) != null).ToArray();
                _columns[key] = props;
                sw.WriteLine(string.Join(",", props.Select(p => Escape(p.Name))));
            }
            if (!_columns.TryGetValue(key, out var columns)) return;
            sw.WriteLine(string.Join(",", columns.Select(p => Escape(Convert.ToString(p.GetValue(data))))));
            sw.Flush();
        }

        private static string Escape(string value)
        {
            if (value == null) return string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}

/*
 * Static plugin helpers: a file-name marker string and a conversion from keyed plugin pairs to a
 * plain list.
 */
using FENRARA.Frame.Plugin.WindowsPlugin;
using System.Collections.Generic;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件帮助类
    /// </summary>
    public class PluginHelper
    {

        /// <summary>
        /// 插件文件标识
        /// </summary>
        public static string PluginSign1 = "Plugin.dll";

        /// <summary>
        /// 字典转化为列表
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static List<IPlugin> DicToIlist(IEnumerable<KeyValuePair<int, IPlugin>> dic)
        {
            // Keeps the input's enumeration order and drops null plugins, so an empty or all-null
            // input gives an empty list, not null.
            List<IPlugin> plugins = new List<IPlugin>();
            foreach (KeyValuePair<int, IPlugin> item in dic)
            {
                if (item.Value != null)
                {
                    plugins.Add(item.Value);
                }
            }

            return plugins;
        }
    }
}

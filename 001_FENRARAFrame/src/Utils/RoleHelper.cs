/*
 * Maps comma-separated product codes to the plugin DLL names to load. A static constructor fills a
 * fixed list of system plugins and a table from codes to DLL arrays. Both lookups return a new
 * list that starts with the system plugins and then appends each mapped DLL not already present,
 * in code order.
 */
using System.Collections.Generic;
using System;
using FENRARA.Common.Utils;
using System.Windows;

namespace FENRARA.Frame.Utils
{
    public class RoleHelper
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "bill" matches but "BILL" does not.
        /// </summary>
        static Dictionary<string, string[]> rolePluginFile;
        static List<string> sysPluginFile;
        static RoleHelper()
        {
            rolePluginFile = new Dictionary<string, string[]>();
            sysPluginFile = new List<string>();
            sysPluginFile.Add("FENRARA.Sys.Plugin.dll");
            sysPluginFile.Add("RALMETEC.Lua.Plugin.dll");

            rolePluginFile.Add("BOND", new string[]{ "RALMETEC.Data.Plugin.dll", "RALMETEC.Broker.Plugin.dll" });
            rolePluginFile.Add("bill", new string[] { "RALMETEC.Data.Plugin.dll", "RALMETEC.Bill.Plugin.dll","RALMETEC.Bill.Plugin.Themes.dll" });
            rolePluginFile.Add("MP", new string[] { "RALMETEC.Data.Plugin.dll", "RALMETEC.Matching.Plugin.dll" });
            rolePluginFile.Add("FENRARA", new string[] { "RALMETEC.Data.Plugin.dll", "FENRARA.Bond.Plugin.dll" });
            
        }

        /// <summary>
        /// Adds five fixed FENRARA plugins after the system ones, then the mapped ones. Example:
        /// "BOND,MP" gives the seven base entries, then RALMETEC.Data and RALMETEC.Broker, then
        /// only RALMETEC.Matching because Data is already present, for ten in all.
        /// </summary>
        public static List<string> GetPluginFile(string prods)
        {
            List<string> list = new List<string>();
            list.AddRange(sysPluginFile);
            list.Add("FENRARA.Garriza.Plugin.dll");
            list.Add("FENRARA.HcIty.Plugin.dll");
            list.Add("FENRARA.XBond.Plugin.dll");
            list.Add("FENRARA.Data.Plugin.dll");
            list.Add("FENRARA.Distribution.Plugin.dll");

            if (!string.IsNullOrEmpty(prods))
            {
                // Entries are not trimmed, so "BOND, MP" looks up " MP" and skips it; unknown
                // codes are ignored, and null or empty input returns only the base list.
                string[] arr = prods.Split(new string[] { ","}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in arr)
                {
                    if(rolePluginFile.ContainsKey(item))
                    {
                        string[] arr1 = rolePluginFile[item];
                        foreach (var plugin in arr1)
                        {
                            // This check keeps shared DLLs such as RALMETEC.Data.Plugin.dll from
                            // being listed twice.
                            if (!list.Contains(plugin))
                            {
                                list.Add(plugin);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same lookup as GetPluginFile but without the five fixed FENRARA plugins, so an empty
        /// input yields only the two system plugins.
        /// </summary>
        public static List<string> getPluginFile(string termids)
        {
            List<string> list = new List<string>();
            list.AddRange(sysPluginFile);

            if (!string.IsNullOrEmpty(termids))
            {
                string[] arr = termids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in arr)
                {
                    if (rolePluginFile.ContainsKey(item))
                    {
                        string[] arr1 = rolePluginFile[item];
                        foreach (var plugin in arr1)
                        {
                            if (!list.Contains(plugin))
                            {
                                list.Add(plugin);
                            }
                        }
                    }
                }
            }
            return list;
        }

    }
}

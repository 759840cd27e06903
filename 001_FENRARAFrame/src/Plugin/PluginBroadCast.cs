/*
 * Keeps a publish/subscribe registry in which each broadcast name maps to the plugins subscribed
 * to it, keyed by their PluginKey. Subscribe and Unsubscribe edit that registry, and BroadCast
 * hands an object to every plugin under a name in ascending Tag order, as PluginComparer defines
 * it. Each public method catches and logs exceptions instead of throwing, so callers get no error
 * back. The two dictionaries are plain Dictionary instances with no locking around them.
 */
using FENRARA.Common.Utils;
using System;
using System.Collections.Generic;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件广播
    /// </summary>
    public class PluginBroadCast
    {
        /// <summary>
        /// The outer key is the broadcast name and the inner key is the plugin's PluginKey, so a
        /// given key appears at most once per name.
        /// </summary>
        private Dictionary<string, Dictionary<int, IPlugin>> dicSub = new Dictionary<string, Dictionary<int, IPlugin>>();

        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="name"></param>
        /// <param name="plugin"></param>
        public void Subscribe(string name, IPlugin plugin)
        {
            try
            {
                Dictionary<int, IPlugin> dic;

                // The first subscription under a name creates its inner dictionary. A name is
                // never removed here, even after its last plugin unsubscribes.
                if (!this.dicSub.ContainsKey(name))
                {
                    dic = new Dictionary<int, IPlugin>();
                    this.dicSub.Add(name, dic);
                }
                else
                {
                    dic = this.dicSub[name];
                }

                // A second plugin with an already registered PluginKey is ignored rather than
                // replacing the first, so the first registration keeps receiving.
                if (!dic.ContainsKey(plugin.PluginKey))
                {
                    dic.Add(plugin.PluginKey, plugin);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <param name="name"></param>
        /// <param name="plugin"></param>
        public void Unsubscribe(string name, IPlugin plugin)
        {
            try
            {
                if (this.dicSub.ContainsKey(name))
                {
                    Dictionary<int, IPlugin> dic = this.dicSub[name];
                    // Removal goes by PluginKey alone, so whatever plugin holds that key is
                    // removed. An unknown name or key does nothing.
                    if (dic.ContainsKey(plugin.PluginKey))
                    {
                        dic.Remove(plugin.PluginKey);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 发布广播
        /// </summary>
        /// <param name="name"></param>
        /// <param name="o"></param>
        public void BroadCast(string name, object o)
        {
            try
            {
                if (this.dicSub.ContainsKey(name))
                {
                    Dictionary<int, IPlugin> dic = this.dicSub[name];

                    // Subscribers are copied into an array and sorted before notifying, so
                    // handlers that subscribe or unsubscribe during a broadcast do not disturb the
                    // loop. For example, Tags 3, 1 and 2 are notified as 1, 2, 3. Equal Tags have
                    // no fixed order because Array.Sort is unstable.
                    IPlugin[] plus = new IPlugin[dic.Count];

                    dic.Values.CopyTo(plus, 0);

                    Array.Sort(plus, new PluginComparer());

                    for (int i = 0; i < plus.Length; i++)
                    {
                        if (plus[i] != null)
                        {
                            // Each handler is wrapped separately, so a plugin that throws is
                            // logged and the remaining plugins are still notified.
                            try
                            {
                                plus[i].onNotify(name, o);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}

/*
 * Enables the plugin registered under a key, then selects the first tab in the panel whose header
 * text equals the given header. An unregistered key does nothing, and each tab's Header must be
 * non-null because ToString is called on it.
 */
using FENRARA.Common.Utils;
using System.Windows.Controls;
using static FENRARA.Frame.Common.AppUtils;
using FENRARA.Frame.UI;

namespace FENRARA.Frame.Utils
{
    public class PluginOpenHelper
    {
        public static void OpenOtherUI(int key, string header)
        {
            if (Application.PluginManager.GetPlugin(key) != null)
            {
                Application.PluginManager.EnablePlugin(key);
                if (Application.Panel.Items.Count > 0)
                {
                    foreach (TabItem tabItem in Application.Panel.Items)
                    {
                        if (tabItem.Header.ToString().Equals(header))
                        {
                            Application.Panel.SelectedItem = tabItem;
                            break;
                        }
                    }
                }
            }
        }
    }
}

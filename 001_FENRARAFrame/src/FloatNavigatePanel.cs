/*
 * Fill runs on each turn to visible. It reads the plug-in manager through AppUtils.Application,
 * orders the list with PluginComparer, and wires each button's click to raise EventOpenModule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FENRARA.Frame.Common;
using FENRARA.Frame.Plugin;

namespace FENRARA.Frame
{
    /// <summary>
    /// 模块导航: one button per module plug-in (the data plug-ins are not modules), built each time
    /// the panel is shown; a click sends the plug-in's key and tab header to EventOpenModule.
    /// </summary>
    public class FloatNavigatePanel : UserControl
    {
        private readonly WrapPanel panel = new WrapPanel { Width = 480, Margin = new Thickness(8) };

        public event Action<int, string> EventOpenModule;

        public FloatNavigatePanel()
        {
            Background = System.Windows.Media.Brushes.White;
            Content = panel;
            IsVisibleChanged += (s, e) =>
            {
                // Only becoming visible rebuilds; hiding leaves the old buttons in place until the
                // next show.
                if (IsVisible)
                {
                    Fill();
                }
            };
        }

        private void Fill()
        {
            // Clearing first keeps repeated shows from stacking duplicate buttons.
            panel.Children.Clear();
            // Until AppUtils.Application is set, the panel stays empty.
            if (AppUtils.Application?.PluginManager == null)
            {
                return;
            }
            var plugins = AppUtils.Application.PluginManager.PluginList;
            plugins.Sort(new PluginComparer());
            foreach (IPlugin plugin in plugins)
            {
                if (plugin.PluginKey == (int)Plugin_Type.CRM || plugin.PluginKey == (int)Plugin_Type.BaseData)
                {
                    continue;
                }
                // Key and header are read once here, so a click sends the values as they were when
                // the panel was built.
                int key = plugin.PluginKey;
                string header = plugin.Description;
                Button button = new Button { Content = header, Width = 110, Height = 32, Margin = new Thickness(4) };
                button.Click += (s, e) => EventOpenModule?.Invoke(key, header);
                panel.Children.Add(button);
            }
        }
    }
}

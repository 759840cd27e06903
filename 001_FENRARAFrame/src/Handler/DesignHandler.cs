using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FENRARA.Frame.Handler
{
    /// <summary>
    /// 布局: the column layouts the main window can take.
    /// </summary>
    public enum DisplayModel
    {
        OneCol,
        TwoCol,
        FourCol
    }

    /// <summary>
    /// 布局设置: the layout menu under the setting button; a choice is sent to DesignNotify.
    /// </summary>
    public class DesignHandler
    {
        private static readonly DesignHandler instance = new DesignHandler();

        public static DesignHandler Instance => instance;

        /// <summary>The menu shows only once the main window is up.</summary>
        public static bool IsShow;

        public event Action<DisplayModel> DesignNotify;

        /// <summary>The settings item of the menu: the setting plug-in opens the user settings.</summary>
        public event Action ShowDesign;

        private DesignHandler()
        {
        }

        public void showDesignUI(object sender)
        {
            if (!IsShow || !(sender is FrameworkElement target))
            {
                return;
            }
            ContextMenu menu = new ContextMenu { PlacementTarget = target, Placement = PlacementMode.Bottom };
            AddItem(menu, "一列", DisplayModel.OneCol);
            AddItem(menu, "两列", DisplayModel.TwoCol);
            AddItem(menu, "四列", DisplayModel.FourCol);
            MenuItem setting = new MenuItem { Header = "设置" };
            setting.Click += (s, e) => ShowDesign?.Invoke();
            menu.Items.Add(setting);
            menu.IsOpen = true;
        }

        public void MouseoverDesignUI(object sender)
        {
            showDesignUI(sender);
        }

        private void AddItem(ContextMenu menu, string header, DisplayModel model)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += (s, e) => DesignNotify?.Invoke(model);
            menu.Items.Add(item);
        }
    }
}

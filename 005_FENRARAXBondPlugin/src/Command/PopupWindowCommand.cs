using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.Command
{
    /// <summary>
    /// What a pop-out (full screen) button shows in its own window.
    /// </summary>
    public enum PopupTypeEnum
    {
        [Description("我的订单")]
        MyOrders,
        [Description("当日完成")]
        MyExecutions,
        [Description("已撤订单")]
        MyCancelOrders
    }

    /// <summary>
    /// The pop-out command: opens one PopupWindow per PopupTypeEnum (given as the command
    /// parameter), titled by the type, whose frame shows what ContentFactory builds for it.
    /// </summary>
    public class PopupWindowCommand : ICommand
    {
        /// <summary>
        /// Builds the content of a pop-out window; set by the view that owns that content.
        /// </summary>
        public Func<PopupTypeEnum, object> ContentFactory { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return parameter is PopupTypeEnum;
        }

        public void Execute(object parameter)
        {
            if (!(parameter is PopupTypeEnum type)) return;
            string key = "Popup-" + type;
            if (WindowManager.Instance.IsExist(key)) return;
            var win = new PopupWindow();
            win.Title = type.GetDescription();
            win.MainFrame.Content = ContentFactory?.Invoke(type);
            WindowManager.Instance.OpenOnlyOneWindow(key, win);
        }
    }
}

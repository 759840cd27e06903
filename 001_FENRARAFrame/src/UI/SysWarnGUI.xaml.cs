/*
 * Code-behind for a warning window that is hidden rather than destroyed: OnClosing cancels every
 * close and hides the window, so one instance can be shown again. The close button and the Return
 * key both go through Button_Click, which sets IsOk to true and raises MClosed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// SysWarnGUI.xaml 的交互逻辑
    /// </summary>
    public partial class SysWarnGUI
    {
        public event Action MClosed;

        public SysWarnGUI()
        {
            this.InitializeComponent();
            this.Closed += this.SysWarnGUI_Closed;
            this.KeyDown += this.SysWarnGUI_KeyDown;
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }

        private void SysWarnGUI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return acts like the close button. Nulls are passed because the handler reads
                // neither argument.
                this.Button_Click(null, null);
            }
        }

        private void SysWarnGUI_Closed(object sender, EventArgs e)
        {
            this.Closed -= this.SysWarnGUI_Closed;
            this.KeyDown -= this.SysWarnGUI_KeyDown;
            this.Button_Click(null, null);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public bool IsOk = false;

        /// <summary>
        /// 设置警告信息
        /// </summary>
        /// <param name="warnMsg"></param>
        public void setWarnMsg(string warnMsg)
        {
            this.tbMsg.Text = warnMsg;
        }

        /// <summary>
        ///关闭 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // IsOk becomes true whichever way the window was dismissed.
            this.IsOk = true;
            if (this.MClosed != null)
            {
                this.MClosed();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling turns every Close, including the one in Button_Click, into hiding the
            // window.
            e.Cancel = true;
            this.Hide();
        }
    }
}

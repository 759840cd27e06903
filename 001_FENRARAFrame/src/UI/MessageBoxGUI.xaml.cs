/*
 * Code-behind for a draggable message dialog with OK and cancel buttons. Callers set the text with
 * setWarnMsg or setInfoMsg, may attach Data, and subscribe to MClosed, MOK or OnOk. Clicking a
 * button closes the window, sets IsOk and raises the matching events. The auto-close variants hide
 * both buttons and close the window about two seconds later, waiting on a thread-pool thread and
 * closing through the Dispatcher. On load, the window grows to fit tall content.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// MessageBoxGUI.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxGUI
    {
        /// <summary>
        /// Raised after the cancel button closes the window. MOK and OnOk are raised after OK
        /// instead.
        /// </summary>
        public event Action MClosed;
        public event Action MOK;
        public event Action<object> OnOk;
        /// <summary>
        /// Passed unchanged to OnOk handlers, so a caller can carry context through the dialog.
        /// </summary>
        public object Data;

        public MessageBoxGUI()
        {
            this.InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Read after the window closes to learn which button ended it. It is true only after OK,
        /// and cancel sets it back to false.
        /// </summary>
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
        /// 设置提示信息,并隐藏取消按钮
        /// </summary>
        /// <param name="warnMsg"></param>
        public void setInfoMsg(string warnMsg)
        {
            this.tbMsg.Text = warnMsg;
            // With cancel hidden, OK is the only button left to dismiss the dialog.
            this.btnCloseB.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 设置消息
        /// </summary>
        /// <param name="warnMsg"></param>
        /// <param name="autoClose"></param>
        public void setWarnMsg(string warnMsg, bool autoClose)
        {
            this.tbMsg.Text = warnMsg;
            if (autoClose)
            {
                // Both buttons are hidden, so an auto-close raises none of the button events and
                // IsOk keeps its current value.
                this.btnCloseB.Visibility = this.btnOK.Visibility = Visibility.Collapsed;
                // The two-second wait runs on a pool thread so the UI thread stays free. Close is
                // posted back through the Dispatcher because window methods must run on the UI
                // thread.
                System.Threading.ThreadPool.QueueUserWorkItem(
                    o =>
                    {
                        System.Threading.Thread.Sleep(2000);
                        this.Dispatcher.BeginInvoke(
                           DispatcherPriority.Normal,
                           new Action(
                               () =>
                               {
                                   this.Close(); //结束流程操作
                               }
                               ));
                    }
                );
            }
        }

        /// <summary>
        /// 自动关闭的消息
        /// </summary>
        /// <param name="warnMsg"></param>
        /// <param name="autoClose"></param>
        public void setAutoCloseMsg(string warnMsg, bool autoClose)
        {
            // Behaves the same as the two-argument setWarnMsg: with autoClose, the buttons are
            // hidden and the window closes after about two seconds.
            this.tbMsg.Text = warnMsg;
            if (autoClose)
            {
                this.btnCloseB.Visibility = this.btnOK.Visibility = Visibility.Collapsed;
                System.Threading.ThreadPool.QueueUserWorkItem(
                    o =>
                    {
                        System.Threading.Thread.Sleep(2000);
                        this.Dispatcher.BeginInvoke(
                           DispatcherPriority.Normal,
                           new Action(
                               () =>
                               {
                                   this.Close(); //结束流程操作
                               }
                               ));
                    }
                );
            }
        }

        /// <summary>
        ///关闭 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Close runs before IsOk is set and MClosed is raised, so handlers run with the window
            // already closed.
            this.Close();
            this.IsOk = false;
            if (this.MClosed != null)
            {
                this.MClosed();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Parameterless MOK handlers run first, then OnOk receives Data.
            this.Close();
            this.IsOk = true;
            if (this.MOK != null)
            {
                this.MOK();
            }
            if (this.OnOk != null)
            {
                this.OnOk(this.Data);

            }
        }

        private void sysWarnGUI_Loaded(object sender, RoutedEventArgs e)
        {
            // For example, content 200 high makes the window 260 high. Content of 160 or less
            // keeps the designed height.
            if (this.dpMain.ActualHeight > 160)
            {
                this.Height = this.dpMain.ActualHeight + 60;
            }
        }
    }
}

/*
 * Code-behind for a simpler draggable message dialog with the same OK/cancel flow as
 * MessageBoxGUI, but without Data, OnOk or the info-only mode. Text is set with setWarnMsg. Each
 * button closes the window, sets IsOk and raises MClosed or MOK. The auto-close form hides both
 * buttons and closes the window about two seconds later.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// MessageBoxGUI2.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxGUI2
    {
        public event Action MClosed;
        public event Action MOK;

        public MessageBoxGUI2()
        {
            this.InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// True only after OK is clicked. Read it once the window has closed.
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
        /// 设置警告消息
        /// </summary>
        /// <param name="warnMsg"></param>
        /// <param name="autoClose"></param>
        public void setWarnMsg(string warnMsg, bool autoClose)
        {
            this.tbMsg.Text = warnMsg;
            if (autoClose)
            {
                // With both buttons hidden, no button events are raised on auto-close and IsOk
                // keeps its current value.
                this.btnCloseB.Visibility = this.btnOK.Visibility = Visibility.Collapsed;
                // The wait runs on a pool thread, and the close is posted back to the UI thread
                // through the Dispatcher because window methods must run there.
                System.Threading.ThreadPool.QueueUserWorkItem(
                    o =>
                    {
                        System.Threading.Thread.Sleep(2000);
                        this.Dispatcher.BeginInvoke(
                           DispatcherPriority.Normal,
                           new Action(
                               () =>
                               {
                                   this.Close(); //结束操作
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
            // The window is closed before IsOk is set and handlers run.
            this.Close();
            this.IsOk = false;
            if (this.MClosed != null)
            {
                this.MClosed();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.IsOk = true;
            if (this.MOK != null)
            {
                this.MOK();
            }
        }

        private void sysWarnGUI_Loaded(object sender, RoutedEventArgs e)
        {
            // For example, content 190 high gives a window 250 high. Content of 160 or less leaves
            // the height unchanged.
            if (this.dpMain.ActualHeight > 160)
            {
                this.Height = this.dpMain.ActualHeight + 60;
            }
        }
    }
}

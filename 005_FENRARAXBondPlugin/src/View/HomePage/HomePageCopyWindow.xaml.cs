/*
 * Short-lived notice window that shows the app icon and closes itself about two seconds after it
 * loads.
 */
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// HomePageCopyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HomePageCopyWindow : Window
    {
        public HomePageCopyWindow()
        {
            InitializeComponent();
            CommonUtils.SetIcon(this);
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // The wait runs on a pool thread so the UI stays responsive. The close is sent back
            // through the Dispatcher because a window may only be closed on its own thread.
            ThreadPool.QueueUserWorkItem(o => {
                Thread.Sleep(2000);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                    this.Close();
                }));
            });
        }
    }
}

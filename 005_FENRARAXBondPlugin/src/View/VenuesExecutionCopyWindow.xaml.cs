/*
 * Window that closes itself about two seconds after loading. A thread-pool thread waits, then
 * queues Close on the window's dispatcher, because a WPF window may only be closed from its own UI
 * thread.
 */
using System;
using System.Windows;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// VenuesExecutionCopyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VenuesExecutionCopyWindow : Window
    {
        public VenuesExecutionCopyWindow()
        {
            InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                System.Threading.Thread.Sleep(2000);
                window.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.Close();
                }));
            });
        }
    }
}

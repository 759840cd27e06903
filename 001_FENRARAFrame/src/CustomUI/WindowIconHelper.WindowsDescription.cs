/*
 * Keeps one tray icon for the application and makes it blink to draw attention. The single
 * instance is built when the class is first used: that loads two icons from application resources
 * and shows the tray icon straight away. Start runs a half-second timer that swaps the normal and
 * transparent icons, and it also flashes the main window. Stop, or a click on the tray icon, ends
 * both and restores the normal icon. Clear stops the timer and the flashing and hides the tray
 * icon.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Forms;
namespace FENRARA.Frame.CustomUI
{
    public class WindowIconHelper
    {
        private NotifyIcon notifyIcon;
        private System.Windows.Threading.DispatcherTimer icoTimer = null;
        private TaskbarItemInfo taskbarinfo;
        /// <summary>
        /// Created by the static initializer, so the constructor runs on whichever thread first
        /// touches the class, and the DispatcherTimer is tied to that thread's dispatcher.
        /// </summary>
        private static WindowIconHelper intance = new WindowIconHelper();

        private int i;
        //图标文件的绝对路径,pack://application:,,,/  代表的是程序集的相对位置。
        private string icoUrl = "pack://application:,,,/Images/garriza-favicon.ico";
        private string icoHiddenUrl = "pack://application:,,,/Images/stc_image_transparentbg_64x64.ico";
        private System.Drawing.Icon notifyImage = null;
        private System.Drawing.Icon notifyHiddenImage = null;
        public static WindowIconHelper Instance
        {
            get
            {
                return intance;
            }
        }
        private WindowIconHelper()
        {
            taskbarinfo = new TaskbarItemInfo();
            icoTimer = new System.Windows.Threading.DispatcherTimer();
            icoTimer.Interval = TimeSpan.FromSeconds(0.5);
            icoTimer.Tick += IcoTimer_Tick;

            notifyIcon = new NotifyIcon();
            System.IO.Stream stream = System.Windows.Application.GetResourceStream(new Uri(icoUrl)).Stream;
            notifyIcon.Icon = notifyImage = new System.Drawing.Icon(stream);
            //透明图标
            System.IO.Stream hiddenStream = System.Windows.Application.GetResourceStream(new Uri(icoHiddenUrl)).Stream;
            // Loaded at 10 by 10 from the transparent resource; showing it makes the tray icon
            // look empty during a blink.
            notifyHiddenImage = new System.Drawing.Icon(hiddenStream, 10, 10);
            notifyIcon.Visible = true;
            notifyIcon.Click += NotifyIcon_Click;
        }

        private void NotifyIcon_Click(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.WindowState = WindowState.Normal;
                System.Windows.Application.Current.MainWindow.Activate();
                Stop();
            }
        }

        private void IcoTimer_Tick(object sender, EventArgs e)
        {
            // Odd ticks show the normal icon and even ticks the transparent one, so at 0.5 seconds
            // per tick one blink cycle lasts one second. Because i is never reset, the phase
            // carries over between runs.
            i++;
            if (i % 2 != 0)
            {
                notifyIcon.Icon = notifyImage;
                return;
            }
            notifyIcon.Icon = notifyHiddenImage;
        }

        public void Start()
        {
            icoTimer.Start();
            FlashWindow.Flash(System.Windows.Application.Current.MainWindow, 3);
        }

        public void Stop()
        {

            FlashWindow.Stop(System.Windows.Application.Current.MainWindow);
            icoTimer.Stop();
            // Restores the normal icon in case the timer stopped on a transparent tick.
            notifyIcon.Icon = notifyImage;
            taskbarinfo.ProgressState = TaskbarItemProgressState.None;
        }

        public void Clear()
        {
            if (System.Windows.Application.Current.MainWindow != null)
            {
                FlashWindow.Stop(System.Windows.Application.Current.MainWindow);
            }
            icoTimer.Stop();
            notifyIcon.Visible = false;
        }
    }
}

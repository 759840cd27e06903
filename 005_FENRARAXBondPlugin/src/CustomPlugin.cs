/*
 * Shows a floating message window once the design UI is up. load() starts a background thread that
 * polls DesignHandler.IsShow once a second. When IsShow turns true, the thread moves to the UI
 * thread, creates a CustomMsgView near the main window's top-right corner, and exits. The loop
 * breaks right after showing, so each load() call shows the window at most once.
 */
namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Common.Utils.Events;
    using FENRARA.Frame.Handler;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    public class CustomPlugin : AbstractPlugin
    {
        public override string Author
        {
            get { return "王芳"; }
        }

        public override string Description
        {
            get
            {
                return "消息插件";
            }
        }

        /// <summary>
        /// Starts true, so this plugin is enabled without the host having to set it.
        /// </summary>
        private bool enabled = true;
        public override bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        bool isFullScreen = false;
        public override bool IsFullScreen
        {
            get
            {
                return isFullScreen;
            }
            set
            {
                isFullScreen = value;
            }
        }

        public override int PluginKey
        {
            get
            {
                return 60;
            }
        }

        public override string PluginName
        {
            get
            {
                return "消息插件";
            }
        }
        int _tag = 6;
        public override int Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        protected override void load()
        {
            //启动Message UI
            new Thread(() =>
            {
                // Runs until the design UI reports itself shown; if it never does, the thread
                // keeps sleeping for the life of the process, and IsBackground lets the process
                // exit regardless.
                while (true)
                {
                    if (DesignHandler.IsShow)    //等待design 界面打开，计算弹出位置和大小
                    {
                        ShowCustomMsg();
                        break;
                    }
                    try
                    {
                        // One-second polling interval, so the window can appear up to about a
                        // second after IsShow turns true.
                        Thread.Sleep(1000);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            })
            { IsBackground = true }.Start();
            // base.load() runs straight after the thread starts and does not wait for the window.
            base.load();
        }

        private void ShowCustomMsg()
        {
            // Invoke blocks the polling thread until the window is built, since WPF windows must
            // be created and shown on the dispatcher's thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CustomeUI.CustomMsgView customMsgView = new CustomeUI.CustomMsgView();
                // Example: a main window at Top 100, Left 200, Width 1200 puts this window at Top
                // 160 and Left 1270, which is 130 units in from the main window's right edge.
                customMsgView.Top = System.Windows.Application.Current.MainWindow.Top + 60;
                customMsgView.Left = System.Windows.Application.Current.MainWindow.Left + System.Windows.Application.Current.MainWindow.Width - 130;
                customMsgView.Show();
            });
        }

        public override void BeforeTerminating()
        {
        }

        protected bool isOpenMsgUI = false;
        public override bool IsOpenMsgUI
        {
            get
            {
                return isOpenMsgUI;
            }
            set
            {
                isOpenMsgUI = value;
            }
        }

        public override void OpenMsgUI()
        {
            base.OpenMsgUI();
        }

        public override void onNotify(string name, object o)
        {
           
        }
    }
}

/*
 * Shows a logout warning and shuts the WPF application down, through one eagerly created instance.
 * Logout2 hands the work to a thread-pool thread and returns at once. Logout then runs on the UI
 * dispatcher: it stops MQIIIManager, shows a modal topmost SysWarnGUI with the message, and calls
 * AppExit only when the dialog reports IsOk.
 */
using System;
using System.Threading;
using System.Windows;
using Brivalin.MQIII;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// 登出及退出处理
    /// </summary>
    public class LoginHelper
    {
        private LoginHelper() { }
        /// <summary>
        /// Created by the static initializer, so Instance never returns null and needs no locking.
        /// </summary>
        static LoginHelper loginHelper = new LoginHelper();
        public static LoginHelper Instance
        {
            get
            {
                return loginHelper;
            }
        }

        public void Logout2(string msg)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                Logout(msg);
            });
        }

        private void Logout(string msg)
        {
            // Invoke blocks the pool thread until the dialog closes, and every UI object here is
            // touched on the dispatcher's thread.
            Application.Current.Dispatcher.Invoke(delegate
            {
                LogHelper.Warn(msg);
                MQIIIManager.Instance.Stop();
                LogHelper.Info("CEDA stoped");

                SysWarnGUI gui = new SysWarnGUI();
                gui.tbMsg.Text = msg;
                if (gui != Application.Current.MainWindow)
                {
                    // Setting Owner throws, for example when the main window has not been shown
                    // yet; the exception is logged and the dialog still opens without an owner.
                    try
                    {
                        gui.Owner = Application.Current.MainWindow;
                    }
                    catch (Exception e)
                    {
                        LogHelper.Warn(e);
                    }
                }

                gui.Topmost = true;
                gui.ShowDialog();
                if (gui.IsOk)
                    AppExit();
            });
        }

        public void AppExit()
        {
            // Invoke runs inline when called on the UI thread, as from Logout, and marshals
            // otherwise, so AppExit can be called from any thread.
            Application.Current.Dispatcher.Invoke(delegate
            {
                Application.Current.Shutdown();
            });
        }
    }
}

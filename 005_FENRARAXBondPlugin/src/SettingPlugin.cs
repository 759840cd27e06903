/*
 * Shows the user settings window whenever the design handler raises ShowDesign, and keeps at most
 * one settings window alive. load() only hooks the event. The first event creates and shows a
 * UserSettingView. Later events while it is open bring it to the front. The window's Closed
 * handler clears the reference, so the next event opens a fresh window.
 */
namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Common.Utils.Events;
    using FENRARA.Frame.Handler;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class SettingPlugin : AbstractPlugin
    {
        public override string Author
        {
            get { return "王芳"; }
        }

        public override string Description
        {
            get
            {
                return "设置插件";
            }
        }

        /// <summary>
        /// Starts true, so the plugin is enabled without the host setting it.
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
                return 70;
            }
        }

        public override string PluginName
        {
            get
            {
                return "设置插件";
            }
        }
        int _tag = 7;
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
            // Hooks the singleton's ShowDesign event; each load() call adds one more subscription
            // to it.
            DesignHandler.Instance.ShowDesign += Instance_ShowDesign;
            base.load();
        }

        /// <summary>
        /// Non-null exactly while a settings window is open: it is set in Instance_ShowDesign and
        /// cleared in UserSettingView_Closed.
        /// </summary>
        UserSettingView userSettingView;
        private void Instance_ShowDesign()
        {
            if (userSettingView == null)
            {
                userSettingView = new UserSettingView();
                // Closed is hooked before Show, so the reference is reset however the window is
                // closed.
                userSettingView.Closed += UserSettingView_Closed;
                userSettingView.Show();
            }
            else
            {
                // A repeated request while the window is open only activates the existing window
                // instead of creating another.
                userSettingView.Activate();
            }
        }

        private void UserSettingView_Closed(object sender, EventArgs e)
        {
            // The handler is removed before the reference is nulled, so the closed window keeps no
            // delegate back into this plugin and the next ShowDesign builds a new window.
            userSettingView.Closed -= UserSettingView_Closed;
            userSettingView = null;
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

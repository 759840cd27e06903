/*
 * Opens a full-screen tab that puts a HistoryView inside a TabMain2View container, so a message
 * panel can be shown beside it. The container's close event clears isOpenMsgUI. openMsgUI asks the
 * container to add its message panel and then calls the base version. load() also subscribes the
 * plugin to the "STC_Clear" topic, whose notifications arrive in onNotify.
 */
using FENRARA.Frame.Plugin;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.View.HomePage;
using System;

namespace FENRARA.XBond.Plugin
{
    public class HistoryPlugin : AbstractPlugin
    {
        public override string Author
        {
            get { return "陈刚"; }
        }

        public override string Description
        {
            get
            {
                return "我的历史查询";
            }
        }
        /// <summary>
        /// No initializer, so the plugin starts disabled.
        /// </summary>
        protected bool enabled;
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
        public override int PluginKey
        {
            get
            {
                return 14003;
            }
        }
        bool isFullScreen = true;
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

        public override string PluginName
        {
            get
            {
                return "我的历史查询插件";
            }
        }
        int _tag = 14003;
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

        /// <summary>
        /// Kept so openMsgUI can reach the container; it stays null until load() has run, which
        /// openMsgUI checks for.
        /// </summary>
        TabMain2View mainView;
        protected override void load()
        {
            FENRARA.Common.Utils.LoadConfig.LoadBond = true;
            FENRARA.XBond.Plugin.View.HistoryView main = new FENRARA.XBond.Plugin.View.HistoryView();
            mainView = new TabMain2View();
            mainView.AddMain(main);
            // Lets the container report that its message panel was closed, so isOpenMsgUI can be
            // reset.
            mainView.OnEventClose += MainView_OnEventClose;
            TabPageHelper.OpenTabPage(this.Description, mainView, this.PluginKey);
            // Registers this plugin with the host for the topic; matching notifications are
            // delivered to onNotify.
            this.Application.Subscribe("STC_Clear", this);

            base.load();
        }

        public override void BeforeTerminating()
        {
            base.BeforeTerminating();
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
            // name is checked for null or empty before Equals, so a missing topic name does not
            // throw.
            if (!string.IsNullOrEmpty(name) && name.Equals(FENRARA.Common.Utils.Consts.Topic_Clear))
            {
            }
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

        /// <summary>
        /// TabMain2View raises this with false; the argument is ignored and the flag is cleared
        /// regardless.
        /// </summary>
        private void MainView_OnEventClose(bool obj)
        {
            this.isOpenMsgUI = false;
        }

        /// <summary>
        /// Each call makes the container build a new MsgUI, so two calls add two panels to the same
        /// grid; before load() the container step is skipped and only the base runs.
        /// </summary>
        public override void openMsgUI()
        {
            if (mainView != null)
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
    }
}

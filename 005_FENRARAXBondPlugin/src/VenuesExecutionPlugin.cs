/*
 * Opens a full-screen venue execution tab built from a new VenuesExecution view, titled by
 * Description and keyed by PluginKey (40). It then subscribes to the "STC_Clear" topic and calls
 * base.load(). Unlike the home page and X-Bond plugins, it starts no order processors or handlers
 * of its own.
 */
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View;
    using System;
    using System.Windows.Controls;

    public class VenuesExecutionPlugin : AbstractPlugin
    {
        /// <summary>
        /// Starts at 2, the same initial Tag as HomePagePlugin, TradeBookPlugin and XBondPlugin;
        /// the host can overwrite it through the setter.
        /// </summary>
        int _tag = 2;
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
        public override int PluginKey
        {
            get
            {
                return 40;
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
                return "渠道执行插件";
            }
        }
        public override string Description
        {
            get
            {
                return "渠道执行";
            }
        }
        public override string Author
        {
            get { return "李明"; }
        }

        protected override void load()
        {
            // A new VenuesExecution view is created on every load() call.
            TabPageHelper.OpenTabPage(this.Description, new VenuesExecution(), this.PluginKey);
            // Notifications for this topic arrive in onNotify below.
            this.Application.Subscribe("STC_Clear", this);
            base.load();
        }

        public override void BeforeTerminating()
        {
        }

        /// <summary>
        /// Every notification goes to the base class first; name is null-checked before Equals so a
        /// null topic does not throw.
        /// </summary>
        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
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

        public override void OpenMsgUI()
        {
            base.OpenMsgUI();
        }
    }
}

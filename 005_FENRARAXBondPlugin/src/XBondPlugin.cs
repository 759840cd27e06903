/*
 * Opens the XBondView tab under PluginKey 20. Its load() starts the order, EMS order and execution
 * handlers first, then initialises the order, EMS order and last-execution processors. After that
 * it sets LoadConfig.LoadBond, opens the tab, subscribes to "STC_Clear", and calls base.load()
 * last.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View.HomePage;
    using System;

    public class XBondPlugin : AbstractPlugin
    {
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
                return 20;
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

        TabItem item = new TabItem();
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
        public override string PluginName
        {
            get
            {
                return "xbond交易系统插件";
            }
        }
        public override string Description
        {
            get
            {
                return "X-Bond做市";
            }
        }
        public override string Author
        {
            get { return "李明"; }
        }

        protected override void load()
        {
            // Here the handlers start before the processors and before base.load(), the reverse of
            // HomePagePlugin and XBondCommonPlugin, where they start after base.load().
            OrdersHandler.Instance.init();
            EmsOrdersHandler.Instance.init();
            ExecutionsHandler.Instance.init();

            //加载交易订单缓存
            MyOrderProcesser.Processer.Init();
            EmsOrderProcesser.Processer.Init();
            LastExecutionProcesser.Processer.Init();

            LoadConfig.LoadBond = true;


            // Opens the bond list tab (with my trading below it) tagged with PluginKey 20.
            TabPageHelper.OpenTabPage(this.Description, new XBondView(), this.PluginKey);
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

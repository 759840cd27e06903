/*
 * Opens the full-screen home page tab and prepares the order data behind it. load() reads the
 * display mode, opens a HomePageView tab, initialises the order, EMS order and last-execution
 * processors, and sets LoadConfig.LoadBond. It then subscribes to "STC_Clear" and calls
 * base.load(). The three order and execution handler singletons are started only after that.
 * XBondCommonPlugin's delayLoad looks up key 80 to find this plugin.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.HomePage;
using System;

namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View;
    using FENRARA.XBond.Plugin.View.HomePage;
    using System;

    public class HomePagePlugin : AbstractPlugin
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
                return 80;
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
                return "主页插件";
            }
        }
        public override string Description
        {
            get
            {
                return "主页";
            }
        }
        public override string Author
        {
            get { return "李明"; }
        }

        protected override void load()
        {
            // Runs before the HomePageView is constructed on the next line.
            HomePageDataHandler.ReadHomePageDisplayMode();
            TabPageHelper.OpenTabPage(this.Description, new HomePageView(), this.PluginKey);
            //加载交易订单缓存
            MyOrderProcesser.Processer.Init();
            // These cache processors are initialised before base.load() and before the handler
            // singletons started at the end of load().
            EmsOrderProcesser.Processer.Init();
            LastExecutionProcesser.Processer.Init();

            LoadConfig.LoadBond = true;

            this.Application.Subscribe("STC_Clear", this);
            base.load();
            //订单排队
            OrdersHandler.Instance.init();
            // The handlers start only after base.load() has returned and after the processors
            // above were initialised.
            EmsOrdersHandler.Instance.init();
            ExecutionsHandler.Instance.init();
        }

        public override void BeforeTerminating()
        {
        }

        /// <summary>
        /// Every notification goes to the base class first; name is null-checked before the
        /// comparison so a null topic does not throw.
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

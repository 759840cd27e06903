/*
 * Sets up the shared, non-tab part of the X-Bond client. load() initialises six data processors,
 * sets LoadConfig.LoadBond, and adds a CommonView to the host's CommonPanel rather than to a tab.
 * It then subscribes to "STC_Clear", calls base.load(), and starts the order, execution and EMS
 * order handlers. delayLoad returns a task that polls every half second while a plugin with key 80
 * is registered and HomePageView.IsInited is still false.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Threading.Tasks;

namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View.HomePage;
    using System.Threading.Tasks;
    using System.Windows.Controls;

    public class XBondCommonPlugin : AbstractPlugin
    {
        int _tag = 3;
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
                return 21;
            }
        }
        /// <summary>
        /// Starts true, as in CustomPlugin and SettingPlugin.
        /// </summary>
        protected bool enabled = true;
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
        public override string PluginName
        {
            get
            {
                return "公共部分插件";
            }
        }
        public override string Description
        {
            get
            {
                return "公共部分";
            }
        }
        public override string Author
        {
            get { return "李明"; }
        }

        protected override void load()
        {
            //加载交易订单缓存
            CrossOrdersProcesser.Processer.Init();
            MyOrderProcesser.Processer.Init();
            MyExecutionProcesser.Processer.Init();
            EmsOrderProcesser.Processer.Init();
            MarketExecutionProcesser.Processer.Init();
            TransactionRecordProcesser.Processer.Init();

            LoadConfig.LoadBond = true;

            // The view goes into CommonPanel's Children, so each load() call adds another
            // CommonView.
            this.Application.CommonPanel.Children.Add(new CommonView());
            this.Application.Subscribe("STC_Clear", this);
            base.load();

            // The handlers start only after the processors are initialised and base.load() has
            // returned.
            OrdersHandler.Instance.init();
            ExecutionsHandler.Instance.init();
            EmsOrdersHandler.Instance.init();
        }

        private Task delayLoad()
        {
            return Task.Run(() =>
            {
                // Finishes at once when no plugin is registered under key 80, so a client without
                // the home page does not wait; otherwise it keeps looping until IsInited turns
                // true, with no timeout.
                while (this.Application.PluginManager.GetPlugin(80) != null && !HomePageView.IsInited)
                {
                    //等待首页初始化后，执行下面中订单的订阅
                    System.Threading.Thread.Sleep(500);
                }
            });
        }

        public override void BeforeTerminating()
        {
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
            // name is null-checked before the comparison so a null topic does not throw.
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

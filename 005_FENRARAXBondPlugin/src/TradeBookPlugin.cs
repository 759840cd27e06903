/*
 * Opens a Tradebook tab for one security. A non-empty string in PluginData serves as both the tab
 * title and the security ID; otherwise the title is Description. load() returns early when a tab
 * with that title already exists. Otherwise it initialises the EMS order and last-execution
 * processors, builds a TradeBookView bound to a new QuotationListViewModel, opens the tab, and
 * clears PluginData. A one-time subscription to the NotifyCloseTabItem event lets the plugin
 * dispose the view model of a closed Tradebook tab, and BeforeTerminating removes that
 * subscription.
 */
namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Common.Utils.Events;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View;
    using FENRARA.XBond.Plugin.ViewModel;
    using System;
    using System.Windows.Controls;

    public class TradeBookPlugin : AbstractPlugin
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
                return 22;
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
                return "Tradebook插件";
            }
        }
        public override string Description
        {
            get
            {
                return "Tradebook";
            }
        }
        public override string Author
        {
            get { return "李明"; }
        }

        protected override void load()
        {
            // Example: PluginData "180210.IB" gives a tab titled 180210.IB; null, an empty string
            // or a non-string object falls back to Description, because the as cast yields null
            // for non-strings.
            string showTitle = this.PluginData != null && !String.IsNullOrEmpty(this.PluginData as string)
                ? this.PluginData as string : this.Description;
            // Stops a second tab for the same title from being opened; nothing else in load() runs
            // in that case.
            if (TabPageHelper.IsExistTabItem(showTitle))
            {
                return;
            }
            //自动打开某个ExecutionReport点击的IndicationID 报价
            EmsOrderProcesser.Processer.Init();
            LastExecutionProcesser.Processer.Init();
            LoadConfig.LoadBond = true;
            var view = new FENRARA.XBond.Plugin.View.TradeBookView();
            var viewModel = new QuotationListViewModel();
            // Only null is ruled out here, so a non-string PluginData sets SecurityID to null and
            // an empty string is stored as is, even though the title fell back to Description.
            if (this.PluginData != null)
            {
                viewModel.SecurityID = this.PluginData as string;

                // Symbol is filled only when the bond lookup finds a match; otherwise it keeps the
                // view model's initial value.
                var bond = CommonUtils.GetBondsInfoPoBySecurityID(viewModel.SecurityID);
                if (bond != null)
                {
                    viewModel.Symbol = bond.Short_Name;
                }
            }
            view.DataContext = viewModel;

            // The field guard makes the subscription happen once per plugin instance, even though
            // load() runs once for each security opened.
            if (notifyCloseTabItem == null)
            {
                notifyCloseTabItem = EventHub.GetEvent<NotifyCloseTabItem>();
                notifyCloseTabItem.Subscribe(NotifyCloseTabItem);
            }

            TabPageHelper.OpenTabPage(showTitle, view, this.PluginKey);
            // Cleared after use so a later load() without new data opens the default Description
            // tab.
            this.PluginData = null;
            this.Application.Subscribe("STC_Clear", this);
            base.load();

            // These handlers start after base.load() and after the processors initialised above.
            EmsOrdersHandler.Instance.init();
            ExecutionsHandler.Instance.init();
        }

        /// <summary>
        /// Set on the first load() and read by BeforeTerminating; null means no subscription was
        /// ever made.
        /// </summary>
        EventType<int> notifyCloseTabItem;
        public override void BeforeTerminating()
        {
            //取消订阅close
            if (notifyCloseTabItem != null)
            {
                notifyCloseTabItem.UnSubscribe(NotifyCloseTabItem);
            }
        }
        /// <summary>
        /// Receives the hash code of the tab being closed and scans the host panel for the TabItem
        /// whose GetHashCode() matches. The view model is disposed only when that tab holds a
        /// TradeBookView whose DataContext is a QuotationListViewModel. Tabs from other plugins are
        /// left untouched.
        /// </summary>
        private void NotifyCloseTabItem(int tabItemHashCode)
        {
            foreach (TabItem item in this.Application.Panel.Items)
            {
                if (item.GetHashCode() == tabItemHashCode)
                {
                    if (item != null && item.Content != null && item.Content is FENRARA.XBond.Plugin.View.TradeBookView)
                    {
                        LogHelper.Debug("QuotationList:" + item.Header?.ToString() + " UserControl_Unloaded ");
                        FENRARA.XBond.Plugin.View.TradeBookView frame = item.Content as FENRARA.XBond.Plugin.View.TradeBookView;
                        if (frame != null && frame.DataContext != null && frame.DataContext is FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel)
                        {
                            (frame.DataContext as FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel).Dispose();
                        }
                    }
                }
            }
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

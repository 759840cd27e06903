/*
 * Adds a full-screen tab that shows an AllQuoteView wrapped in a TabMain2View. load creates both
 * views without any role check, puts the wrapper into a selected tab tagged with the fixed key
 * 11001, and then runs the base load. The wrapper's close event resets isOpenMsgUI. openMsgUI
 * forwards to the wrapper once it exists, and BeforeTerminating asks the quote view to unsubscribe
 * its data. Both views stay null until load runs.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.AllQuote;
using FENRARA.XBond.Plugin;
using System.Windows.Controls;
namespace FENRARA.Garriza.Plugin
{
    public class BestPricePlugin : AbstractPlugin
    {
        /// <summary>
        /// Starts at the same value as PluginKey, but the Tag setter can change it; PluginKey stays
        /// 11001 regardless.
        /// </summary>
        private int _tag = 11001;

        private bool isFullScreen = true;

        protected bool enabled;

        private TabMain2View mainView;

        private AllQuoteView view;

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
                return 11001;
            }
        }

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

        public override string PluginName => "报价看板插件";

        public override string Description => "报价看板";

        public override string Author => "dev.alpha";

        protected override void load()
        {
            // Every user gets the quote view, because unlike a role-gated page no RoleModulesCache
            // lookup picks the content.
            view = new AllQuoteView();
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem tabItem = new TabItem();
            tabItem.Header = Description;
            tabItem.Content = mainView;
            // The tab stores PluginKey, not Tag, so if Tag is set to 5 the tab still carries
            // 11001.
            tabItem.Tag = PluginKey;
            tabItem.IsSelected = true;
            base.Application.Panel.Items.Add(tabItem);
            base.load();
        }

        /// <summary>
        /// The bool argument is ignored, so any close raised by the wrapper clears the flag; this
        /// class never sets the flag to true itself.
        /// </summary>
        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

        public override void BeforeTerminating()
        {
            // Skips the call if shutdown happens before load, when view is still null; the wrapper
            // gets no cleanup here.
            if (view != null)
            {
                view.UnSubscribeData();
            }
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

        protected bool isOpenMsgUI;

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

        public override void openMsgUI()
        {
            // Before load there is no wrapper, so only the base handling runs; after load the
            // wrapper opens its message UI first.
            if (mainView != null)
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
    }
}

/*
 * Adds a full-screen tab with an InformationView inside a TabMain2View wrapper. When the plugin
 * loads, the page route is picked by a role lookup. load asks RoleModulesCache whether the role
 * has key 13014 and routes the view to "#/couponComparison" if it does, or "#/noAuth" if not, then
 * adds the wrapper to the panel as a selected tab. The wrapper's close event clears isOpenMsgUI,
 * openMsgUI goes through the wrapper when it exists, and BeforeTerminating clears the view's UI;
 * until load runs, both view fields are null.
 */
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{
    public class CouponComparisonPlugin : AbstractPlugin
    {
        /// <summary>
        /// Same starting value as PluginKey, but only Tag can be reassigned; PluginKey always
        /// returns 13014.
        /// </summary>
        private int _tag = 13014;

        private bool isFullScreen = true;

        protected bool enabled;
        /// <summary>
        /// Reset to false only by the wrapper's close event; any true value comes through the
        /// IsOpenMsgUI setter.
        /// </summary>
        protected bool isOpenMsgUI;

        /// <summary>
        /// Both fields are null before load and replaced with new instances on every load call.
        /// </summary>
        private TabMain2View mainView;

        private InformationView view;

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
        /// Drives both the role lookup in load and the tab's Tag, independent of the Tag property.
        /// </summary>
        public override int PluginKey
        {
            get
            {
                return 13014;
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

        public override string PluginName => "个券对比插件";

        public override string Description => "个券对比";

        public override string Author => "dev.gamma";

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
        /// If load has not run, mainView is null and only the base handling runs.
        /// </summary>
        public override void openMsgUI()
        {
            if (mainView != null)
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
        /// <summary>
        /// Example: without module 13014 in the role, the tab still opens, but it shows "#/noAuth".
        /// </summary>
        protected override void load()
        {
            if (RoleModulesCache.GetInstance().isExistRoleModule(PluginKey))
            {
                view = new InformationView("#/couponComparison");
            }
            else
            {
                view = new InformationView("#/noAuth");
            }
            // The wrapper is what raises OnEventClose and serves openMsgUI, so the view is not
            // placed in the tab directly.
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem tabItem = new TabItem();
            tabItem.Header = Description;
            tabItem.Content = mainView;
            // Uses PluginKey, so a reassigned Tag does not change what the tab carries.
            tabItem.Tag = PluginKey;
            tabItem.IsSelected = true;
            base.Application.Panel.Items.Add(tabItem);
            // Called after the tab is already in the panel.
            base.load();
        }

        /// <summary>
        /// Ignores the bool argument; every close from the wrapper clears the flag.
        /// </summary>
        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

        /// <summary>
        /// The null check covers termination before load; only the inner view is cleared.
        /// </summary>
        public override void BeforeTerminating()
        {
            if (view != null)
            {
                view.ClearUI();
            }
        }

        /// <summary>
        /// Passes every notification to the base unchanged.
        /// </summary>
        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }
    }
}

/*
 * Adds a full-screen tab showing an InformationView whose route depends on the role lookup for key
 * 2501: "#/counterparty" if RoleModulesCache includes the key, "#/noAuth" if not. The view goes
 * straight into the tab with no TabMain2View wrapper, and the class keeps it only in a local
 * variable. So after load no field refers to it, and there is no close event to reset isOpenMsgUI;
 * the flag changes only through the IsOpenMsgUI setter.
 */
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{
    public class CounterpartyPlugin : AbstractPlugin
    {
        /// <summary>
        /// Starts equal to PluginKey (2501) but the Tag setter can change it independently.
        /// </summary>
        private int _tag = 2501;

        private bool isFullScreen = true;

        protected bool enabled;
        protected bool isOpenMsgUI;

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
                return 2501;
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

        public override string PluginName => "交易对手插件";

        public override string Description => "交易对手";

        public override string Author => "dev.beta";

        protected override void load()
        {
            // Local only: once load returns the tab owns the view, so later methods have no
            // reference to it.
            InformationView view = null;
            if (RoleModulesCache.GetInstance().isExistRoleModule(PluginKey))
            {
                view = new InformationView("#/counterparty");
            }
            else
            {
                view = new InformationView("#/noAuth");
            }
            TabItem tabItem = new TabItem();
            tabItem.Header = Description;
            // The view itself is the tab content; no wrapper means no close event and no wrapper
            // message UI.
            tabItem.Content = view;
            // Stores the fixed PluginKey, so the tab keeps 2501 even if Tag is reassigned.
            tabItem.Tag = PluginKey;
            tabItem.IsSelected = true;
            base.Application.Panel.Items.Add(tabItem);
            base.load();
        }

        /// <summary>
        /// Empty, because no view reference survives load, so there is nothing to clear here.
        /// </summary>
        public override void BeforeTerminating()
        {
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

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
        /// Only defers to the base; with no wrapper there is no view-level message UI to open
        /// first.
        /// </summary>
        public override void OpenMsgUI()
        {
            base.OpenMsgUI();
        }
    }
}

/*
 * Shows an InformationView on the "#/execution" route as a selected tab in the host panel, or on
 * "#/noAuth" when the role module cache does not list this plugin's key. load builds the view,
 * wraps it in a TabMain2View and adds the tab. openMsgUI and BeforeTerminating act on those views
 * only after load has set them, and a close event from the TabMain2View resets the isOpenMsgUI
 * flag.
 */
using System.Windows;
using System.Windows.Controls;
using FENRARA.Common;
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using FENRARA.Frame;

namespace FENRARA.Garriza.Plugin
{
    public class PositionManagePlugin : AbstractPlugin
    {
        
        /// <summary>
        /// Both views stay null until load runs; openMsgUI and BeforeTerminating check for that.
        /// </summary>
        private TabMain2View mainView;
        private InformationView view;
        protected bool enabled;
        protected bool isOpenMsgUI;
        /// <summary>
        /// Holds the same number as PluginKey at first, but Tag's setter can change it
        /// independently.
        /// </summary>
        private int _tag = 2103;
        private bool isFullScreen = true;
        public override int Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        public override int PluginKey
        {
            get { return 2103; }
        }

        public override bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Defaults to true through the isFullScreen field, and the setter stores any value
        /// unchanged.
        /// </summary>
        public override bool IsFullScreen
        {
            get { return isFullScreen; }
            set
            {
                isFullScreen = value;
            }
        }

        public override string PluginName
        {
            get { return "组合管理插件"; }
        }

        public override string Description
        {
            get { return "组合管理"; }
        }

        public override string Author
        {
            get { return "dev.beta"; }
        }

        
        protected override void load()
        {
            // A key missing from the role module cache still produces a tab, only with its view on
            // the "#/noAuth" route.
            if (RoleModulesCache.GetInstance().isExistRoleModule(PluginKey))
            {
                view = new InformationView("#/execution");
            }
            else
            {
                view = new InformationView("#/noAuth");
            }
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem page = new TabItem();
            page.Header = Description;
            page.Content = mainView;
            page.Tag = PluginKey;
            // The tab is tagged with PluginKey, not Tag, and is selected as it is created;
            // base.load runs only after the tab is in the panel.
            page.IsSelected = true;
            Application.Panel.Items.Add(page);
            base.load();
        }

        /// <summary>
        /// Clears only the InformationView, and does nothing if load never ran.
        /// </summary>
        public override void BeforeTerminating()
        {
            if (view != null)
            {
                view.ClearUI();
            }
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
        /// The bool argument is ignored; every close event from mainView clears the flag.
        /// </summary>
        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }
        /// <summary>
        /// Before load, mainView is null, so only the base handler runs.
        /// </summary>
        public override void openMsgUI()
        {
            if (mainView != null )
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
    }
}

/*
 * Hosts the "#/backTest" page in a host tab for users whose role includes the module keyed by
 * PluginKey, and the "#/noAuth" page for the rest. load wraps the InformationView in a
 * TabMain2View, attaches the close handler and adds a selected TabItem to Application.Panel before
 * calling base.load. isOpenMsgUI goes back to false when the wrapper raises OnEventClose.
 * openMsgUI forwards to the wrapper, and BeforeTerminating clears the view.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{

    /// <summary>
    /// 策略回测插件
    /// </summary>
    public class StrategyBacktestPlugin : AbstractPlugin
    {
        private int _tag = 13009;

        private bool isFullScreen = true;
        /// <summary>
        /// Starts disabled; the host can change it through Enabled.
        /// </summary>
        protected bool enabled = false;
        protected bool isOpenMsgUI = false;
        private TabMain2View mainView;
        private InformationView view;

        public override int Tag { get => _tag; set => _tag = value; }
        public override int PluginKey { get => 13009; }
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }
        public override string PluginName
        {
            get
            {
                return "策略回测插件";
            }
        }

        public override string Description
        {
            get
            {
                return "策略回测";
            }
        }

        public override string Author
        {
            get
            {
                return "dev.alpha";
            }
        }
        public override bool IsOpenMsgUI { get => isOpenMsgUI; set => isOpenMsgUI = value; }

        public override void openMsgUI()
        {
            if (mainView != null)
            {
                // Null until load runs; before that only the base openMsgUI runs.
                mainView.OpenMsgUI();

            }
            base.openMsgUI();
        }

        protected override void load()
        {
            // The lookup goes through the shared instance from GetInstance, so the answer depends
            // on what that cache holds at the moment load runs.
            if (Common.Utils.RoleModulesCache.GetInstance().isExistRoleModule(this.PluginKey))
            {
                view = new InformationView("#/backTest");
            }
            else
            {
                view = new InformationView("#/noAuth");
            }
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem tab = new TabItem();
            tab.Header = this.Description;
            tab.Content = mainView;
            // The TabItem's Tag is PluginKey, so it stays 13009 even if this plugin's Tag property
            // is changed.
            tab.Tag = this.PluginKey;
            tab.IsSelected = true;
            Application.Panel.Items.Add(tab);

            base.load();
        }

        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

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
    }
}

/*
 * Places the "#/pairTrading" page in a new host tab when load runs, falling back to "#/noAuth" for
 * users whose role lacks the module keyed by 13005. The chosen InformationView is wrapped in a
 * TabMain2View. That wrapper becomes the Content of a TabItem that is selected, headed with
 * Description and tagged with PluginKey. The wrapper's close event clears isOpenMsgUI, and
 * BeforeTerminating clears the view's UI on shutdown.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{

    /// <summary>
    /// 配对策略插件
    /// </summary>
    public class PairTradingPlugin : AbstractPlugin
    {
        private int _tag = 13005;

        private bool isFullScreen = true;
        /// <summary>
        /// Starts false, unlike InformationPlugin and HomeClientPlugin.
        /// </summary>
        protected bool enabled = false;
        private TabMain2View mainView;
        private InformationView view;
        protected bool isOpenMsgUI = false;
        public override int Tag { get => _tag; set => _tag = value; }
        public override int PluginKey { get => 13005; }
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }

        public override string PluginName
        {
            get
            {
                return "配对策略插件";
            }
        }

        public override string Description
        {
            get
            {
                return "配对策略";
            }
        }

        public override string Author
        {
            get
            {
                return "dev.alpha";
            }
        }

        protected override void load()
        {
            if (Common.Utils.RoleModulesCache.GetInstance().isExistRoleModule(this.PluginKey))
            {
                view = new InformationView("#/pairTrading");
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
            tab.Tag = this.PluginKey;
            tab.IsSelected = true;
            // Adding to Application.Panel is what puts the tab on screen; base.load follows it.
            Application.Panel.Items.Add(tab);
            base.load();
        }

        public override void BeforeTerminating()
        {
            // view is set on every load path, so it is null here only if load never ran.
            if (view != null)
            {
                view.ClearUI();
            }
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

        public override bool IsOpenMsgUI { get => isOpenMsgUI; set => isOpenMsgUI = value; }

        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

        public override void openMsgUI()
        {
            // Skipped when load has not created the wrapper; the base call still runs.
            if (mainView != null)
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
    }
}

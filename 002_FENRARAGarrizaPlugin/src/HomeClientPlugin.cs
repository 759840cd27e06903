/*
 * Shows HomeClientView in a host tab when the user's role includes the module keyed by PluginKey,
 * and an InformationView on "#/noAuth" otherwise. This plugin creates the TabMain2View first and
 * adds whichever view applies, keeping only the HomeClientView in the view field. The wrapper's
 * close event clears isOpenMsgUI, and openMsgUI forwards to the wrapper. BeforeTerminating
 * unsubscribes the HomeClientView's data.
 */
using System.Windows.Controls;
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.Garriza.Plugin.Main;
using FENRARA.XBond.Plugin;

namespace FENRARA.Garriza.Plugin
{
    public class HomeClientPlugin : AbstractPlugin
    {
        private int _tag = 14001;

        /// <summary>
        /// This plugin starts enabled, while most plugins in this namespace start disabled.
        /// </summary>
        protected bool enabled = true;

        private bool isFullScreen = true;
        private TabMain2View mainView;
        private HomeClientView view;
        protected bool isOpenMsgUI = false;

        public override int Tag { get => _tag; set => _tag = value; }
        public override int PluginKey { get => 14001; }
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }

        public override string PluginName
        {
            get
            {
                return "电子柜台插件";
            }
        }

        public override string Description
        {
            get
            {
                return "电子柜台";
            }
        }

        public override string Author
        {
            get
            {
                return "dev.beta";
            }
        }

        protected override void load()
        {
            mainView = new TabMain2View();
            if (Common.Utils.RoleModulesCache.GetInstance().isExistRoleModule(this.PluginKey))
            {
                view = new HomeClientView();
                mainView.AddMain(view);
            }
            else
            {
                
                // The no-access view is held only in a local, so the view field stays null on this
                // path.
                InformationView noauthView = new InformationView("#/noAuth");
                mainView.AddMain(noauthView);
            }
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem tab = new TabItem();
            tab.Header = this.Description;
            tab.Content = mainView;
            tab.Tag = this.PluginKey;
            tab.IsSelected = true;
            // The tab enters the panel before base.load runs.
            Application.Panel.Items.Add(tab);
            base.load();
        }

        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

        public override void BeforeTerminating()
        {
            // On the no-access path view is null, so nothing is unsubscribed at shutdown.
            if (view != null)
            {
                view.UnSubscribeData();
            }
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

        public override bool IsOpenMsgUI { get => isOpenMsgUI; set => isOpenMsgUI = value; }

        public override void openMsgUI()
        {
            // mainView is null until load has run, so only the base openMsgUI is reached before
            // then.
            if (mainView != null)
            {
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
    }
}

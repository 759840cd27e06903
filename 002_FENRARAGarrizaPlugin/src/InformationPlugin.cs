/*
 * Opens an information page in a host tab. When the user holds the role module for PluginKey, load
 * builds an InformationView with its parameterless constructor; otherwise it passes "#/noAuth".
 * Either view is hosted in a TabMain2View inside a selected TabItem. The wrapper's close event
 * resets isOpenMsgUI, openMsgUI reaches the wrapper once it exists, and BeforeTerminating clears
 * the view's UI.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{

    /// <summary>
    /// 财联社资讯插件
    /// </summary>
    public class InformationPlugin : AbstractPlugin
    {
        protected bool isOpenMsgUI = false;
        private int _tag = 12001;
        private bool isFullScreen = true;
        protected bool enabled = true;
        private TabMain2View mainView;
        private InformationView view;
        public override int Tag { get => _tag; set => _tag = value; }
        public override int PluginKey { get => 12001; }
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }
        public override string PluginName
        {
            get
            {
                return "财联社资讯插件";
            }
        }

        public override string Description
        {
            get
            {
                return "财联社资讯";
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
                mainView.OpenMsgUI();
            }
            base.openMsgUI();
        }
        protected override void load()
        {
            if (Common.Utils.RoleModulesCache.GetInstance().isExistRoleModule(this.PluginKey))
            {
                // No route is passed here, unlike the other InformationView plugins, so the view
                // uses whatever its parameterless constructor sets.
                view = new InformationView();
            }
            else
            {
                view = new InformationView("#/noAuth");
            }
            // isLoad is set to false on both paths, before the view is handed to the wrapper.
            view.isLoad = false;
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem tab = new TabItem();
            tab.Header = this.Description;
            tab.Content = mainView;
            tab.Tag = this.PluginKey;
            tab.IsSelected = true;
            Application.Panel.Items.Add(tab);

            base.load();
        }

        /// <summary>
        /// Empty override: the base unload is not called for this plugin.
        /// </summary>
        protected override void unload()
        {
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

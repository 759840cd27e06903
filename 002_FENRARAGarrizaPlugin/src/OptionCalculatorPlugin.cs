/*
 * Shows a WebView as a selected tab in the host panel, built from a fixed address whose fragment
 * is "#/pomtoptionCalculator", or "#/noAuth" when the role module cache does not list this
 * plugin's key. load builds the view, wraps it in a TabMain2View and adds the tab. openMsgUI and
 * BeforeTerminating act on those views only after load has set them, and the TabMain2View close
 * event resets isOpenMsgUI.
 */
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Information;
using FENRARA.XBond.Plugin;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin
{
    public class OptionCalculatorPlugin : AbstractPlugin
    {
        /// <summary>
        /// Starts equal to PluginKey but is settable; load tags the tab with PluginKey instead.
        /// </summary>
        public override int Tag
        {
            get => _tag;
            set => _tag = value;
        }

        public override int PluginKey => 24001;
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }

        public override string PluginName => "外汇期权计算器插件";
        public override string Description => "外汇期权计算器";
        public override string Author => "dev.alpha";

        protected bool enabled;
        protected bool isOpenMsgUI;
        private int _tag = 24001;
        private bool isFullScreen = true;
        /// <summary>
        /// Both stay null until load runs; here the hosted view is a WebView rather than an
        /// InformationView.
        /// </summary>
        private TabMain2View mainView;
        private WebView view;

        public override bool IsOpenMsgUI
        {
            get => isOpenMsgUI;
            set => isOpenMsgUI = value;
        }

        /// <summary>
        /// Before load, mainView is null and only the base handler runs.
        /// </summary>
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
            if (RoleModulesCache.GetInstance().isExistRoleModule(PluginKey))
            {
                view = new WebView("https://sittest.example/#/pomtoptionCalculator");
            }
            else
            {
                view = new WebView("https://sittest.example/#/noAuth");
            }
            mainView = new TabMain2View();
            mainView.AddMain(view);
            mainView.OnEventClose += MainView_OnEventClose;
            TabItem page = new TabItem();
            page.Header = Description;
            page.Content = mainView;
            page.Tag = PluginKey;
            // The tab is selected as it is created, and base.load runs only after it is in the
            // panel.
            page.IsSelected = true;
            Application.Panel.Items.Add(page);
            base.load();
        }

        /// <summary>
        /// Ignores its argument: any close event from mainView sets the flag to false.
        /// </summary>
        private void MainView_OnEventClose(bool obj)
        {
            isOpenMsgUI = false;
        }

        /// <summary>
        /// Clears only the WebView, and does nothing if load never ran.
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
    }
}

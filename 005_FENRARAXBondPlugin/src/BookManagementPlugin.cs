/*
 * Registers a full-screen plugin with the host frame. Its load() first initialises the BookHandler
 * singleton and asks it for account information. It then sets the shared LoadConfig.LoadBond flag
 * and opens a BookManagementView tab. Description supplies the tab header and PluginKey tags the
 * tab, so these getters feed the host's tab and plugin list.
 */
using System;

namespace FENRARA.XBond.Plugin
{
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.View.Book;
    using System;
    using System.Windows;
    public class BookManagementPlugin : AbstractPlugin
    {
        public override string Author
        {
            get { return "李明"; }
        }

        public override string Description
        {
            get
            {
                return "交易包管理";
            }
        }
        /// <summary>
        /// Has no initializer, so the plugin starts disabled until the host sets Enabled.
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
        bool isFullScreen = true;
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

        public override int PluginKey
        {
            get
            {
                return 100;
            }
        }

        public override string PluginName
        {
            get
            {
                return "交易包管理插件";
            }
        }
        int _tag = 10;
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

        protected override void load()
        {

            // The handler is initialised before the account query is sent through it; keep these
            // two calls in this order.
            FENRARA.XBond.Plugin.Utils.BookHandler.Instance.init();
            FENRARA.XBond.Plugin.Utils.BookHandler.Instance.RequestAccountInfoQuery();
            LoadConfig.LoadBond = true;
            var view = new FENRARA.XBond.Plugin.View.Book.BookManagementView();
            // The tab is opened before base.load() runs, with Description as its header and
            // PluginKey (100) as its key.
            TabPageHelper.OpenTabPage(this.Description, view, this.PluginKey);
            base.load();
        }

     
        /// <summary>
        /// Loads a XAML resource dictionary from a relative URI and merges it into the application
        /// resources; a file that doesn't load as a ResourceDictionary is added as null because of
        /// the as cast.
        /// </summary>
        private void LoadStyle(string styleFile)
        {
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(System.Windows.Application.LoadComponent(new Uri(styleFile, UriKind.Relative)) as ResourceDictionary);
        }


        public override void BeforeTerminating()
        {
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

        public override void onNotify(string name, object o)
        {
        }

    }
}

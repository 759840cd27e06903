/*
 * Opens the "#/userInfo" page in a modal WebWindow on each load, without a role-module check and
 * without a tab.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Garriza.Plugin.Web;

namespace FENRARA.Garriza.Plugin
{
    /// <summary>
    /// 用户信息插件
    /// </summary>
    public class UserInfoPlugin : AbstractPlugin
    {
        private int _tag = 121;

        private bool isFullScreen = true;
        protected bool enabled = false;

        protected bool isOpenMsgUI = false;
        public override int Tag { get => _tag; set => _tag = value; }
        public override int PluginKey { get => 121; }
        public override bool Enabled { get => enabled; set => enabled = value; }
        public override bool IsFullScreen { get => isFullScreen; set => isFullScreen = value; }

        public override string PluginName
        {
            get
            {
                return "用户信息插件";
            }
        }

        public override string Description
        {
            get
            {
                return "用户信息";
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
            WebWindow view = new WebWindow("#/userInfo");
            // ShowDialog is modal, so base.load and the Enabled reset below wait until the window
            // closes.
            view.ShowDialog();
            base.load();
            // Set after base.load, so Enabled ends false whatever the base load did to it.
            this.Enabled = false;
        }

        /// <summary>
        /// Empty: the window is local to load and no field holds it, so there is nothing to
        /// release.
        /// </summary>
        public override void BeforeTerminating()
        {
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

        public override bool IsOpenMsgUI { get => isOpenMsgUI; set => isOpenMsgUI = value; }

        public override void OpenMsgUI()
        {
            base.OpenMsgUI();
        }
    }
}

/*
 * Adds a full-screen risk indicator tab by building a TabItem itself and adding it to the host's
 * Panel, instead of going through TabPageHelper. The header comes from Description, the content is
 * a new RiskIndexView, and the tab's Tag holds PluginKey (90), so code that finds tabs by Tag can
 * locate it.
 */
namespace FENRARA.XBond.Plugin
{
    using FENRARA.Frame.Plugin;
    using FENRARA.XBond.Plugin.View.Risk;
    using System.Windows;
    using System.Windows.Controls;

    public class RiskPlugin : AbstractPlugin
    {
        int _tag = 9;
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
                return 90;
            }
        }
        /// <summary>
        /// No initializer, so the plugin starts disabled.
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
        public override string PluginName
        {
            get
            {
                return "风控指标";
            }
        }
        public override string Description
        {
            get
            {
                return "风控指标";
            }
        }
        public override string Author
        {
            get { return "王芳"; }
        }

        protected override void load()
        {
            // A new TabItem and view are made on each load() call, and no check for an existing
            // tab is made here.
            TabItem item = new TabItem();
            item.Header = this.Description;
            item.Content = new RiskIndexView();
            // Tag holds PluginKey boxed as an int; TradeBookPlugin, by contrast, matches tabs by
            // GetHashCode rather than Tag.
            item.Tag = this.PluginKey;
            this.Application.Panel.Items.Add(item);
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
        /// <summary>
        /// Passes every notification straight to the base class.
        /// </summary>
        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }
    }
}

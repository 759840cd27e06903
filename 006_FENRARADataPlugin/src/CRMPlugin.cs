/*
 * Registers a CRM-keyed plugin that starts disabled and adds no behaviour of its own. Load,
 * notification and message-UI calls all pass straight to the AbstractPlugin base. The remaining
 * members hold settable flags and fixed identity strings.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Utils;
using FENRARA.Frame;
using FENRARA.Frame.Common;
using FENRARA.Common.Utils;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model;
using FENRARA.Data.Plugin.Utils;
using System.Collections.Concurrent;

namespace FENRARA.Data.Plugin
{
    public class CRMPlugin : AbstractPlugin
    {
        /// <summary>
        /// Backing value for Tag, initially 5, and independent of PluginKey.
        /// </summary>
        private int _tag = 5;

        /// <summary>
        /// Defaults to false, unlike the base-data plugin, so this plugin stays disabled until
        /// Enabled is set to true.
        /// </summary>
        protected bool enabled = false;
        public override int Tag
        {
            get
            { return _tag; }
            set
            { _tag = value; }
        }
        /*
         *插件类型说明：1、CRM插件  2、基础数据插件 3、模型行情插件 
         * 4、场外期权插件 5、对冲算法插件 6、询价应答插件 7、报价应答插件 8、成交订单查看插件 
         * 9、自动确认插件 10、CRM确认插件 11、托管清算插件 12、流动性成分券查看插件
         * 13  融券计划插件 14 匹配推荐插件  15 执行计划查看策略插件 16  算法预处理插件 17 行情预超市插件 18 库存盯市插件
         */
        public override int PluginKey
        {
            // The key is the Plugin_Type.CRM value cast to int, fixed regardless of what Tag is
            // set to.
            get { return (int)Plugin_Type.CRM; }
        }
        public override bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
            }
        }
        private bool isFullScreen = false;
        public override bool IsFullScreen
        {
            get
            { return isFullScreen; }
            set
            { isFullScreen = value; }
        }

        public override string PluginName
        {
            get { return "CRM数据插件"; }
        }
        public override string Description
        {
            get { return "CRM数据同步服务器数据到客户端"; }
        }
        public override string Author
        {
            get { return "王小明"; }
        }

        /// <summary>
        /// Starts no handlers and registers no named objects; only the base load runs.
        /// </summary>
        protected override void load()
        {
            base.load();
        }

        public override void BeforeTerminating()
        {
        }

        /// <summary>
        /// Notifications get no CRM-specific handling and are forwarded to the base class exactly
        /// as received.
        /// </summary>
        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }


        /// <summary>
        /// Backing flag for IsOpenMsgUI, false until set; OpenMsgUI does not read it here and
        /// simply calls the base.
        /// </summary>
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
    }
}

/*
 * Plugs the base-data service into the plugin framework. On load it starts the data and sync
 * handlers and hooks clear notifications. When bond loading is configured, it also publishes the
 * load-finished state and the bond dictionary as named objects before handing over to the base
 * load. Clear messages flagged "Y" are rebroadcast to the application on the clear topic. The
 * other members are settable flags and fixed identity values held in backing fields.
 */
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Utils;
using FENRARA.Frame;
using FENRARA.Data.Plugin.Handler;
using FENRARA.Frame.Common;
using FENRARA.Common.Utils;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model;
using System;
using FENRARA.Data.Plugin.Utils;

namespace FENRARA.Data.Plugin
{
    public class BasePlugin : AbstractPlugin
    {
        /// <summary>
        /// Backing value for Tag, starting at 1 and reassignable through the setter; PluginKey does
        /// not depend on it.
        /// </summary>
        private int _tag = 1;
        /// <summary>
        /// Starts true, so this plugin is enabled unless Enabled is set to false; protected so
        /// subclasses can read or change it directly.
        /// </summary>
        protected bool enabled = true;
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
            // The key is the Plugin_Type.BaseData value cast to int, fixed whatever Tag holds.
            get { return (int)Plugin_Type.BaseData; }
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
            get { return "基础数据插件"; }
        }
        public override string Description
        {
            get { return "基础数据同步服务器数据到客户端"; }
        }
        public override string Author
        {
            get { return "王小明"; }
        }

        /// <summary>
        /// Both handlers are started and the clear callback is registered before the bond objects
        /// are read from DataHandler, and all registration happens before base.load() runs. When
        /// LoadConfig.LoadBond is false, this plugin registers neither "IsEndOfLoadFromDB" nor
        /// "Bond".
        /// </summary>
        protected override void load()
        {
            DataHandler.Instance.Start();
            SyncDataHandler.Instance.Start();
            BaseHandler.Instance.Init(Instance_OnClear);
            if (LoadConfig.LoadBond)
            {
                this.registerObject("IsEndOfLoadFromDB", DataHandler.Instance.GetEndOfLoadFromDB());
                this.registerObject("Bond", DataHandler.Instance.GetAllBondDic());
            }
            base.load();
        }
        /// <summary>
        /// No teardown is done here; the handlers started in load() are not stopped by this plugin.
        /// </summary>
        public override void BeforeTerminating()
        {
        }

        public override void onNotify(string name, object o)
        {
            base.onNotify(name, o);
        }

        /// <summary>
        /// Callback handed to BaseHandler.Init. A null message, or an IsClear other than exactly
        /// "Y" (case-sensitive), is ignored; otherwise the same ClearPo is broadcast unchanged on
        /// the clear topic.
        /// </summary>
        void Instance_OnClear(ClearPo obj)
        {
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                LogHelper.Info("receive a clear msg,so reload order");
                this.Application.BroadCast(FENRARA.Common.Utils.Consts.Topic_Clear, obj);
            }
        }

        /// <summary>
        /// Backing flag for IsOpenMsgUI, false by default; OpenMsgUI below only delegates to the
        /// base implementation.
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

using System;
using System.Collections.Generic;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// One entry of ConfInfo.ServerInfos. AppExe and AppName are "GARRIZA" unless they are set.
    /// </summary>
    public class ServerInfo
    {
        public string Id;
        public string Name;
        public string Host;
        /// <summary>
        /// Port is held as a string, and nothing here checks that it is numeric.
        /// </summary>
        public string Port;
        public string Protocal;

        /// <summary>
        /// AppType
        /// </summary>
        public string AppExe = "GARRIZA";
        public string AppName = "GARRIZA";

        public string LoginTitle;
        public long Add_ServerTicks;
        public string Version;
        public Uri AppImageUri;
        public System.Windows.Media.ImageSource AppImage;
    }

    /// <summary>
    /// One entry of ConfInfo.ServerStatus. All its fields are plain strings with no defaults.
    /// </summary>
    public class ServerStatus
    {
        /// <summary>
        /// 交易平台序号
        /// </summary>
        public string Id;
        /// <summary>
        /// 交易平台名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 交易平台网关
        /// </summary>
        public string VenueTypeGW;
        /// <summary>
        /// DMA交易平台网关
        /// </summary>
        public string TargetSessionId;
    }

    /// <summary>
    /// 日志模块相关配置
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// 日志文件存放路径
        /// </summary>
        public string LogPath;
        /// <summary>
        /// 日志级别
        /// </summary>
        public string LogLevel;
    }

    /// <summary>
    /// Value type of the ConfInfo.IsDcsBroker dictionary, which is keyed by string.
    /// </summary>
    public class IsDcsBroker
    {
        /// <summary>
        /// 交易平台序号
        /// </summary>
        public string Id;

        /// <summary>
        /// broker
        /// </summary>
        public string Broker;

        /// <summary>
        /// 交易平台名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 交易平台状态
        /// </summary>
        public string Status;
    }

    /// <summary>
    /// 登陆配置文档定义
    /// </summary>
    public class ConfInfo
    {
        /// <summary>
        /// 环境标识
        /// </summary>
        public string EnvironmentFlag;
        /// <summary>
        /// 是否允许模糊搜索
        /// </summary>
        public bool CanGoodsQuickSearch;
        /// <summary>
        /// 最大警示次数
        /// </summary>
        public string MaxWarningCount;
        /// <summary>
        /// QQ告警开关
        /// </summary>
        public bool UISendQQ;
        /// <summary>
        /// QQ启动睡眠时长，单位：毫秒
        /// </summary>
        public int? QQStartSleep;
        /// <summary>
        /// QQ发送睡眠时长，单位：毫秒
        /// </summary>
        public int? QQSendSleep;
        /// <summary>
        /// 告警回调位置偏移量
        /// </summary>
        public string ShowPosition;
        /// <summary>
        /// 报价按钮可见
        /// </summary>
        public bool QuoteBtnVisual;
        /// <summary>
        /// 成交明细可见（TradeAssignment.FIX）
        /// </summary>
        public bool DetailPosition;
        /// <summary>
        /// 订单明细可见（OrderAssignment.FIX）
        /// </summary>
        public bool ExecPosition;
        /// <summary>
        /// 数据重置时间点
        /// </summary>
        public string ResetDataTime;
        /// <summary>
        /// 保存SRFB的数据条数
        /// </summary>
        public int StartNum;
        /// <summary>
        /// 交易平台信息集合
        /// </summary>
        public List<ServerInfo> ServerInfos;

        /// <summary>
        /// 交易平台状态集合
        /// </summary>
        public List<ServerStatus> ServerStatus;
        /// <summary>
        /// 桥1、桥2可见
        /// </summary>
        public bool BridgeVisible;
        /// <summary>
        /// Broker B确认时限
        /// 分单、改Client号、撤单、改跨量、批量下单、下Broker单功能
        /// */s
        /// </summary>
        public string BrokerBConfirmTime;
        /// <summary>
        /// 定时任务延迟时间
        /// 单位：毫秒
        /// </summary>
        public string TaskDelayTime;
        /// <summary>
        /// 计算方式
        /// </summary>
        public string CalType;
        /// <summary>
        /// 开启消息打点（初始推送消息调试模式）
        /// </summary>
        public string EnabledMsgLog;

        /// <summary>
        ///( UserDrag="true" DragImageExt="jpg,ico")
        ///用户版是否允许托拽目标
        /// </summary>
        public bool UserDrag;

        /// <summary>
        /// 被广播到的交易平台信息
        /// </summary>
        public Dictionary<string, IsDcsBroker> IsDcsBroker;

        /// <summary>
        /// QQ号
        /// </summary>
        public string QQ;

        /// <summary>
        /// QQ地址
        /// </summary>
        public string QQHost;
        /// <summary>
        /// 公告页面url
        /// </summary>
        public string InformationHtml;

        /// <summary>
        /// 下单平台使用服务器通道类型
        /// true：由测试1转化为生产
        /// false：生产
        /// </summary>
        public bool IsTest
        {
            // IsTest is recomputed on every read, so it follows later changes to EnvironmentFlag.
            get
            {
                // True only when EnvironmentFlag is exactly "1". Null, empty, " 1" or "true" all
                // give false, which means production.
                return !string.IsNullOrEmpty(EnvironmentFlag) && EnvironmentFlag.Equals("1");
            }
        }

        /// <summary>
        /// 通用配置
        /// </summary>
        public ServerUrl ServerUrl;

    }
}

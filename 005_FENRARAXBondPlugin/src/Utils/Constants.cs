/*
 * Shared constants for the plugin: display labels for brokers, creation channels, trade stages,
 * tag and task states, warning levels and actions, opportunity types and history templates, plus
 * the parameter names for historical Tradebook queries, EMS part keys, a page size, a timestamp
 * format and split separators. All of them are compile-time strings except pageCount, which is an
 * int, and the three separator arrays. Several labels share the same text, so comparing a value
 * against one of them also matches the others.
 */
namespace FENRARA.XBond.Plugin.Utils
{
    public class Constants
    {
        #region 经纪商
        /// <summary>
        /// AllBroker carries the same text as ALL, so a broker filter and a creation-channel filter
        /// both test for the same "all" string.
        /// </summary>
        public const string AllBroker = "全部";
        public const string CNEX = "国际";
        public const string TPSC = "国利";
        public const string CTTJ = "信唐";
        public const string PTCN = "平安";
        public const string CCTB = "中诚";
        #endregion

        #region 创建途径
        public const string ALL = "全部";
        public const string INNER = "内部";
        public const string MANUAL = "人工";
        public const string IDB = "销售工作台";
        public const string QUANT = "量化";
        #endregion
        #region 交易阶段
        public const string XBond = "X-Bond";
        public const string TBook = "Tradebook";
        #endregion
        #region 交易范围
        public const string FIRM = "firm";
        public const string NONFIRM = "nonfirm";
        #endregion
        #region TAG状态
        public const string SEND = "已发送";
        public const string SOLVE = "待处理";
        /// <summary>
        /// SOLVE and UNSOLVE hold identical text, so a status string equal to one is equal to the
        /// other and the two cannot be told apart by comparison.
        /// </summary>
        public const string UNSOLVE = "待处理";

        public const string SOLVEING = "处理中";
        public const string EXECUTED = "已成交";
        public const string CANCELED = "已撤销";
        public const string CANCELING = "撤销中";
        public const string WARICANCEL = "待撤销";
        public const string PARTEXECUTED = "部分成交";
        public const string EXCEPTION = "异常";
        #endregion

        #region Firm状态
        public const string ISOCO = "独家Firm";
        public const string NOTOCO = "非独家Firm";
        #endregion
        #region 操作人
        public const string MYOPERATION = "我的";
        public const string NOOPERATION = "未指定";
        #endregion
        #region 任务状态
        public const string VALID = "未完成";
        public const string INVALID = "完成";
        #endregion
        #region
        /// <summary>
        /// A shared integer page size; it is unrelated to the page size of 2000 that
        /// EmsOrdersHandler sets on its own order query.
        /// </summary>
        public const int pageCount = 1000;
        #endregion
        #region 预警等级
        public const string URGENT = "紧急";
        public const string MAJOR = "重要";
        public const string GENERAL = "一般";
        #endregion
        #region 预警动作
        public const string ONEWARN = "提醒";
        public const string TWOWARN = "2次提醒";
        public const string FORBIDWARN = "禁止";
        #endregion
        #region 操作方式
        public const string MANUAL1 = "手工";
        #endregion
        #region 查询tbook历史数据所需参数
        /// <summary>
        /// Names of the historical data sets passed when querying Tradebook history; each value is
        /// the constant's name with the prefix written in mixed case.
        /// </summary>
        public const string HISOrders = "HisOrders";
        public const string HISEMSOrders = "HisEMSOrders";
        public const string HISDeals = "HisDeals";
        public const string HISRisks = "HisRisks";
        public const string HISMsgs = "HisMsgs";
        public const string HISAgens = "HisAgens";
        #endregion
        #region 历史模板
        public const string ONLINE = "线上执行";
        public const string VENUES = "渠道执行";
        public const string UNDERLINE = "线下补录";
        public const string TRANSFERINTERNAL = "内部划转";
        public const string EXCHANGE = "成交";
        #endregion
        #region EMS
        public const string IDB_PART = "idb";
        public const string BROKER_PART = "broker";
        public const string SELF_PART = "self";
        public const string MARKET_PART = "market";

        /// <summary>
        /// Each underline key is the matching base key above with "_underline" appended, e.g. "idb"
        /// becomes "idb_underline".
        /// </summary>
        public const string IDB_UNDERLINE_PART = "idb_underline";
        public const string BROKER_UNDERLINE_PART = "broker_underline";
        public const string SELF_UNDERLINE_PART = "self_underline";
        public const string MARKET_UNDERLINE_PART = "market_underline";
        #endregion

        public const string PUBLIC_ACCOUNT = "公账";

        /// <summary>
        /// Custom format string for DateTime.ToString and ParseExact, giving a 24-hour clock and
        /// three fractional-second digits (milliseconds).
        /// </summary>
        public const string YYYYMMDDHHMMSSFFF_DATEFORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        #region 机会类型
        public const string INVERSION = "市场倒挂";
        public const string ABNORMAL = "异动新闻";
        public const string PURPOSE = "供求意向";
        public const string RELATIVE = "相对价值";
        public const string FREQUENCY = "日内策略";
        public const string BONDSPREAD = "利差监控";
        public const string PAIRTRADING = "配对策略";
        public const string GZQH = "国债期货";
        #endregion

        /// <summary>
        /// Arrays cannot be const in C#, so the separators are static fields shaped for
        /// string.Split(char[]) and shared by every caller.
        /// </summary>
        public static char[] COMMA_CHAR = new char[] { ',' };//逗号作为切割分隔符
        public static char[] PLUS_CHAR = new char[] { '+' };//+号作为切割分隔符
        public static char[] MID_LINE_CHAR = new char[] { '-' };//-号作为切割分隔符

    }
}

/*
 * Names the string keys under which message objects store their fields, and the string codes that
 * coded fields may hold. Fields holds one key per field, and each key is spelled exactly as its
 * member name. A message class such as ExecutionAcknowledgement passes these keys to its Get and
 * Put calls, so its properties and any other code using the same key reach the same stored entry.
 * FieldsEnum groups the allowed codes by field, in nested classes named after their keys in
 * Fields. A code only has meaning next to its own key, because the same string recurs across sets:
 * "1" is a bid side, a market order type and a subscribe request.
 */
namespace FENRARA.Common.Model.Fix
{
    /// <summary>
    /// Holds no instance members, only the two static nested classes, so callers reach everything
    /// through the type name and never need an instance.
    /// </summary>
    public class MessageDictionary
    {
        /// <summary>
        /// Each member is static readonly rather than const, so its value is read at run time and
        /// cannot appear as a switch case label or an attribute argument; code that branches on a
        /// key has to use Equals or if/else. A key's string is identical to its member name, so
        /// renaming a member without its string, or the reverse, separates readers of the old
        /// spelling from writers of the new one.
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// 成交回报
            /// 0 = Received
            /// 1 = Accepted
            /// 2 = Rejected
            /// </summary>
            public static readonly string ExecAckStatus = "ExecAckStatus";
            /// <summary>
            /// Its codes are in FieldsEnum.TradSesStatus; the four session time keys further down
            /// are separate entries, so setting a status here changes none of them.
            /// </summary>
            public static readonly string TradSesStatus = "TradSesStatus";
            /// <summary>
            /// 2产品审核3更新产品状态4查询
            /// </summary>
            public static readonly string MsgType = "MsgType";
            /// <summary>
            /// 2为ADM连人
            /// </summary>
            public static readonly string TargetSessionId = "TargetSessionId";
            /// <summary>
            /// 1网关正常
            /// </summary>
            public static readonly string NetStatus = "NetStatus";
            /// <summary>
            /// CDH、SOR、IDB、ODM
            /// </summary>
            public static readonly string VenueTypeGW = "VenueTypeGW";
            /// <summary>
            /// ExecutionAcknowledgement reads and writes this key and VenueTypeGW as two separate
            /// entries; a message can carry one without the other, and a copy has to take both, as
            /// Clone does.
            /// </summary>
            public static readonly string Venues = "Venues";
            /// <summary>
            /// 123：做市订单簿开盘前  124= 做市订单簿开盘后  201=QDM订单簿   202 = ODM订单簿
            /// </summary>
            public static readonly string MDBookType = "MDBookType";
            /// <summary>
            /// 1=Subscribe     2 = Unsubscribe
            /// </summary>
            public static readonly string SubscriptionRequestType = "SubscriptionRequestType";
            /// <summary>
            /// 客户端指定的请求标志， 用于标识请求快照数据还是增量数据
            /// </summary>
            public static readonly string MDReqID = "MDReqID";

            /// <summary>
            /// FieldsEnum.MarketIndicator names only one code for this key, Bond as "4".
            /// </summary>
            public static readonly string MarketIndicator = "MarketIndicator";
            /// <summary>
            /// SecurityID and SecurityType are separate entries; the two named SecurityType codes
            /// are letter strings ("BNC", "BOC"), not digits.
            /// </summary>
            public static readonly string SecurityID = "SecurityID";
            public static readonly string SecurityType = "SecurityType";
            /// <summary>
            /// Codes are in FieldsEnum.SettlType; OrigSettlType further down is its own key, so
            /// writing this one leaves the original settlement value unchanged.
            /// </summary>
            public static readonly string SettlType = "SettlType";
            /// <summary>
            /// Takes FieldsEnum.Side codes, "1" for Bid and "2" for Ofr; the same strings mean
            /// other things under other keys, such as OrdType or SubscriptionRequestType.
            /// </summary>
            public static readonly string Side = "Side";
            /// <summary>
            /// OrderQty and OrderQty2 are two keys and two stored values; nothing in this class
            /// links them, so code that sets one does not set the other. The same holds for
            /// Price/Price2, Yield/Yield2, LeavesQty/LeavesQty2 and NetPrice/NetPrice2.
            /// </summary>
            public static readonly string OrderQty = "OrderQty";
            public static readonly string OrderQty2 = "OrderQty2";

            public static readonly string ClearingMethod = "ClearingMethod";
            public static readonly string ValidUntilTime = "ValidUntilTime";
            public static readonly string PartyID = "PartyID";
            public static readonly string PartySubID = "PartySubID";
            public static readonly string MarkerID = "MarkerID";
            /// <summary>
            /// Info1 to Info5 have no descriptions here; Info6 to Info10 are declared further down
            /// with their own comments, and all ten are independent keys.
            /// </summary>
            public static readonly string Info1 = "Info1";
            public static readonly string Info2 = "Info2";
            public static readonly string Info3 = "Info3";
            public static readonly string Info4 = "Info4";
            public static readonly string Info5 = "Info5";
            public static readonly string BestPrice = "BestPrice";
            public static readonly string MDReqRejReason = "MDReqRejReason";
            /// <summary>
            /// RejectText and Text are separate keys, so a reader looking for a rejection message
            /// in Text will not find a value stored under RejectText.
            /// </summary>
            public static readonly string RejectText = "RejectText";
            public static readonly string Text = "Text";
            /// <summary>
            /// A single key holding a count; the keys for the entries themselves (MDEntryType
            /// through MDEntrySize) follow as plain names, with no index in the key string.
            /// </summary>
            public static readonly string NoMDEntries = "NoMDEntries";
            /// <summary>
            /// Takes FieldsEnum.QuoteTransType codes, which mix letters ("N", "R", "C") and digits
            /// ("1", "2", "3") in one set, so a check for a digit or letter pattern alone does not
            /// tell these codes apart.
            /// </summary>
            public static readonly string QuoteTransType = "QuoteTransType";
            /// <summary>
            /// Deleted, Accepted, Refuse
            /// </summary>
            public static readonly string QuoteStatus = "QuoteStatus";
            /// <summary>
            /// These market-data entry keys carry no index or prefix, so on their own they name one
            /// set of entry values.
            /// </summary>
            public static readonly string MDEntryType = "MDEntryType";
            public static readonly string MDPriceLevel = "MDPriceLevel";
            public static readonly string MDEntryID = "MDEntryID";
            public static readonly string MDEntryDate = "MDEntryDate";
            public static readonly string MDEntryTime = "MDEntryTime";
            public static readonly string MDEntryPx = "MDEntryPx";
            public static readonly string Yield = "Yield";
            public static readonly string DirtyPrice = "DirtyPrice";
            public static readonly string UnMatchQty = "UnMatchQty";
            public static readonly string MDEntrySize = "MDEntrySize";
            public static readonly string DeliveryType = "DeliveryType";
            public static readonly string PartyName = "PartyName";
            public static readonly string PartySubName = "PartySubName";
            public static readonly string TransactTime = "TransactTime";
            /// <summary>
            /// Codes are in FieldsEnum.OrdType: Market "1", Limit "2".
            /// </summary>
            public static readonly string OrdType = "OrdType";
            /// <summary>
            /// O订单  Q询价
            /// </summary>
            public static readonly string ClOrdID = "ClOrdID";
            public static readonly string Price = "Price";
            /// <summary>
            /// A different key from ClOrdID, which ExecutionAcknowledgement reads and writes;
            /// copying one does not fill the other.
            /// </summary>
            public static readonly string OrigClOrdID = "OrigClOrdID";
            public static readonly string Price2 = "Price2";
            public static readonly string OrderID = "OrderID";
            /// <summary>
            /// CxlRejReason, OrdRejReason and MDReqRejReason are three separate keys.
            /// </summary>
            public static readonly string CxlRejReason = "CxlRejReason";

            /// <summary>
            /// Takes FieldsEnum.OrdStatus codes, a mix of digit strings, one two-digit string
            /// ("21") and letters ("N", "I"), so treating the value as a number or a single
            /// character fails for some codes.
            /// </summary>
            public static readonly string OrdStatus = "OrdStatus";

            public static readonly string OrdStatusReqID = "OrdStatusReqID";
            public static readonly string OrdRejReason = "OrdRejReason";
            public static readonly string YieldType = "YieldType";
            public static readonly string Yield2 = "Yield2";
            public static readonly string LeavesQty = "LeavesQty";
            public static readonly string LeavesQty2 = "LeavesQty2";
            public static readonly string SettlDate = "SettlDate";
            public static readonly string NetPrice = "NetPrice";
            public static readonly string NetPrice2 = "NetPrice2";
            public static readonly string TradeDate = "TradeDate";
            /// <summary>
            /// One of the keys ExecutionAcknowledgement exposes as a property; DcsexecID and
            /// BrokerExecID further down are separate keys.
            /// </summary>
            public static readonly string ExecID = "ExecID";
            /// <summary>
            /// Takes FieldsEnum.ExecType codes; its "5" and "4" are the same strings as OrdStatus
            /// Rejected and Canceled, so a check has to name which key it read.
            /// </summary>
            public static readonly string ExecType = "ExecType";

            public static readonly string PriceType = "PriceType";
            public static readonly string LastPx = "LastPx";
            public static readonly string LastQty = "LastQty";

            /// <summary>
            /// Codes are in FieldsEnum.TimeInForce, where GFT is the letter "A" and the other two
            /// are digits.
            /// </summary>
            public static readonly string TimeInForce = "TimeInForce";
            public static readonly string Symbol = "Symbol";
            public static readonly string AvgPx = "AvgPx";
            public static readonly string CumQty = "CumQty";
            public static readonly string RefOrderID = "RefOrderID";
            public static readonly string QuoteID = "QuoteID";
            public static readonly string QuoteType = "QuoteType";
            public static readonly string QuoteStatusDesc = "QuoteStatusDesc";
            /// <summary>
            /// The four session time keys are independent entries next to the TradSesStatus key;
            /// none of them is derived from another here.
            /// </summary>
            public static readonly string TradSesStartTime = "TradSesStartTime";
            public static readonly string TradSesOpenTime = "TradSesOpenTime";
            public static readonly string TradSesCloseTime = "TradSesCloseTime";
            public static readonly string TradSesEndTime = "TradSesEndTime";

            public static readonly string SettlCurrency = "SettlCurrency";
            public static readonly string SettlCurrFxRate = "SettlCurrFxRate";
            public static readonly string AccruedInterestAmt = "AccruedInterestAmt";
            public static readonly string TradeVolume = "TradeVolume";
            public static readonly string AllocID = "AllocID";
            public static readonly string CounterPartyID = "CounterPartyID";
            public static readonly string CounterPartyName = "CounterPartyName";
            public static readonly string CounterPartySubID = "CounterPartySubID";
            public static readonly string CounterPartySubName = "CounterPartySubName";
            /// <summary>
            /// 大类
            /// </summary>
            public static readonly string AlgoName = "AlgoName";

            /// <summary>
            /// 1-对外 2-内部
            /// </summary>
            public static readonly string InternalFlag = "InternalFlag";
            /// <summary>
            /// 0-零星 1-一星 2-两星
            /// </summary>
            public static readonly string BargainFlag = "BargainFlag";

            /// <summary>
            /// 1-OCO 2-Bale
            /// </summary>
            public static readonly string OCOFlag = "OCOFlag";

            /// <summary>
            /// 0-终端 1-自动量化 2-API 3-CDC中标 4-CDC中标
            /// </summary>
            public static readonly string Terminal = "Terminal";

            /// <summary>
            /// UserName and UserID (further down) are separate keys; setting one leaves the other
            /// empty.
            /// </summary>
            public static readonly string UserName = "UserName";

            /// <summary>
            /// 唯一标识询价
            /// </summary>
            public static readonly string StrategyOrderId = "StrategyOrderId";
            
            /// <summary>
            /// 1- 竞价交易 2-非竞价交易
            /// </summary>
            public static readonly string BizType = "BizType";
            /// <summary>
            /// CalculateRequestID, CalculateRequestType and CalculateReportID are three independent
            /// keys with no codes defined for them in FieldsEnum.
            /// </summary>
            public static readonly string CalculateRequestID = "CalculateRequestID";
            public static readonly string CalculateRequestType = "CalculateRequestType";

            /// <summary>
            /// 商品ID
            /// </summary>
            public static readonly string CalculateReportID = "CalculateReportID";

            /// <summary>
            /// 未成交数量
            /// </summary>
            public static readonly string OpenQty = "OpenQty";

            /// <summary>
            /// No code set for this key is defined in FieldsEnum, so any string stored under it is
            /// passed through as is.
            /// </summary>
            public static readonly string FirmFlag = "FirmFlag";
            
            /// <summary>
            /// 交易员
            /// </summary>
            public static readonly string UserID = "UserID";
            
            /// <summary>
            /// 1代表整单
            /// </summary>
            public static readonly string WholeFlag = "WholeFlag";
            /// <summary>
            /// 量化报价返回
            /// </summary>
            public static readonly string QuantID = "QuantID";
            public static readonly string FirmToNonTime = "FirmToNonTime";
            /// <summary>
            /// Of the four venue selection keys, only VenuesSelectF has a code set in FieldsEnum:
            /// None "1", Default "2", SelfSelection "3", RandomVenues "4".
            /// </summary>
            public static readonly string VenuesRdmNum = "VenuesRdmNum";
            public static readonly string SelfSelectVenues = "SelfSelectVenues";
            public static readonly string VenuesSelectF = "VenuesSelectF";
            public static readonly string BlockNum = "BlockNum";
            /// <summary>
            /// 对手方订单 ID
            /// </summary>
            public static readonly string CounterPartyOrdID = "CounterPartyOrdID";
            /// <summary>
            /// 成交类型
            /// </summary>
            public static readonly string DealType = "DealType";
          /// <summary>
          /// 中债估值
          /// </summary>
            public static readonly string CCDCValuation = "CCDCValuation"; 
            /// <summary>
            /// Codes are in FieldsEnum.CrossVenues; its Inner "2" shares a string with InternalFlag
            /// Internal and other "2" codes, so the key has to be checked first.
            /// </summary>
            public static readonly string CrossVenues = "CrossVenues";
            /// <summary>
            /// Codes are in FieldsEnum.RiskManualCk, "Y" and "N".
            /// </summary>
            public static readonly string RiskManualCk = "RiskManualCk";
            /// <summary>
            /// 机构ID
            /// </summary>
            public static readonly string InstitutionID = "InstitutionID";
            public static readonly string InstitutionName = "InstitutionName";
            /// <summary>
            /// TraderID and TraderName are separate from UserID, UserName and PartyID; this class
            /// links none of them.
            /// </summary>
            public static readonly string TraderID = "TraderID";
            public static readonly string TraderName = "TraderName";
            /// <summary>
            /// Takes the "Y"/"N" codes in FieldsEnum.ShowTrader.
            /// </summary>
            public static readonly string ShowTrader = "ShowTrader";
            /// <summary>
            /// 角色名称
            /// </summary>
            public static readonly string RoleName = "RoleName";
            /// <summary>
            /// 更新时间
            /// </summary>
            public static readonly string UpdateTime = "UpdateTime";
            /// <summary>
            /// 更新人
            /// </summary>
            public static readonly string UpdateUser = "UpdateUser";
            /// <summary>
            /// 同步标志位
            /// </summary>
            public static readonly string SynchFlag = "SynchFlag";
            /// <summary>
            /// 业务类型标志
            /// </summary>
            public static readonly string BizTypeID = "BizTypeID";

            /// <summary>
            /// 承销标识
            /// </summary>
            public static readonly string SalesAgentFlag = "SalesAgentFlag";
            /// <summary>
            /// 角色标识
            /// </summary>
            public static readonly string RoleID = "RoleID";
            /// <summary>
            /// These keys store the originating machine's details as plain strings; no format is
            /// enforced here.
            /// </summary>
            public static readonly string OrigOrdPrice = "OrigOrdPrice";
            public static readonly string MacID = "MacID";
            public static readonly string PublishIP = "PublishIP";
            public static readonly string InsideIP = "InsideIP";
            public static readonly string HardDiskID = "HardDiskID";
            /// <summary>
            /// A separate key from SalesAgentFlag, so the two sides of a trade each keep their own
            /// value.
            /// </summary>
            public static readonly string CounterpartySalesAgentFlag = "CounterpartySalesAgentFlag";
            /// <summary>
            /// 成交回报标志，告诉网关回来的是订单回执还是发起成交，
            /// 网关判断：双报价没有成交回执（做市），双计价有订单回执及成交。
            /// </summary>
            public static readonly string BrokerExecID = "BrokerExecID";
            /// <summary>
            /// 指定发送交易所  20170912这个字段随cdh走 gw就不需要发逻辑更改了
            /// </summary>
            public static readonly string AppointedID = "AppointedID";
            /// <summary>
            /// 发起人ID
            /// </summary>
            public static readonly string InitiatorID = "InitiatorID";
            /// <summary>
            /// 发起人子ID
            /// </summary>
            public static readonly string InitiatorSubID = "InitiatorSubID";
            /// <summary>
            /// 对手方全称名称
            /// </summary>
            public static readonly string CounterPartyFullName = "CounterPartyFullName";
            /// <summary>
            /// 原始结算类型
            /// 1 = T+0  2=T+1
            /// </summary>
            public static readonly string OrigSettlType = "OrigSettlType";
            /// <summary>
            /// 线程超时
            /// </summary>
            public static readonly string IocTimeOut = "IocTimeOut";


            /// <summary>
            /// The Ioc keys mirror Price, VenueTypeGW and Venues under their own names, so a
            /// message can hold both sets without one overwriting the other.
            /// </summary>
            public static readonly string IocPrice = "IocPrice";
            public static readonly string IocVenueTypeGW = "IocVenueTypeGW";
            public static readonly string IocVenues = "IocVenues";

            /// <summary>
            /// 主动方订单来源
            /// </summary>
            public static readonly string PartyOrderSource = "PartyOrderSource";

            /// <summary>
            /// 对手方订单来源
            /// </summary>
            public static readonly string CounterPartyOrderSource = "CounterPartyOrderSource";

            /// <summary>
            /// 角色类型
            /// </summary>
            public static readonly string RoleType = "RoleType";
            /// <summary>
            /// 交易方向
            /// </summary>
            public static readonly string TransType = "TransType";
            /// <summary>
            /// 更新字段
            /// </summary>
            public static readonly string UpdateFiled = "UpdateFiled";
            /// <summary>
            /// 零日增加CN2全称字段
            /// </summary>
            public static readonly string BridgecounterPartyFullName = "BridgecounterPartyFullName";
            /// <summary>
            /// 隐藏显示订单
            /// </summary>
            public static readonly string HandlInst = "HandlInst";

            /// <summary>
            /// 记录数
            /// </summary>
            public static readonly string RecordNum = "RecordNum";

            /// <summary>
            /// SendingTime is a body key here; ExecutionAcknowledgement keeps its own header as a
            /// separate object, which this key does not touch.
            /// </summary>
            public static readonly string SendingTime = "SendingTime";
            public static readonly string LocalTime = "LocalTime";

            /// <summary>
            /// StrategyOrderVenues and CounterPartyVenues are separate from Venues; only
            /// CounterPartyVenues has a code set in FieldsEnum.
            /// </summary>
            public static readonly string StrategyOrderVenues = "StrategyOrderVenues";
            public static readonly string CounterPartyVenues = "CounterPartyVenues";

            /// <summary>
            /// Y主委托, N子委托
            /// </summary>
            public static readonly string ParentFlag = "ParentFlag";

            /// <summary>
            /// 唯一标识
            /// </summary>
            public static readonly string DcsexecID = "DcsexecID";
            /// <summary>
            /// A separate key from ParentFlag, whose "Y"/"N" codes are in FieldsEnum.ParentFlag.
            /// </summary>
            public static readonly string ParentFlagQty = "ParentFlagQty";
            /// <summary>
            /// 网关动作标识
            /// 1：行情过期 2：交易过期
            /// </summary>
            public static readonly string ActionFlag = "ActionFlag";
            /// <summary>
            /// 执行方式的原因
            /// </summary>
            public static readonly string ExecTypeReason = "ExecTypeReason";
            /// <summary>
            /// 撮合时间(成交时间)
            /// </summary>
            public static readonly string TradeTime = "TradeTime";
            
            /// <summary>
            /// 交易方式
            /// </summary>
            public static readonly string TradeMethod = "TradeMethod";
            /// <summary>
            /// 发送成交时间
            /// </summary>
            public static readonly string Info6 = "Info6";
            /// <summary>
            /// 报价下发时间
            /// </summary>
            public static readonly string Info7 = "Info7";
            /// <summary>
            /// 发送成交时间减去撮合时间
            /// </summary>
            public static readonly string Info8 = "Info8";
            /// <summary>
            /// 发送成交时间减去报价下发时间
            /// </summary>
            public static readonly string Info9 = "Info9";
            /// <summary>
            /// 询价返回时间
            /// </summary>
            public static readonly string Info10 = "Info10";

            /// <summary>
            /// 一档报价价格
            /// </summary>
            public static readonly string B1 = "B1"; 
            /// <summary>
            /// 一档报价价格
            /// </summary>
            public static readonly string A1 = "A1"; 
            /// <summary>
            /// 0市场报价价格
            /// </summary>
            public static readonly string B0 = "B0"; 
            /// <summary>
            /// 2市场报价价格
            /// </summary>
            public static readonly string B2 = "B2"; 
            /// <summary>
            /// 五档行情买价
            /// </summary>
            public static readonly string M5b1 = "M5b1"; 
            /// <summary>
            /// 五档行情卖价
            /// </summary>
            public static readonly string M5a1 = "M5a1"; 
            /// <summary>
            /// 2市场报价价格
            /// </summary>
            public static readonly string A2 = "A2"; 
            /// <summary>
            /// 0市场报价价格
            /// </summary>
            public static readonly string A0 = "A0"; 
            /// <summary>
            /// 三方实时报价价差
            /// </summary>
            public static readonly string Vs = "Vs";

            /// <summary>
            /// 头
            /// </summary>
            public static readonly string StandardHeader = "StandardHeader";
            /// <summary>
            /// 尾
            /// </summary>
            public static readonly string StandardTrailer = "StandardTrailer";


            /// <summary>
            /// 销售编号
            /// </summary>
            public static readonly string SalesID = "SalesID";
            /// <summary>
            /// 销售名称
            /// </summary>
            public static readonly string SalesName = "SalesName";
            /// <summary>
            /// 交易方式选择
            /// </summary>
            public static readonly string FolderName = "FolderName";

        }

        /// <summary>
        /// Every nested class here is named after a key in Fields and lists strings that key may
        /// hold. The values are static readonly strings, so they cannot be switch case labels;
        /// comparisons go through Equals or ==, and with the default string comparison "odm" does
        /// not match "ODM". Codes repeat between classes, so a value read from a message is only
        /// meaningful after checking which key it came from.
        /// </summary>
        public static class FieldsEnum
        {
            /// <summary>
            /// The three codes ExecutionAcknowledgement's ExecAckStatus property can be compared
            /// against; the property returns a string, so compare with these strings rather than
            /// parsing a number.
            /// </summary>
            public static class ExecAckStatus
            {
                /// <summary>
                /// The same three values are listed in the comment on Fields.ExecAckStatus;
                /// changing a code here needs that comment and every sender and reader kept in
                /// step.
                /// </summary>
                public static readonly string RECEIVED = "0";
                public static readonly string ACCEPTED = "1";
                public static readonly string REJECTED = "2";
            }

            /// <summary>
            /// Codes are not in numeric or lifecycle order, and they are strings, so sorting them
            /// as text puts "18" and "19" before "2".
            /// </summary>
            public static class TradSesStatus
            {
                /// <summary>
                /// START is "7" and OPEN is "2"; a "next status is greater" check on these strings
                /// would not follow the order they are listed in.
                /// </summary>
                public static readonly string START = "7";
                public static readonly string OPEN = "2";
                public static readonly string BREAK = "8";
                public static readonly string CLOSED = "3";
                public static readonly string ENDED = "9";
                /// <summary>
                /// The three two-digit codes are separate values, not combinations of the one-digit
                /// ones.
                /// </summary>
                public static readonly string CQSTIME = "18";
                public static readonly string CQETIME = "22";
                public static readonly string CMSTIME = "19";
            }

            /// <summary>
            /// Gateway type codes. Most share a spelling with a code in Venues, but CDH, SOR and
            /// INNER appear only here, and ManualBroker is spelled differently from Venues.MANUAL.
            /// </summary>
            public static class VenueTypeGW
            {
                public static readonly string CDH = "CDH";
                public static readonly string SOR = "SOR";
                public static readonly string IDB = "IDB";
                public static readonly string ODM = "ODM";
                public static readonly string QDMESP = "QDMESP";
                public static readonly string NDM = "NDM";
                public static readonly string QDM = "QDM";
                public static readonly string INNER = "INNER";
                public static readonly string HTQDM = "HTQDM";
                public static readonly string TBOOK = "TBOOK";//自有的做市订单簿
                /// <summary>
                /// Its value "ManualBroker" is not equal to Venues.MANUAL ("MANUAL"), so a string
                /// match between the two keys fails for the manual case.
                /// </summary>
                public static readonly string ManualBroker = "ManualBroker"; // 手工代发
                public static readonly string OFFLINE = "OFFLINE";
            }
            /// <summary>
            /// Venue codes for Fields.Venues. Some, such as TPSC, CNEX, CCTB, PTCN, CTTJ, QUANT and
            /// MANUAL, have no same-spelled entry in VenueTypeGW.
            /// </summary>
            public static class Venues
            {
                public static readonly string TPSC = "TPSC";//上交所
                public static readonly string CNEX = "CNEX";//深交所
                public static readonly string CCTB = "CCTB";// 机构间报价系统
                public static readonly string PTCN = "PTCN";// 专业投资者交易系统
                public static readonly string CTTJ = "CTTJ";// 发送给债通
                public static readonly string IDB = "IDB";//IDB
                public static readonly string ODM = "ODM";//ODM
                public static readonly string QDMESP = "QDMESP";//ESP
                public static readonly string NDM = "NDM";//自动成交的 场所
                public static readonly string QDM = "QDM";//QDM
                public static readonly string QUANT = "QUANT";// 量化报价平台
                /// <summary>
                /// Equal to CounterPartyVenues.MANUAL, so these two compare equal as strings.
                /// </summary>
                public static readonly string MANUAL = "MANUAL";// 手工代发
                public static readonly string HTQDM = "HTQDM"; // 机器人对标点报价发布平台

                public static readonly string TBOOK = "TBOOK";//自有的做市订单簿
                public static readonly string OFFLINE = "OFFLINE";
            }
            /// <summary>
            /// Digit codes for Fields.MDBookType, matching the numbers in that key's comment:
            /// QDMESP "123", QDMESPZ "124", QDM "201", ODM "202".
            /// </summary>
            public static class MDBookType
            {
                public static readonly string QDMESP = "123";
                public static readonly string QDMESPZ = "124";
                public static readonly string QDM = "201";
                public static readonly string ODM = "202";
            }

            /// <summary>
            /// Subscribe "1" and Unsubscribe "2" are the only named codes for
            /// Fields.SubscriptionRequestType.
            /// </summary>
            public static class SubscriptionRequestType
            {
                public static readonly string Subscribe = "1";
                public static readonly string Unsubscribe = "2";
            }

            /// <summary>
            /// Holds a single named code; any other string stored under Fields.MarketIndicator
            /// matches no constant here.
            /// </summary>
            public static class MarketIndicator
            {
                /// <summary>
                /// 债券
                /// </summary>
                public static readonly string Bond = "4";
            }
            /// <summary>
            /// Letter codes for Fields.SecurityType; the two values differ only in their middle
            /// letter.
            /// </summary>
            public static class SecurityType
            {               
                public static readonly string Interest_Rate = "BNC";
              
                public static readonly string Credit_Bond = "BOC";
            }

            /// <summary>
            /// Four codes, "1" to "4"; the first two match the numbers given in the comment on
            /// Fields.OrigSettlType.
            /// </summary>
            public static class SettlType
            {
                public static readonly string T0 = "1";
                public static readonly string T1 = "2";

                public static readonly string Tom0 = "3";
                public static readonly string Tom1 = "4";
            }

            /// <summary>
            /// Two codes, Bid "1" and Ofr "2", for Fields.Side.
            /// </summary>
            public static class Side
            {
                public static readonly string Bid = "1";
                public static readonly string Ofr = "2";
            }

            /// <summary>
            /// Letter codes for New, Update and Canceled, digit codes for Confirmed, Refuse and
            /// Refuse_Ack; all six live in the same field, so a value is one of these strings, not
            /// a letter plus a digit.
            /// </summary>
            public static class QuoteTransType
            {
                /// <summary>
                /// N
                /// </summary>
                public static readonly string New = "N";
                /// <summary>
                /// R
                /// </summary>
                public static readonly string Update = "R";
                /// <summary>
                /// C
                /// </summary>
                public static readonly string Canceled = "C";

                /// <summary>
                /// 1
                /// </summary>
                public static readonly string Confirmed = "1";
                /// <summary>
                /// 2
                /// </summary>
                public static readonly string Refuse = "2";
                /// <summary>
                /// 3
                /// </summary>
                public static readonly string Refuse_Ack = "3";
            }
            /// <summary>
            /// Market "1" and Limit "2"; these are the same strings as Side Bid and Ofr.
            /// </summary>
            public static class OrdType
            {

                /// <summary>
                /// 1 = Market
                /// </summary>
                public static readonly string Market = "1";
                /// <summary>
                /// 2 = Limit
                /// </summary>
                public static readonly string Limit = "2";
            }

            /// <summary>
            /// Eight codes. New "0", Partially_filled "2", Canceled "4", Rejected "5", Invalid "8"
            /// and Expired "21" are digits, Pending_New is "N" and Freezed is "I", so parsing the
            /// value to an integer throws or fails for two of them.
            /// </summary>
            public static class OrdStatus
            {
                /// <summary>
                /// 14向交易系统发送指令中
                /// </summary>
                public static readonly string Pending_New = "N";
                /// <summary>
                /// 0新建
                /// </summary>
                public static readonly string New = "0";
                /// <summary>
                /// 2成交
                /// </summary>
                public static readonly string Partially_filled = "2";
                /// <summary>
                /// 4取消
                /// </summary>
                public static readonly string Canceled = "4";
                /// <summary>
                /// I冻结   退回修改或者暂挂中  冻结后不可修改或者撤单
                /// </summary>
                public static readonly string Freezed = "I";
                /// <summary>
                /// 5拒绝
                /// </summary>
                public static readonly string Rejected = "5";
                /// <summary>
                /// 8非法
                /// </summary>
                public static readonly string Invalid = "8";
                /// <summary>
                /// 21过期
                /// </summary>
                public static readonly string Expired = "21";

            }

            /// <summary>
            /// Three codes for Fields.ExecType: Trade "F", Rejected "5", Canceled "4"; the digit
            /// ones equal OrdStatus Rejected and Canceled.
            /// </summary>
            public static class ExecType
            {
                /// <summary>
                /// F完全成交
                /// </summary>
                public static readonly string Trade = "F";
                /// <summary>
                /// 5拒绝
                /// </summary>
                public static readonly string Rejected = "5";
                /// <summary>
                /// 4取消
                /// </summary>
                public static readonly string Canceled = "4";
            }

            /// <summary>
            /// Day "0" and IOC "3" are digits, GFT is "A".
            /// </summary>
            public static class TimeInForce
            {

                /// <summary>
                /// 当日有效
                /// </summary>
                public static readonly string Day = "0";
                /// <summary>
                /// IOC
                /// </summary>
                public static readonly string IOC = "3";
                /// <summary>
                /// GFT
                /// </summary>
                public static readonly string GFT = "A";
            }

            /// <summary>
            /// External "1", Internal "2", for Fields.InternalFlag.
            /// </summary>
            public static class InternalFlag
            {

                /// <summary>
                /// 1-对外
                /// </summary>
                public static readonly string External = "1";
                /// <summary>
                /// 2-内部
                /// </summary>
                public static readonly string Internal = "2";
            }

            /// <summary>
            /// Three codes, "0" to "2", for Fields.BargainFlag.
            /// </summary>
            public static class BargainFlag
            {
                /// <summary>
                /// 零星
                /// </summary>
                public static readonly string Zero_Star = "0";
                /// <summary>
                /// 一星
                /// </summary>
                public static readonly string One_Star = "1";
                /// <summary>
                /// 两星
                /// </summary>
                public static readonly string Two_Star = "2";
            }

            /// <summary>
            /// OCO "1" and Bale "2", for Fields.OCOFlag.
            /// </summary>
            public static class OCOFlag
            {
                /// <summary>
                /// OCO
                /// </summary>
                public static readonly string OCO = "1";
                /// <summary>
                /// 单笔
                /// </summary>
                public static readonly string Bale = "2";
            }

            /// <summary>
            /// Only two codes are named, Terminals "0" and API "2", while the comment on
            /// Fields.Terminal lists more numbers; a value such as "1" matches neither constant.
            /// </summary>
            public static class Terminal
            {
                /// <summary>
                /// 终端
                /// </summary>
                public static readonly string Terminals = "0";
                /// <summary>
                /// API
                /// </summary>
                public static readonly string API = "2";
            }

            /// <summary>
            /// Whole "1" and None "0" for Fields.WholeFlag.
            /// </summary>
            public static class WholeFlag
            {
                /// <summary>
                /// 整单成交
                /// </summary>
                public static readonly string Whole = "1";
                /// <summary>
                /// This None is "0", while VenuesSelectF.None is "1"; a shared member name does not
                /// mean a shared value.
                /// </summary>
                public static readonly string None = "0";
            }

            /// <summary>
            /// Four digit codes for Fields.VenuesSelectF, listed in order "1" to "4".
            /// </summary>
            public static class VenuesSelectF
            {
                public static readonly string None = "1";
                public static readonly string Default = "2";
                public static readonly string SelfSelection = "3";
                public static readonly string RandomVenues = "4";

            }
            /// <summary>
            /// InterDealFlag "1", ExternalDealFlag "2", for Fields.DealType.
            /// </summary>
            public static class DealType
            {
                /// <summary>
                /// 机构间
                /// </summary>
                public static readonly string InterDealFlag = "1";
                /// <summary>
                /// 对外成交
                /// </summary>
                public static readonly string ExternalDealFlag = "2";
            }
            /// <summary>
            /// All "1", Inner "2", InnerXBond "3", for Fields.CrossVenues.
            /// </summary>
            public static class CrossVenues
            {
                public static readonly string All = "1";           
                public static readonly string Inner = "2";               
                public static readonly string InnerXBond = "3"; 
            }
            /// <summary>
            /// "Y"/"N" codes for Fields.RiskManualCk; ShowTrader and ParentFlag use the same two
            /// strings for their own keys.
            /// </summary>
            public static class RiskManualCk
            {
                public static readonly string Y = "Y";               
                public static readonly string N = "N";               
            }
            /// <summary>
            /// 展示交易员标志
            /// </summary>
            public static class ShowTrader
            {
                /// <summary>
                /// Same strings as RiskManualCk and ParentFlag; only the key tells which flag a "Y"
                /// belongs to.
                /// </summary>
                public static readonly string Y = "Y";
                public static readonly string N = "N";
            }
            /// <summary>
            /// Letter codes for Fields.SynchFlag: "Y" when done, "S" and "C" for the two waiting
            /// sides.
            /// </summary>
            public static class SynchFlag
            {
                /// <summary>  同步完成 </summary>
                public static readonly string Accomplish = "Y";
                /// <summary> 主报价方同步等待 </summary>
                public static readonly string PendingParty = "S";
                /// <summary> 对手报价方同步等待 </summary>
                public static readonly string PendingCounterParty = "C";
            }

            /// <summary>
            /// Three sources for Fields.PartyOrderSource, each also present, same spelling, in
            /// CounterPartyOrderSource.
            /// </summary>
            public static class PartyOrderSource
            {
                public static readonly string TBOOK = "TBOOK";
                public static readonly string IDB = "IDB";
                public static readonly string QUANT = "QUANT";
            }

            /// <summary>
            /// A wider set than PartyOrderSource; it adds venue codes spelled as in Venues, plus
            /// MARKET.
            /// </summary>
            public static class CounterPartyOrderSource
            {
                public static readonly string TBOOK = "TBOOK";
                public static readonly string IDB = "IDB";
                public static readonly string QUANT = "QUANT";
                public static readonly string ODM = "ODM";
                public static readonly string QDMESP = "QDMESP";
                public static readonly string TPSC = "TPSC";
                public static readonly string CTTJ = "CTTJ";
                public static readonly string CNEX = "CNEX";
                public static readonly string CCTB = "CCTB";
                public static readonly string PTCN = "PTCN";

                /// <summary>
                /// MARKET is not a code in Venues or VenueTypeGW, though CounterPartyVenues has the
                /// same string.
                /// </summary>
                public static readonly string MARKET = "MARKET";
            }

            /// <summary>
            /// Its values, "SalesAgentFlag" and "SelfDealsFlag", are codes stored under
            /// Fields.RoleType; the first happens to equal the Fields.SalesAgentFlag key string,
            /// but here it is a value, not a key.
            /// </summary>
            public static class RoleType
            {
                /// <summary>
                /// 承销
                /// </summary>
                public static readonly string SalesAgentFlag = "SalesAgentFlag";
                /// <summary>
                /// 自营
                /// </summary>
                public static readonly string SelfDealsFlag = "SelfDealsFlag";
            }
            /// <summary>
            /// Single-letter codes for Fields.TransType: Add "A", Update "U", Resend "S", Delete
            /// "D".
            /// </summary>
            public static class TransType
            {
                /// <summary>
                /// 新增
                /// </summary>
                public static readonly string Add = "A";
                /// <summary>
                /// 更新
                /// </summary>
                public static readonly string Update = "U";
                /// <summary>
                /// 重发
                /// </summary>
                public static readonly string Resend = "S";
                /// <summary>
                /// 删除
                /// </summary>
                public static readonly string Delete = "D";
            }
            /// <summary>
            /// Hide "1" and Show "2", for Fields.HandlInst.
            /// </summary>
            public static class HandlInst
            {
                /// <summary>
                /// 隐藏
                /// </summary>
                public static readonly string Hide = "1"; 
                /// <summary>
                /// 显示
                /// </summary>
                public static readonly string Show = "2"; 
            }

            /// <summary>
            /// Codes for Fields.CounterPartyVenues; SALESAGENT and SELFDEALS appear only here, in
            /// upper case, unlike the RoleType values.
            /// </summary>
            public static class CounterPartyVenues
            {
                public static readonly string IDB = "IDB";
                public static readonly string MANUAL = "MANUAL";
                public static readonly string MARKET = "MARKET";
                public static readonly string SALESAGENT = "SALESAGENT";
                public static readonly string SELFDEALS = "SELFDEALS";
                public static readonly string TPSC = "TPSC";
                public static readonly string CTTJ = "CTTJ";
                public static readonly string CNEX = "CNEX";
                public static readonly string CCTB = "CCTB";
                public static readonly string PTCN = "PTCN";
                public static readonly string ODM = "ODM";
                public static readonly string QDMESP = "QDMESP";
                public static readonly string QUANT = "QUANT";
            }

            /// <summary>
            /// Y主委托, N子委托
            /// </summary>
            public static class ParentFlag
            {
                /// <summary>
                /// Same "Y"/"N" strings as RiskManualCk and ShowTrader; only the key tells them
                /// apart.
                /// </summary>
                public static readonly string Y = "Y";
                public static readonly string N = "N";
            }

            /// <summary>
            /// Five codes for Fields.TradeMethod; the values "1", "4", "30", "50", "60" are not
            /// consecutive, so a range check over them would take in unlisted codes.
            /// </summary>
            public static class TradeMethod
            {
                public static readonly string SendNegotiate = "1";
                public static readonly string SendRFQ = "4";
                public static readonly string ReceivedNegotiate = "30";
                public static readonly string ReceivedRFQ = "50";
                /// <summary>
                /// Unknown "60" is an ordinary code like the others; a field with no value stored
                /// is a different case and does not equal it.
                /// </summary>
                public static readonly string Unknown = "60";
            }
        }
    }
}

using System.Collections.Generic;

namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// A market-data result message with a header, a trailer and a list of entries.
    /// </summary>
    public class GarrizaBondRstMsg
    {

        private string _MDBookType;
        /// <summary>
        /// 订单ID
        /// </summary>
        public string MDBookType
        {
            get { return _MDBookType; }
            set { _MDBookType = value; }
        }
        /// <summary>
        /// 订单ID
        /// </summary>
        public List<NoMDEntrie> NoMDEntries
        {
            get { return _NoMDEntries; }
            set { _NoMDEntries = value; }
        }

        /// <summary>
        /// NoMDEntries starts as an empty list, so it is non-null unless a caller assigns null.
        /// </summary>
        private List<NoMDEntrie> _NoMDEntries = new List<NoMDEntrie>();

        private string _ClOrdID;
        /// <summary>
        /// 订单ID
        /// </summary>
        public string ClOrdID
        {
            get { return _ClOrdID; }
            set { _ClOrdID = value; }
        }
        /// <summary>
        /// Market Indicator
        /// </summary>
        private string _MarketIndicator;
        /// <summary>
        /// Market Indicator
        /// </summary>
        public string MarketIndicator
        {
            get { return _MarketIndicator; }
            set { _MarketIndicator = value; }
        }

        /// <summary>
        /// StandardHeader starts as an empty list. StandardTrailer below has no initializer and
        /// starts as null.
        /// </summary>
        private List<string> _StandardHeader = new List<string>();
        /// <summary>
        /// 默认数据
        /// </summary>
        public List<string> StandardHeader
        {
            get { return _StandardHeader; }
            set { _StandardHeader = value; }
        }
        /// <summary>
        /// 默认数据
        /// </summary>
        private List<string> _StandardTrailer;
        /// <summary>
        /// 默认数据
        /// </summary>
        public List<string> StandardTrailer
        {
            get { return _StandardTrailer; }
            set { _StandardTrailer = value; }
        }
        /// <summary>
        /// 债券代码
        /// </summary>
        private string _Symbol;
        /// <summary>
        /// 债券代码
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set { _Symbol = value; }
        }
        /// <summary>
        /// 债券代码
        /// </summary>
        private string _SecurityID;
        /// <summary>
        /// 债券代码
        /// </summary>
        public string SecurityID
        {
            get { return _SecurityID; }
            set { _SecurityID = value; }
        }
        /// <summary>
        /// 报单时间
        /// </summary>
        private string _SendingTime;
        /// <summary>
        /// 报单时间
        /// </summary>
        public string SendingTime
        {
            get { return _SendingTime; }
            set { _SendingTime = value; }
        }
        /// <summary>
        /// Venue类型代码
        /// </summary>
        private string _VenueTypeGW;
        /// <summary>
        /// Venue类型代码
        /// </summary>
        public string VenueTypeGW
        {
            get { return _VenueTypeGW; }
            set { _VenueTypeGW = value; }
        }
    }

    /// <summary>
    /// One market-data entry. Every field is kept as a string, including prices, sizes, times and
    /// codes, so callers must parse each one and handle null or empty text.
    /// </summary>
    public class NoMDEntrie
    {
		/// <summary>
		/// 条目上传日期
		/// </summary>
		private string _MDEntryDate;
		/// <summary>
		/// 条目上传日期
		/// </summary>
		public string MDEntryDate
		{
			get { return _MDEntryDate; }
			set { _MDEntryDate = value; }
		}
        /// <summary>
        /// 每个市场行情条目的 MD ID 标志符。最多达 40 个字符。
        /// </summary>
        private string _MDEntryID;
        /// <summary>
        /// 每个市场行情条目的 MD ID 标志符。最多达 40 个字符。
        /// </summary>
        public string MDEntryID
        {
            get { return _MDEntryID; }
            set { _MDEntryID = value; }
        }
        /// <summary>
        /// 净价报价（去掉应计利息）
        /// </summary>
        private string _MDEntryPx;
        /// <summary>
        /// 净价报价（去掉应计利息）
        /// </summary>
        public string MDEntryPx
        {
            // MDEntryPx and NetPrice are separate fields. Reading one as the other is not
            // interchangeable.
            get { return _MDEntryPx; }
            set { _MDEntryPx = value; }
        }
        /// <summary>
        /// 成交净价
        /// </summary>
        private string _NetPrice;
        /// <summary>
        /// 成交净价
        /// </summary>
        public string NetPrice
        {
            get { return _NetPrice; }
            set { _NetPrice = value; }
        }
        /// <summary>
        /// 报价量（单位：万）
        /// </summary>
        private string _MDEntrySize;
        /// <summary>
        /// 报价量（单位：万）
        /// </summary>
        public string MDEntrySize
        {
            get { return _MDEntrySize; }
            set { _MDEntrySize = value; }
        }
        /// <summary>
        /// 成交量
        /// </summary>
        private string _TradeVolume;
        /// <summary>
        /// 成交量
        /// </summary>
        public string TradeVolume
        {
            get { return _TradeVolume; }
            set { _TradeVolume = value; }
        }
        /// <summary>
        /// 商家输入报价的时间比如HHMMSSms
        /// </summary>
        private string _MDEntryTime;
        /// <summary>
        /// 商家输入报价的时间比如HHMMSSms
        /// </summary>
        public string MDEntryTime
        {
            get { return _MDEntryTime; }
            set { _MDEntryTime = value; }
        }
        /// <summary>
        /// 0:MD_ENTRY_TYPE_BID
        ///1:MD_ENTRY_TYPE_OFFER
        ///2:MD_ENTRY_TYPE_TRADE
        /// </summary>
        private string _MDEntryType;
        /// <summary>
        /// 0:MD_ENTRY_TYPE_BID
        ///1:MD_ENTRY_TYPE_OFFER
        ///2:MD_ENTRY_TYPE_TRADE
        /// </summary>
        public string MDEntryType
        {
            // The type code decides how a caller reads the entry: bid, offer or trade, as listed
            // above.
            get { return _MDEntryType; }
            set { _MDEntryType = value; }
        }
        /// <summary>
        /// 查询请求ID，最多20个字符
        /// </summary>
        private string _MDReqID;
        /// <summary>
        /// 查询请求ID，最多20个字符
        /// </summary>
        public string MDReqID
        {
            get { return _MDReqID; }
            set { _MDReqID = value; }
        }
        /// <summary>
        /// 0：正常；5：交易完成，取消；6：交易完成，失效；7：取消；8：失效；9：交易完成
        /// </summary>
        private string _QuoteStatus;
        /// <summary>
        /// 0：正常；5：交易完成，取消；6：交易完成，失效；7：取消；8：失效；9：交易完成
        /// </summary>
        public string QuoteStatus
        {
            // Status codes other than 0 mark the quote as finished or cancelled. The code is not
            // checked here.
            get { return _QuoteStatus; }
            set { _QuoteStatus = value; }
        }
        /// <summary>
        /// 结算方式
        /// </summary>
        private string _SettleType;
        /// <summary>
        /// 结算方式
        /// </summary>
        public string SettleType
        {
            get { return _SettleType; }
            set { _SettleType = value; }
        }
        /// <summary>
        /// 实盘报价标签
        /// </summary>
        private string _FirmFlag;
        /// <summary>
        /// 实盘报价标签
        /// </summary>
        public string FirmFlag
        {
            get { return _FirmFlag; }
            set { _FirmFlag = value; }
        }
        /// <summary>
        /// 内部报价标签
        /// </summary>
        private string _InternalFlag;
        /// <summary>
        /// 内部报价标签
        /// </summary>
        public string InternalFlag
        {
            get { return _InternalFlag; }
            set { _InternalFlag = value; }
        }
        /// <summary>
        /// 专用报价标签
        /// </summary>
        private string _BargainFlag;
        /// <summary>
        /// 专用报价标签
        /// </summary>
        public string BargainFlag
        {
            get { return _BargainFlag; }
            set { _BargainFlag = value; }
        }
        /// <summary>
        /// OCO标识
        /// </summary>
        private string _OCOFlag;
        /// <summary>
        /// OCO标识
        /// </summary>
        public string OCOFlag
        {
            get { return _OCOFlag; }
            set { _OCOFlag = value; }
        }
        /// <summary>
        /// 全价报价
        /// </summary>
        private string _DirtyPrice;
        /// <summary>
        /// 全价报价
        /// </summary>
        public string DirtyPrice
        {
            get { return _DirtyPrice; }
            set { _DirtyPrice = value; }
        }
        /// <summary>
        /// 剩余未匹配数量
        /// </summary>
        private string _UnMatchQty;
        /// <summary>
        /// 剩余未匹配数量
        /// </summary>
        public string UnMatchQty
        {
            // UnMatchQty is text. Parse it before doing any size arithmetic.
            get { return _UnMatchQty; }
            set { _UnMatchQty = value; }
        }
        /// <summary>
        /// 清算方式 
        ///0：双边净额 
        ///1：双边全额 
        ///2：集中清算 
        ///3：第三方双边净额 
        ///4：第三方双边全额
        /// </summary>
        private string _ClearingMethod;
        /// <summary>
        /// 清算方式 
        ///0：双边净额 
        ///1：双边全额 
        ///2：集中清算 
        ///3：第三方双边净额 
        ///4：第三方双边全额
        /// </summary>
        public string ClearingMethod
        {
            get { return _ClearingMethod; }
            set { _ClearingMethod = value; }
        }
        /// <summary>
        /// 交割方式(券款交割方式,款券交割方式,代理行信息) 
        ///DVP：券款对付，券款得依照次序交割，先票后款 
        ///NPB：净额结算 
        ///FOP:款券对付，款券得依照次序交割，先
        /// </summary>
        private string _DeliveryType;
        /// <summary>
        /// 交割方式(券款交割方式,款券交割方式,代理行信息) 
        ///DVP：券款对付，券款得依照次序交割，先票后款 
        ///NPB：净额结算 
        ///FOP:款券对付，款券得依照次序交割，先
        /// </summary>
        public string DeliveryType
        {
            get { return _DeliveryType; }
            set { _DeliveryType = value; }
        }
        /// <summary>
        /// 机构ID
        /// </summary>
        private string _InstitutionID;
        /// <summary>
        /// 机构ID
        /// </summary>
        public string InstitutionID
        {
            get { return _InstitutionID; }
            set { _InstitutionID = value; }
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        private string _InstitutionName;
        /// <summary>
        /// 机构名称
        /// </summary>
        public string InstitutionName
        {
            get { return _InstitutionName; }
            set { _InstitutionName = value; }
        }
        /// <summary>
        /// 发起方交易员ID
        /// </summary>
        private string _TraderID;
        /// <summary>
        /// 发起方交易员ID
        /// </summary>
        public string TraderID
        {
            get { return _TraderID; }
            set { _TraderID = value; }
        }
        /// <summary>
        /// 交易员名称
        /// </summary>
        private string _TraderName;
        /// <summary>
        /// 交易员名称
        /// </summary>
        public string TraderName
        {
            get { return _TraderName; }
            set { _TraderName = value; }
        }
        /// <summary>
        /// 展示交易员标识
        /// </summary>
        private string _ShowTrader;
        /// <summary>
        /// 展示交易员标识
        /// </summary>
        public string ShowTrader
        {
            get { return _ShowTrader; }
            set { _ShowTrader = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        private string _PartyID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string PartyID
        {
            get { return _PartyID; }
            set { _PartyID = value; }
        }
        /// <summary>
        /// 报价用户名称
        /// </summary>
        private string _PartyName;
        /// <summary>
        /// 报价用户名称
        /// </summary>
        public string PartyName
        {
            get { return _PartyName; }
            set { _PartyName = value; }
        }
        /// <summary>
        /// 报价交易账户
        /// </summary>
        private string _PartySubID;
        /// <summary>
        /// 报价交易账户
        /// </summary>
        public string PartySubID
        {
            get { return _PartySubID; }
            set { _PartySubID = value; }
        }
        /// <summary>
        /// 报价交易账户名称
        /// </summary>
        private string _PartySubName;
        /// <summary>
        /// 报价交易账户名称
        /// </summary>
        public string PartySubName
        {
            get { return _PartySubName; }
            set { _PartySubName = value; }
        }
        /// <summary>
        /// 询价用户ID（被报价用户代码）
        /// </summary>
        private string _CounterPartyID;
        /// <summary>
        /// 询价用户ID（被报价用户代码）
        /// </summary>
        public string CounterPartyID
        {
            get { return _CounterPartyID; }
            set { _CounterPartyID = value; }
        }
        /// <summary>
        /// 询价用户名称（被报价用户名称）
        /// </summary>
        private string _CounterPartyName;
        /// <summary>
        /// 询价用户名称（被报价用户名称）
        /// </summary>
        public string CounterPartyName
        {
            get { return _CounterPartyName; }
            set { _CounterPartyName = value; }
        }
        /// <summary>
        /// 询价交易账户,被报价用户交易账户
        /// </summary>
        private string _CounterPartySubID;
        /// <summary>
        /// 询价交易账户,被报价用户交易账户
        /// </summary>
        public string CounterPartySubID
        {
            get { return _CounterPartySubID; }
            set { _CounterPartySubID = value; }
        }
        /// <summary>
        /// 询价交易账户名称,被报价用户交易账户名称
        /// </summary>
        private string _CounterPartySubName;
        /// <summary>
        /// 询价交易账户名称,被报价用户交易账户名称
        /// </summary>
        public string CounterPartySubName
        {
            get { return _CounterPartySubName; }
            set { _CounterPartySubName = value; }
        }
        /// <summary>
        /// Venue类型代码
        /// </summary>
        private string _VenueTypeGW;
        /// <summary>
        /// Venue类型代码
        /// </summary>
        public string VenueTypeGW
        {
            get { return _VenueTypeGW; }
            set { _VenueTypeGW = value; }
        }
        /// <summary>
        /// 报价交易场所
        /// </summary>
        private string _Venues;
        /// <summary>
        /// 报价交易场所
        /// </summary>
        public string Venues
        {
            get { return _Venues; }
            set { _Venues = value; }
        }
        /// <summary>
        /// 债券说明
        /// </summary>
        private string _SecurityDesc;
        /// <summary>
        /// 债券说明
        /// </summary>
        public string SecurityDesc
        {
            get { return _SecurityDesc; }
            set { _SecurityDesc = value; }
        }
        /// <summary>
        /// 计价标准结算速度 
        ///T0：今天买入今天可卖出 
        ///T1：今天买入明天可卖出 
        ///T2：今天买入后天可卖出 
        ///T3：今天买入大后天可卖出 
        ///T7：今天买入7天后可卖出 
        ///T14：今天买入14天后可卖出
        /// </summary>
        private string _Info1;
        /// <summary>
        /// 计价标准结算速度 
        ///T0：今天买入今天可卖出 
        ///T1：今天买入明天可卖出 
        ///T2：今天买入后天可卖出 
        ///T3：今天买入大后天可卖出 
        ///T7：今天买入7天后可卖出 
        ///T14：今天买入14天后可卖出
        /// </summary>
        public string Info1
        {
            // Info1 carries the settlement speed as a T-code, as listed above. It is separate from
            // SettlType and SettleType.
            get { return _Info1; }
            set { _Info1 = value; }
        }
        /// <summary>
        /// 结算日，格式：YYYYMMDD（模拟账户使用）
        /// </summary>
        private string _Info2;
        /// <summary>
        /// 结算日，格式：YYYYMMDD（模拟账户使用）
        /// </summary>
        public string Info2
        {
            // Info2 is a YYYYMMDD date string. It is not parsed here.
            get { return _Info2; }
            set { _Info2 = value; }
        }
        /// <summary>
        /// 行情层级
        /// </summary>
        private string _MDPriceLevel;
        /// <summary>
        /// 行情层级
        /// </summary>
        public string MDPriceLevel
        {
            get { return _MDPriceLevel; }
            set { _MDPriceLevel = value; }
        }
        /// <summary>
        /// 结算速度
        /// </summary>
        private string _SettlType;
        /// <summary>
        /// 结算速度
        /// </summary>
        public string SettlType
        {
            // SettlType and SettleType are separate fields that differ only in their spelling.
            get { return _SettlType; }
            set { _SettlType = value; }
        }
    }

	/// <summary>
	/// Bond analytics result. The numeric results are decimals that default to 0, so a missing
	/// value cannot be told apart from an actual zero.
	/// </summary>
	public class GarrizaBondAcsRstMsg
	{
		private decimal _duration;

		public decimal duration
		{
			get { return _duration; }
			set { _duration = value; }
		}

		private decimal _dirtyPrice;

		public decimal dirtyPrice
		{
			get { return _dirtyPrice; }
			set { _dirtyPrice = value; }
		}

		private decimal _cleanPrice;

		public decimal cleanPrice
		{
			get { return _cleanPrice; }
			set { _cleanPrice = value; }
		}

		private decimal _convexity;

		public decimal convexity
		{
			get { return _convexity; }
			set { _convexity = value; }
		}

		private decimal _pvbp;

		public decimal pvbp
		{
			get { return _pvbp; }
			set { _pvbp = value; }
		}

		private string _paymentDate;

		public string paymentDate
		{
			get { return _paymentDate; }
			set { _paymentDate = value; }
		}

		private decimal _payment;

		public decimal payment
		{
			get { return _payment; }
			set { _payment = value; }
		}

		private string _rstCode;

		/// <summary>
		/// rstCode is the result code, kept as text.
		/// </summary>
		public string rstCode
		{
			get { return _rstCode; }
			set { _rstCode = value; }
		}
	}
}

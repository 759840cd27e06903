/*
 * Holds one bond's static reference data and its valuation and risk figures as a flat record with
 * no logic: each member is a private field behind a plain get/set property, so values pass through
 * unchanged and nothing is validated, converted or cross-checked. Dates, terms, codes and
 * frequencies are strings kept as supplied, while prices, rates and risk figures are nullable
 * decimals, so a missing figure stays null instead of reading as zero. Some facts appear in two or
 * three forms, such as BCoupon and BCouponStr, and setting one never updates another.
 */
using System;

namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// IntelliSense staticData model
    /// </summary>
    [Serializable]
    public class IBond
    {
        /// <summary>
        /// Only these first eight fields, through _endDate, start as empty strings. Every other
        /// string field starts as null, so ICode or BegDate read "" on a new instance while DCode
        /// or BName read null, and a test for a missing value should cover both. Because the class
        /// is marked [Serializable], the runtime's binary serializer writes these private fields by
        /// name, so renaming one changes the serialized form.
        /// </summary>
        private string _iCode = "";
        private string _aType = "";
        private string _mType = "";
        private string _currency = "";
        private string _country = "";
        private string _qType = "";
        private string _begDate = "";
        private string _endDate = "";
        /// <summary>
        /// From here on no field has an initializer: strings and nullable numbers all start as
        /// null, and HasValue is false until a setter runs.
        /// </summary>
        private string _dCode;
        /// <summary>
        /// _shCode, _szCode and _yhCode are independent, so a bond may have any, all or none of
        /// them set, and nothing here keeps them consistent with _mType.
        /// </summary>
        private string _shCode;
        private string _szCode;
        private string _yhCode;
        /// <summary>
        /// _bName and _bNameFull are stored separately, and neither falls back to the other when it
        /// is empty.
        /// </summary>
        private string _bName;
        private string _pClass;
        /// <summary>
        /// Nullable decimals keep an absent amount apart from zero: an unset BParValue reads null
        /// while BParValue.GetValueOrDefault() gives 0. Arithmetic over these fields has to choose
        /// how null is handled, because adding null to a number with the lifted + operator gives
        /// null.
        /// </summary>
        private decimal? _bParValue;
        private decimal? _bIssuePrice;
        /// <summary>
        /// Dates are plain strings with no parsing, so whatever format arrives is stored as is.
        /// Ordering them by string comparison matches date order only when every value uses one
        /// fixed-width year, month, day layout.
        /// </summary>
        private string _bIssueDate;
        private string _bListDate;
        private string _bStartDate;
        private string _bMtrDate;
        /// <summary>
        /// _bTerm is text and is separate from the decimal _term and the string _termStr further
        /// down; the three are set independently.
        /// </summary>
        private string _bTerm;
        private string _bDaycount;
        private string _iCodeBench;
        private string _aTypeBench;
        private string _mTypeBench;
        private string _bIssueMode;
        private string _bCouponType;
        /// <summary>
        /// A nullable int keeps an unset payment count as null, distinct from an explicit 0.
        /// </summary>
        private int? _bCashTimes;
        private string _bEmboptType;
        private string _bAmortizing;
        private string _bAsType;
        private string _bIssuer;
        private string _issuerCode;
        private string _bWarrantor;
        /// <summary>
        /// The field is a plain string, so values other than the ones listed in the comment are
        /// stored without complaint.
        /// </summary>
        private string _bSeniority;//'Secured', 'Senior','Subordinated'
        private string _bFpml;
        /// <summary>
        /// _bCoupon has a text counterpart, _bCouponStr, near the end of the list. For example,
        /// setting BCoupon to 3.5 leaves BCouponStr null until it is assigned too.
        /// </summary>
        private decimal? _bCoupon;//票面利率
        private string _bNameFull;
        private string _bActualMtrDate;
        private string _bExtRating;
        private string _bExtRatingInstitution;
        /// <summary>
        /// _bPClass is distinct from _pClass above; each has its own property, and they are not
        /// kept in step.
        /// </summary>
        private string _bPClass;
        private string _bIssuerExtRating;
        private string _bIssuerExtRInstitution;
        /// <summary>
        /// _bActualIssueAmount is a nullable decimal, so HasValue tells an amount of 0 apart from
        /// one that was never given.
        /// </summary>
        private decimal? _bActualIssueAmount;
        /// <summary>
        /// _hostMarket and _bjMarket are separate strings and are not reconciled with _mType.
        /// </summary>
        private string _hostMarket;
        private string _bjMarket;
        private string _bFstPayDate;
        private string _bFstRegCalcStartDate;
        private string _bInitialFixingDate;
        /// <summary>
        /// Frequencies are strings while _bCashTimes is an int, and nothing here checks that
        /// BPayFreq agrees with BCashTimes.
        /// </summary>
        private string _bPayFreq;
        private string _bPayBizdayConvertion;
        private string _bCalcFreq;
        private string _bCalcBizdayConvertion;
        private string _bResetFreq;
        private string _bResetBizdayConvertion;
        private string _bFixingDatesOffset;
        private string _bFixingBizdayConvertion;
        /// <summary>
        /// _bFixingPrecision is only stored; no rounding to that number of places happens in this
        /// class.
        /// </summary>
        private int? _bFixingPrecision;
        /// <summary>
        /// _bInitialRate, _bMultiplier, _bCapRate and _bFloorRate are independent values: the class
        /// neither checks that the floor lies below the cap nor applies them to any rate.
        /// </summary>
        private decimal? _bInitialRate;
        private decimal? _bMultiplier;
        private decimal? _bCapRate;
        private decimal? _bFloorRate;
        private string _bExerciseStyle;
        private string _bExerciseDate;
        private decimal? _bStrikePrice;
        private decimal? _bCompensationRate;
        private string _bExerciseExpectedDate;
        private string _pType;
        private string _trustenhancingType;
        private string _thirdpartyGuarantees;
        /// <summary>
        /// _iCodeCbgs and _cbgsName are separate from _iCode and _bName and are never filled from
        /// them here.
        /// </summary>
        private string _iCodeCbgs;
        private string _cbgsName;
        /// <summary>
        /// _bDelistDate, like _bTerminateionDate and _bEarlyMtrDate further down, is only stored;
        /// no date here changes any other field or status.
        /// </summary>
        private string _bDelistDate;
        private string _windClass1;
        private string _windClass2;
        private string _publicIssue;
        private string _perpetual;
        private string _remark;
        private string _bExtendType;
        /// <summary>
        /// _pipeId, _impDate and _impTime are set one by one; the class does not stamp the date or
        /// time itself or keep the three paired.
        /// </summary>
        private int? _pipeId;
        private string _impDate;
        private string _impTime;
        private string _bIssuerCode;
        private decimal? _refYield;
        private string _isCityInvestment;
        private string _bTerminateionDate;
        /// <summary>
        /// Held as a nullable int, so an unset value reads null rather than 0.
        /// </summary>
        private int? _biddIssueSystem;
        private string _bEarlyMtrDate;
        private string _isTemporary;
        private string _sType;
        private string _nextExerciseDate;
        private string _specialDesc;
        private string _termDesc;
        /// <summary>
        /// _issueStatus is free text, and setting it has no effect on any other field.
        /// </summary>
        private string _issueStatus;
        private string _warrantSettlement;
        private string _futurePayDate;
        /// <summary>
        /// The fields from here hold valuation and risk figures rather than static terms. Apart
        /// from _evalType, _source, _updateTimestamp and the two trailing strings, they are
        /// nullable decimals, so each metric can be absent on its own.
        /// </summary>
        private decimal? _netprice;
        private decimal? _fullprice;
        private decimal? _ai;
        private decimal? _yield;
        /// <summary>
        /// _term is the numeric remaining term; _bTerm and _termStr are the text forms kept
        /// alongside it, and each is set separately.
        /// </summary>
        private decimal? _term;
        private decimal? _modifiedD;
        private decimal? _convexity;
        /// <summary>
        /// _dvbp, like the other risk figures, is only stored; nothing here recomputes it from
        /// price, yield or duration.
        /// </summary>
        private decimal? _dvbp;
        /// <summary>
        /// The _rd and _r pairs hold two more sets of modified duration and convexity beside
        /// _modifiedD and _convexity. All six are set independently and may disagree.
        /// </summary>
        private decimal? _rdModified;
        private decimal? _rdConvexity;
        private decimal? _rModified;
        private decimal? _rConvexity;
        private decimal? _exercisedCoupon;
        /// <summary>
        /// _rdYield is stored exactly as given; this class applies none of the scaling its property
        /// comment describes.
        /// </summary>
        private decimal? _rdYield;
        private string _evalType;
        private string _source;
        /// <summary>
        /// _interdayFullprice and _interdayAi sit beside _fullprice and _ai, and no code here
        /// derives one pair from the other.
        /// </summary>
        private decimal? _interdayFullprice;
        private decimal? _interdayAi;
        /// <summary>
        /// Unlike the string dates, the timestamp is a typed nullable DateTime, so it can be
        /// compared directly once HasValue is true.
        /// </summary>
        private DateTime? _updateTimestamp;
        private string _bCouponStr;
        private string _termStr;
        /// <summary>
        /// 债券代码
        /// </summary>
        public string DCode { get => _dCode; set => _dCode = value; }
        /// <summary>
        /// 智能代码
        /// </summary>
        public string ICode { get => _iCode; set => _iCode = value; }
        /// <summary>
        /// 债券类型
        /// </summary>
        public string AType { get => _aType; set => _aType = value; }
        /// <summary>
        /// 市场类型
        /// </summary>
        public string MType { get => _mType; set => _mType = value; }
        /// <summary>
        /// 上海交易所代码
        /// </summary>
        public string ShCode { get => _shCode; set => _shCode = value; }
        /// <summary>
        /// 深圳交易所代码
        /// </summary>
        public string SzCode { get => _szCode; set => _szCode = value; }
        /// <summary>
        /// 银行间代码
        /// </summary>
        public string YhCode { get => _yhCode; set => _yhCode = value; }
        /// <summary>
        /// 货币代码
        /// </summary>
        public string Currency { get => _currency; set => _currency = value; }
        /// <summary>
        /// 国家代码
        /// </summary>
        public string Country { get => _country; set => _country = value; }
        /// <summary>
        /// 报价类型
        /// </summary>
        public string QType { get => _qType; set => _qType = value; }
        /// <summary>
        /// 债券名称
        /// </summary>
        public string BName { get => _bName; set => _bName = value; }
        /// <summary>
        /// 债券主体类型
        /// </summary>
        public string PClass { get => _pClass; set => _pClass = value; }
        /// <summary>
        /// 面值
        /// </summary>
        public decimal? BParValue { get => _bParValue; set => _bParValue = value; }
        /// <summary>
        /// 发行价格
        /// </summary>
        public decimal? BIssuePrice { get => _bIssuePrice; set => _bIssuePrice = value; }
        /// <summary>
        /// 发行日期
        /// </summary>
        public string BIssueDate { get => _bIssueDate; set => _bIssueDate = value; }
        /// <summary>
        /// 上市日期
        /// </summary>
        public string BListDate { get => _bListDate; set => _bListDate = value; }
        /// <summary>
        /// 起息日期
        /// </summary>
        public string BStartDate { get => _bStartDate; set => _bStartDate = value; }
        /// <summary>
        /// 到期日期
        /// </summary>
        public string BMtrDate { get => _bMtrDate; set => _bMtrDate = value; }
        /// <summary>
        /// 期限
        /// </summary>
        public string BTerm { get => _bTerm; set => _bTerm = value; }
        /// <summary>
        /// 日计数基准
        /// </summary>
        public string BDaycount { get => _bDaycount; set => _bDaycount = value; }
        /// <summary>
        /// 参考曲线的智能编码
        /// </summary>
        public string ICodeBench { get => _iCodeBench; set => _iCodeBench = value; }
        /// <summary>
        /// ATypeBench and MTypeBench are stored beside ICodeBench just as AType and MType sit
        /// beside ICode, with no check that the three belong together.
        /// </summary>
        public string ATypeBench { get => _aTypeBench; set => _aTypeBench = value; }
        public string MTypeBench { get => _mTypeBench; set => _mTypeBench = value; }
        /// <summary>
        /// 发行方式
        /// </summary>
        public string BIssueMode { get => _bIssueMode; set => _bIssueMode = value; }
        /// <summary>
        /// 息票类型
        /// </summary>
        public string BCouponType { get => _bCouponType; set => _bCouponType = value; }
        /// <summary>
        /// 每年付息次数
        /// </summary>
        public int? BCashTimes { get => _bCashTimes; set => _bCashTimes = value; }
        /// <summary>
        /// 嵌入式期权类型
        /// </summary>
        public string BEmboptType { get => _bEmboptType; set => _bEmboptType = value; }
        /// <summary>
        /// 还本方式
        /// </summary>
        public string BAmortizing { get => _bAmortizing; set => _bAmortizing = value; }
        /// <summary>
        /// 偿还顺序
        /// </summary>
        public string BAsType { get => _bAsType; set => _bAsType = value; }
        /// <summary>
        /// 发行人
        /// </summary>
        public string BIssuer { get => _bIssuer; set => _bIssuer = value; }
        /// <summary>
        /// 发行人中证指数公司登记号
        /// </summary>
        public string IssuerCode { get => _issuerCode; set => _issuerCode = value; }
        /// <summary>
        /// 担保人
        /// </summary>
        public string BWarrantor { get => _bWarrantor; set => _bWarrantor = value; }
        /// <summary>
        /// 优先级
        /// </summary>
        public string BSeniority { get => _bSeniority; set => _bSeniority = value; }
        /// <summary>
        /// FpML
        /// </summary>
        public string BFpml { get => _bFpml; set => _bFpml = value; }
        /// <summary>
        /// 票面利率
        /// </summary>
        public decimal? BCoupon { get => _bCoupon; set => _bCoupon = value; }
        /// <summary>
        /// 票面利率
        /// </summary>
        public string BCouponStr { get => _bCouponStr; set => _bCouponStr = value; }
        /// <summary>
        /// 债券名称
        /// </summary>
        public string BNameFull { get => _bNameFull; set => _bNameFull = value; }
        /// <summary>
        /// 提前兑付日期
        /// </summary>
        public string BActualMtrDate { get => _bActualMtrDate; set => _bActualMtrDate = value; }
        /// <summary>
        /// 债券外部评级
        /// </summary>
        public string BExtRating { get => _bExtRating; set => _bExtRating = value; }
        /// <summary>
        /// 债项评级机构
        /// </summary>
        public string BExtRatingInstitution { get => _bExtRatingInstitution; set => _bExtRatingInstitution = value; }
        /// <summary>
        /// 债券主体类型（不同机构的债券主体划分不同）
        /// </summary>
        public string BPClass { get => _bPClass; set => _bPClass = value; }
        /// <summary>
        /// 主体类型评分
        /// </summary>
        public string BIssuerExtRating { get => _bIssuerExtRating; set => _bIssuerExtRating = value; }
        /// <summary>
        /// 主体评级机构
        /// </summary>
        public string BIssuerExtRInstitution { get => _bIssuerExtRInstitution; set => _bIssuerExtRInstitution = value; }
        /// <summary>
        /// 实际发行总量
        /// </summary>
        public decimal? BActualIssueAmount { get => _bActualIssueAmount; set => _bActualIssueAmount = value; }
        /// <summary>
        /// 挂牌市场（公司名称缩称）
        /// </summary>
        public string HostMarket { get => _hostMarket; set => _hostMarket = value; }
        /// <summary>
        /// 交易市场
        /// </summary>
        public string BjMarket { get => _bjMarket; set => _bjMarket = value; }
        /// <summary>
        /// BFstPayDate and BFstRegCalcStartDate are plain date strings like the rest, with no check
        /// of their order against BStartDate or BMtrDate.
        /// </summary>
        public string BFstPayDate { get => _bFstPayDate; set => _bFstPayDate = value; }
        public string BFstRegCalcStartDate { get => _bFstRegCalcStartDate; set => _bFstRegCalcStartDate = value; }
        /// <summary>
        /// 起始调整日（对于浮动利率债）
        /// </summary>
        public string BInitialFixingDate { get => _bInitialFixingDate; set => _bInitialFixingDate = value; }
        /// <summary>
        /// 付息频率
        /// </summary>
        public string BPayFreq { get => _bPayFreq; set => _bPayFreq = value; }
        /// <summary>
        /// 支付日工作日调整方式
        /// </summary>
        public string BPayBizdayConvertion { get => _bPayBizdayConvertion; set => _bPayBizdayConvertion = value; }
        /// <summary>
        /// 计息频率
        /// </summary>
        public string BCalcFreq { get => _bCalcFreq; set => _bCalcFreq = value; }
        /// <summary>
        /// 计息日工作日调整方式
        /// </summary>
        public string BCalcBizdayConvertion { get => _bCalcBizdayConvertion; set => _bCalcBizdayConvertion = value; }
        /// <summary>
        /// 浮动周期（对于浮动利率债）
        /// </summary>
        public string BResetFreq { get => _bResetFreq; set => _bResetFreq = value; }
        /// <summary>
        /// 观察日工作日调整方式
        /// </summary>
        public string BResetBizdayConvertion { get => _bResetBizdayConvertion; set => _bResetBizdayConvertion = value; }
        /// <summary>
        /// BFixingDatesOffset is text, so an offset is stored without being parsed into a number.
        /// </summary>
        public string BFixingDatesOffset { get => _bFixingDatesOffset; set => _bFixingDatesOffset = value; }
        public string BFixingBizdayConvertion { get => _bFixingBizdayConvertion; set => _bFixingBizdayConvertion = value; }
        /// <summary>
        /// 利率观察值取到小数点后的位数
        /// </summary>
        public int? BFixingPrecision { get => _bFixingPrecision; set => _bFixingPrecision = value; }
        /// <summary>
        /// 初始利率
        /// </summary>
        public decimal? BInitialRate { get => _bInitialRate; set => _bInitialRate = value; }
        /// <summary>
        /// 倍数（对于浮动利率债）
        /// </summary>
        public decimal? BMultiplier { get => _bMultiplier; set => _bMultiplier = value; }
        /// <summary>
        /// 上限利率（对于浮动利率债）
        /// </summary>
        public decimal? BCapRate { get => _bCapRate; set => _bCapRate = value; }
        /// <summary>
        /// 下限利率（对于浮动利率债）
        /// </summary>
        public decimal? BFloorRate { get => _bFloorRate; set => _bFloorRate = value; }
        /// <summary>
        /// These four exercise values are independent: setting BExerciseDate does not change
        /// BExerciseExpectedDate or NextExerciseDate, and BStrikePrice and BCompensationRate stay
        /// null until assigned.
        /// </summary>
        public string BExerciseStyle { get => _bExerciseStyle; set => _bExerciseStyle = value; }
        public string BExerciseDate { get => _bExerciseDate; set => _bExerciseDate = value; }
        public decimal? BStrikePrice { get => _bStrikePrice; set => _bStrikePrice = value; }
        public decimal? BCompensationRate { get => _bCompensationRate; set => _bCompensationRate = value; }
        /// <summary>
        /// 预计行权日
        /// </summary>
        public string BExerciseExpectedDate { get => _bExerciseExpectedDate; set => _bExerciseExpectedDate = value; }
        /// <summary>
        /// 信托业保障基金类型
        /// </summary>
        public string PType { get => _pType; set => _pType = value; }
        /// <summary>
        /// 信托资产增信类型
        /// </summary>
        public string TrustenhancingType { get => _trustenhancingType; set => _trustenhancingType = value; }
        /// <summary>
        /// 第三方增信类型
        /// </summary>
        public string ThirdpartyGuarantees { get => _thirdpartyGuarantees; set => _thirdpartyGuarantees = value; }
        /// <summary>
        /// CBGS上的智能编码
        /// </summary>
        public string ICodeCbgs { get => _iCodeCbgs; set => _iCodeCbgs = value; }
        /// <summary>
        /// CBGS中的债券名称
        /// </summary>
        public string CbgsName { get => _cbgsName; set => _cbgsName = value; }
        /// <summary>
        /// 退市日期
        /// </summary>
        public string BDelistDate { get => _bDelistDate; set => _bDelistDate = value; }
        /// <summary>
        /// WindClass1 and WindClass2 are free strings, and nothing here relates one to the other.
        /// </summary>
        public string WindClass1 { get => _windClass1; set => _windClass1 = value; }
        public string WindClass2 { get => _windClass2; set => _windClass2 = value; }
        /// <summary>
        /// 债券定价/发行 状态
        /// </summary>
        public string PublicIssue { get => _publicIssue; set => _publicIssue = value; }
        /// <summary>
        /// Perpetual is a string rather than a bool, as are IsCityInvestment and IsTemporary, so
        /// whatever flag text arrives is kept unchanged and callers must compare the text
        /// themselves.
        /// </summary>
        public string Perpetual { get => _perpetual; set => _perpetual = value; }
        public string Remark { get => _remark; set => _remark = value; }
        /// <summary>
        /// 展期类型
        /// </summary>
        public string BExtendType { get => _bExtendType; set => _bExtendType = value; }
        /// <summary>
        /// 盘中刷新的指标会用到、mtp和arms之间的关系标识
        /// </summary>
        public int? PipeId { get => _pipeId; set => _pipeId = value; }
        /// <summary>
        ///  盘中刷新的指标对应的日期
        /// </summary>
        public string ImpDate { get => _impDate; set => _impDate = value; }
        /// <summary>
        /// 盘中刷新的指标对应的时间
        /// </summary>
        public string ImpTime { get => _impTime; set => _impTime = value; }
        /// <summary>
        /// BIssuerCode is backed by its own field, separate from IssuerCode, so the two can hold
        /// different values.
        /// </summary>
        public string BIssuerCode { get => _bIssuerCode; set => _bIssuerCode = value; }
        /// <summary>
        /// 参考收益率=到期收益率（desdescription需要依赖此字段【针对短融、存单、非金、浮息债等】）
        /// </summary>
        public decimal? RefYield { get => _refYield; set => _refYield = value; }
        /// <summary>
        /// 是否城投债
        /// </summary>
        public string IsCityInvestment { get => _isCityInvestment; set => _isCityInvestment = value; }
        /// <summary>
        /// CDCI摘牌日，摘牌日后摘牌债券将不再有HLCI的ICode，也不再在HLCI数据系统中更新，若摘牌债券有匹配的CSI债劵，
        /// 则最近一期的摘牌债券 CSI ICode 会变成 CSIRET ICode，并继续在CSI净价计算系统中更新RET债券（仅有全价，没有净价及估值收益率，匹配到的SH和SZ代码将被移除）
        /// </summary>
        public string BTerminateionDate { get => _bTerminateionDate; set => _bTerminateionDate = value; }
        /// <summary>
        /// 招投标系统。SH表全拍平到0，SZ表为1-全场
        /// </summary>
        public int? BiddIssueSystem { get => _biddIssueSystem; set => _biddIssueSystem = value; }
        /// <summary>
        /// 提前偿还日
        /// </summary>
        public string BEarlyMtrDate { get => _bEarlyMtrDate; set => _bEarlyMtrDate = value; }
        /// <summary>
        /// 是否临时
        /// </summary>
        public string IsTemporary { get => _isTemporary; set => _isTemporary = value; }
        /// <summary>
        /// SH、SZ、YH的类型
        /// </summary>
        public string SType { get => _sType; set => _sType = value; }
        /// <summary>
        /// 下一行权日
        /// </summary>
        public string NextExerciseDate { get => _nextExerciseDate; set => _nextExerciseDate = value; }
        /// <summary>
        /// 其他
        /// </summary>
        public string SpecialDesc { get => _specialDesc; set => _specialDesc = value; }
        /// <summary>
        /// 期限说明
        /// </summary>
        public string TermDesc { get => _termDesc; set => _termDesc = value; }
        /// <summary>
        /// 债项生命周期
        /// </summary>
        public string IssueStatus { get => _issueStatus; set => _issueStatus = value; }
        /// <summary>
        /// 权证结算
        /// </summary>
        public string WarrantSettlement { get => _warrantSettlement; set => _warrantSettlement = value; }
        /// <summary>
        /// 远期还款日
        /// </summary>
        public string FuturePayDate { get => _futurePayDate; set => _futurePayDate = value; }

        //CBond指标部分
        public string BegDate { get => _begDate; set => _begDate = value; }
        /// <summary>
        /// BegDate and EndDate default to empty strings, so an unset range reads "" rather than
        /// null, and EndDate is not checked to fall after BegDate.
        /// </summary>
        public string EndDate { get => _endDate; set => _endDate = value; }
        /// <summary>
        /// 预估清洁价格：CSI公司提供的债券的公允清洁价格
        /// </summary>
        public decimal? Netprice { get => _netprice; set => _netprice = value; }
        /// <summary>
        /// 预估脏价格：CSI公司提供的债券的公允肮脏价格；用于估值的计算
        /// </summary>
        public decimal? Fullprice { get => _fullprice; set => _fullprice = value; }
        /// <summary>
        /// 预估应计利息：对应于净价和收益率的预估应计利息
        /// </summary>
        public decimal? Ai { get => _ai; set => _ai = value; }
        /// <summary>
        /// 预估到期收益率：对应于净价和实际结算日的到期收益率（到期年化的YTM，可比较，按CSI规定方式计算，结算日为当天）；现券买卖报价的收益率；
        /// </summary>
        public decimal? Yield { get => _yield; set => _yield = value; }
        /// <summary>
        /// 债券剩余期限：债券按照还本计划实际还款的情况下，至最后实际结算时点的剩余期限
        /// </summary>
        public decimal? Term { get => _term; set => _term = value; }
        /// <summary>
        /// TermStr is not derived from the decimal Term: setting Term to 2.5 leaves TermStr null
        /// until it is set as well.
        /// </summary>
        public string TermStr { get => _termStr; set => _termStr = value; }
        /// <summary>
        /// 修正久期：=久期/（1+y），其中y为YTM
        /// </summary>
        public decimal? ModifiedD { get => _modifiedD; set => _modifiedD = value; }
        /// <summary>
        /// 凸性
        /// </summary>
        public decimal? Convexity { get => _convexity; set => _convexity = value; }
        /// <summary>
        /// 基点价值：债券收益率发生一个基点的变动后，引起的债券价格的变化（绝对值）
        /// 计算公式=RiskToPriceChg/10000
        /// </summary>
        public decimal? Dvbp { get => _dvbp; set => _dvbp = value; }
        /// <summary>
        /// 中债修正久期 
        /// </summary>
        public decimal? RdModified { get => _rdModified; set => _rdModified = value; }
        /// <summary>
        /// 中债凸性
        /// </summary>
        public decimal? RdConvexity { get => _rdConvexity; set => _rdConvexity = value; }
        /// <summary>
        /// 中证修正久期
        /// </summary>
        public decimal? RModified { get => _rModified; set => _rModified = value; }
        /// <summary>
        /// 中证凸性
        /// </summary>
        public decimal? RConvexity { get => _rConvexity; set => _rConvexity = value; }
        /// <summary>
        /// 行权 实际票息，仅适用于含权债
        /// </summary>
        public decimal? ExercisedCoupon { get => _exercisedCoupon; set => _exercisedCoupon = value; }
        /// <summary>
        /// 中债到期收益率，此metric目前为浮点数需要前端做2次方和y*100的处理
        /// </summary>
        public decimal? RdYield { get => _rdYield; set => _rdYield = value; }
        /// <summary>
        /// 任意时点估值的类型，用以区分1017，1057，1067等等
        /// </summary>
        public string EvalType { get => _evalType; set => _evalType = value; }
        /// <summary>
        /// 最新基准曲线用
        /// </summary>
        public string Source { get => _source; set => _source = value; }
        /// <summary>
        /// 昨日全价
        /// </summary>
        public decimal? InterdayFullprice { get => _interdayFullprice; set => _interdayFullprice = value; }
        /// <summary>
        /// 昨日应计利息
        /// </summary>
        public decimal? InterdayAi { get => _interdayAi; set => _interdayAi = value; }
        /// <summary>
        /// 估值时间戳
        /// </summary>
        public DateTime? UpdateTimestamp { get => _updateTimestamp; set => _updateTimestamp = value; }
    }
}

namespace FENRARA.Common.Model.ODM
{
    /// <summary>
    /// Subscription request for market data on one security or, by symbol, all securities of a
    /// market.
    /// </summary>
    public class  MdSecurityIdReq
    {
        /// <summary>
        /// SecurityId
        /// </summary>
        public string securityID;
        /// <summary>
        /// 取某一个市场下面的券种使用
        /// </summary>
        public string symbol;
        /// <summary>
        /// VenueTypeGw VENUETYPEGW
        /// </summary>
        public string venueTypeGW;
        /// <summary>
        /// 市场标志(TestData-测试市场，CFXT-CF现券中介，CFXD-CF现券点击, SSEB-上交所固定收益平台，SZBGS-深交所综合协议交易平台，SHFE-上海期货交易所, CCFX-中金所，
        ///小写m说明只能修改价格。Z—订正盘，H—盘后时段，K—收盘集合竞价，N—开盘集合竞价)(MARKETINDICATOR)
        /// </summary>
        public string marketIndicator;
        /// <summary>
        /// 新订阅类型（0-订阅新证券，1-退订已存在的证券）(MDUPDATETYPE)
        /// </summary>
        public string subscriptionRequestType;
        /// <summary>
        /// 订阅类型（1-全部行情，2-仅订阅指定价格范围的行情）(MARKETDATAREQUEST.ENTRIESTYPE)
        /// </summary>
        public string settlType;
    }
}

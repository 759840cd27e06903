/*
 * Represents one market quote row for display: bond code and name, side, price and volume, bid and
 * ask text, settlement details and reference valuation figures. It implements
 * INotifyPropertyChanged, but only the Status, StatusColor and Description setters raise the
 * event, so a data-bound view refreshes by itself only when one of those three changes. A caller
 * that changes any other property and wants the view updated must call NotifyPropertyChanged with
 * that property's name. Updatetime is stamped from the local clock when the object is built.
 */
using System;
using System.ComponentModel;

namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// 行情实体类
    /// </summary>
    public class IMarketprice : INotifyPropertyChanged
    {
        #region Fileds

        /// <summary>
        /// _quoteid, _code, _status, _side, _pricetype and _mark start as empty strings; every
        /// other string starts as null, so missing-value checks differ between them.
        /// </summary>
        private string _quoteid = "";
        private string _code = "";
        private string _name;
        private string _status = "";
        private string _party;
        private string _trader;
        private string _side = "";
        /// <summary>
        /// _price and _volume are non-nullable and read 0 until set, whereas _netprice, _fullprice
        /// and _yield below are nullable and read null.
        /// </summary>
        private decimal _price;
        private decimal _volume;
        private string _pricetype = "";
        private string _description;
        private string _settlementspeed;
        private string _settlementdate;
        private string _mark = "";
        private string _tradedate;
        private DateTime? _tradetime;

        private decimal? _netprice;
        private decimal? _fullprice;
        private decimal? _yield;
        private string _term;
        private string _issuerextrating;
        private string _extrating;
        /// <summary>
        /// The initializer runs once per instance, so an Updatetime that is never assigned shows
        /// when the object was created, not when the quote arrived. DateTime.Now gives a value of
        /// Kind Local.
        /// </summary>
        private DateTime _updatetime = DateTime.Now;
        private string _folder;
        private string _businessManCode;
        private string _source;
        private string _venuesSelectF;
        private string _tradetime2;
        /// <summary>
        /// bid through askVol hold bid and ask values as text, unlike the decimal _price and
        /// _volume, so no numeric check is applied to them.
        /// </summary>
        private string bid;
        private string ask;
        private string exBid;
        private string exAsk;
        private string bidVol;
        private string askVol;
        /// <summary>
        /// These text fields are set on their own and are not formatted from the nullable decimals;
        /// setting Netprice to 100.25 leaves NetpriceStr null.
        /// </summary>
        private string _netpriceStr;
        private string _fullpriceStr;
        private string _yieldStr;
        private string priceBidTypeStr;
        private string priceAskTypeStr;
        private string bidSettle;
        private string ofrSettle;
        #endregion


        public string Source { get => _source; set => _source = value; }
        public string Folder { get => _folder; set => _folder = value; }
        public string BusinessManCode { get => _businessManCode; set => _businessManCode = value; }
        public string Tradetime2 { get => _tradetime2; set => _tradetime2 = value; }
        public string BidSettle { get => bidSettle; set => bidSettle = value; }
        public string OfrSettle { get => ofrSettle; set => ofrSettle = value; }
        /// <summary>
        /// 报价ID
        /// </summary>
        public string Quoteid { get => _quoteid; set => _quoteid = value; }
        /// <summary>
        /// 债券智能代码
        /// </summary>
        public string Code { get => _code; set => _code = value; }
        /// <summary>
        /// 债券中文名称
        /// </summary>
        public string Name { get => _name; set => _name = value; }
        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get => _status;
            set
            {
                // The field is written before the event is raised, so handlers that read Status
                // already see the new value. The event fires on every assignment, even when the
                // value has not changed.
                _status = value;
                // The name is a literal string, so it must match the property name exactly or
                // bound views will not refresh.
                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// The brush is a WPF type, which ties this model to WPF. A SolidColorBrush created on one
        /// thread can be used on another only after it has been frozen.
        /// </summary>
        private System.Windows.Media.SolidColorBrush statusColor;
        /// <summary>
        /// 状态颜色
        /// </summary>
        public System.Windows.Media.SolidColorBrush StatusColor
        {
            get => statusColor;
            set
            {
                statusColor = value;
                // Replacing the brush raises StatusColor on its own. Setting Status does not
                // change the color, so the two have to be assigned separately.
                NotifyPropertyChanged("StatusColor");
            }
        }
        /// <summary>
        /// 发布机构
        /// </summary>
        public string Party { get => _party; set => _party = value; }
        /// <summary>
        /// 成交员ID
        /// </summary>
        public string Trader { get => _trader; set => _trader = value; }
        /// <summary>
        /// 买卖方向
        /// </summary>
        public string Side { get => _side; set => _side = value; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get => _price; set => _price = value; }
        /// <summary>
        /// 量
        /// </summary>
        public decimal Volume { get => _volume; set => _volume = value; }
        /// <summary>
        /// 净价或收益率，1净价,2全价，3收益率,4YTM
        /// </summary>
        public string Pricetype { get => _pricetype; set => _pricetype = value; }
        /// <summary>
        /// 报价描述
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                // Description is the last of the three notifying properties; like the others, it
                // raises on every set, including same-value ones.
                NotifyPropertyChanged("Description");
            }
        }
        /// <summary>
        /// 清算速率简码
        /// </summary>
        public string Settlementspeed { get => _settlementspeed; set => _settlementspeed = value; }
        /// <summary>
        /// 清算速率
        /// </summary>
        public string Settlementdate { get => _settlementdate; set => _settlementdate = value; }
        /// <summary>
        /// 报价备注
        /// </summary>
        public string Mark { get => _mark; set => _mark = value; }
        /// <summary>
        /// 成交日期
        /// </summary>
        public string Tradedate { get => _tradedate; set => _tradedate = value; }
        /// <summary>
        /// 成交时间
        /// </summary>
        public DateTime? Tradetime { get => _tradetime; set => _tradetime = value; }
        /// <summary>
        /// 净价
        /// </summary>
        public decimal? Netprice { get => _netprice; set => _netprice = value; }
        /// <summary>
        /// 全价
        /// </summary>
        public decimal? Fullprice { get => _fullprice; set => _fullprice = value; }
        /// <summary>
        /// 收益率
        /// </summary>
        public decimal? Yield { get => _yield; set => _yield = value; }
        /// <summary>
        /// 期限
        /// </summary>
        public string Term { get => _term; set => _term = value; }
        /// <summary>
        /// 主体评级
        /// </summary>
        public string Issuerextrating { get => _issuerextrating; set => _issuerextrating = value; }
        /// <summary>
        /// 债项评级
        /// </summary>
        public string Extrating { get => _extrating; set => _extrating = value; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime Updatetime { get => _updatetime; set => _updatetime = value; }
        /// <summary>
        /// 买价
        /// </summary>
        public string Bid { get => bid; set => bid = value; }
        /// <summary>
        /// 卖价
        /// </summary>
        public string Ask { get => ask; set => ask = value; }
        /// <summary>
        /// 已交易买价
        /// </summary>
        public string ExBid { get => exBid; set => exBid = value; }
        /// <summary>
        /// 已交易卖价
        /// </summary>
        public string ExAsk { get => exAsk; set => exAsk = value; }
        /// <summary>
        /// 买量
        /// </summary>
        public string BidVol { get => bidVol; set => bidVol = value; }
        /// <summary>
        /// 卖量
        /// </summary>
        public string AskVol { get => askVol; set => askVol = value; }
        /// <summary>
        /// These display strings carry no notification, so a bound grid does not update from them
        /// unless NotifyPropertyChanged is called with each name.
        /// </summary>
        public string NetpriceStr { get => _netpriceStr; set => _netpriceStr = value; }
        public string FullpriceStr { get => _fullpriceStr; set => _fullpriceStr = value; }
        public string YieldStr { get => _yieldStr; set => _yieldStr = value; }
        public string PriceBidTypeStr { get => priceBidTypeStr; set => priceBidTypeStr = value; }
        public string PriceAskTypeStr { get => priceAskTypeStr; set => priceAskTypeStr = value; }
        public string VenuesSelectF { get => _venuesSelectF; set => _venuesSelectF = value; }

        //属性变化事件
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so that callers can raise change notifications for the properties whose setters
        /// do not. Under WPF binding rules, a null or empty name signals that all properties
        /// changed.
        /// </summary>
        public void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event field is null, so this check avoids a
            // NullReferenceException when nothing is bound.
            if (PropertyChanged != null)
            {
                // Passing this object as sender lets a handler shared across many rows tell which
                // quote changed.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

/*
 * Holds one row of a quote list for a WPF view: bond identity, bid/offer prices and volumes,
 * sources, valuations and rating flags, almost all as plain strings. Only IsCheck, BidColor and
 * OfrColor raise PropertyChanged through OnPropertyChanged. A bound view therefore updates by
 * itself only for the check box and the two price colour brushes. Changing any other property
 * after binding leaves the view stale until it re-reads the row.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace FENRARA.Garriza.Plugin.AllQuote.Model {
    public class QuoteListPo:INotifyPropertyChanged {

        /// <summary>
        /// This is a public field, not a property, so it cannot take part in data binding or change
        /// notification; nothing in this class reads or writes it.
        /// </summary>
        public bool iSSort = false;
        //是否勾选
        private bool isCheck;
        //序号
        public int Number {
            // Number is an auto-property with no notification, so renumbering rows after a sort
            // does not refresh a bound view by itself.
            get;
            set;
        }


        //行情源
        public string Venues {
            get;
            set;
        }

        //到期日
        private string maturityDate;

        public string MaturityDate {
            get { return maturityDate; }
            set { maturityDate = value; }
        }
        //期限
        private string maturityTerm;

        public string MaturityTerm {
            get { return maturityTerm; }
            set { maturityTerm = value; }
        }
        //债券代码
        private string code;

        public string Code {
            get { return code; }
            set { code = value; }
        }
        //债券简称
        private string shortName;

        public string ShortName {
            get { return shortName; }
            set { shortName = value; }
        }
        //债券类型
        private string bondType;

        public string BondType {
            get { return bondType; }
            set { bondType = value; }
        }
        //债券类型编码
        private string bondTypeCode;

        public string BondTypeCode {
            get { return bondTypeCode; }
            set { bondTypeCode = value; }
        }

        /// <summary>
        /// VolBid, Bid, Ofr and VolOfr keep the text as assigned and do not notify. A live price
        /// change must also refresh the row for the view to show it.
        /// </summary>
        private string volBid;
        //买量
        public string VolBid {
            get { return volBid; }
            set { volBid = value; }
        }
        private string bid;
        //买价
        public string Bid {
            get { return bid; }
            set { bid = value; }
        }

        private string ofr;

        public string Ofr {
            get { return ofr; }
            set { ofr = value; }
        }
        private string volOfr;

        public string VolOfr {
            get { return volOfr; }
            set { volOfr = value; }
        }
        //昨收价
        private string yesBondValuation;

        public string YesBondValuation {
            get { return yesBondValuation; }
            set { yesBondValuation = value; }
        }
        //债券估值
        private string bondValuation;

        public string BondValuation {
            get { return bondValuation; }
            set { bondValuation = value; }
        }
        //是否勾选
        public bool IsCheck {
            get { return isCheck; }
            // Each assignment raises PropertyChanged with the name "IsCheck", even when the value
            // is unchanged, so a binding sees every set.
            set { isCheck = value;OnPropertyChanged("IsCheck"); }
        }
        //买方源
        private string bidSource;

        public string BidSource {
            get { return bidSource; }
            set { bidSource = value; }
        }
        //卖方源
        private string ofrSource;

        public string OfrSource {
            get { return ofrSource; }
            set { ofrSource = value; }
        }
        //最新成交价
        private string dealPrice;

        public string DealPrice {
            get { return dealPrice; }
            set { dealPrice = value; }
        }
        //久期
        private string debtDuration;

        public string DebtDuration {
            get { return debtDuration; }
            set { debtDuration = value; }
        }
        //债券评级
        private string bondRating;

        public string BondRating {
            get { return bondRating; }
            set { bondRating = value; }
        }

        /// <summary>
        /// Bid_Bp and Bp_Ofr only store what they are given; nothing in this class derives them
        /// from Bid, Ofr or the valuations.
        /// </summary>
        private string bid_Bp;
        public string Bid_Bp {
            get { return bid_Bp; }
            set { bid_Bp = value; }
        }
        private string bp_Ofr;
        public string Bp_Ofr {
            get { return bp_Ofr; }
            set { bp_Ofr = value; }
        }

        private string updateTime;

        public string UpdateTime {
            get { return updateTime; }
            set { updateTime = value; }
        }
        //最优买价
        private string bestBid;

        public string BestBid {
            get { return bestBid; }
            set { bestBid = value; }
        }
        //最优卖价
        private string bestOfr;

        public string BestOfr {
            get { return bestOfr; }
            set { bestOfr = value; }
        }
        //是否地方债
        public string LocalBond { get; set; }
        //是否市政短
        public string Municipal { get; set; }
        //是否城投
        public string Enterprise { get; set; }
        //是否为有发行备案文件的城投平台
        public string Register { get; set; }
        //债项级别
        public string MainRating { get; set; }
        //买价颜色
        private SolidColorBrush bidColor = new SolidColorBrush(Colors.Transparent);

        public SolidColorBrush BidColor {
            get { return bidColor; }
            set { bidColor = value; OnPropertyChanged("BidColor"); }
        }
        //卖价颜色
        private SolidColorBrush ofrColor = new SolidColorBrush(Colors.Transparent);
        public SolidColorBrush OfrColor {
            get { return ofrColor; }
            set { ofrColor = value; OnPropertyChanged("OfrColor"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call makes raising the event with no subscribers a no-op. The name
        /// passed must match the property name exactly, or bindings will not react.
        /// </summary>
        public void OnPropertyChanged(string name) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }//class
}//ns

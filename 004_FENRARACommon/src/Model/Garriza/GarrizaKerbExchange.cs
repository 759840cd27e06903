/*
 * Holds one bond's best bid and offer for a pushed quote board: string fields for sources,
 * volumes, prices, yield and times, nullable reference prices split into display strings, and two
 * brushes that colour each side. IsCheck, BidColor and OfrColor raise PropertyChanged; the other
 * setters only store values, so a bound view sees those changes only when it re-reads them. The
 * reference-price setters are the only place the four split strings are derived.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// POM增量行情推送
    /// </summary>
    public class GarrizaKerbExchange : INotifyPropertyChanged
    {
		/// <summary>
		/// IsEnable is a plain auto-property and raises no change notification.
		/// </summary>
		public bool IsEnable { get; set; }

        private string bidUpdateTime;

        public string BidUpdateTime {
            get { return bidUpdateTime; }
            set { bidUpdateTime = value; }
        }

        /// <summary>
        /// The backing field ofrUpdateTime is declared further down, beside Number; field order
        /// does not matter in C#.
        /// </summary>
        public string OfrUpdateTime {
            get { return ofrUpdateTime; }
            set { ofrUpdateTime = value; }
        }

        private bool isCheck;
        public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		public bool IsCheck
		{
			get
			{
				return isCheck;
			}

			set
			{
				// Assigned before the event fires so listeners reading IsCheck get the new state.
				isCheck = value;
				OnPropertyChanged("IsCheck");
			}
		}

        private string maturityTerm;
		/// <summary>
		/// 剩余期限
		/// </summary>
		public string MaturityTerm
		{
			get { return maturityTerm; }
			set { maturityTerm = value; }
		}

        private string code;
		/// <summary>
		/// 债券代码
		/// </summary>
		public string Code
		{
			get { return code; }
			set { code = value; }
		}

        private string shortName;
		/// <summary>
		/// 债券简称
		/// </summary>
		public string ShortName
		{
			get { return shortName; }
			set { shortName = value; }
		}

        private string bondType;
		/// <summary>
		/// 债券类型
		/// </summary>
		public string BondType
		{
			get { return bondType; }
			set { bondType = value; }
		}

        private string bidSource;
		/// <summary>
		/// 买方最优-报价源
		/// </summary>
		public string BidSource
		{
			get { return bidSource; }
			set { bidSource = value; }
		}

        private string volBid;
		/// <summary>
		/// 买方最优-取量
		/// </summary>
		public string VolBid
		{
			get { return volBid; }
			set { volBid = value; }
		}

        private string bid;
		/// <summary>
		/// 买方最优-全价
		/// </summary>
		public string Bid
		{
			get { return bid; }
			set { bid = value; }
		}

        private string ofr;
		/// <summary>
		/// 卖方最优-全价
		/// </summary>
		public string Ofr
		{
			get { return ofr; }
			set { ofr = value; }
		}

        private string volOfr;
		/// <summary>
		/// 卖方最优-取量
		/// </summary>
		public string VolOfr
		{
			get { return volOfr; }
			set { volOfr = value; }
		}

        private string ofrSource;
		/// <summary>
		/// 卖方最优-报价源
		/// </summary>
		public string OfrSource
		{
			get { return ofrSource; }
			set { ofrSource = value; }
		}

        private string yeild;
		/// <summary>
		/// 收益率
		/// </summary>
		public string Yeild
		{
			get { return yeild; }
			set { yeild = value; }
		}

        private string updateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; }
        }

        private Nullable<decimal> closePriceBid;
		/// <summary>
		/// 中债参考买价
		/// </summary>
		public Nullable<decimal> ClosePriceBid
		{
            get { return closePriceBid; }
			set
			{
                // Storing the value first means the getter returns exactly what was set, even when
                // the display strings below are left untouched.
                closePriceBid = value;
				if (closePriceBid != null)
				{
                    // A zero bid shows as an empty whole part with "--" for the decimals, never as
                    // 0.0000.
                    if (closePriceBid == 0)
                    {
                        ClosePriceBid1 = "";
                        ClosePriceBid2 = "--";
                    }
                    else
                    {
                        // Formatting follows the current culture: with en-US, 98.76 gives
                        // "98.7600", so ClosePriceBid1 becomes "98." and ClosePriceBid2 "7600".
                        string formatted = closePriceBid.Value.ToString("N4");
                        if (formatted.Contains("."))
                        {
                            string[] strs = formatted.Split('.');
                            ClosePriceBid1 = strs[0] + ".";
                            ClosePriceBid2 = strs[1];
                        }
                        else
                        {
                            // Without a "." only ClosePriceBid1 changes and ClosePriceBid2 retains
                            // its prior text; likewise a null price leaves both strings as they
                            // were.
                            ClosePriceBid1 = formatted;
                        }
                    }

				}
			}
		}

        private Nullable<decimal> closePriceOfr;
		/// <summary>
		/// 中债参考卖价
		/// </summary>
		public Nullable<decimal> ClosePriceOfr
		{
            get { return closePriceOfr; }
			set
			{
                closePriceOfr = value;
				// There is no zero branch on the offer side, so 0 displays as "0." and "0000"; a
				// null offer leaves ClosePriceOfr1 and ClosePriceOfr2 unchanged.
				if (closePriceOfr != null)
				{
                    string formatted = closePriceOfr.Value.ToString("N4");
                    if (formatted.Contains("."))
                    {
                        string[] strs = formatted.Split('.');
                        ClosePriceOfr1 = strs[0] + ".";
                        ClosePriceOfr2 = strs[1];
                    }
                    else
                    {
                        ClosePriceOfr1 = formatted;
                    }
				}
			}
		}
        private string closePriceBid1;
		/// <summary>
		/// 中债参考买价
		/// </summary>
		public string ClosePriceBid1
		{
            get { return closePriceBid1; }
            set { closePriceBid1 = value; }
		}

        private string closePriceBid2;
		/// <summary>
		/// 中债参考买价
		/// </summary>
		public string ClosePriceBid2
		{
            get { return closePriceBid2; }
            set { closePriceBid2 = value; }
		}

        private string closePriceOfr1;
		/// <summary>
		/// 中债参考卖价
		/// </summary>
		public string ClosePriceOfr1
		{
            get { return closePriceOfr1; }
			set
			{
                closePriceOfr1 = value;
			}
		}

        private string closePriceOfr2;
		/// <summary>
		/// 中债参考卖价
		/// </summary>
		public string ClosePriceOfr2
		{
            get { return closePriceOfr2; }
			set
			{
                closePriceOfr2 = value;
			}
		}

        private string ofrUpdateTime;
        public int Number { get; set; }

        public SolidColorBrush BidColor
        {
            get { return bidColor; }
            set
            {
                // Each assignment raises BidColor, even when the same brush is assigned again.
                bidColor = value;
                OnPropertyChanged("BidColor");
            }
        }

        public SolidColorBrush OfrColor
        {
            get { return ofrColor; }
            set
            {
                // Same pattern as BidColor, reporting OfrColor.
                ofrColor = value;
                OnPropertyChanged("OfrColor");
            }
        }

        /// <summary>
        /// Both brushes start transparent, so a row shows no colour until one is assigned; they are
        /// unfrozen and, under WPF rules, tied to the thread that constructs this object.
        /// </summary>
        private SolidColorBrush bidColor = new SolidColorBrush(Colors.Transparent);

        private SolidColorBrush ofrColor = new SolidColorBrush(Colors.Transparent);
    }
}

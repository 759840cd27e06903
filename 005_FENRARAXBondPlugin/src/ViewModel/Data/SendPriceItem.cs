/*
 * Holds the bindable state of one price-sending row: the security, the best bid and offer written
 * by the market data adapter, entered values such as amount, price, settle date and expiry, and
 * the brushes, effects, style and visibilities that draw the row. Each setter that accepts a value
 * stores it and raises OnPropertyChanged with the property's own name. Several setters, for text
 * fields and for every brush, effect and the style, skip null altogether. ShowSecurity is the one
 * computed member.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FENRARA.XBond.Plugin.ViewModel.Data
{
    public class SendPriceItem : ViewModelBase
    {
        private string security;
        /// <summary>
        /// Null is ignored, so once set the security can be changed but never cleared; the adapter
        /// reads it to pick the market data topic and to match incoming snapshots.
        /// </summary>
        public string Security
        {
            get
            {
                return security;
            }
            set
            {
                if (value != null)
                {
                    security = value;
                    OnPropertyChanged("Security");
                }
            }
        }

        private string symbolShortname;
        /// <summary>
        /// Null is ignored here too; together with Security it forms ShowSecurity.
        /// </summary>
        public string SymbolShortname
        {
            get
            {
                return symbolShortname;
            }
            set
            {
                if (value != null)
                {
                    symbolShortname = value;
                    OnPropertyChanged("SymbolShortname");
                }
            }
        }

        private decimal? bestBid;
        /// <summary>
        /// Set by the adapter's parser to the best bid found, or null when the snapshot has no
        /// usable bid; unlike the guarded setters it accepts null.
        /// </summary>
        public decimal? BestBid
        {
            get
            {
                return bestBid;
            }
            set
            {
                bestBid = value;
                OnPropertyChanged("BestBid");
            }
        }

        private string bestBidInt;
        /// <summary>
        /// Whole part with its point, e.g. "101." from "101.5000"; the adapter writes an empty
        /// string when no bid exists.
        /// </summary>
        public string BestBidInt
        {
            get { return bestBidInt; }
            set
            {
                bestBidInt = value;
                OnPropertyChanged("BestBidInt");
            }
        }

        private string bestBidFloat;
        /// <summary>
        /// Digits after the point, e.g. "5000"; with BestBidInt it rebuilds the price in
        /// GetInitBestPrice.
        /// </summary>
        public string BestBidFloat
        {
            get { return bestBidFloat; }
            set
            {
                bestBidFloat = value;
                OnPropertyChanged("BestBidFloat");
            }
        }

        private decimal? bestOfr;
        /// <summary>
        /// Mirrors BestBid for the offer side, filled from entry type "1".
        /// </summary>
        public decimal? BestOfr
        {
            get
            {
                return bestOfr;
            }
            set
            {
                bestOfr = value;
                OnPropertyChanged("BestOfr");
            }
        }

        private string bestOfrInt;
        /// <summary>
        /// Whole part of the offer with its point, set alongside BestOfr.
        /// </summary>
        public string BestOfrInt
        {
            get { return bestOfrInt; }
            set
            {
                bestOfrInt = value;
                OnPropertyChanged("BestOfrInt");
            }
        }

        private string bestOfrFloat;
        /// <summary>
        /// Fractional digits of the offer; empty when no offer exists.
        /// </summary>
        public string BestOfrFloat
        {
            get { return bestOfrFloat; }
            set
            {
                bestOfrFloat = value;
                OnPropertyChanged("BestOfrFloat");
            }
        }

        private Visibility _calWarnVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed, like every Visibility here, so the warning stays hidden until a caller
        /// shows it.
        /// </summary>
        public Visibility CalWarnVisibility
        {
            get
            {
                return _calWarnVisibility;
            }
            set
            {
                _calWarnVisibility = value;
                OnPropertyChanged("CalWarnVisibility");
            }
        }


        private Visibility netPriceVisible = Visibility.Collapsed;

        public Visibility NetPriceVisible
        {
            get { return netPriceVisible; }
            set
            {
                netPriceVisible = value;
                OnPropertyChanged("NetPriceVisible");
            }
        }

        /// <summary>
        /// Computed on every read from the backing fields of Security and SymbolShortname, e.g. "X"
        /// and "Y" give "X Y"; a null short name leaves "X " with a trailing space.
        /// </summary>
        public string ShowSecurity
        {
            get
            {
                return string.Format("{0} {1}", security, symbolShortname);
            }
        }

        private Visibility firmVisibility = Visibility.Collapsed;
        public Visibility FirmVisibility
        {
            get { return firmVisibility; }
            set
            {
                firmVisibility = value;
                OnPropertyChanged("FirmVisibility");
            }
        }

        private Visibility dateVisible = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed along with the settle type and firm flags; a caller must set Visible to
        /// show it.
        /// </summary>
        public Visibility DateVisible
        {
            get { return dateVisible; }
            set
            {
                dateVisible = value;
                OnPropertyChanged("DateVisible");
            }
        }

        private Visibility settleTypeVisible = Visibility.Collapsed;
        public Visibility SettleTypeVisible
        {
            get { return settleTypeVisible; }
            set
            {
                settleTypeVisible = value;
                OnPropertyChanged("SettleTypeVisible");
            }
        }

        private string firmMouseEnterIS;
        /// <summary>
        /// Accepts any non-null string; a null assignment leaves the old value and raises nothing.
        /// </summary>
        public string FirmMouseEnterIS
        {
            get
            {
                return firmMouseEnterIS;
            }
            set
            {
                if (value != null)
                {
                    firmMouseEnterIS = value;
                    OnPropertyChanged("FirmMouseEnterIS");
                }
            }
        }

        private string firmCheckIS;
        public string FirmCheckIS
        {
            get
            {
                return firmCheckIS;
            }
            set
            {
                if (value != null)
                {
                    firmCheckIS = value;
                    OnPropertyChanged("FirmCheckIS");
                }
            }
        }

        private bool defaultItemEnable;
        /// <summary>
        /// Plain bool with a notification on every set, even when the value is unchanged.
        /// </summary>
        public bool DefaultItemEnable
        {
            get
            {
                return defaultItemEnable;
            }
            set
            {
                defaultItemEnable = value;
                OnPropertyChanged("DefaultItemEnable");
            }
        }

        private bool directionItemEnable;
        public bool DirectionItemEnable
        {
            get
            {
                return directionItemEnable;
            }
            set
            {
                directionItemEnable = value;
                OnPropertyChanged("DirectionItemEnable");
            }
        }

        private Brush bidBG;
        /// <summary>
        /// Brush setters here skip null, so a brush can be swapped for another but not removed by
        /// assigning null.
        /// </summary>
        public Brush BidBG
        {
            get { return bidBG; }
            set
            {
                if (value != null)
                {
                    bidBG = value;
                    OnPropertyChanged("BidBG");
                }
            }
        }

        private Brush wholeQuantityBG;
        public Brush WholeQuantityBG
        {
            get
            {
                return wholeQuantityBG;
            }
            set
            {
                if (value != null)
                {
                    wholeQuantityBG = value;
                    OnPropertyChanged("WholeQuantityBG");
                }
            }
        }

        private Brush ofrBG;
        /// <summary>
        /// Offer background, paired with BidBG; WholeQuantityBG is guarded the same way.
        /// </summary>
        public Brush OfrBG
        {
            get { return ofrBG; }
            set
            {
                if (value != null)
                {
                    ofrBG = value;
                    OnPropertyChanged("OfrBG");
                }
            }
        }

        private Effect showBidEffect;
        /// <summary>
        /// Effects follow the same rule: null is ignored, so an effect once applied stays until
        /// replaced.
        /// </summary>
        public Effect ShowBidEffect
        {
            get { return showBidEffect; }
            set
            {
                if (value != null)
                {
                    showBidEffect = value;
                    OnPropertyChanged("ShowBidEffect");
                }
            }
        }

        private Effect showOfrEffect;
        public Effect ShowOfrEffect
        {
            get { return showOfrEffect; }
            set
            {
                if (value != null)
                {
                    showOfrEffect = value;
                    OnPropertyChanged("ShowOfrEffect");
                }
            }
        }

        private Brush borderBH;
        public Brush BorderBH
        {
            get { return borderBH; }
            set
            {
                if (value != null)
                {
                    borderBH = value;
                    OnPropertyChanged("BorderBH");
                }
            }
        }

        private Brush borderBG;
        public Brush BorderBG
        {
            get { return borderBG; }
            set
            {
                if (value != null)
                {
                    borderBG = value;
                    OnPropertyChanged("BorderBG");
                }
            }
        }

        private Style textST;
        /// <summary>
        /// The style likewise cannot be cleared by assigning null.
        /// </summary>
        public Style TextST
        {
            get
            {
                return textST;
            }
            set
            {
                if (value != null)
                {
                    textST = value;
                    OnPropertyChanged("TextST");
                }
            }
        }

        private Brush bidText;
        /// <summary>
        /// Text brush for the bid side; paired with OfrText, each guarded against null.
        /// </summary>
        public Brush BidText
        {
            get { return bidText; }
            set
            {
                if (value != null)
                {
                    bidText = value;
                    OnPropertyChanged("BidText");
                }
            }
        }

        private Brush ofrText;
        public Brush OfrText
        {
            get { return ofrText; }
            set
            {
                if (value != null)
                {
                    ofrText = value;
                    OnPropertyChanged("OfrText");
                }
            }
        }

        private Brush bidBorder;
        /// <summary>
        /// Border brushes for each side follow the same null guard.
        /// </summary>
        public Brush BidBorder
        {
            get { return bidBorder; }
            set
            {
                if (value != null)
                {
                    bidBorder = value;
                    OnPropertyChanged("BidBorder");
                }
            }
        }

        private Brush ofrBorder;
        public Brush OfrBorder
        {
            get { return ofrBorder; }
            set
            {
                if (value != null)
                {
                    ofrBorder = value;
                    OnPropertyChanged("OfrBorder");
                }
            }
        }

        private string randomNum;
        /// <summary>
        /// Kept as text like the other entered fields; null leaves the previous value.
        /// </summary>
        public string RandomNum
        {
            get
            {
                return randomNum;
            }
            set
            {
                if (value != null)
                {
                    randomNum = value;
                    OnPropertyChanged("RandomNum");
                }
            }
        }

        private string amount;
        /// <summary>
        /// The amount is kept as entered text, not a number; null assignments are dropped.
        /// </summary>
        public string Amount
        {
            get
            {
                return amount;
            }
            set
            {
                if (value != null)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        private string customPrice;
        /// <summary>
        /// Entered price text; a null assignment keeps the previous entry.
        /// </summary>
        public string CustomPrice
        {
            get
            {
                return customPrice;
            }
            set
            {
                if (value != null)
                {
                    customPrice = value;
                    OnPropertyChanged("CustomPrice");
                }
            }
        }

        private string overTime;
        /// <summary>
        /// Kept as text; a null assignment is ignored and raises no notice.
        /// </summary>
        public string OverTime
        {
            get
            {
                return overTime;
            }
            set
            {
                if (value != null)
                {
                    overTime = value;
                    OnPropertyChanged("OverTime");
                }
            }
        }

        private string customSettleDate;
        /// <summary>
        /// Settle date kept as text rather than a DateTime; null is ignored.
        /// </summary>
        public string CustomSettleDate
        {
            get
            {
                return customSettleDate;
            }
            set
            {
                if (value != null)
                {
                    customSettleDate = value;
                    OnPropertyChanged("CustomSettleDate");
                }
            }
        }

        private bool wholeQuantitySwitch;
        /// <summary>
        /// Raises its notice on each set, changed or not, like the other bool and int properties.
        /// </summary>
        public bool WholeQuantitySwitch
        {
            get { return wholeQuantitySwitch; }
            set
            {
                wholeQuantitySwitch = value;
                OnPropertyChanged("WholeQuantitySwitch");
            }
        }

        private bool appoint;
        public bool Appoint
        {
            get { return appoint; }
            set
            {
                appoint = value;
                OnPropertyChanged("Appoint");
            }
        }

        private int amountBoxIndex;
        /// <summary>
        /// No range check is made; any int, including -1, is stored and announced.
        /// </summary>
        public int AmountBoxIndex
        {
            get { return amountBoxIndex; }
            set
            {
                amountBoxIndex = value;
                OnPropertyChanged("AmountBoxIndex");
            }
        }

        private string settleType;
        /// <summary>
        /// Unlike most text fields this setter accepts null, so the settle type can be cleared.
        /// </summary>
        public string SettleType
        {
            get { return settleType; }
            set
            {
                settleType = value;
                OnPropertyChanged("SettleType");
            }
        }

        private int channelIndex;
        /// <summary>
        /// Stored as given with no range check.
        /// </summary>
        public int ChannelIndex
        {
            get { return channelIndex; }
            set
            {
                channelIndex = value;
                OnPropertyChanged("ChannelIndex");
            }
        }

        private string nonfirmTime;
        /// <summary>
        /// Also accepts null, unlike the guarded text fields above it.
        /// </summary>
        public string NonfirmTime
        {
            get { return nonfirmTime; }
            set
            {
                nonfirmTime = value;
                OnPropertyChanged("NonfirmTime");
            }
        }
    }
}

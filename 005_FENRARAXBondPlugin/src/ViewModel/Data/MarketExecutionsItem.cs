/*
 * Holds one execution row as strings, a decimal price and a star Visibility. Each property is
 * backed by a private field whose setter stores the value and then raises OnPropertyChanged from
 * ViewModelBase. No property sets another, so callers must fill each one themselves.
 */
namespace FENRARA.XBond.Plugin.ViewModel.Data
{
    /// <summary>
    /// One row of the market / last / transaction-record execution lists the processers keep;
    /// every property notifies, since the lists are bound while they change.
    /// </summary>
    public class MarketExecutionsItem : ViewModelBase
    {
        private string _key;
        public string Key
        {
            get { return _key; }
            // Setters compare nothing, so assigning the same value still raises a notification;
            // this holds for every property here.
            set
            {
                _key = value;
                OnPropertyChanged();
            }
        }

        private string _side;
        public string Side
        {
            get { return _side; }
            set
            {
                _side = value;
                OnPropertyChanged();
            }
        }

        private string _securityID;
        public string SecurityID
        {
            get { return _securityID; }
            set
            {
                _securityID = value;
                OnPropertyChanged();
            }
        }

        private string _shortName;
        public string ShortName
        {
            get { return _shortName; }
            set
            {
                _shortName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The numeric price and its display string are separate: setting one leaves the other
        /// unchanged, so both must be set for the shown text to match the number.
        /// </summary>
        private decimal _executePricePercent;
        public decimal ExecutePricePercent
        {
            get { return _executePricePercent; }
            set
            {
                _executePricePercent = value;
                OnPropertyChanged();
            }
        }

        private string _executePricePercent_Display;
        public string ExecutePricePercent_Display
        {
            get { return _executePricePercent_Display; }
            set
            {
                _executePricePercent_Display = value;
                OnPropertyChanged();
            }
        }

        private string _sourceTrader;
        public string SourceTrader
        {
            get { return _sourceTrader; }
            set
            {
                _sourceTrader = value;
                OnPropertyChanged();
            }
        }

        private string _sourceName;
        public string SourceName
        {
            get { return _sourceName; }
            set
            {
                _sourceName = value;
                OnPropertyChanged();
            }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The settlement type and the time are kept as the text given to them, with no parsing.
        /// </summary>
        private string _settlType;
        public string SettlType
        {
            get { return _settlType; }
            set
            {
                _settlType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visible is the first member of Visibility, so a new item shows its star until ShowStar
        /// is set to Hidden or Collapsed.
        /// </summary>
        private System.Windows.Visibility _showStar;
        public System.Windows.Visibility ShowStar
        {
            get { return _showStar; }
            set
            {
                _showStar = value;
                OnPropertyChanged();
            }
        }
    }
}

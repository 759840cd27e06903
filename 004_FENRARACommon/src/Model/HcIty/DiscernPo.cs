/*
 * Row model that observers can watch through INotifyPropertyChanged. Setting Volume or Price also
 * fills its display string, VolumeStr or PriceStr; a zero value shows "--" and clears IsEnable.
 * Setting Spread recomputes Price2 from the current price. Only Spread, Price2, IsCheck, IsEnable
 * and the two display strings raise PropertyChanged, so the plain string properties, and Volume
 * and Price themselves, update silently.
 */
using System.ComponentModel;

namespace FENRARA.Common.Model.HcIty
{
    public class DiscernPo : INotifyPropertyChanged
    {
        private bool isCheck;

        /// <summary>
        /// Starts true. The only code in this class that assigns it is in the Volume and Price
        /// setters, and they only ever set false, so after a zero the row stays disabled until a
        /// caller sets IsEnable back.
        /// </summary>
        private bool isEnable = true;
        private string residualMaturity;
        private string code;
        private string shortName;
        private string side;
        private string maker;
        private string settleSpeed;
        private decimal volume;
        private decimal price;
        private int spread;
        private decimal price2;
        private string couponInterest;
        private string estimation;
        private string corporateRating;
        private string updateTime;
        private string volumeStr;
        private string priceStr;

        public string ResidualMaturity
        {
            get { return residualMaturity; }
            set { residualMaturity = value; }
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        public string Side
        {
            get { return side; }
            set { side = value; }
        }

        public string Maker
        {
            get { return maker; }
            set { maker = value; }
        }

        public string SettleSpeed
        {
            get { return settleSpeed; }
            set { settleSpeed = value; }
        }

        public decimal Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                // For example, 5000000 becomes "5,000,000" under a culture that groups with
                // commas, because N0 formats with the current culture and no decimals; 0 becomes
                // "--".
                if (volume == 0)
                {
                    VolumeStr = "--";
                    IsEnable = false;
                }
                else
                {
                    VolumeStr = volume.ToString("N0");
                }
            }
        }

        public decimal Price
        {
            get { return price; }
            set
            {
                price = value;
                if (price == 0)
                {
                    PriceStr = "--";
                    IsEnable = false;
                }
                else
                {
                    // N4 keeps four decimals with group separators; for example, 1234.5 becomes
                    // "1,234.5000" under a comma-grouping culture.
                    PriceStr = price.ToString("N4");
                }
            }
        }

        public int Spread
        {
            get { return spread; }
            set
            {
                spread = value;
                NotifyPropertyChanged("Spread");
                // Dividing the int by a decimal literal keeps the arithmetic in decimal, so a
                // spread of 25 gives 0.0025, and with a price of 100.5 Price2 becomes 100.5025.
                var s = spread / 10000.00m;
                // This uses price as it stands now, and a later Price change does not refresh
                // Price2, so Price must be set before Spread.
                Price2 = price + s;
            }
        }

        public decimal Price2
        {
            get { return price2; }
            set
            {
                price2 = value;
                NotifyPropertyChanged("Price2");
            }
        }

        public string CouponInterest
        {
            get { return couponInterest; }
            set { couponInterest = value; }
        }

        public string Estimation
        {
            get { return estimation; }
            set { estimation = value; }
        }

        public string CorporateRating
        {
            get { return corporateRating; }
            set { corporateRating = value; }
        }

        public string UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; }
        }

        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                isCheck = value;
                NotifyPropertyChanged("IsCheck");
            }
        }

        public string VolumeStr
        {
            get { return volumeStr; }
            set
            {
                volumeStr = value;
                NotifyPropertyChanged("VolumeStr");
            }
        }

        public string PriceStr
        {
            get { return priceStr; }
            set
            {
                priceStr = value;
                NotifyPropertyChanged("PriceStr");
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                NotifyPropertyChanged("IsEnable");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing happens; otherwise the handlers
            // run synchronously on the thread that ran the setter.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds one row of the price-match grid: mostly text values, plus a brush for the price cell and a
 * visibility value. Every property setter except OrderStatus stores the value and then raises
 * OnPropertyChanged with the property's own name, so bound cells pick up changes.
 * PriceMatchViewModel builds rows from price values, matches them by Id, numbers them through Sort
 * and colours them through PriceBrush.
 */
using System;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class GridData : ViewModelBase
    {
        private string orderStatus;
        private String id;
        private String sort;
        private Brush priceBrush;
        private String price;
        private String firmType;
        private String amount;
        private String source;
        private String dealSettle;
        private String settle;
        /// <summary>
        /// Starts as Collapsed until a caller assigns WholeVisibility.
        /// </summary>
        private Visibility _wholeVisibility = Visibility.Collapsed;

        /// <summary>
        /// This setter raises no change notification, so a bound view shows a new value only when
        /// the row is read again.
        /// </summary>
        public string OrderStatus
        {
            get
            {
                return orderStatus;
            }
            set
            {
                orderStatus = value;
            }
        }

        /// <summary>
        /// Acts as the row key: PriceMatchViewModel finds an existing row by Id before updating it,
        /// and looks up the price value behind a double-clicked row by the same Id.
        /// </summary>
        public String Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Holds the row's one-based position as text, assigned in the order in which the price
        /// values arrive.
        /// </summary>
        public String Sort
        {
            get
            {
                return sort;
            }
            set
            {
                sort = value;
                OnPropertyChanged("Sort");
            }
        }
        /// <summary>
        /// PriceMatchViewModel sets this from the order side, using an orange window resource for
        /// sells and a blue one otherwise; it stays null when the detail has no order.
        /// </summary>
        public Brush PriceBrush
        {
            get
            {
                return priceBrush;
            }
            set
            {
                priceBrush = value;
                OnPropertyChanged("PriceBrush");
            }
        }
        public String Price
        {
            get
            {
                return price;
            }
            set
            {
                price = value;
                OnPropertyChanged("Price");
            }
        }
        public String FirmType
        {
            get
            {
                return firmType;
            }
            set
            {
                firmType = value;
                OnPropertyChanged("FirmType");
            }
        }
        public String Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }
        public String Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                OnPropertyChanged("Source");
            }
        }
        public String DealSettle
        {
            get
            {
                return dealSettle;
            }
            set
            {
                dealSettle = value;
                OnPropertyChanged("DealSettle");
            }
        }
        public String Settle
        {
            get
            {
                return settle;
            }
            set
            {
                settle = value;
                OnPropertyChanged("Settle");
            }
        }
        public Visibility WholeVisibility
        {
            get
            {
                return _wholeVisibility;
            }
            set
            {
                _wholeVisibility = value;
                OnPropertyChanged("WholeVisibility");
            }
        }
    }
}

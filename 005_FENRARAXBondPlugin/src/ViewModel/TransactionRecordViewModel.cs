/*
 * Presents the executions held in TransactionRecordProcesser.Processer.MyMarketExes as a view
 * sorted newest Time first and filtered by two inputs. SearchText matches security IDs and
 * AllQuote matches source traders, with "ALL" treated as no trader filter. Changing either input
 * refreshes the view, and with both empty every item is shown. The source, sort and filter are
 * wired once in the constructor, and Dispose drops the view source.
 */
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class TransactionRecordViewModel : ViewModelBase
    {
        private CollectionViewSource filteredTransactionRecords = new CollectionViewSource();
        private string _searchText = string.Empty;
        private string _AllQuote = string.Empty;

        public CollectionViewSource FilteredTransactionRecords
        {
            get { return filteredTransactionRecords; }
            set { filteredTransactionRecords = value; }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    this.FilteredTransactionRecords.View.Refresh();
                }
            }
        }

        public string AllQuote
        {
            get
            {
                return _AllQuote;
            }

            set
            {
                if (_AllQuote != value)
                {
                    _AllQuote = value;
                    OnPropertyChanged("AllQuote");
                    this.FilteredTransactionRecords.View.Refresh();
                }
            }
        }

        /// <summary>
        /// Looked up from ComboSourceUtil under the key "Side" each time it is read.
        /// </summary>
        public static List<KeyValuePair<string, string>> SideItemSource => ComboSourceUtil.Instance.GetComboSource("Side");

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransactionRecordViewModel()
        {
            try
            {
                this.filteredTransactionRecords.IsLiveFilteringRequested = true;
                this.filteredTransactionRecords.IsLiveSortingRequested = true;

                this.filteredTransactionRecords.Source = TransactionRecordProcesser.Processer.MyMarketExes;

                this.filteredTransactionRecords.Filter += FilteredTransactionRecords_Filter;
                var sort = new SortDescription("Time", ListSortDirection.Descending);
                filteredTransactionRecords.SortDescriptions.Add(sort);
            }
            catch (Exception e)
            {
                // A failure during setup is logged, and the view source keeps whatever
                // configuration was applied before the exception.
                LogHelper.Error(e);
            }
        }

        ~TransactionRecordViewModel()
        {
            Dispose();
        }

        public void Dispose()
        {
            // After this, FilteredTransactionRecords returns null.
            this.filteredTransactionRecords = null;
            base.Dispose();
        }

        private void FilteredTransactionRecords_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = TransactionRecordFilter(e.Item);
        }

        private bool TransactionRecordFilter(object item)
        {
            // "ALL" becomes an empty trader filter and so behaves like no selection.
            string str_AllQuote = (AllQuote == "ALL") ? "" : AllQuote;

            if (string.IsNullOrEmpty(SearchText) && string.IsNullOrEmpty(str_AllQuote))
            {
                return true;
            }
            else
            {
                // When any filter is active, items that are not MarketExecutionsItem are rejected.
                var info = item as MarketExecutionsItem;

                if (string.IsNullOrEmpty(SearchText))
                {
                    // The item passes when its trader name is contained in AllQuote, not the other
                    // way round, ignoring case: AllQuote "desk1,desk2" accepts SourceTrader
                    // "desk2".
                    return info != null && info.SourceTrader != null && str_AllQuote.ToString().ToLower().Contains(info.SourceTrader.ToLower());
                }
                else if (string.IsNullOrEmpty(str_AllQuote))
                {
                    // The security ID must contain SearchText, ignoring case: "1800" matches
                    // "180011".
                    return info != null && info.SecurityID != null && info.SecurityID.ToLower().Contains(SearchText.ToString().ToLower());
                }
                else
                {
                    // With both filters set, an item passes only when both the ID test and the
                    // trader test hold.
                    return (string.IsNullOrEmpty(SearchText) || string.IsNullOrEmpty(str_AllQuote) ||
                        ( info != null && info.SecurityID != null && info.SourceTrader != null &&
                        info.SecurityID.ToLower().Contains(SearchText.ToString().ToLower())  &&
                        str_AllQuote.ToString().ToLower().Contains(info.SourceTrader.ToLower()))
                        );
                }
            }
        }

    }
}

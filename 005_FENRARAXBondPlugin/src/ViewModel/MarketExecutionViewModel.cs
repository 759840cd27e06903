/*
 * Backs the market executions grid with a CollectionViewSource over the shared MyMarketExes
 * collection of the MarketExecutionProcesser singleton. The view is sorted newest Time first, with
 * live sorting and filtering, and is narrowed by SearchText. Changing SearchText raises its
 * notification and refreshes the view, which reruns the Filter handler over every item. That
 * handler delegates to MarketExecutionFilter. SideItemSource supplies the Side combo entries from
 * ComboSourceUtil.
 */
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using FENRARA.XBond.Plugin.Utils;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 市场成交viewmodel
    /// </summary>
    public class MarketExecutionViewModel : ViewModelBase
    {
        public CollectionViewSource FilteredMarketExecutions
        {
            get
            {
                return filteredMarketExecutions;
            }
            set
            {
                filteredMarketExecutions = value;
            }
        }
        private CollectionViewSource filteredMarketExecutions = new CollectionViewSource();

        /// <summary>
        /// 搜索文本
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    // Live filtering reacts to changes on the items, not to SearchText, so without
                    // this refresh a new search term would not be applied to the view.
                    FilteredMarketExecutions.View.Refresh();
                }
            }
        }
        private string _searchText = string.Empty;

        /// <summary>
        /// Each read asks ComboSourceUtil for the list again instead of keeping a cached copy.
        /// </summary>
        public static List<KeyValuePair<string, string>> SideItemSource
        {
            get
            {
                return XBond.Plugin.Utils.ComboSourceUtil.Instance.GetComboSource("Side");
            }
        }

        public MarketExecutionViewModel()
        {
            try
            {
                filteredMarketExecutions.IsLiveFilteringRequested = true;
                filteredMarketExecutions.IsLiveSortingRequested = true;
                filteredMarketExecutions.Source = XBond.Plugin.Utils.DataProcesser.MarketExecutionProcesser.Processer.MyMarketExes;
                filteredMarketExecutions.Filter += FilteredMarketExecutions_Filter;
                SortDescription newestFirst = new SortDescription("Time", ListSortDirection.Descending);
                filteredMarketExecutions.SortDescriptions.Add(newestFirst);
            }
            catch (Exception ex)
            {

                Common.Utils.LogHelper.Error(ex);
            }

        }

        ~MarketExecutionViewModel()
        {
            Dispose();
        }

        public void Dispose()
        {
           
            filteredMarketExecutions = null;
            base.Dispose();
        }

        /// <summary>
        /// 按SecurityID过滤
        /// </summary>
        private void FilteredMarketExecutions_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = MarketExecutionFilter(e.Item);
        }

        /// <summary>
        /// 搜索条件过滤
        /// </summary>
        private bool MarketExecutionFilter(object item)
        {
            // An empty search accepts every item. Otherwise the match is a case-insensitive
            // substring test on SecurityID, so "01" matches "210001". Items that are not a
            // MarketExecutionsItem, or that have a null SecurityID, are hidden.
            if (string.IsNullOrEmpty(SearchText))
            {
                return true;
            }
            else
            {
                MarketExecutionsItem data = item as MarketExecutionsItem;
                return data != null && data.SecurityID != null && data.SecurityID.ToLower().Contains(SearchText.ToString().ToLower());
            }
        }
    }
}

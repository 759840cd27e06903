/*
 * Backs the latest executions list for a single security. A CollectionViewSource with live sorting
 * and filtering shows the newest Time first. SetItemSource points it at the per-security
 * collection returned by the LastExecutionProcesser singleton. No Filter handler is attached, so
 * every item in that collection is shown.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 最新成交viewmodel
    /// </summary>
    public class LastExecutionViewModel: ViewModelBase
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

        public LastExecutionViewModel()
        {
            try
            {
                filteredMarketExecutions.IsLiveFilteringRequested = true;
                filteredMarketExecutions.IsLiveSortingRequested = true;
                // Sorting on Time descending keeps the newest execution at the top, and live
                // sorting re-sorts the view as items change.
                SortDescription newestFirst = new SortDescription("Time", ListSortDirection.Descending);
                filteredMarketExecutions.SortDescriptions.Add(newestFirst);

            }
            catch (Exception ex)
            {
                Common.Utils.LogHelper.Error(ex);
            }
           
        }

        ~LastExecutionViewModel()
        {
            Dispose();
        }

        public void Dispose()
        {
        
            filteredMarketExecutions = null;
            base.Dispose();
        }

        public void SetItemSource(string securityId)
        {
            if (!string.IsNullOrEmpty(securityId) && securityId != "xxxxxx")
            {
     
                // The collection is registered with WPF using itself as the lock object. A null or
                // empty id, or the literal xxxxxx, leaves the current source unchanged.
                BindingOperations.EnableCollectionSynchronization(XBond.Plugin.Utils.DataProcesser.LastExecutionProcesser.Processer.GetDatasBySecurityID(securityId), XBond.Plugin.Utils.DataProcesser.LastExecutionProcesser.Processer.GetDatasBySecurityID(securityId));

                filteredMarketExecutions.Source = XBond.Plugin.Utils.DataProcesser.LastExecutionProcesser.Processer.GetDatasBySecurityID(securityId);
      
            }
       
        }
    }
}

/*
 * Keeps a live list of market executions for a WPF view, capped per security. Execution reports
 * raised by ExecutionsHandler go onto a ThreadQueue whose callback is UpdateMarketExecutions. That
 * method checks each report against a private DataTable index keyed by execution ID and decides
 * whether it adds, updates, replaces or removes an entry in the observable collection. The
 * collection, the index and the per-security counts all change under lockObj, which is also
 * registered with WPF binding so the UI reads under the same lock. Init must run before reports
 * are handled; Clear unhooks the events and empties the state.
 */
using System;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.WebSockets;
using System.Data;
using System.Windows.Data;
using System.Windows;
using System.Collections.Concurrent;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.TBook;


namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// One shared instance is exposed through Processer; the constructor is private, so no other
    /// instance can be created.
    /// </summary>
    public class MarketExecutionProcesser
    {
        /// <summary>
        /// Guards _myMarketExes, countDic and the DataView index; the same object is passed to
        /// EnableCollectionSynchronization so bindings lock it too.
        /// </summary>
        private object lockObj = new object();

        private ObservableCollection<MarketExecutionsItem> _myMarketExes = new ObservableCollection<MarketExecutionsItem>();



        /// <summary>
        /// Read without a lock at the start of Init; Clear and Dispose reset it so Init can run
        /// again.
        /// </summary>
        private volatile bool isInit = false;

        // Number of executions held per security
        private ConcurrentDictionary<string, int> countDic = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Column names of the index table; the sort expression in PrimaryKeyDV spells
        /// TransactionTime out literally, so renaming this one needs that string changed as well.
        /// </summary>
        private String SECURITYID_FIELD = "SecurityID";
        private String TRANSACTIONTIME_FIELD = "TransactionTime";
        private String EXEID_FIELD = "ExeID";
        private DataView _PrimaryKeyDV;
        /// <summary>
        /// Created in Init with UpdateMarketExecutions as its callback; set to null only by
        /// Dispose.
        /// </summary>
        private ThreadQueue<ExecutionReport> _ProcessMarketExecutioinsThreadQueue = null;
        /// <summary>
        /// Bonds kept by Instance_OnBondList; its lock also wraps the favourite lookup in
        /// UpdateStarStatus.
        /// </summary>
        private List<Bond> _CacheBondList = new List<Bond>();


        static MarketExecutionProcesser proc = new MarketExecutionProcesser();
        public static MarketExecutionProcesser Processer
        {
            get
            {
                return proc;
            }
        }

        private MarketExecutionProcesser()
        {
            // Registers Instance_OnClear with the shared base handler so a clear notice resets
            // this processor.
            FENRARA.Common.Handler.Base.BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// Finalizer that runs the full Dispose, which also unsubscribes the event handlers.
        /// </summary>
        ~MarketExecutionProcesser()
        {
            Dispose();
        }

        public ObservableCollection<MarketExecutionsItem> MyMarketExes
        {
            get
            {
                lock (lockObj)
                {
                    // Registering on every read lets WPF take lockObj when it enumerates the
                    // collection or reacts to changes made off the UI thread.
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(_myMarketExes, lockObj);
                    return _myMarketExes;
                }
            }
        }

        /// <summary>
        /// Lazily built index with one row per held execution, ExeID as primary key for Rows.Find,
        /// sorted newest first by TransactionTime. The columns are created without a type, so they
        /// hold strings and the sort is a text sort.
        /// </summary>
        private DataView PrimaryKeyDV
        {
            get
            {
                if (_PrimaryKeyDV == null)
                {
                    _PrimaryKeyDV = new DataTable().DefaultView;
                    _PrimaryKeyDV.Table.Columns.Add(SECURITYID_FIELD);
                    _PrimaryKeyDV.Table.Columns.Add(TRANSACTIONTIME_FIELD);
                    _PrimaryKeyDV.Table.Columns.Add(EXEID_FIELD);
                    _PrimaryKeyDV.Table.PrimaryKey = new DataColumn[] { _PrimaryKeyDV.Table.Columns[EXEID_FIELD] };
                    _PrimaryKeyDV.Sort = "TransactionTime DESC";
                }
                return _PrimaryKeyDV;
            }
        }


        public void Init()
        {
            // Init after Clear reuses the existing collections; Init after Dispose rebuilds the
            // ones Dispose set to null, and the index comes back lazily through PrimaryKeyDV.
            if (!isInit)
            {
                lock (lockObj)
                {
                    if (_myMarketExes == null)
                    {
                        _myMarketExes = new ObservableCollection<MarketExecutionsItem>();
                    }
                    if (countDic == null)
                    {
                        countDic = new ConcurrentDictionary<string, int>();
                    }
                }
                HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(_myMarketExes, lockObj);
                // Only null after Dispose; Clear keeps the queue and just empties it.
                if (_ProcessMarketExecutioinsThreadQueue == null)
                {
                    _ProcessMarketExecutioinsThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMarketExecutions);
                }
                // Subscribed after the queue exists, so an incoming report always has a queue to
                // go to.
                ExecutionsHandler.Instance.OnMarketExecutions += Instance_OnMarketExecutions;
                isInit = true;
            }
        }

        /// <summary>
        /// Refreshes the star on held items after a favourites change. Adding or deleting one bond
        /// touches only that security's items. Deleting a group or a batch import may change many
        /// securities, so every item is refreshed, and each security's favourite lookup is cached
        /// in dic so it is queried once. Other change types do nothing here.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum type, string groupID, string securityID)
        {
            lock (lockObj)
            {
                if (type == HomePageDataHandler.FavoriteTypeEnum.AddBond || type == HomePageDataHandler.FavoriteTypeEnum.DelBond)
                {
                    var showStar = HomePageDataHandler.IsFavorite(securityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                    foreach (MarketExecutionsItem item in _myMarketExes.Where(o => o.SecurityID == securityID))
                    {
                        item.ShowStar = showStar;
                    }
                }
                else if (type == HomePageDataHandler.FavoriteTypeEnum.DelGroup || type == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
                {
                    var dic = new Dictionary<string, Visibility>();
                    foreach (MarketExecutionsItem item in _myMarketExes)
                    {
                        if (!dic.ContainsKey(item.SecurityID))
                        {
                            var showStar = HomePageDataHandler.IsFavorite(item.SecurityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                            dic[item.SecurityID] = showStar;
                        }
                        item.ShowStar = dic[item.SecurityID];
                    }
                }
            }
        }

        public void Clear()
        {
            // Unhooked before taking the lock so no new report is queued while the state is
            // emptied; reports already waiting are dropped by clearing the queue below.
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            ExecutionsHandler.Instance.OnMarketExecutions -= Instance_OnMarketExecutions;
            lock (lockObj)
            {
                if (countDic != null)
                {
                    // Counts are reset together with the index rows so the two stay in step.
                    countDic.Clear();
                }
                if (_PrimaryKeyDV != null)
                {
                    _PrimaryKeyDV.Table.Rows.Clear();
                }
                if (_myMarketExes != null)
                {
                    foreach (MarketExecutionsItem item in _myMarketExes)
                    {
                        item.Dispose();
                    }
                    _myMarketExes.Clear();
                }
            }
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Clear();
            }
            isInit = false;
        }

        /// <summary>
        /// Does what Clear does, then disposes the table and view and sets the collections and
        /// queue to null; a later Init rebuilds them.
        /// </summary>
        public void Dispose()
        {
            Clear();
            lock (lockObj)
            {
                if (countDic != null)
                {
                    countDic.Clear();
                    countDic = null;
                }
                if (_PrimaryKeyDV != null)
                {
                    _PrimaryKeyDV.Table.Clear();
                    _PrimaryKeyDV.Table.Dispose();
                    _PrimaryKeyDV.Dispose();
                    _PrimaryKeyDV = null;
                }
                if (_myMarketExes != null)
                {
                    foreach (MarketExecutionsItem item in _myMarketExes)
                    {
                        item.Dispose();
                    }
                    _myMarketExes.Clear();
                    _myMarketExes = null;
                }
            }
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Clear();
                _ProcessMarketExecutioinsThreadQueue.Dispose();
                _ProcessMarketExecutioinsThreadQueue = null;
            }
            isInit = false;
        }

        private void Instance_OnClear(FENRARA.Common.Model.Base.ClearPo obj)
        {
            FENRARA.Frame.Utils.LogHandler.Info("MarketExecutionProcesser Clear");
            // Only a notice with IsClear "Y" acts. Clear and Init are posted to the dispatcher
            // because Clear empties a collection that is bound to the UI.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Clear();
                    Init();
                }), null);
            }
        }

        private void Instance_OnMarketExecutions(ExecutionReport obj)
        {
            // When the queue is null, after Dispose, the report is dropped.
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Enqueue(obj);
            }
        }

        /// <summary>
        /// For each incoming bond, drops any cached bond matching it on security ID, settlement
        /// type, venues and venue type. It stores the new one unless its action is "0", which only
        /// removes. Every held item's star is then recomputed.
        /// </summary>
        private void Instance_OnBondList(List<Bond> bondList)
        {
            lock (_CacheBondList)
            {
                foreach (Bond item in bondList)
                {
                    _CacheBondList.RemoveAll(delegate (Bond orderItem)
                    {
                        return orderItem.securityid == item.securityid && orderItem.settltype == item.settltype
                            && orderItem.venues == item.venues && orderItem.venuetypegw == item.venuetypegw;
                    });
                    if (item.action != "0")
                        _CacheBondList.Add(item);
                }
            }
            lock (lockObj)
            {
                foreach (MarketExecutionsItem item in _myMarketExes)
                {
                    UpdateStarStatus(item);
                }
            }
        }


        /// <summary>
        /// Sets the star from the favourites store, where "1" marks a favourite; the bond cache
        /// does not affect the value.
        /// </summary>
        private void UpdateStarStatus(MarketExecutionsItem item)
        {
            string securityID = item.SecurityID;
            lock (_CacheBondList)
            {
                item.ShowStar = HomePageDataHandler.IsFavorite(securityID) == "1" ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private void UpdateMarketExecutions(ExecutionReport obj)
        {
            lock (lockObj)
            {
                // ExecID is the table's primary key, so Find tells a new execution apart from an
                // update to a held one.
                DataRow row = PrimaryKeyDV.Table.Rows.Find(obj.ExecID);
                if (row == null)
                {
                    // Status "4" for an execution that is not held is ignored, since there is
                    // nothing to remove.
                    if (obj.OrdStatus == "4")
                    {
                        return;
                    }
                    if (!countDic.ContainsKey(obj.SecurityID))
                        countDic[obj.SecurityID] = 0;
                    // Holds at most 200 executions per security. With the view filtered to this
                    // security and sorted newest first, index 199 is the oldest one held. Example:
                    // if the oldest is at 09:00, a new report at 09:05 evicts it and takes its
                    // place, and the count stays at 200; a report at 08:55 is dropped.
                    if (countDic[obj.SecurityID] == 200)
                    {
                        // Single quotes are doubled so the ID forms a valid literal in the filter
                        // expression.
                        PrimaryKeyDV.RowFilter = "SecurityID = '" + obj.SecurityID.Replace("'", "''") + "'";
                        string execID = CommonUtils.ConvertToString(PrimaryKeyDV[199][EXEID_FIELD]);
                        // Times are compared as strings, and a tie lets the incoming report
                        // replace the oldest.
                        if (CommonUtils.ConvertToString(PrimaryKeyDV[199][TRANSACTIONTIME_FIELD]).CompareTo(obj.TransactTime) <= 0)
                        {
                            PrimaryKeyDV.Table.Rows.Remove(PrimaryKeyDV[199].Row);
                            DeleteRecord(execID);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        countDic[obj.SecurityID]++;
                    }

                    DataRow newRow = PrimaryKeyDV.Table.NewRow();
                    newRow[EXEID_FIELD] = obj.ExecID;
                    newRow[TRANSACTIONTIME_FIELD] = obj.TransactTime;
                    newRow[SECURITYID_FIELD] = obj.SecurityID;
                    PrimaryKeyDV.Table.Rows.Add(newRow);
                    newRow.AcceptChanges();
                    AddRecord(obj);
                }
                else
                {
                    // A report older than the stored one is stale and ignored, so reports arriving
                    // out of order cannot roll an item back.
                    if (CommonUtils.ConvertToString(row[TRANSACTIONTIME_FIELD]).CompareTo(obj.TransactTime) > 0)
                    {
                        return;
                    }
                    // Status "4" on a held execution removes both its row and its item and frees
                    // one slot in its security's count.
                    if (obj.OrdStatus == "4")
                    {
                        countDic[obj.SecurityID]--;
                        PrimaryKeyDV.Table.Rows.Remove(row);
                        DeleteRecord(obj.ExecID);
                    }
                    else
                    {
                        // The stored time moves forward, so older reports that arrive later are
                        // recognised as stale.
                        row[TRANSACTIONTIME_FIELD] = obj.TransactTime;
                        UpdateRecord(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first item whose Key equals the execution ID by linear search and removes it;
        /// nothing happens if none matches. Runs with lockObj held by UpdateMarketExecutions.
        /// </summary>
        private void DeleteRecord(string execID)
        {
            MarketExecutionsItem item = null;
            var enumerable = _myMarketExes.Where(delegate (MarketExecutionsItem orderItem)
            {
                return orderItem.Key == execID;
            });
            if (enumerable != null)
            {
                foreach (MarketExecutionsItem exeItem in enumerable)
                {
                    item = exeItem;
                    break;
                }
            }
            if (item != null)
            {
                _myMarketExes.Remove(item);
            }
        }

        /// <summary>
        /// Copies the report onto the first item with the same key, keeping the same object so
        /// bindings see the property changes, then refreshes its star.
        /// </summary>
        private void UpdateRecord(ExecutionReport obj)
        {
            MarketExecutionsItem item = null;
            var enumerable = _myMarketExes.Where(delegate (MarketExecutionsItem orderItem)
            {
                return orderItem.Key == obj.ExecID;
            });
            if (enumerable != null)
            {
                foreach (MarketExecutionsItem orderItem in enumerable)
                {
                    item = orderItem;
                    break;
                }
            }
            if (item != null)
            {
                item.Key = obj.ExecID;
                item.Side = obj.Side;
                item.SecurityID = obj.SecurityID;
                item.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.LastPx);
                item.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.LastPx);
                item.SourceTrader = obj.Venues;
                item.Time = obj.TransactTime;
                UpdateStarStatus(item);
            }
        }

        /// <summary>
        /// Builds a display item from the report, with the price both formatted for display and as
        /// a decimal, then appends it and sets its star.
        /// </summary>
        private void AddRecord(ExecutionReport obj)
        {
            MarketExecutionsItem item = new MarketExecutionsItem();
            item.Key = obj.ExecID;
            item.Side = obj.Side;
            item.SecurityID = obj.SecurityID;
            item.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.LastPx);
            item.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.LastPx);
            item.SourceTrader = obj.Venues;
            item.Time = obj.TransactTime;
            _myMarketExes.Add(item);
            UpdateStarStatus(item);
        }

    }
}

/*
 * Keeps, for each security, a newest-first list of recent execution reports for the WPF UI, and a
 * cache of the latest execution per security from eligible sources. Init subscribes to market and
 * own execution events, whose handlers enqueue reports on a ThreadQueue built with
 * UpdateLastExecutions as its handler. That handler merges each report into the security's list
 * under lockObj, refreshes the latest-execution cache, then raises OnLastExecutions. The lists use
 * WPF collection synchronization on the same lockObj, so UI reads and background edits share one
 * lock. Favorite and bond-list changes adjust each item's star visibility, and a clear signal from
 * BaseHandler runs Clear then Init on the dispatcher.
 */
using FENRARA.Common;
using FENRARA.Common.Handler;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    public class LastExecutionProcesser
    {
        #region Public_Events
        /// <summary>
        /// Guards both subscription changes and the raising of OnLastExecutions in
        /// UpdateLastExecutions, so the handler list cannot change while it is being invoked.
        /// </summary>
        private readonly object m_OnLastExecutionEventLock = new object();

        private Action<ExecutionReport> _OnLastExecutions;
        /// <summary>
        /// Subscribers run on whatever thread calls UpdateLastExecutions while
        /// m_OnLastExecutionEventLock is held, so another thread that adds or removes a handler
        /// waits until the current raise has finished.
        /// </summary>
        public event Action<ExecutionReport> OnLastExecutions
        {
            add
            {
                lock (m_OnLastExecutionEventLock)
                {
                    _OnLastExecutions += value;
                }
            }
            remove
            {
                lock (m_OnLastExecutionEventLock)
                {
                    _OnLastExecutions -= value;
                }
            }
        }
        #endregion
        #region Private_Filed
        /// <summary>
        /// The single shared instance, exposed through Processer and created when the type is first
        /// used; its private constructor is reached only from here.
        /// </summary>
        static LastExecutionProcesser proc = new LastExecutionProcesser();

        //针对LastExecution持续接收处理
        Dictionary<string, MarketExecutionsItem> _LastExecutionDic = new Dictionary<string, MarketExecutionsItem>();

        TimeComparer m_TimeComparer = new TimeComparer();

        /// <summary>
        /// One lock for the lists, the latest-execution cache and the bond cache, and also the lock
        /// passed to WPF collection synchronization, so UI enumeration of a list and edits here
        /// exclude each other. Monitor locks are re-entrant, which lets locked methods call
        /// GetDatasBySecurityID and CacheLastExes.
        /// </summary>
        private Object lockObj = new Object();
        /// <summary>
        /// Per-security execution lists, kept newest first by AddOrUpdateDataToList_Sort and capped
        /// at 200 entries. Clear empties the lists but keeps the same collection objects; Dispose
        /// drops the whole dictionary.
        /// </summary>
        private Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem>> _lastMarketExes = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem>>();


        /// <summary>
        /// volatile so the check at the top of Init sees the false written by Clear or Dispose on
        /// another thread.
        /// </summary>
        private volatile bool isInit;
        private ThreadQueue<ExecutionReport> _ProcessLastExecutioinsThreadQueue;

        /// <summary>
        /// Bonds received by Instance_OnBondList, one entry per combination of security id,
        /// settlement type, venues and gateway venue type.
        /// </summary>
        private List<Bond> _CacheBondList = new List<Bond>();
        #endregion
        #region Public_Property
        public static LastExecutionProcesser Processer
        {
            get { return proc; }
        }
        #endregion
        #region Constructor_Destructor
        private LastExecutionProcesser()
        {
            // Registers the clear-signal callback; since only the static field constructs the
            // instance, this happens once.
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~LastExecutionProcesser()
        {
            // Runs Dispose when the instance is collected, detaching the handlers and releasing
            // the lists and queue.
            Dispose();
        }
        #endregion

        #region Interface

        /// <summary>
        /// Returns the live collection the UI binds to, creating it and registering it for
        /// synchronization on first request. The id "xxxxxx" never gets a collection created, so
        /// for that id the lookup succeeds only if an entry already exists.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem> GetDatasBySecurityID(string securityID)
        {

            lock (lockObj)
            {
                if (!_lastMarketExes.ContainsKey(securityID))
                {
                    if (securityID != "xxxxxx")
                    {
                        _lastMarketExes[securityID] = new System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem>();
                        EnableListSynchronization(_lastMarketExes[securityID]);
                    }
                }
                return _lastMarketExes[securityID];
            }
        }

        /// <summary>
        /// WPF needs EnableCollectionSynchronization to run on the UI thread, so from a background
        /// thread the call is posted with BeginInvoke and takes effect later; with no Application
        /// it is made directly.
        /// </summary>
        private void EnableListSynchronization(System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem> list)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(list, lockObj);
            }
            else
            {
                dispatcher.BeginInvoke(new Action(() => System.Windows.Data.BindingOperations.EnableCollectionSynchronization(list, lockObj)));
            }
        }

        /// <summary>
        /// Returns at once while isInit is true. Lists kept by an earlier Clear get synchronization
        /// registered again, the queue is built if missing, and the handlers are subscribed only
        /// after that, so the enqueue handlers always find a queue.
        /// </summary>
        public void Init()
        {
            if (isInit)
            {
                return;
            }
            lock (lockObj)
            {
                // After Dispose the dictionary is null, so it is recreated here.
                if (_lastMarketExes == null)
                {
                    _lastMarketExes = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem>>();
                }
                foreach (var list in _lastMarketExes.Values)
                {
                    EnableListSynchronization(list);
                }
            }
            if (_ProcessLastExecutioinsThreadQueue == null)
                _ProcessLastExecutioinsThreadQueue = new ThreadQueue<ExecutionReport>(UpdateLastExecutions);

            ExecutionsHandler.Instance.OnMarketExecutions += Instance_OnMarketExecutions;
            ExecutionsHandler.Instance.OnOwnExecutions += Instance_OnOwnExecutions;
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;
            isInit = true;
        }

        /// <summary>
        /// IsFavorite returns "1" for a favorite bond. Adding or removing one bond touches only
        /// that security's items, while deleting a group or a batch import can change many bonds,
        /// so every listed security is re-evaluated. Other change types are ignored.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum type, string groupID, string securityID)
        {
            lock (lockObj)
            {
                if (type == HomePageDataHandler.FavoriteTypeEnum.AddBond
                    || type == HomePageDataHandler.FavoriteTypeEnum.DelBond)
                {
                    var visibility = HomePageDataHandler.IsFavorite(securityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                    if (_lastMarketExes.ContainsKey(securityID))
                    {
                        foreach (var items in _lastMarketExes[securityID])
                        {
                            items.ShowStar = visibility;
                        }
                    }
                }
                else if (type == HomePageDataHandler.FavoriteTypeEnum.DelGroup
                    || type == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
                {
                    foreach (var securitID in _lastMarketExes.Keys)
                    {
                        var visibility = HomePageDataHandler.IsFavorite(securitID) == "1" ? Visibility.Visible : Visibility.Hidden;
                        foreach (var items in _lastMarketExes[securitID])
                        {
                            items.ShowStar = visibility;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Market and own executions go into the same queue, so both are merged into the same
        /// per-security lists in arrival order.
        /// </summary>
        private void Instance_OnMarketExecutions(ExecutionReport obj)
        {
            if (_ProcessLastExecutioinsThreadQueue != null)
                _ProcessLastExecutioinsThreadQueue.Enqueue(obj);
        }

        /// <summary>
        /// Unsubscribes before touching the lists so no further reports are enqueued during the
        /// purge. Each item is disposed and each list emptied, but keys, collection objects, the
        /// latest-execution cache and the bond cache all remain, and the queue is cleared.
        /// </summary>
        public void Clear()
        {
            ExecutionsHandler.Instance.OnOwnExecutions -= Instance_OnOwnExecutions;
            ExecutionsHandler.Instance.OnMarketExecutions -= Instance_OnMarketExecutions;
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            lock (lockObj)
            {
                if (_lastMarketExes != null)
                {
                    foreach (var item in _lastMarketExes)
                    {
                        foreach (var subItem in item.Value)
                        {
                            subItem.Dispose();
                        }
                        item.Value.Clear();
                    }
                }
            }
            if (_ProcessLastExecutioinsThreadQueue != null)
                _ProcessLastExecutioinsThreadQueue.Clear();
            isInit = false;
        }

        /// <summary>
        /// After this the dictionary and queue are null, so GetDatasBySecurityID fails until Init
        /// creates them again; the finalizer also calls this.
        /// </summary>
        public void Dispose()
        {
            // Clear runs first so the handlers are detached before the dictionary and queue they
            // use are released.
            Clear();
            lock (lockObj)
            {
                if (_lastMarketExes != null)
                {
                    _lastMarketExes.Clear();
                    _lastMarketExes = null;
                }
            }
            if (_ProcessLastExecutioinsThreadQueue != null)
            {
                _ProcessLastExecutioinsThreadQueue.Clear();
                _ProcessLastExecutioinsThreadQueue.Dispose();
                _ProcessLastExecutioinsThreadQueue = null;
            }
            isInit = false;
        }

        /// <summary>
        /// Only a ClearPo whose IsClear is "Y" resets; Clear and Init are posted to the UI
        /// dispatcher so the bound collections are emptied and re-registered on the UI thread. The
        /// log line is written on every call, including null or non-reset signals.
        /// </summary>
        private void Instance_OnClear(ClearPo obj)
        {
            FENRARA.Frame.Utils.LogHandler.Info("LastExecutionProcesser Clear");
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Clear();
                    Init();
                }));
            }
        }

        private void Instance_OnOwnExecutions(ExecutionReport obj)
        {
            if (_ProcessLastExecutioinsThreadQueue != null)
                _ProcessLastExecutioinsThreadQueue.Enqueue(obj);
        }
        #endregion
        /// <summary>
        /// For each incoming bond, a cached bond with the same security id, settlement type, venues
        /// and gateway venue type is removed first, so a bond replaces its earlier version; action
        /// "0" removes it without adding it back. Stars on that security's items then show when any
        /// cached bond has the same security id, whatever its other fields.
        /// </summary>
        private void Instance_OnBondList(List<Bond> bondList)
        {
            lock (lockObj)
            {
                bondList.ForEach(bond =>
                {
                    _CacheBondList.RemoveAll(orderItem =>
                    {
                        return orderItem.securityid == bond.securityid
                        && orderItem.settltype == bond.settltype
                        && orderItem.venues == bond.venues
                        && orderItem.venuetypegw == bond.venuetypegw;
                    });
                    if (bond.action != "0")
                    {
                        _CacheBondList.Add(bond);
                    }
                    if (_lastMarketExes.ContainsKey(bond.securityid))
                    {
                        foreach (var orderItem in _lastMarketExes[bond.securityid])
                        {
                            orderItem.ShowStar = _CacheBondList.Any(p => p.securityid == orderItem.SecurityID) ? Visibility.Visible : Visibility.Hidden;
                        }
                    }
                });
            }
        }

        //取最新时间最晚的一个成交
        public void CacheLastExes(MarketExecutionsItem currentExe, string ordStatus, string securtityID, string key)
        {
            // Keeps in _LastExecutionDic, per security, the newest execution whose SourceTrader is
            // none of MANUAL, QUANT or IDB. It is called from the finally block of
            // Sub_UpdateLastExecutions for every report, so currentExe is null whenever no list
            // item was found or created.
            lock (lockObj)
            {
                if (_LastExecutionDic.ContainsKey(securtityID))
                {
                    MarketExecutionsItem exe = _LastExecutionDic[securtityID];
                    // Status "4" with the cached key means the cached item has just been removed
                    // from the list, so the cache falls back to the first eligible entry of the
                    // newest-first list, the newest eligible one. Example: remaining list IDB at
                    // 10:05 then another venue at 10:03 caches the 10:03 item; with no eligible
                    // entry the security has no cached value.
                    if (exe.Key == key && ordStatus == "4")
                    {
                        _LastExecutionDic.Remove(securtityID);
                        var lastDs = GetDatasBySecurityID(securtityID);
                        if (lastDs.Count > 0)
                        {
                            foreach (var data in lastDs)
                            {
                                if (data.SourceTrader!="MANUAL"&&
                                    data.SourceTrader!="QUANT"&&
                                    data.SourceTrader!="IDB")
                                {
                                    _LastExecutionDic[securtityID] = data;
                                    break;
                                }
                            }
                        }
                    }
                    else if (currentExe != null && currentExe.Time.CompareTo(exe.Time) > 0)
                    {
                        if (currentExe.SourceTrader != "MANUAL" &&
                                    currentExe.SourceTrader != "QUANT"&&
                                    currentExe.SourceTrader != "IDB")
                        {
                            _LastExecutionDic[securtityID] = currentExe;
                        }
                    }
                }
                else
                {
                    // With nothing cached yet, the first eligible execution is stored whatever its
                    // time.
                    if (currentExe != null)
                    {
                        if (currentExe.SourceTrader != "MANUAL" &&
                                     currentExe.SourceTrader != "QUANT"&&
                                    currentExe.SourceTrader != "IDB")
                        {
                            _LastExecutionDic[securtityID] = currentExe;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when nothing eligible is cached; the dictionary is read without taking
        /// lockObj.
        /// </summary>
        public MarketExecutionsItem GetLastExecutionsItem(string securityID)
        {
            if (_LastExecutionDic.ContainsKey(securityID))
            {
                return _LastExecutionDic[securityID];
            }
            return null;
        }


        /// <summary>
        /// The report is merged before OnLastExecutions is raised, so subscribers that call
        /// GetDatasBySecurityID or GetLastExecutionsItem already see its effect. The event is
        /// raised even when the report was ignored as stale.
        /// </summary>
        private void UpdateLastExecutions(ExecutionReport obj)
        {
            Sub_UpdateLastExecutions(obj);
            lock (m_OnLastExecutionEventLock)
            {
                _OnLastExecutions?.Invoke(obj);
            }
        }

        /// <summary>
        /// The finally block updates the latest-execution cache after every path, including each
        /// early return and a logged exception.
        /// </summary>
        private void Sub_UpdateLastExecutions(ExecutionReport obj)
        {
            MarketExecutionsItem item = null;
            try
            {
                lock (lockObj)
                {
                    // Items are keyed by OrderID, except for the CDH gateway type in any letter
                    // case, where ExecID is the key; the finally block derives the same key again.
                    var key = obj.OrderID;
                    if (obj.VenueTypeGW.ToUpper().Equals("CDH"))
                    {
                        //CDH내가 보낸 주문확인시
                        key = obj.ExecID;
                    }


                    // A known item is updated only when the report is at least as new as it: a
                    // TransactTime that sorts before the item's Time makes the method return with
                    // item still null.
                    if (GetDatasBySecurityID(obj.SecurityID).Any(orderItem => orderItem.Key == key))
                    {
                        foreach (var orderItem in GetDatasBySecurityID(obj.SecurityID).Where(orderItem => orderItem.Key == key))
                        {
                            if (orderItem.Time.CompareTo(obj.TransactTime) > 0)
                            {
                                return;
                            }
                            item = orderItem;
                            break;
                        }
                    }
                    else
                    {
                        // A status "4" report for a key not in the list has nothing to remove and
                        // is ignored.
                        if (obj.OrdStatus == "4")
                        {
                            return;
                        }
                        // The list holds at most 200 items and is newest first, so its last item
                        // is the oldest. When full, a newer report evicts that item, otherwise the
                        // report is dropped. Example: oldest 09:30, report 09:45 evicts it; report
                        // 09:15 is dropped.
                        if (GetDatasBySecurityID(obj.SecurityID).Count == 200)
                        {
                            MarketExecutionsItem lastitem = GetDatasBySecurityID(obj.SecurityID).Last<MarketExecutionsItem>();
                            if (lastitem.Time.CompareTo(obj.TransactTime) < 0)
                            {
                                GetDatasBySecurityID(obj.SecurityID).Remove(lastitem);
                            }
                            else
                            {
                                return;
                            }
                        }
                        item = new MarketExecutionsItem();
                        item.Key = key;
                        item.Side = ConvertSide(obj.Side);
                        item.SecurityID = obj.SecurityID;
                        item.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.LastPx);
                        item.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.LastPx);
                        item.SourceTrader = obj.Venues;
                        item.Time = obj.TransactTime;
                        item.SettlType = obj.SettlType;
                        item.ShowStar = HomePageDataHandler.IsFavorite(item.SecurityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                        var ds = GetDatasBySecurityID(obj.SecurityID);
                        // For an empty list right is -1, which the sorter handles by inserting at
                        // index 0; otherwise binary insertion over the whole range keeps the list
                        // newest first.
                        AddOrUpdateDataToList_Sort(false, ds, item, 0, ds.Count - 1);
                        return;
                    }

                    if (item != null)
                    {
                        // Status "4" for a known key removes the item; CacheLastExes then sees the
                        // same status and key and picks a replacement if that item was cached.
                        if (obj.OrdStatus == "4")
                        {
                            GetDatasBySecurityID(obj.SecurityID).Remove(item);
                            return;
                        }
                        item.Key = key;
                        item.Side = ConvertSide(obj.Side);
                        item.SecurityID = obj.SecurityID;
                        item.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.LastPx);
                        item.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.LastPx);
                        item.SourceTrader = obj.Venues;
                        item.SettlType = obj.SettlType;
                        // The item is moved only when its time changes; other field updates keep
                        // its position.
                        if (item.Time != obj.TransactTime)
                        {
                            item.Time = obj.TransactTime;
                            var tmpDs = GetDatasBySecurityID(obj.SecurityID);
                            AddOrUpdateDataToList_Sort(true, tmpDs, item, 0, tmpDs.Count - 1);
                        }
                        item.ShowStar = HomePageDataHandler.IsFavorite(item.SecurityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so no exception leaves this method and the
                // finally block still runs.
                LogHelper.Error("UpdateLastExecutions", ex);
            }
            finally
            {
                CacheLastExes(item, obj.OrdStatus, obj.SecurityID,
                    string.Equals(obj.VenueTypeGW, "CDH", StringComparison.OrdinalIgnoreCase) ? obj.ExecID : obj.OrderID);
            }
        }

        /// <summary>
        /// 对集合中数据进行添加和更新
        /// </summary>
        /// <param name="isUpdateData"></param>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        private void AddOrUpdateDataToList_Sort(bool isUpdateData,
            System.Collections.ObjectModel.ObservableCollection<MarketExecutionsItem> list, MarketExecutionsItem item, int left, int right)
        {
            // Binary search over left..right for a newest-first list: if item.Time is at or after
            // the middle item's time, the search keeps the left half including the middle,
            // otherwise it goes right of it; a null Time always goes right. When one index
            // remains, the item goes before that element if at or after it, else just after.
            // Example: [10:05, 10:03, 10:01] with 10:02: middle 10:03 is later, range becomes
            // index 2; 10:02 is after 10:01, so it is inserted at 2.
            string securityID = item.SecurityID;
            int part = left + (right - left) / 2;
            if (list.Count == 0)
            {
                list.Insert(0, item);
                return;
            }

            if (left == right)
            {
                //相等就找到了可以插入的位置
                MarketExecutionsItem centerOrderbookItem = list.ElementAt(part);
                if (isUpdateData)
                {
                    // With isUpdateData the item is already in the list, so IndexOf finds its
                    // current slot and Move shifts it; the search may have compared it against
                    // itself, whose Time is already the new time.
                    int tmpIndex = list.IndexOf(item);

                    if (item.Time != null && item.Time.CompareTo(centerOrderbookItem.Time) >= 0)
                    {
                        list.Move(tmpIndex, left);
                    }
                    else
                    {
                        list.Move(tmpIndex, left + 1);
                    }
                }
                else
                {
                    if (item.Time != null && item.Time.CompareTo(centerOrderbookItem.Time) >= 0)
                    {
                        list.Insert(left, item);
                    }
                    else
                    {
                        list.Insert(left + 1, item);
                    }
                }

            }
            else
            {
                MarketExecutionsItem centerOrderbookItem = list.ElementAt(part);
                 if (item.Time != null && item.Time.CompareTo(centerOrderbookItem.Time) >= 0)
                {
                    AddOrUpdateDataToList_Sort(isUpdateData, list, item, left, part);
                }
                else
                {
                    AddOrUpdateDataToList_Sort(isUpdateData, list, item, part + 1, right);
                }
            }

        }




        /// <summary>
        /// Maps side "1" to "Y" and "2" to "X"; any other value, null included, is returned
        /// unchanged.
        /// </summary>
        private string ConvertSide(string side)
        {
            if (side == "1")
            {
                return "Y";
            }
            else if (side == "2")
            {
                return "X";
            }
            else
            {
                return side;
            }
        }


        /// <summary>
        /// Feeds sample data on a thread-pool thread: one bond through Instance_OnBondList, then
        /// three CDH reports straight into UpdateLastExecutions without the queue, so they are
        /// keyed by ExecID e0, e1 and e2. TransactTime is not set on these reports.
        /// </summary>
        private void GenerateTestData()
        {
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
            {
                Bond bond = new Bond();
                bond.closeby = "trader1";
                bond.createtime = DateTime.Now.ToString("hh:mm:ss");
                bond.enable = "0";
                bond.ip = "203.0.113.10";
                bond.remark = "手动关闭";
                bond.securityid = "140215.IB";
                bond.settltype = "2";
                bond.symbol = "140215.IB";
                bond.terminal = "";
                bond.updatetime = DateTime.Now.ToString("hh:mm:ss");
                bond.username = "";
                bond.venues = "ODM";
                bond.venuetypegw = "ODM";
                List<Bond> blist = new List<Bond>();
                blist.Add(bond);
                Instance_OnBondList(blist);


                int i = 0;
                ExecutionReport execRep = new ExecutionReport();
                execRep.ExecID = string.Format($"e{i}");
                execRep.ExecType = "F";
                execRep.Info1 = DateTime.Now.ToString("HH:mm:ss");
                execRep.LastPx = "107.512";
                execRep.LastQty = "0.00000000";
                execRep.OrdRejReason = "";
                execRep.OrdStatus = "2";
                execRep.OrderID = string.Format($"emse{i}");
                execRep.PartyName = "";
                execRep.PartySubID = "";
                execRep.SecurityID = "140215.IB";
                // Side "Z" is neither "1" nor "2", so ConvertSide keeps it unchanged; "Y" and "X"
                // in the next reports pass through the same way.
                execRep.Side = "Z";
                execRep.StandardHeader.MsgType = "8";
                execRep.VenueTypeGW = "CDH";
                execRep.Venues = "CTTJ";
                UpdateLastExecutions(execRep);
                i++;
                ExecutionReport execRep1 = new ExecutionReport();
                execRep1.ExecID = string.Format($"e{i}");
                execRep1.ExecType = "F";
                execRep1.Info1 = DateTime.Now.ToString("HH:mm:ss");
                execRep1.LastPx = "100.9956";
                execRep1.LastQty = "0.00000000";
                execRep1.OrdRejReason = "";
                execRep1.OrdStatus = "2";
                execRep1.OrderID = string.Format($"emse{i}");
                execRep1.PartyName = "";
                execRep1.PartySubID = "";
                execRep1.SecurityID = "190305.IB";
                execRep1.Side = "Y";
                execRep1.StandardHeader.MsgType = "8";
                execRep1.VenueTypeGW = "CDH";
                execRep1.Venues = "PTCN";

                UpdateLastExecutions(execRep1);
                i++;
                ExecutionReport execRep2 = new ExecutionReport();
                execRep2.ExecID = string.Format($"e{i}");
                execRep2.ExecType = "F";
                execRep2.Info1 = "09:00:00";
                execRep2.LastPx = "101.1401";
                execRep2.LastQty = "0.00000000";
                execRep2.OrdRejReason = "";
                execRep2.OrdStatus = "2";
                execRep2.OrderID = string.Format($"emse{i}");
                execRep2.PartyName = "";
                execRep2.PartySubID = "";
                execRep2.SecurityID = "190215.IB";
                execRep2.Side = "X";
                execRep2.StandardHeader.MsgType = "8";
                execRep2.VenueTypeGW = "CDH";
                execRep2.Venues = "CCTB";

                UpdateLastExecutions(execRep2);
            });
        }
    }
    /// <summary>
    /// Reversed comparison: x sorts before y when x's Time is later, giving the same newest-first
    /// order the lists keep.
    /// </summary>
    public class TimeComparer : System.Collections.Generic.IComparer<MarketExecutionsItem>
    {
        public int Compare(MarketExecutionsItem x, MarketExecutionsItem y)
        {
            return y.Time.CompareTo(x.Time);
        }
    }
}

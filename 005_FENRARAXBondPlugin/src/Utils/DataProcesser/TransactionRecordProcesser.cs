/*
 * Keeps one shared, bindable list of market transaction records for the UI. It is fed by paged
 * queries through AdminHandler, by records pushed from TBookHandler and by ExecutionsHandler
 * events. Each source enqueues TransactionRecordReq objects on one ThreadQueue whose handler,
 * UpdateTransactionRecords, filters them, keys them and turns them into MarketExecutionsItem
 * entries. A DataTable keyed on ExeID records which keys have been seen. lockObj guards that
 * table, the key counter and the collection, and WPF bindings use the same lock to read the
 * collection while the queue writes to it. Init must run before records flow, because it creates
 * the queue and the subscriptions; Clear undoes them, and a clear event from BaseHandler reruns
 * Clear then Init on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Data;
using System.Linq;
using System.Collections.ObjectModel;

using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.Common.Model.Fix;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using System.Windows;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using System.Threading;
using System.Windows.Threading;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Handler.TBook;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// 成交行情数据处理器
    /// </summary>
    public class TransactionRecordProcesser
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static TransactionRecordProcesser proc = new TransactionRecordProcesser();
        /// <summary>
        /// The constructor is private, so the static proc field holds the only instance; it
        /// registers Instance_OnClear with BaseHandler so a clear request can reset this processor.
        /// </summary>
        private TransactionRecordProcesser()
        {
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~TransactionRecordProcesser()
        {
            // The finalizer runs Dispose, which unsubscribes from every source and releases the
            // key table, the collection and the queue.
            Dispose();
        }

        /// <summary>
        /// 展示的市场成交列表
        /// </summary>
        private ObservableCollection<MarketExecutionsItem> _myMarketExes = new ObservableCollection<MarketExecutionsItem>();

        public static TransactionRecordProcesser Processer
        {
            // Returns the shared instance without initializing it; callers must still call Init
            // before any records are processed.
            get { return proc; }
        }

        #region 线程处理点
        /// <summary>
        /// Stops Init from subscribing its handlers twice; Clear and Dispose set it back to false
        /// so that a later Init subscribes again.
        /// </summary>
        private volatile bool isInit = false;
        private const string SECURITYID_FIELD = "SecurityID";
        private const string TRANSACTIONTIME_FIELD = "TransactionTime";
        private const string EXEID_FIELD = "ExeID";

        /// <summary>
        /// Guards _myMarketExes, the key table and countnum, and is the lock that WPF takes when it
        /// reads the collection from a binding.
        /// </summary>
        private object lockObj = new object();
        public ObservableCollection<MarketExecutionsItem> MyMarketExes
        {
            get
            {
                lock (lockObj)
                {
                    // Registering the collection with lockObj lets WPF read it under the same lock
                    // while the queue handler adds and removes items on another thread.
                    BindingOperations.EnableCollectionSynchronization(_myMarketExes, lockObj);
                    return _myMarketExes;
                }
            }
        }

        /// <summary>
        /// Appended to every record key; it starts at 1 and goes back to 1 whenever the rows and
        /// items are cleared, so keys stay distinct only between clears.
        /// </summary>
        private int countnum = 1; // 计数
        /// <summary>
        /// report Entity对应的子主键DataTable
        /// </summary>
        private System.Data.DataView _PrimaryKeyDV;
        private System.Data.DataView PrimaryKeyDV
        {
            get
            {
                // Built lazily, with ExeID as the primary key so Rows.Find can look up a record
                // key; Dispose sets the backing field to null, so the next access builds a new
                // empty table.
                if (_PrimaryKeyDV == null)
                {
                    _PrimaryKeyDV = new System.Data.DataTable().DefaultView;
                    _PrimaryKeyDV.Table.Columns.Add(SECURITYID_FIELD);
                    _PrimaryKeyDV.Table.Columns.Add(TRANSACTIONTIME_FIELD);
                    _PrimaryKeyDV.Table.Columns.Add(EXEID_FIELD);
                    // 设定主键为ID列
                    _PrimaryKeyDV.Table.PrimaryKey = new DataColumn[] { _PrimaryKeyDV.Table.Columns[EXEID_FIELD] };
                    _PrimaryKeyDV.Sort = TRANSACTIONTIME_FIELD + " DESC";
                    
                }
                return _PrimaryKeyDV;
            }
        }

        /// <summary>
        /// 处理成交历史记录消息的队列
        /// </summary>
        private ThreadQueue<TransactionRecordReq> _ProcessMarketExecutioinsThreadQueue = null;


        /// <summary>
        /// In the shown code this list is used only as the lock object in UpdateStarStatus.
        /// </summary>
        private List<Bond> _CacheBondList = new List<Bond>();

        /// <summary>
        /// 滚动加载的当前页码
        /// </summary>
        private int scrollPagenum = 1;

        /// <summary>
        /// 非空时更新记录不调整列表位置
        /// </summary>
        private string insertTranc = "";

        /// <summary>
        /// Subscribes to favorites, TBook and execution events, creates the queue and loads the
        /// first page; it does nothing while isInit is true.
        /// </summary>
        public void Init()
        {
            if (!isInit)
            {
                HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;
                lock (lockObj)
                {
                    // The collection is null only after Dispose, in which case it is created again
                    // here.
                    if (_myMarketExes == null)
                    {
                        _myMarketExes = new ObservableCollection<MarketExecutionsItem>();
                    }
                }
                BindingOperations.EnableCollectionSynchronization(_myMarketExes, lockObj);

                if (_ProcessMarketExecutioinsThreadQueue == null)
                {
                    // The queue gets UpdateTransactionRecords as its handler; because Dispose sets
                    // it to null, every Enqueue call in this class checks for null and drops
                    // records while there is no queue.
                    _ProcessMarketExecutioinsThreadQueue = new ThreadQueue<TransactionRecordReq>(UpdateTransactionRecords);
                }
                // Called with no arguments, BondChanged sets JBondId to null and keeps the brokers
                // in JBrokers, so the first load requests page 1 for all bonds.
                BondChanged();
                TBookHandler.Instance.InitTrans(OnTBookTranc, "");
                ExecutionsHandler.Instance.OnTransactionRecord += Instance_OnTransactionRecords;
                // Set only after every subscription has been made.
                isInit = true;
            }
        }

        /// <summary>
        /// JBondId and JBrokers hold the current query filter; UpdateTransactionRecords also uses
        /// JBondId to drop records for other bonds.
        /// </summary>
        public string JBondId = "";
        public string JBrokers = "";
        /// <summary>
        /// A BondId of "1" keeps the current bond filter and stores the new Brokers; any other
        /// value replaces the bond filter and reuses the stored brokers. For example,
        /// BondChanged("1", "B") keeps JBondId and sets JBrokers to "B", while BondChanged("X")
        /// sets JBondId to "X" and queries with the existing JBrokers.
        /// </summary>
        public void BondChanged(string BondId = null,string Brokers = null)
        {
            // The query runs on a thread pool thread so the caller is not blocked; any exception
            // is logged and the current list stays unchanged.
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    if ("1".Equals(BondId))
                    {
                        BondId = JBondId;
                        JBrokers = Brokers;
                    }
                    else
                    {
                        JBondId = BondId;
                        Brokers = JBrokers;
                    }
                    // Restarts paging; BondScrollChanged continues from this page number.
                    scrollPagenum = 1;
                    // Empty filter strings are passed as null, and each page asks for 200 records.
                    TransactionRecordInfo tranDatas = AdminHandler.Instance.QueryAllBondId(new GarrizaTrademkt
                    {
                        pagenum = scrollPagenum.ToString(),
                        pagesize = "200",
                        bondid = BondId == "" ? null : BondId,
                        brokers = Brokers == "" ? null : Brokers
                    });
                    // Only a non-null response with Code "0000" replaces the list; a null response
                    // or any other code leaves the current list untouched.
                    if (tranDatas != null && "0000".Equals(tranDatas.Code))
                    {
                        // returnSub empties the list, the key table, the counter and the pending
                        // queue before the new page is enqueued, so records still queued under the
                        // old filter are dropped.
                        returnSub();
                        // An empty insertTranc makes UpdateRecord move an updated item to the top
                        // of the list.
                        insertTranc = "";
                        foreach (var item in tranDatas.Datas)
                        {
                            if (_ProcessMarketExecutioinsThreadQueue != null)
                            {
                                _ProcessMarketExecutioinsThreadQueue.Enqueue(item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            });
        }

        /// <summary>
        /// 滚动加载下一页成交记录
        /// </summary>
        public void BondScrollChanged()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // The page number is incremented before the query, so the first scroll after
                    // BondChanged requests page 2.
                    scrollPagenum++;
                    TransactionRecordInfo tranDatas = AdminHandler.Instance.QueryAllBondId(new GarrizaTrademkt
                    {
                        pagenum = scrollPagenum.ToString(),
                        pagesize = "200",
                        bondid = JBondId == "" ? null : JBondId,
                        brokers = JBrokers == "" ? null : JBrokers
                    });
                    // Unlike BondChanged, a successful page is added to the existing list and
                    // nothing is cleared.
                    if (tranDatas != null && "0000".Equals(tranDatas.Code))
                    {
                        // Marks the flag so that UpdateRecord edits existing items in place
                        // instead of moving them to the top.
                        insertTranc = "1";
                        foreach (var item in tranDatas.Datas)
                        {
                            if (_ProcessMarketExecutioinsThreadQueue != null)
                            {
                                _ProcessMarketExecutioinsThreadQueue.Enqueue(item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            });
        }

        /// <summary>
        /// Handles records pushed by TBookHandler; a null record is ignored, and a non-null one
        /// sets insertTranc to "1" until the next successful BondChanged clears it. Exceptions are
        /// logged through LogHelper.
        /// </summary>
        private void OnTBookTranc(TransactionRecordReq obj)
        {
            try
            {
                if (obj != null)
                {
                    insertTranc = "1";
                    if (_ProcessMarketExecutioinsThreadQueue != null)
                    {
                        _ProcessMarketExecutioinsThreadQueue.Enqueue(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                FENRARA.Common.Utils.LogHelper.Error("OnTBookTranc Error:" + ex?.ToString());
            }
        }
        /// <summary>
        /// 处理收藏变化的事件
        /// </summary> 
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum type, string groupID, string securityID)
        {
            // Takes lockObj so that star changes do not interleave with the queue handler's
            // changes to the collection.
            lock (lockObj)
            {
                // 添加/移除Bond后只需要刷新某一个bond的状态
                if (type == HomePageDataHandler.FavoriteTypeEnum.AddBond || type == HomePageDataHandler.FavoriteTypeEnum.DelBond)
                {
                    // IsFavorite returns "1" for a favorite bond; any other value hides the star.
                    var visibility = HomePageDataHandler.IsFavorite(securityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                    foreach (var item in _myMarketExes.Where(o => o.SecurityID == securityID))
                    {
                        item.ShowStar = visibility;
                    }
                }
                // 如果删除分组，有可能导致部分Bond的状态发生变化，需要刷新
                else if (type == HomePageDataHandler.FavoriteTypeEnum.DelGroup || type == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
                {
                    // 刷新Bond的状态，先缓存判断结果，相同按Bond只处理一次，避免重复计算
                    Dictionary<string, Visibility> cacheResults = new Dictionary<string, Visibility>();
                    // Favorite change types other than the four handled here leave the stars
                    // unchanged. Example: three items with the same SecurityID cost one IsFavorite
                    // call, and the other two reuse the cached result.
                    foreach (var item in _myMarketExes)
                    {
                        if (!cacheResults.ContainsKey(item.SecurityID))
                        {
                            var visibility = HomePageDataHandler.IsFavorite(item.SecurityID) == "1" ? Visibility.Visible : Visibility.Hidden;
                            cacheResults[item.SecurityID] = visibility;
                        }
                        item.ShowStar = cacheResults[item.SecurityID];
                    }
                }
            }
        }

        #endregion

        #region 初始化和释放
        /// <summary>
        /// 清理内存数据
        /// </summary>
        public void Clear()
        {
            // Unsubscribes from all three sources and empties the data, but keeps the table and
            // queue objects for reuse; isInit becomes false, so Init must run again before records
            // flow.
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            ExecutionsHandler.Instance.OnTransactionRecord -= Instance_OnTransactionRecords;
            TBookHandler.Instance.UnSubscribeTranc(OnTBookTranc);
            lock (lockObj)
            {
                countnum = 1;
                if (_PrimaryKeyDV != null)
                {
                    _PrimaryKeyDV.Table.Rows.Clear();
                }
                if (_myMarketExes != null)
                {
                    foreach (var item in _myMarketExes)
                    {
                        item.Dispose();
                    }
                    _myMarketExes.Clear();
                }
            }
            // 清空队列
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                // Drops any records still waiting in the queue.
                _ProcessMarketExecutioinsThreadQueue.Clear();
            }
            isInit = false;
        }
        /// <summary>
        /// Performs the same data reset as Clear but keeps the subscriptions and isInit, so new
        /// records continue to arrive afterwards.
        /// </summary>
        private void returnSub()
        {
            lock (lockObj)
            {
                countnum = 1;
                if (_PrimaryKeyDV != null)
                {
                    _PrimaryKeyDV.Table.Rows.Clear();
                }
                if (_myMarketExes != null)
                {
                    foreach (var item in _myMarketExes)
                    {
                        item.Dispose();
                    }
                    _myMarketExes.Clear();
                }
            }
            // 清空队列
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Clear();
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Runs Clear first, then releases and sets to null the key table, the collection and
            // the queue; a later Init or table access builds them again.
            Clear();
            lock (lockObj)
            {
                countnum = 1;
                if (_PrimaryKeyDV != null)
                {
                    _PrimaryKeyDV.Table.Clear();
                    _PrimaryKeyDV.Table.Dispose();
                    _PrimaryKeyDV.Dispose();
                    _PrimaryKeyDV = null;
                }
                if (_myMarketExes != null)
                {
                    foreach (var item in _myMarketExes)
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

        /// <summary>
        /// 清空数据事件
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("TransactionRecordProcesser Clear");
            // Only a ClearPo whose IsClear is "Y" triggers a reset; null or any other value is
            // only logged.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                // BeginInvoke queues the reset on the UI dispatcher without waiting, and Clear
                // always runs before Init there.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    Clear();
                    Init();
                }));
            }
        }

        /// <summary>
        /// 成交回报事件
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnTransactionRecords(TransactionRecordReq obj)
        {
            // Records arriving before Init or after Dispose are dropped, because the queue is null
            // then.
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Enqueue(obj);
            }
        }
        #endregion

        /// <summary>
        /// 更新债券的收藏状态
        /// </summary>
        /// <param name="item"></param>
        private void UpdateStarStatus(MarketExecutionsItem item)
        {
            string securityID = item.SecurityID;
            // Sets the star from the current favorite state; a value of "1" from IsFavorite shows
            // the star and anything else hides it.
            lock (_CacheBondList)
            {
                item.ShowStar = HomePageDataHandler.IsFavorite(securityID) == "1" ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// 计数器部分
        /// </summary>
        private int count = 0;


        /// <summary>
        /// 更新行情成交行情
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateTransactionRecords(TransactionRecordReq obj)
        {
            // Incremented on every call, including records that are filtered out below.
            count++;
            try
            {
                // All work on one record happens under lockObj, so the key table and the
                // collection change together and bound views never read them mid-change.
                lock (lockObj)
                {
                    if (string.IsNullOrEmpty(obj.Bond_id))
                    {
                        // 过滤空数据
                        return;
                    }
                    // When a bond filter is set, records for other bonds are dropped; when JBondId
                    // is null or empty, every bond passes.
                    if (!string.IsNullOrEmpty(JBondId) && !JBondId.Equals(obj.Bond_id))
                    {
                        return;
                    }
                    // A missing short name is looked up by bond id, and the record is dropped if
                    // the lookup returns nothing.
                    if (string.IsNullOrEmpty(obj.Bond_short_name))
                    {
                        List<BondsInfoPo> bonds = CommonUtils.GetTransBondsInfoPo(obj.Bond_id, 1);
                        if (bonds.Count == 0)
                        {
                            return;
                        }
                        obj.Bond_short_name = bonds[0].Short_Name;
                    }

                    string dateTime = TConvertToDateTime(obj.Create_time);
                    obj.Create_time = dateTime;
                    // Example: bond "A", time "t" and counter 3 give the key "At3", and the
                    // counter then becomes 4; so two records with the same bond and time still get
                    // different keys.
                    string keyFeild = obj.Bond_id + obj.Create_time + countnum;
                    countnum = countnum + 1;
                    System.Data.DataRow dataRow = PrimaryKeyDV.Table.Rows.Find(keyFeild);
                    if (dataRow == null)
                    {
                        // 不存在则新增记录
                        System.Data.DataRow dr = PrimaryKeyDV.Table.NewRow();
                        dr[EXEID_FIELD] = keyFeild;
                        dr[TRANSACTIONTIME_FIELD] = obj.Create_time;
                        dr[SECURITYID_FIELD] = obj.Bond_id;

                        PrimaryKeyDV.Table.Rows.Add(dr);
                        // AcceptChanges marks the new row as unchanged in the table.
                        dr.AcceptChanges();
                        // AddRecord appends the item to the end of the list.
                        AddRecord(obj, "");
                    }
                    else
                    {
                        // 如果当前数据更新比缓存中的还旧，则不更新缓存（过滤掉一些乱序消息）
                        if (CommonUtils.ConvertToString(dataRow[TRANSACTIONTIME_FIELD]).CompareTo(obj.Create_time) > 0)
                        {
                            // The times are compared as strings, so the order holds only when both
                            // use the same text format; a record older than the stored one is
                            // dropped.
                            return;
                        }
                        UpdateRecord(obj, "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(obj, ex);
            }
        }

        /// <summary>
        /// Convert.ToDateTime only validates here: the parsed value is discarded and the original
        /// text is returned unchanged. A null string does not throw in Convert.ToDateTime, so null
        /// is returned as it is.
        /// </summary>
        private string TConvertToDateTime(string obj)
        {
            try
            {
                DateTime localTime = Convert.ToDateTime(obj);
                return obj;
            }
            catch (Exception ex)
            {
                // Text that cannot be parsed is replaced by the current server time from
                // DateTimeEx.
                return DateTimeEx.ServerTime.ToString("");
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="execID"></param>
        private void DeleteRecord(string execID)
        {
            // Removes the first item whose Key matches, and changes nothing when none matches; the
            // caller must hold lockObj.
            MarketExecutionsItem targetNode = null;
            var targetNodes = _myMarketExes.Where(orderItem => orderItem.Key == execID);
            if (targetNodes != null)
            {
                foreach (MarketExecutionsItem item in targetNodes)
                {
                    targetNode = item;
                    break;
                }
            }
            if (targetNode != null)
            {
                _myMarketExes.Remove(targetNode);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="insertn"></param>
        private void UpdateRecord(TransactionRecordReq obj, string insertn = "")
        {
            MarketExecutionsItem targetNode = null;
            // Looks for the first item whose Key equals the bond id, the time and the current
            // counter.
            var targetNodes = _myMarketExes.Where(orderItem => orderItem.Key == obj.Bond_id + obj.Create_time + countnum);
            if (targetNodes != null)
            {
                foreach (MarketExecutionsItem item in targetNodes)
                {
                    targetNode = item;
                    break;
                }
            }
            // With an empty insertTranc the item is removed here and inserted again at index 0
            // below, which moves it to the top; with "1" it stays where it is.
            if (string.IsNullOrEmpty(insertTranc))
            {
                _myMarketExes.Remove(targetNode);
            }
            // If no item matched, no fields are updated.
            if (targetNode != null)
            {
                targetNode.Key = obj.Bond_id + obj.Create_time + countnum;
                targetNode.Side = obj.Side;
                targetNode.SecurityID = obj.Bond_id;
                targetNode.ShortName = obj.Bond_short_name;
                // A formatted price of "0" is shown as "--".
                targetNode.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.Price) == "0"?"--" : CommonUtils.FormatPrice(obj.Price);
                targetNode.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.Price);
                targetNode.SourceTrader = obj.Broker;
                // SourceName is looked up from the broker code in the "sourcetrader" map.
                targetNode.SourceName = FENRARA.Common.Utils.CommonMapUtil.FindEnum(obj.Broker, "sourcetrader");
                targetNode.Time = obj.Create_time;
                if (string.IsNullOrEmpty(insertTranc))
                {
                    _myMarketExes.Insert(0, targetNode);
                }
                UpdateStarStatus(targetNode);
            }
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="insertn"></param>
        private void AddRecord(TransactionRecordReq obj, string insertn = "")
        {
            // Builds a new item with the same field mapping as UpdateRecord; the caller holds
            // lockObj.
            MarketExecutionsItem targetNode = new MarketExecutionsItem();
            targetNode.Key = obj.Bond_id + obj.Create_time + countnum;
            targetNode.Side = obj.Side;
            targetNode.SecurityID = obj.Bond_id;
            targetNode.ShortName = obj.Bond_short_name;
            targetNode.ExecutePricePercent_Display = CommonUtils.FormatPrice(obj.Price) == "0"?"--":CommonUtils.FormatPrice(obj.Price);
            targetNode.ExecutePricePercent = CommonUtils.ConvertToDecimal(obj.Price);
            targetNode.SourceTrader = obj.Broker;
            targetNode.SourceName = FENRARA.Common.Utils.CommonMapUtil.FindEnum(obj.Broker, "sourcetrader");
            targetNode.Time = obj.Create_time;
            // The item is appended, so the list keeps arrival order and a scrolled page lands
            // after the existing rows.
            _myMarketExes.Add(targetNode);
            UpdateStarStatus(targetNode);
        }
    }
}

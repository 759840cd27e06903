/*
 * Keeps a WPF-bound table of bond rows, one row per security, settlement type, venue and venue
 * source, and lets the user filter the table and switch bonds on or off. Bond, own-order and
 * market-data pushes each enter their own ThreadQueue. Each queue's worker posts the update to the
 * UI dispatcher, which edits the shared DataTable under lockObj, the same lock WPF uses for the
 * view. After construction, Init must run to create the queues and, once base bond info has
 * loaded, to subscribe to bonds and orders; each new bond row then subscribes to its own price
 * feed. Each filter method rebuilds one fragment, and FilterData joins the fragments into the
 * view's RowFilter.
 */
using Ats.Foundation;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Frame;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Model;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class BondListViewModel : ViewModelBase
    {
        #region 查询字段
        /// <summary>
        /// Shared lock that guards lazy creation of the table, the row edits in UpdateBond,
        /// UpdateMDPrice and UpdateMyOrders, and disposal in Clear. The constructor passes it to
        /// EnableCollectionSynchronization, so WPF takes the same lock when it reads the view.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// Starts empty rather than null because FilterData reads its Length on every call.
        /// </summary>
        private string _searchText = string.Empty;
        /// <summary>
        /// Holds the combined RowFilter expression; FilterData empties it and rebuilds it from the
        /// search text and the four fragments below on every call.
        /// </summary>
        StringBuilder filterSB = new StringBuilder();
        /// <summary>
        /// One fragment per filter category; each Filter method clears and refills its own builder,
        /// and an empty builder means that category does not restrict rows.
        /// </summary>
        StringBuilder filterBondType = new StringBuilder();
        StringBuilder filterRemainingTime = new StringBuilder();
        StringBuilder filterRating = new StringBuilder();
        StringBuilder filterSettlType = new StringBuilder();
        #endregion

        #region 字段
        /// <summary>
        /// Column names for the table. Several filter and select strings spell the same names as
        /// literals (securityID, SecurityType, RatingCurrent, Key, CreateTime), so renaming a
        /// constant also means changing those strings.
        /// </summary>
        private const string KEY_FIELD = "Key";
        private const string SECURITY_ID_FIELD = "securityID";
        private const string SYMBOL_FIELD = "symbol";
        private const string EXEC_VALUE_FIELD = "ExecValue";
        private const string OFR_PRICE_FILED = "OfrPrice";
        private const string OFR_QTY_FIELD = "OfrQty";
        private const string BEST_OFR_TRADER_FIELD = "BestOfrTrader";
        private const string BEST_BID_TRADER_FIELD = "BestBidTrader";
        private const string BID_QTY_FIELD = "BidQty";
        private const string BEST_BID_PRICE_FIELD = "BestBidPrice";
        private const string BEST_BID_QTY_FIELD = "BestBidQty";
        private const string BEST_OFR_PRICE_FIELD = "BestOfrPrice";
        private const string BEST_OFR_QTY_FIELD = "BestOfrQty";
        private const string LAST_ACTION_STATUS_FIELD = "LastActionStatus";
        private const string LAST_ACTION_TIME_FIELD = "LastActionTime";
        private const string CREATETIME_FIELD = "CreateTime";
        private const string VENUE_FIELD = "Venue";
        private const string VENUE_TYPEGW_FIELD = "VenueTypeGW";
        private const string REMAINGING_TIME_FIELD = "RemaingingTime";
        private const string REMAINGING_TIME_CONVERT_FIELD = "RemaingingTime_convert";
        private const string SWITCH_FIELD = "Switch";
        private const string BID_PRICE_FIELD = "BidPrice";
        private const string SETTLE_TYPE_FIELD = "SettleType";
        private const string RATING_CURRENT_FIELD = "RatingCurrent";
        private const string INFO_FIELD = "Info";
        private const string BID_ORDER_TIME_FIELD = "BidOrderTime";
        private const string OFR_ORDER_TIME_FIELD = "OfrOrderTime";
        private const string SECURITY_TYPE_FIELD = "SecurityType";
        #endregion

        private DataView _BondView;
        public DataView BondView
        {
            get
            {
                // Builds the table on first access; the lock stops two threads from both creating
                // it. After Clear nulls the field, the next access builds a new empty table.
                lock (lockObj)
                {
                    if (_BondView == null)
                    {
                        // The table is reached only through its DefaultView, so sorting and
                        // RowFilter apply to everything bound to BondView and to every loop over
                        // BondView below.
                        _BondView = new System.Data.DataTable().DefaultView;
                        _BondView.Table.Columns.Add(KEY_FIELD, typeof(string));                //Key
                        _BondView.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));        //债券代码
                        _BondView.Table.Columns.Add(SYMBOL_FIELD, typeof(string));             //债券简称
                        _BondView.Table.Columns.Add(EXEC_VALUE_FIELD, typeof(decimal));        //交易额
                        _BondView.Table.Columns.Add(OFR_PRICE_FILED, typeof(decimal));         //发送offer价格
                        _BondView.Table.Columns.Add(OFR_QTY_FIELD, typeof(long));              //发送offer量
                        _BondView.Table.Columns.Add(BEST_OFR_TRADER_FIELD, typeof(string));    //最优Ofr交易商
                        _BondView.Table.Columns.Add(BEST_BID_TRADER_FIELD, typeof(string));    //最优Bid交易商
                        _BondView.Table.Columns.Add(BID_QTY_FIELD, typeof(long));              //发送Bid量
                        _BondView.Table.Columns.Add(BEST_BID_PRICE_FIELD, typeof(decimal));    //最优Bid
                        _BondView.Table.Columns.Add(BEST_BID_QTY_FIELD, typeof(long));         //最优Bid量
                        _BondView.Table.Columns.Add(BEST_OFR_PRICE_FIELD, typeof(decimal));    //最优Ofr
                        _BondView.Table.Columns.Add(BEST_OFR_QTY_FIELD, typeof(long));         //最优Ofr量
                        _BondView.Table.Columns.Add(LAST_ACTION_STATUS_FIELD, typeof(string)); //最近操作结果
                        _BondView.Table.Columns.Add(LAST_ACTION_TIME_FIELD, typeof(string));   //最近操作时间
                        _BondView.Table.Columns.Add(CREATETIME_FIELD, typeof(string));          //创建时间
                        _BondView.Table.Columns.Add(VENUE_FIELD, typeof(string));              //报价平台
                        _BondView.Table.Columns.Add(VENUE_TYPEGW_FIELD, typeof(string));       //券源
                        _BondView.Table.Columns.Add(REMAINGING_TIME_FIELD, typeof(string));    //债券期限
                        _BondView.Table.Columns.Add(REMAINGING_TIME_CONVERT_FIELD, typeof(string));  //债券期限类型
                        _BondView.Table.Columns.Add(SWITCH_FIELD, typeof(bool));               //开关
                        _BondView.Table.Columns.Add(BID_PRICE_FIELD, typeof(decimal));         //发送Bid价格
                        _BondView.Table.Columns.Add(SETTLE_TYPE_FIELD, typeof(string));        //清算速度
                        _BondView.Table.Columns.Add(RATING_CURRENT_FIELD, typeof(string));     //信用评级
                        _BondView.Table.Columns.Add(INFO_FIELD, typeof(string));               //报价信息
                        _BondView.Table.Columns.Add(BID_ORDER_TIME_FIELD, typeof(string));     //Bid委托时间
                        _BondView.Table.Columns.Add(OFR_ORDER_TIME_FIELD, typeof(string));     //Ofr委托时间
                        _BondView.Table.Columns.Add(SECURITY_TYPE_FIELD, typeof(string));     //产品类型

                        // Puts the newest rows first by comparing the CreateTime strings, so this
                        // order is chronological only if the pushed create times sort
                        // chronologically as text.
                        _BondView.Sort = "CreateTime desc";
                        // The four-part key allows one row per security, settle type, venue and
                        // venue source. Rows.Find in UpdateBond and UpdateMyOrders passes its
                        // values in exactly this column order, and adding a second row with the
                        // same four values throws a ConstraintException.
                        _BondView.Table.PrimaryKey = new DataColumn[] { _BondView.Table.Columns[KEY_FIELD],
                            _BondView.Table.Columns[SETTLE_TYPE_FIELD],
                            _BondView.Table.Columns[VENUE_FIELD],
                            _BondView.Table.Columns[VENUE_TYPEGW_FIELD]};
                        // Raised only when a table is created, so bindings re-read BondView after
                        // Clear has let it be rebuilt.
                        OnPropertyChanged("BondView");
                    }
                }
                return _BondView;
            }
        }

        private List<Bond> _bondList = new List<Bond>();

        public BondListViewModel()
        {
            // Registers the clear callback with BaseHandler; Dispose removes it again with
            // UnSubscribe.
            BaseHandler.Instance.Init(Instance_OnClear);
            // Reading BondView here forces the table into existence, so its view can be registered
            // for cross-thread access under lockObj before any data arrives.
            BindingOperations.EnableCollectionSynchronization(BondView, lockObj);
        }

        private void Instance_OnClear(ClearPo obj)
        {
            // Logs every clear notice; a null notice stops after the log line.
            LogHandler.Info("BondListViewModel Clear");
            if (obj != null)
            {
                if ("Y".Equals(obj.IsClear))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                    }));
                }
            }
        }

        /// <summary>
        /// The finalizer runs the same teardown as Dispose, so unsubscribing and clearing also
        /// happen when Dispose was never called.
        /// </summary>
        ~BondListViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Unsubscribes from clear notices first, then Clear removes the feeds, the table and the
        /// queues, and then the base class disposes.
        /// </summary>
        public void Dispose()
        {
            BaseHandler.Instance.UnSubscribe(Instance_OnClear);
            this.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Teardown runs in a set order. Price callbacks are unregistered while the rows still
        /// exist to supply security IDs. Then the order and bond events are detached, the table is
        /// disposed under the lock, and the queues are disposed and nulled. Init can be called
        /// again afterwards to build new queues.
        /// </summary>
        public void Clear()
        {
            if (_BondView != null)
            {
                foreach (DataRowView item in _BondView)
                {
                    // Makes one UnregisterH0Price call per row the view enumerates, using that
                    // row's security ID as the subscription key.
                    PriceHandler.Instance.UnregisterH0Price(CommonUtils.ConvertToString(item[SECURITY_ID_FIELD]), Instance_OnMDPrice);
                }
            }
            OrdersHandler.Instance.OnOwnOrders -= Instance_OnOrder;
            TBookHandler.Instance.UnSubscribeBond(Instance_OnBondList);

            lock (lockObj)
            {
                if (_BondView != null)
                {
                    // Nulling the field after disposal lets the BondView getter build a fresh
                    // table on its next access.
                    _BondView.Dispose();
                    _BondView = null;
                }
            }

            // The Instance_On handlers test these fields for null, so pushes that arrive after
            // Clear are dropped instead of queued.
            if (_ProcessDMPriceThreadQueue != null)
            {
                _ProcessDMPriceThreadQueue.Dispose();
                _ProcessDMPriceThreadQueue = null;
            }
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Dispose();
                _ProcessMyOrdersThreadQueue = null;
            }
            if (_ProcessBondsThreadQueue != null)
            {
                _ProcessBondsThreadQueue.Dispose();
                _ProcessBondsThreadQueue = null;
            }
        }

        public void Init()
        {
            // All three queues are created before any subscription, so the first pushes always
            // find a queue. Each queue's worker calls an Async method that only posts the work to
            // the UI thread.
            _ProcessMyOrdersThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMyOrdersAsync);
            _ProcessDMPriceThreadQueue = new ThreadQueue<MarketDataSnapshotFullRefresh>(UpdateMDPriceAsync);
            _ProcessBondsThreadQueue = new ThreadQueue<Bond>(UpdateBondAsync);
            // A pool thread polls for base bond info every 200 ms until it gets a non-empty set,
            // waits one more second, and only then subscribes to bond lists and own orders. If the
            // info never loads, the loop never ends and no rows appear.
            ThreadPool.QueueUserWorkItem(o =>
            {
                //等待债券基础信息加载完成
                SortedDictionary<string, BondsInfoPo> bondsInfo = null;
                while (bondsInfo == null || bondsInfo.Count == 0)
                {
                    bondsInfo = CommonUtils.GetAllBaseBondsInfo();
                    Thread.Sleep(200);
                }
                Thread.Sleep(1000);
                // Bond pushes arrive through Instance_OnBondList from here on; each row's price
                // subscription follows in UpdateBond when the row is added.
                TBookHandler.Instance.Init(null, Instance_OnBondList);
                OrdersHandler.Instance.OnOwnOrders += Instance_OnOrder;
            });
        }

        #region 过滤
        /// <summary>
        /// 通过搜索框过滤
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Only a real change raises the notification and reruns FilterData; the text is
                // matched as a substring of securityID only.
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    FilterData();
                }
            }
        }

        /// <summary>
        /// 通过债券类型过滤
        /// </summary>
        public void FilterBondType(IList selectedItems)
        {
            // The fragment starts empty, so a null or empty selection adds no bond-type condition
            // and every type shows. Each selected item must be a ListBoxItem, or the foreach cast
            // throws.
            filterBondType.Remove(0, filterBondType.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                string others = string.Empty;
                foreach (ListBoxItem item in selectedItems)
                {
                    // Each known label appends its SecurityType codes to one comma-separated list
                    // in sb, and labels not listed here add nothing. For example, selecting the
                    // first two labels gives '100001','100011','100054','100053','100002'.
                    if (item.Content.ToString() == "国债")
                    {
                        AddListFilter(sb, "'100001','100011','100054','100053'");
                    }
                    else if (item.Content.ToString() == "央行票据")
                    {
                        AddListFilter(sb, "'100002'");
                    }
                    else if (item.Content.ToString() == "金融债")
                    {
                        AddListFilter(sb, "'100003','100055'");
                    }
                    else if (item.Content.ToString() == "短融")
                    {
                        AddListFilter(sb, "'100006','100057','100029','100024'");
                    }
                    else if (item.Content.ToString() == "中票")
                    {
                        AddListFilter(sb, "'100010'");
                    }
                    else if (item.Content.ToString() == "同业存单")
                    {
                        AddListFilter(sb, "'100041'");
                    }
                    else if (item.Content.ToString() == "企业债")
                    {
                        AddListFilter(sb, "'100004'");
                    }
                    else if (item.Content.ToString() == "其他")
                    {
                        // The catch-all label matches any type outside every code listed above,
                        // plus rows whose SecurityType is null, such as rows created without base
                        // info.
                        others = string.Format("SecurityType not in ('100001','100011','100054','100053','100002','100003','100055','100006', '100057', '100029', '100024','100010','100041','100004') or SecurityType is null");
                    }
                }

                if (sb.Length > 0)
                {
                    if (filterBondType.Length > 0)
                    {
                        filterBondType.Append(" or ");
                    }
                    // Example: 国债 plus 其他 yields "SecurityType in
                    // ('100001','100011','100054','100053') or SecurityType not in (...) or
                    // SecurityType is null". FilterData wraps this in parentheses so the or-terms
                    // cannot bind with other categories' and-terms.
                    filterBondType.Append(string.Format("{0} in ({1})", SECURITY_TYPE_FIELD, sb));
                }

                if (others.Length > 0)
                {
                    if (filterBondType.Length > 0)
                    {
                        filterBondType.Append(" or ");
                    }
                    filterBondType.Append(others);
                }
            }

            FilterData();
        }

        /// <summary>
        /// The parameter named filterSB hides the field of the same name, so this appends to
        /// whichever builder the caller passes. It writes a comma before every item after the
        /// first.
        /// </summary>
        private void AddListFilter(StringBuilder filterSB, string listFilterItems)
        {
            if (filterSB.Length > 0)
            {
                filterSB.Append(",");
            }
            filterSB.Append(listFilterItems);
        }

        /// <summary>
        /// 通过剩余期限过滤
        /// </summary>
        public void FilterRemainingTime(IList selectedItems)
        {
            // Every selected label except 全部 is quoted and compared with RemaingingTime_convert.
            // That column only holds the values from ConvertRemainingTime (0~1Y, 1~3Y, 3~5Y, 5~7Y,
            // 7~10Y, >10Y), so a label matches only if it is exactly one of those strings.
            // Selecting only 全部 leaves the fragment empty and shows all terms.
            filterRemainingTime.Remove(0, filterRemainingTime.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ListBoxItem item in selectedItems)
                {
                    if (item.Content.ToString() != "全部")
                    {
                        AddListFilter(sb, string.Format("'{0}'", item.Content));
                    }
                }

                if (sb.Length > 0)
                {
                    // Example: selecting 1~3Y and >10Y gives "(RemaingingTime_convert in
                    // ('1~3Y','>10Y'))".
                    filterRemainingTime.Append(string.Format("({0} in ({1}))", REMAINGING_TIME_CONVERT_FIELD, sb));
                }
            }
            FilterData();
        }

        /// <summary>
        /// 通过信用评级过滤
        /// </summary>
        public void FilterRating(IList selectedItems)
        {
            filterRating.Remove(0, filterRating.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                string others = string.Empty;
                foreach (ListBoxItem item in selectedItems)
                {
                    // The nine listed ratings are matched literally against RatingCurrent; any
                    // other label except 其他 is ignored.
                    switch (item.Content.ToString())
                    {
                        case "AAA+":
                        case "AAA":
                        case "AAA-":
                        case "AA+":
                        case "AA":
                        case "AA-":
                        case "A+":
                        case "A":
                        case "A-":
                            AddListFilter(sb, string.Format("'{0}'", item.Content));
                            break;
                        case "其他":
                            // 其他 matches every rating outside the nine above, plus rows with no
                            // rating.
                            others = "RatingCurrent not in ('AAA+','AAA','AAA-','AA+','AA','AA-','A+','A','A-') or RatingCurrent is null";
                            break;
                    }
                }

                if (sb.Length > 0)
                {
                    if (filterRating.Length > 0)
                    {
                        filterRating.Append(" or ");
                    }
                    // Uses the same or-joining as the bond-type fragment; for example, AAA plus 其他
                    // gives "RatingCurrent in ('AAA') or RatingCurrent not in (...) or
                    // RatingCurrent is null".
                    filterRating.Append(string.Format("{0} in ({1})", RATING_CURRENT_FIELD, sb));
                }

                if (others.Length > 0)
                {
                    if (filterRating.Length > 0)
                    {
                        filterRating.Append(" or ");
                    }
                    filterRating.Append(others);
                }
            }
            FilterData();
        }

        /// <summary>
        /// 通过清算类型过滤
        /// </summary>
        public void FilterSettlType(IList selectedItems)
        {
            filterSettlType.Remove(0, filterSettlType.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ListBoxItem item in selectedItems)
                {
                    // The two labels map to the settle codes '1' and '2', which are compared with
                    // the SettleType column filled from each bond push. Other labels are ignored.
                    if (item.Content.ToString() == "T+0")
                    {
                        AddListFilter(sb, "'1'");
                    }
                    else if (item.Content.ToString() == "T+1")
                    {
                        AddListFilter(sb, "'2'");
                    }

                }

                if (sb.Length > 0)
                {
                    // Example: selecting both labels gives "SettleType in ('1','2')". FilterData
                    // appends this fragment without extra parentheses, which works because it is a
                    // single in clause.
                    filterSettlType.Append(string.Format("{0} in ({1})", SETTLE_TYPE_FIELD, sb));
                }
            }
            FilterData();
        }
        #endregion

        #region 
        /// <summary>
        /// The current grid row. OpenTradeBook and OpenCloseBond read their columns from it and do
        /// nothing when it is null.
        /// </summary>
        private DataRowView _selectedItem;
        public DataRowView SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
            }
        }

        private ICommand OpenCloseBondCommand
        {
            get
            {
                // Each read returns a new RelayCommand bound to OpenCloseBond.
                return new RelayCommand(OpenCloseBond);
            }
        }

        public ICommand OpenTradeBookCommand
        {
            get
            {
                // Each read returns a new RelayCommand bound to OpenTradeBook.
                return new RelayCommand(OpenTradeBook);
            }
        }
        #endregion

        #region 私有方法
        #region 后台订阅数据
        /// <summary>
        /// Each queue has its own worker; Init creates the queues and Clear disposes and nulls
        /// them.
        /// </summary>
        private ThreadQueue<Bond> _ProcessBondsThreadQueue;
        private ThreadQueue<MarketDataSnapshotFullRefresh> _ProcessDMPriceThreadQueue;
        private ThreadQueue<ExecutionReport> _ProcessMyOrdersThreadQueue;
        /// <summary>
        /// Joins the non-empty parts with " and " in a fixed order: search, bond type, remaining
        /// time, rating, settle type. For example, search text "19" with T+0 selected gives
        /// "securityID like '%19%' and SettleType in ('1')".
        /// </summary>
        private void FilterData()
        {
            filterSB.Remove(0, filterSB.Length);
            if (SearchText.Length > 0)
            {
                filterSB.Append("securityID like '%" + EscapeLikeValue(SearchText) + "%'");
            }
            if (filterBondType.Length > 0)
            {
                if (filterSB.Length > 0)
                {
                    filterSB.Append(" and ");
                }
                filterSB.Append(string.Format("({0})", filterBondType));
            }
            if (filterRemainingTime.Length > 0)
            {
                if (filterSB.Length > 0)
                {
                    filterSB.Append(" and ");
                }
                filterSB.Append(string.Format("({0})", filterRemainingTime));
            }
            if (filterRating.Length > 0)
            {
                if (filterSB.Length > 0)
                {
                    filterSB.Append(" and ");
                }
                filterSB.Append(string.Format("({0})", filterRating));
            }
            if (filterSettlType.Length > 0)
            {
                if (filterSB.Length > 0)
                {
                    filterSB.Append(" and ");
                }
                filterSB.Append(filterSettlType);
            }
            // Assigning RowFilter makes the view re-evaluate every row at once. If Clear has run,
            // reading BondView here builds a new empty table first.
            BondView.RowFilter = filterSB.ToString();
        }

        /// <summary>
        /// 转义过滤表达式中like的值
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Escapes the value for a DataView LIKE literal. The wildcards * and % and the bracket
            // characters are each wrapped in brackets so they match literally, and a single quote
            // is doubled so it stays inside the quoted literal. Example: a%b'c becomes a[%]b''c.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Switch state per row, captured when all bonds are paused and replayed on resume. The
        /// key combines code, settlement type, venue and venue source, so each row keeps its own
        /// value.
        /// </summary>
        Dictionary<string, bool> _cacheBondStatusDic = new Dictionary<string, bool>();

        private static string CacheBondKey(DataRowView row)
        {
            // Builds the pause-cache key from the same four columns as the primary key, joined by
            // "|"; for example, security "A", settle "1", venue "V" and source "G" give "A|1|V|G".
            return string.Join("|", CommonUtils.ConvertToString(row[SECURITY_ID_FIELD]),
                CommonUtils.ConvertToString(row[SETTLE_TYPE_FIELD]),
                CommonUtils.ConvertToString(row[VENUE_FIELD]),
                CommonUtils.ConvertToString(row[VENUE_TYPEGW_FIELD]));
        }

        private void Instance_OnBondList(List<Bond> bondList)
        {
            // An empty list returns at once. Otherwise each bond is queued separately, and bonds
            // are dropped while the queue is null, which is before Init or after Clear.
            if (bondList.Count == 0) return;

            if (bondList != null && bondList.Count > 0)
            {
                foreach (var bond in bondList)
                {
                    _ProcessBondsThreadQueue?.Enqueue(bond);
                }
            }
        }


        private void Instance_OnOrder(ExecutionReport obj)
        {
            // Drops the report when no queue exists, which is before Init or after Clear.
            if (_ProcessMyOrdersThreadQueue != null) _ProcessMyOrdersThreadQueue.Enqueue(obj);
        }

        /// <summary>
        /// 收到行情推送
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnMDPrice(MarketDataSnapshotFullRefresh obj)
        {
            // UpdateBond registers this callback per security ID through RegisterH0Price;
            // snapshots that arrive after Clear are dropped here.
            if (_ProcessDMPriceThreadQueue != null)
            {
                _ProcessDMPriceThreadQueue.Enqueue(obj);
            }
        }

        private void UpdateBondAsync(Bond obj)
        {
            // Runs on the bond queue's worker. BeginInvoke posts UpdateBond to the UI thread
            // without waiting, and posts of equal priority run in the order they were queued, so
            // updates for one bond keep their order.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                UpdateBond(obj);
            }));
        }

        /// <summary>
        /// 更新报价信息
        /// </summary>
        private void UpdateBond(Bond obj)
        {
            try
            {
                //查找并更新
                lock (lockObj)
                {
                    // Looks the row up by all four key parts, given in the primary-key column
                    // order.
                    DataRow dr = BondView.Table.Rows.Find(new object[] { obj.securityid, obj.settltype, obj.venues, obj.venuetypegw });

                    #region 如果没有查询到则新增债券报价
                    if (dr == null)
                    {
                        // A push with action "0" for a row that does not exist only unregisters
                        // the price callback and returns, so no row is created.
                        if ("0".Equals(obj.action))
                        {
                            //退订不存在的债券行情
                            PriceHandler.Instance.UnregisterH0Price(obj.securityid, Instance_OnMDPrice);
                            return;
                        }
                        dr = BondView.Table.NewRow();
                        // Key and securityID get the same value; UpdateMDPrice selects rows by
                        // Key, and the filters and commands read securityID.
                        dr[KEY_FIELD] = obj.securityid;
                        dr[SETTLE_TYPE_FIELD] = obj.settltype;
                        dr[SECURITY_ID_FIELD] = obj.securityid;
                        dr[VENUE_FIELD] = obj.venues;
                        dr[VENUE_TYPEGW_FIELD] = obj.venuetypegw;

                        //增加百科相关信息
                        BondsInfoPo v_item = CommonUtils.GetBondsInfoPoBySecurityID(obj.securityid);
                        // When no base info is found, symbol, term, rating and type stay null, so
                        // the row matches only the 其他 choices of the type and rating filters.
                        if (v_item != null)
                        {
                            dr[SYMBOL_FIELD] = v_item.Short_Name;
                            dr[REMAINGING_TIME_FIELD] = v_item.RemaingingTime;
                            dr[RATING_CURRENT_FIELD] = v_item.Rating_Current;
                            dr[SECURITY_TYPE_FIELD] = v_item.Security_Type_Id;
                        }

                        // The term bucket is computed once, when the row is created; for example,
                        // "2.5Y" in RemaingingTime stores "1~3Y" for the term filter.
                        dr[REMAINGING_TIME_CONVERT_FIELD] = ConvertRemainingTime(CommonUtils.ConvertToString(dr[REMAINGING_TIME_FIELD]));
                        BondView.Table.Rows.Add(dr);

                        //订阅债券行情
                        PriceHandler.Instance.RegisterH0Price(obj.securityid, Instance_OnMDPrice);
                        // After subscribing to prices, any cached own order for the same four keys
                        // is replayed. This covers orders that arrived before the row existed,
                        // which UpdateMyOrders skipped. UpdateMyOrders takes lockObj again, which
                        // is allowed because a Monitor lock is re-entrant on the same thread.
                        ExecutionReport order = OrdersHandler.Instance.GetCacheOrders(obj.securityid, obj.settltype, obj.venues, obj.venuetypegw);
                        if (order != null)
                        {
                            UpdateMyOrders(order);
                        }
                    }

                    #endregion
                    // Runs for both new and existing rows. For an existing row, action "0" removes
                    // the row and its price subscription and returns before AcceptChanges.
                    if (dr != null)
                    {
                        if ("0".Equals(obj.action))
                        {
                            //退订债券行情
                            PriceHandler.Instance.UnregisterH0Price(obj.securityid, Instance_OnMDPrice);
                            BondView.Table.Rows.Remove(dr);
                            return;
                        }
                        // The switch is on only when enable is "1"; any other value, null
                        // included, turns it off.
                        dr[SWITCH_FIELD] = "1".Equals(obj.enable);
                        dr[LAST_ACTION_STATUS_FIELD] = obj.remark;
                        dr[INFO_FIELD] = obj.inf1;
                        dr[LAST_ACTION_TIME_FIELD] = obj.updatetime;
                        dr[EXEC_VALUE_FIELD] = CommonUtils.ConvertToDecimal(obj.netqty);
                        dr[CREATETIME_FIELD] = obj.createtime;
                    }

                    // AcceptChanges marks every row unchanged, so the table does not build up
                    // change tracking across pushes.
                    BondView.Table.AcceptChanges();
                }
            }
            catch (Exception ep)
            {
                // Any exception is written to the console and the push is lost; the row keeps
                // whatever fields were set before the failure.
                Console.WriteLine(ep);
            }
        }

        private void UpdateMDPriceAsync(MarketDataSnapshotFullRefresh obj)
        {
            // Runs on the price queue's worker and posts the row update to the UI thread without
            // waiting.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateMDPrice(obj);
            }));
        }

        private void UpdateMDPrice(MarketDataSnapshotFullRefresh obj)
        {
            try
            {
                // An empty snapshot changes nothing, so the rows keep their last best prices.
                if (obj.NoMDEntries.Count > 0)
                {
                    MarketDataSnapshotFullRefresh.GNoMDEntries bestBidItem = null;
                    MarketDataSnapshotFullRefresh.GNoMDEntries bestOfrItem = null;
                    // Best prices are computed from the snapshot alone, before the lock is taken.
                    ChooseBestPrice(obj.NoMDEntries, ref bestBidItem, ref bestOfrItem);
                    lock (lockObj)
                    {
                        // Matches on Key alone, so every settle type, venue and source row of the
                        // security gets the same best quotes.
                        DataRow[] rows = BondView.Table.Select("Key = '" + obj.SecurityID + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            foreach (DataRow dr in rows)
                            {
                                if (dr != null)
                                {
                                    if (bestOfrItem != null)
                                    {
                                        dr[BEST_OFR_TRADER_FIELD] = bestOfrItem.Venues;
                                        dr[BEST_OFR_PRICE_FIELD] = CommonUtils.ConvertToDecimal(bestOfrItem.MDEntryPx);
                                        dr[BEST_OFR_QTY_FIELD] = CommonUtils.ConvertToLong(bestOfrItem.MDEntrySize);
                                    }
                                    else
                                    {
                                        // A side with no entries shows "-" with zero price and
                                        // size.
                                        dr[BEST_OFR_TRADER_FIELD] = "-";
                                        dr[BEST_OFR_PRICE_FIELD] = 0;
                                        dr[BEST_OFR_QTY_FIELD] = 0;
                                    }
                                    if (bestBidItem != null)
                                    {
                                        dr[BEST_BID_TRADER_FIELD] = bestBidItem.Venues;
                                        dr[BEST_BID_PRICE_FIELD] = CommonUtils.ConvertToDecimal(bestBidItem.MDEntryPx);
                                        dr[BEST_BID_QTY_FIELD] = CommonUtils.ConvertToLong(bestBidItem.MDEntrySize);
                                    }
                                    else
                                    {
                                        dr[BEST_BID_TRADER_FIELD] = "-";
                                        dr[BEST_BID_PRICE_FIELD] = 0;
                                        dr[BEST_BID_QTY_FIELD] = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ep)
            {
                Console.WriteLine(ep);
            }
        }

        private string ConvertRemainingTime(string remainingTime)
        {
            // Only the first "+"-separated segment counts, because the loop breaks on its first
            // pass. The years are the number before that segment's first 'Y'. For example,
            // "2.5Y+1Y" gives 2.5 and "1~3Y". A segment that starts with 'Y' or has no 'Y', such
            // as "90D", leaves the years at 0 and gives "0~1Y".
            string result = string.Empty; ;

            decimal totalTime = 0M;

            //计算最终时间
            if (!string.IsNullOrEmpty(remainingTime))
            {
                //校验剩余期限
                string[] remainingTimeArr = remainingTime.Split('+');
                for (int i = 0; i < remainingTimeArr.Length; i++)
                {
                    //只取前面年的数据
                    string remainingItem = remainingTimeArr[i];
                    int length = remainingItem.IndexOf('Y');
                    if (length <= 0)
                    {
                        break;
                    }
                    string numRemainingItem = remainingItem.Substring(0, length);
                    totalTime += CommonUtils.ConvertToDecimal(numRemainingItem);
                    break;
                }
            }

            // Each bucket includes its upper bound: 1 gives "0~1Y", 3 gives "1~3Y", 3.01 gives
            // "3~5Y", and anything above 10 gives ">10Y".
            if (totalTime <= 1)
            {
                result = "0~1Y";
            }
            else if (totalTime <= 3)
            {
                result = "1~3Y";
            }
            else if (totalTime <= 5)
            {
                result = "3~5Y";
            }
            else if (totalTime <= 7)
            {
                result = "5~7Y";
            }
            else if (totalTime <= 10)
            {
                result = "7~10Y";
            }
            else
            {
                result = ">10Y";
            }

            return result;
        }

        /// <summary>
        /// 打开交易
        /// </summary>
        public void OpenTradeBook()
        {
            // Opens a tab keyed by the selected security ID. Its view model gets the ID, and the
            // short name serves as both Symbol and FullName.
            if (SelectedItem != null)
            {
                TradeBookView v_view = new TradeBookView();
                QuotationListViewModel viewModel = new QuotationListViewModel();
                //取出Securitycode数据
                viewModel.SecurityID = CommonUtils.ConvertToString(SelectedItem[SECURITY_ID_FIELD]);
                //取出Shortname1数据
                viewModel.Symbol = CommonUtils.ConvertToString(SelectedItem[SYMBOL_FIELD]);
                viewModel.FullName = CommonUtils.ConvertToString(SelectedItem[SYMBOL_FIELD]);
                v_view.DataContext = viewModel;
                //根据债券代码对订阅行情进行显示

                TabPageHelper.OpenTabPage(viewModel.SecurityID, v_view, -1);
            }

        }

        //筛选最优买卖价
        private void ChooseBestPrice(List<MarketDataSnapshotFullRefresh.GNoMDEntries> gNoMDEntriesList, ref MarketDataSnapshotFullRefresh.GNoMDEntries bestBidItem, ref MarketDataSnapshotFullRefresh.GNoMDEntries bestOfrItem)
        {
            // On the bid side the lowest MDEntryPx wins and on the offer side the highest, as the
            // comparisons below show. Starting from MaxValue and MinValue means the first entry of
            // each side always replaces the start value.
            decimal bestBidPrice = decimal.MaxValue;
            decimal bestOfrPrice = decimal.MinValue;

            if(gNoMDEntriesList != null && gNoMDEntriesList.Count > 0)
            {
                //获取最优bid和最优offer
                foreach (var item in gNoMDEntriesList)
                {
                    // Entries whose type is neither "0" nor "1" are ignored on both passes.
                    if (item.MDEntryType == "1")
                    {
                        //offer
                        if (CommonUtils.ConvertToDecimal(item.MDEntryPx) > bestOfrPrice)
                        {
                            bestOfrPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx);
                        }
                    }
                    else if (item.MDEntryType == "0")
                    {
                        //bid
                        if (CommonUtils.ConvertToDecimal(item.MDEntryPx) < bestBidPrice)
                        {
                            bestBidPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx);
                        }
                    }
                }

                //获取最优bid的多个价格来源
                var bestBidItems = gNoMDEntriesList.Where(item => item.MDEntryType == "0" && CommonUtils.ConvertToDecimal(item.MDEntryPx) == bestBidPrice);
                // All entries at the chosen bid price are merged: their sizes are summed, and the
                // venue is either their shared venue or "多家" when they differ. Example: bids of
                // 101.2 from V1 size 5000, 101.2 from V2 size 3000 and 101.5 from V1 size 2000
                // give price 101.2, size 8000 and venue "多家".
                if (bestBidItems != null && bestBidItems.Count() > 0)
                {
                    //获取总量
                    long bestBidPriceTotalSize = bestBidItems.Sum(item => CommonUtils.ConvertToLong(item.MDEntrySize));
                    string venus = "-";

                    //获取数量
                    int itemTotalCount = bestBidItems.Count();
                    //获取交易源
                    string firstBestBidVenues = bestBidItems.First().Venues;
                    //获取与第一个名字相同的数量
                    int itemSameVenusCount = bestBidItems.Count(item => item.Venues.ToUpper() == firstBestBidVenues);
                    // A single entry keeps its own venue; with several entries, the first venue is
                    // kept only when the count above matched all of them.
                    if (itemTotalCount == 1)
                    {
                        venus = firstBestBidVenues;
                    }
                    else if (itemTotalCount > 1)
                    {
                        if (itemSameVenusCount == itemTotalCount)
                        {
                            venus = firstBestBidVenues;
                        }
                        else
                        {
                            venus = "多家";
                        }
                    }

                    if (venus != "-")
                    {
                        // Builds a new entry that holds the merged values as strings;
                        // UpdateMDPrice converts them back with ConvertToDecimal and
                        // ConvertToLong.
                        bestBidItem = new MarketDataSnapshotFullRefresh.GNoMDEntries()
                        {
                            Venues = venus,
                            MDEntrySize = bestBidPriceTotalSize.ToString(),
                            MDEntryPx = bestBidPrice.ToString()
                        };
                    }

                }

                //获取最优offer的多个价格来源
                var bestOfrItems = gNoMDEntriesList.Where(item => item.MDEntryType == "1" && CommonUtils.ConvertToDecimal(item.MDEntryPx) == bestOfrPrice);
                // The offer side repeats the same merge at the highest offer price. For example,
                // two offers at 102.0, both from V1, give venue V1 with their sizes summed.
                if (bestOfrItems != null && bestOfrItems.Count() > 0)
                {
                    //获取总量
                    long bestOfrPriceTotalSize = bestOfrItems.Sum(item => CommonUtils.ConvertToLong(item.MDEntrySize));
                    string venus = "-";

                    //获取数量
                    int itemTotalCount = bestOfrItems.Count();
                    //获取交易源
                    string firstBestOfrVenues = bestOfrItems.First().Venues;
                    //获取与第一个名字相同的数量
                    int itemSameVenusCount = bestOfrItems.Count(item => item.Venues.ToUpper() == firstBestOfrVenues);
                    if (itemTotalCount == 1)
                    {
                        venus = firstBestOfrVenues;
                    }
                    else if (itemTotalCount > 1)
                    {
                        if (itemSameVenusCount == itemTotalCount)
                        {
                            venus = firstBestOfrVenues;
                        }
                        else
                        {
                            venus = "多家";
                        }
                    }

                    if (venus != "-")
                    {
                        bestOfrItem = new MarketDataSnapshotFullRefresh.GNoMDEntries()
                        {
                            Venues = venus,
                            MDEntrySize = bestOfrPriceTotalSize.ToString(),
                            MDEntryPx = bestOfrPrice.ToString()
                        };
                    }
                }
            }
        }

        private void UpdateMyOrdersAsync(ExecutionReport obj)
        {
            // Runs on the order queue's worker and posts the update to the UI thread without
            // waiting.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateMyOrders(obj);
            }));
        }

        /// <summary>
        /// 更新自己报价
        /// </summary>
        /// <param name="order"></param>
        private void UpdateMyOrders(ExecutionReport order)
        {
            try
            {
                lock (lockObj)
                {
                    // Reports for a key that has no row are ignored here; UpdateBond replays the
                    // cached order when it adds that row.
                    DataRow dr = BondView.Table.Rows.Find(new object[] { order.SecurityID, order.SettlType, order.Venues, order.VenueTypeGW});
                    if (dr != null)
                    {
                        // Skips a report whose TransactTime is older than the time stored for its
                        // side, by string comparison. Side "1" checks the bid time and "2" the
                        // offer time. This follows time order only if TransactTime strings sort
                        // chronologically as text, and a report with an equal time still applies.
                        if (order.Side == "1" && CommonUtils.ConvertToString(dr[BID_ORDER_TIME_FIELD]).CompareTo(order.TransactTime) > 0
                            || order.Side == "2" && CommonUtils.ConvertToString(dr[OFR_ORDER_TIME_FIELD]).CompareTo(order.TransactTime) > 0)
                        {
                            return;
                        }

                        if (order.Side == "1")
                        {
                            dr[BID_ORDER_TIME_FIELD] = order.TransactTime;
                            // Only the listed exec types from the XBOND algo show a live quote,
                            // and the quantity shown is the unfilled remainder. For example,
                            // OrderQty 10000000 with CumQty 3000000 shows 7000000. Any other
                            // report zeroes the bid price and quantity but still records its time.
                            if((order.ExecType == "0" || order.ExecType == "1" || order.ExecType == "6") && order.AlgoName == "XBOND")
                            {
                                dr[BID_PRICE_FIELD] = CommonUtils.ConvertToDecimal(order.Price);
                                dr[BID_QTY_FIELD] = CommonUtils.ConvertToLong(order.OrderQty) - CommonUtils.ConvertToLong(order.CumQty);
                            }
                            else
                            {
                                dr[BID_PRICE_FIELD] = 0;
                                dr[BID_QTY_FIELD] = 0;
                            }
                            
                        }
                        else if (order.Side == "2")
                        {
                            // The offer side mirrors the bid side on the Ofr columns; side values
                            // other than "1" and "2" change nothing.
                            dr[OFR_ORDER_TIME_FIELD] = order.TransactTime;
                            if ((order.ExecType == "0" || order.ExecType == "1" || order.ExecType == "6") && order.AlgoName == "XBOND")
                            {
                                dr[OFR_PRICE_FILED] = CommonUtils.ConvertToDecimal(order.Price);
                                dr[OFR_QTY_FIELD] = CommonUtils.ConvertToLong(order.OrderQty) - CommonUtils.ConvertToLong(order.CumQty);
                            }
                            else
                            {
                                dr[OFR_PRICE_FILED] = 0;
                                dr[OFR_QTY_FIELD] = 0;
                            }
                                
                        }

                    }
                }
            }
            catch (Exception ep)
            {
                Console.WriteLine(ep);
            }
        }

        /// <summary>
        /// 打开或者关闭债券
        /// </summary>
        public void OpenCloseBond()
        {
            // Sends the opposite of the row's current switch: on sends "0", off sends "1". The
            // row's Switch column changes only when the resulting bond push reaches UpdateBond,
            // and the returned result is not checked here.
            if (SelectedItem == null) return;
            List<BondOperationPo> list = new List<BondOperationPo>();
            BondOperationPo bond = new BondOperationPo();
            // The cast needs a bool in Switch, which UpdateBond sets on every row it keeps.
            bond.Enable = (bool)SelectedItem[SWITCH_FIELD] ? "0" : "1";
            bond.SecurityID = CommonUtils.ConvertToString(SelectedItem[SECURITY_ID_FIELD]);
            bond.SettlType = CommonUtils.ConvertToString(SelectedItem[SETTLE_TYPE_FIELD]);
            bond.Symbol = CommonUtils.ConvertToString(SelectedItem[SYMBOL_FIELD]);
            list.Add(bond);
            TBookHandler.Instance.OpenCloseBond(list);
        }

        /// <summary>
        /// 暂停所有债券
        /// </summary>
        /// <param name="isPause"></param>
        public void PauseAndPlayBonds(bool isPause)
        {
            // Pausing records every visible switch state and then disables all visible bonds.
            // Resuming re-sends the recorded states only for visible rows that were recorded,
            // so bonds that were off before the pause stay off.
            if (isPause)
            {
                // The previous cache is cleared first, so only the latest pause is remembered.
                // Resuming leaves the cache in place, so a second resume without a new pause
                // re-sends the same states.
                _cacheBondStatusDic.Clear();
                foreach (DataRowView item in BondView)
                {
                    //缓存债券状态
                    _cacheBondStatusDic[CacheBondKey(item)] = (bool)item[SWITCH_FIELD];
                }
                string message = string.Empty;
                // Pausing then sends Enable "0" for every visible row through StartAndStopAll and
                // shows the result text in a message box on failure.
                if (!StartAndStopAll("0", out message))
                {
                    MessageBox.Show(string.Format("暂停所有债券代码失败, 失败原因:{0}", message), "X-bond做市");
                }
            }
            else
            {
                //依次恢复之前的状态
                List<BondOperationPo> list = new List<BondOperationPo>();
                // Rows added after the pause have no cache entry and are left as they are. Each
                // operation carries only the security ID, settle type and symbol, not the venue or
                // source.
                foreach (DataRowView row in BondView)
                {
                    string SECURITY_ID = CommonUtils.ConvertToString(row[SECURITY_ID_FIELD]);
                    string cacheKey = CacheBondKey(row);
                    if (_cacheBondStatusDic.ContainsKey(cacheKey))
                    {
                        BondOperationPo bond = new BondOperationPo();
                        bond.Enable = _cacheBondStatusDic[cacheKey] ? "1" : "0";
                        bond.SecurityID = SECURITY_ID;
                        bond.SettlType = CommonUtils.ConvertToString(row[SETTLE_TYPE_FIELD]);
                        bond.Symbol = CommonUtils.ConvertToString(row[SYMBOL_FIELD]);
                        list.Add(bond);
                    }
                }
                // Nothing is sent when no visible row has a cached state; a null result is neither
                // logged nor reported.
                if (list.Count > 0)
                {
                    PResult result = TBookHandler.Instance.OpenCloseBond(list);
                    if (result != null)
                    {
                        LogHandler.Info(result.ToString());
                        if (!result.IsSuccess())
                        {
                            MessageBox.Show(string.Format("启动所有债券失败,失败原因:{0}", result.ToString()), "X-bond做市");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 一键停止
        /// </summary>
        public void StopAll()
        {
            string message = string.Empty;
            // Sends "0" for every row of the filtered view, so rows hidden by the current filter
            // are not stopped.
            if (!StartAndStopAll("0", out message))
            {
                MessageBox.Show(string.Format("停止所有债券代码失败, 失败原因:{0}", message), "X-bond做市");
            }
        }

        /// <summary>
        /// 一键启动
        /// </summary>
        public void StartAll()
        {
            string message = string.Empty;
            // Sends "1" for every row of the filtered view, so rows hidden by the current filter
            // are not started.
            if (!StartAndStopAll("1", out message))
            {
                MessageBox.Show(string.Format("启动所有债券代码失败, 失败原因:{0}", message), "X-bond做市");
            }
        }

        private bool StartAndStopAll(string enable, out string message)
        {
            message = string.Empty;
            List<BondOperationPo> list = new List<BondOperationPo>();
            // Builds one operation per row the view currently shows, all with the given Enable
            // value, and sends them in a single call even when the list is empty.
            foreach (DataRowView row in BondView)
            {
                BondOperationPo bond = new BondOperationPo();
                bond.Enable = enable;
                bond.SecurityID = CommonUtils.ConvertToString(row[SECURITY_ID_FIELD]);
                bond.SettlType = CommonUtils.ConvertToString(row[SETTLE_TYPE_FIELD]);
                bond.Symbol = CommonUtils.ConvertToString(row[SYMBOL_FIELD]);
                list.Add(bond);
            }
            PResult result = TBookHandler.Instance.OpenCloseBond(list);
            // Success comes from result.IsSuccess(), with the result text logged and returned as
            // the message; a null result returns false with an empty message.
            if (result != null)
            {
                message = result.ToString();
                LogHandler.Info(result.ToString());
                return result.IsSuccess();
            }

            return false;
        }
        #endregion
        #endregion
    }
}

/*
 * Keeps the current user's own orders in two WPF-bindable DataTables, one for active orders and
 * one for canceled ones, built from execution reports. Init subscribes to
 * OrdersHandler.OnOwnOrders. Each report then passes through a ThreadQueue into UpdateMyOrders,
 * which moves onto the UI dispatcher and inserts, updates or removes the row keyed by ClOrdID.
 * After each active-table change, the newest row per security and side is cached for
 * GetLstOrderBySecurityID and OnOwnOrders is raised. Two lock objects guard the tables, and a
 * background-loaded map turns party IDs into full names. Init must run before reports are taken
 * in, and Clear undoes it.
 */
using Ats.Foundation.Utils;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// 自己的(有LST，自己挂单，R点请求都会用到，所以抽出这个类，与AFD_MyOrderProcesser分开，避免插件间的引用问题)
    /// </summary>
    public class MyOrderProcesser
    {
        /// <summary>
        /// 是否选中（value:bool）
        /// </summary>
        public const string ISCHECKED_ORDER_FIELD = "IsChecked";
        /// <summary>
        /// 主键，若为FIRM传单，订单号，若为LST传单，则指原交易申请Key（value:string）
        /// </summary>
        public const string KEY_ORDER_FIELD = "Key";
        /// <summary>
        /// 买卖方向（value:char）
        /// </summary>
        public const string SIDE_ORDER_FIELD = "Side";
        /// <summary>
        /// 证券代码
        /// </summary>
        public const string SECURITYID_ORDER_FIELD = "SecurityID";
        /// <summary>
        /// 证券简称
        /// </summary>
        public const string SYMBOL_ORDER_FIELD = "Symbol";
        /// <summary>
        /// 净价
        /// </summary>
        public const string NETPRICE_ORDER_FIELD = "NetPrice";
        /// <summary>
        /// 委托价格
        /// </summary>
        public const string PRICE_ORDER_FIELD = "Price";
        /// <summary>
        /// 委托数量（value:long）
        /// </summary>
        public const string QTY_ORDER_FIELD = "Qty";
        /// <summary>
        /// 剩余未成交数量
        /// </summary>
        public const string DEALINGQTY_ORDER_FIELD = "DealingQty";
        /// <summary>
        /// 实际交易数量
        /// </summary>
        public const string EXECQTY_ORDER_FIELD = "ExecQty";
        /// <summary>
        /// 做市商
        /// </summary>
        public const string MYDEALER_ORDER_FIELD = "MyDealer";
        /// <summary>
        /// 结算方式（value:string）
        /// </summary>
        public const string SETTLETYPE_ORDER_FIELD = "SettleType";
        /// <summary>
        /// 结算日（value:string）
        /// </summary>
        public const string SETTLDATE_ORDER_FIELD = "SettlDate";
        /// <summary>
        /// 成交方式
        /// </summary>
        public const string ORDTYPE_ORDER_FIELD = "OrdType";
        /// <summary>
        /// 券商系统委托号。（value:string）
        /// </summary>
        public const string STCCODE_ORDER_FIELD = "STCCode";
        /// <summary>
        /// 交易场所（值:CSIPB/BNDPB/MASTERPB/STMCCFETS/SMEB/INTERBANK）
        /// </summary>
        public const string VENEUES_ORDER_FIELD = "Veneues";
        /// <summary>
        /// 指令状态.
        /// </summary>
        public const string ORDERSTATUS_ORDER_FIELD = "OrderStatus";
        /// <summary>
        /// 委托时间（value:datetime）
        /// </summary>
        public const string TRANSACTTIME_ORDER_FIELD = "TransactTime";
        /// <summary>
        /// 最后更新时间（value:datetime）
        /// </summary>
        public const string UPDATETIME_ORDER_FIELD = "UpdateTime";
        /// <summary>
        /// ALGO名称
        /// </summary>
        public const string ALGONAME_ORDER_FIELD = "AlgoName";
        /// <summary>
        /// 确认状态
        /// </summary>
        public const string FIRMFLAG_ORDER_FIELD = "FirmFlag";

        public const string SECURITY_TYPE = "SecurityType";
        /// <summary>
        /// 转非确认时间
        /// </summary>
        public const string NONFIRM_TIME_FIELD = "NonfirmTime";
        /// <summary>
        /// 剩余时间
        /// </summary>
        public const string REMAINING_TIME_FIELD = "RemainingTime";
        /// <summary>
        /// 撤销按钮是否隐藏
        /// </summary>
        public const string SHOWDELETEBTN_ORDER_FIELD = "ShowDeleteBtn";
        /// <summary>
        /// 确认和撤销按钮是否启用
        /// </summary>
        public const string ENABLEDBTN_ORDER_FIELD = "EnabledBtn";

        /// <summary>
        /// 全额成交标识
        /// </summary>
        public const string WHOLE_FLAG_FIELD = "WholeFlag";
        /// <summary>
        /// 交易场所
        /// </summary>
        public const string CROSS_VENUES_FIELD = "CrossVenues";
        /// <summary>
        /// 场所过滤方式
        /// <para>0=过滤申请场所;1=过滤想询场所;2=不过滤;3=自定义场所;</para>
        /// </summary>
        public const string VENUES_SELECT_F_FIELD = "VenuesSelectF";
        /// <summary>
        /// 随机场所上限
        /// </summary>
        public const string VENUES_RDM_NUM_FIELD = "VenuesRdmNum";
        /// <summary>
        /// 自定义场所
        /// </summary>
        public const string SELF_SELECT_VENUES_FIELD = "SelfSelectVenues";
        /// <summary>
        /// 自定义场所中文名组合
        /// </summary>
        public const string VENUES_SELECT_DISPLAY_FIELD = "VenuesSelectDisplay";
        /// <summary>
        /// 机构ID
        /// </summary>
        public const string INSTITUTIONID_FIELD = "InstitutionID";
        /// <summary>
        /// 机构名称
        /// </summary>
        public const string INSTITUTIONNAME_FIELD = "InstitutionName";
        /// <summary>
        /// 交易员ID
        /// </summary>
        public const string TRADERID_FIELD = "TraderID";
        /// <summary>
        /// 交易员名称
        /// </summary>
        public const string TRADERNAME_FIELD = "TraderName";
        /// <summary>
        /// 交易场所类型（CPTY/QUANT）
        /// </summary>
        public const string VENUETYPEGW_FIELD = "VenueTypeGW";
        /// <summary>
        /// 量化ID
        /// </summary>
        public const string QUANTID_FIELD = "QuantID";
        /// <summary>
        /// 0=限价单(Immediate or Cancel);3  市价单(Day)
        /// </summary>
        public const string TIMEINFORCE_FIELD = "TimeInForce";
        /// <summary>
        /// XBOND=0,RM=1
        /// </summary>
        public const string BIZTYPE_FIELD = "BizType";

        public const string BIZTYPEID_FIELD = "BizTypeID";

        /// <summary>
        /// 询量单号
        /// </summary>
        public const string QUOTEID_FIELD = "QuoteID";
        /// <summary>
        /// 自营投资角色编码
        /// </summary>
        public const string ROLEID_FIELD = "RoleID";
        /// <summary>
        /// 自营投资角色名称，仅自营投资使用
        /// </summary>
        public const string ROLENAME_FIELD = "RoleName";
        /// <summary>
        /// 指令发起操作员账号
        /// </summary>
        public const string USERID_FIELD = "UserID";
        /// <summary>
        /// 是否显示操作员
        /// </summary>
        public const string SHOW_TRADER_FIELD = "ShowTrader";
        /// <summary>
        /// 切换终端
        /// </summary>
        public const string TERMINAL_FIELD = "Terminal";
        /// <summary>
        /// 投资类型（INVESTAP	计提科目自营投资-可交易金融资产）
        /// </summary>
        public const string INFO3_FIELD = "Info3";
        /// <summary>
        /// 成交类型
        /// </summary>
        public const string EXECTYPE_FIELD = "ExecType";
        /// <summary>
        /// 定价预警状态(1颜色告警0不告警-1定价失败)
        /// </summary>
        public const string WARINGSTATUS_FILED = "warningStatus";
        /// <summary>
        /// IOC超时时间
        /// </summary>
        public const string IOCTIMEOUT_FIELD = "ioctimeout";
        /// <summary>
        /// Holds display text derived from TimeInForce in both update methods. "0" gives "限价单" and
        /// "3" gives "市价单". Any other value leaves the column as it was, which is DBNull on a new
        /// row.
        /// </summary>
        public const string ORDERTYPE_FIELD = "ordertype";
        /// <summary>
        /// 交易对手（交易员）
        /// </summary>
        public const string COUNTER_PARTY_NAME = "CounterPartyName";
        /// <summary>
        /// 交易对手（机构）
        /// </summary>
        public const string COUNTER_PARTY_ID = "CounterPartyID";

        /// <summary>
        /// 经纪人ID
        /// </summary>
        public const string SALES_ID_FIELD = "SalesID";
        /// <summary>
        /// 经纪人名称
        /// </summary>
        public const string SALES_NAME_FIELD = "SalesName";
        /// <summary>
        /// 备注
        /// </summary>
        public const string FOLDER_NAME_FIELD = "FolderName";

        /// <summary>
        /// 订单操作类型 - 修改
        /// </summary>
        public const string ORDER_ACTION_MODIFY = "M";
        /// <summary>
        /// 订单操作类型 - 撤单
        /// <remarks>服务端使用CancelOrder接口，继续兼容已有的W撤单字段</remarks>
        /// </summary>
        public const string ORDER_ACTION_W = "W";
        /// <summary>
        /// 意向id
        /// </summary>
        public const string INTENTIONID_FIELD = "info4";

        /// <summary>
        /// 限价简称             
        /// </summary>
        public const string PARTYNAME = "PartyName";

        /// <summary>
        /// 交易对手子账号简称
        /// </summary>
        public const string COUNTERPARTYSUBNAME_FIELD = "CounterPartySubName";


        /// <summary>
        /// Stops Init from attaching its handlers twice. Clear and Dispose reset it so the next
        /// Init subscribes again, and volatile makes such a reset visible to Init on another
        /// thread.
        /// </summary>
        private volatile bool isInit;
        /// <summary>
        /// Created lazily by MyOrdersDT and set back to null only by Dispose. Code other than Clear
        /// and Dispose reaches it through MyOrdersDT, which builds the schema on first use.
        /// </summary>
        DataTable _MyOrdersDT;
        /// <summary>
        /// Has the same lifecycle as _MyOrdersDT but is built by cloning its schema. It holds only
        /// rows copied in by Sub_UpdateMyCancelOrders.
        /// </summary>
        DataTable _MyCancelOrdersDT = null;
        /// <summary>
        /// Feeds reports one at a time to UpdateMyOrders. Init creates it only when it is null, so
        /// after Clear the same queue is reused and after Dispose a new one is made. While it is
        /// null, Instance_OnOrder drops incoming reports.
        /// </summary>
        ThreadQueue<ExecutionReport> _ProcessMyOrdersThreadQueue;
        /// <summary>
        /// Guards _MyOrdersDT: its creation, report-driven row updates, warning updates, clearing
        /// and disposal.
        /// </summary>
        private object lockObj_MyOrders = new object();
        /// <summary>
        /// Guards _MyCancelOrdersDT in the same way: its creation, canceled-row updates, clearing
        /// and disposal.
        /// </summary>
        private object lockObj_MyCancelOrders = new object();
        /// <summary>
        /// Created when the class is first used. That runs the private constructor, and so the
        /// BaseHandler clear registration, before any caller can reach Processer.
        /// </summary>
        private static MyOrderProcesser proc = new MyOrderProcesser();
        /// <summary>
        /// 机构 - 信用类型对应关系字典（反向字典）
        /// </summary>
        private BidirectionalMapping<string, string> dicCredit = new BidirectionalMapping<string, string>();

        /// <summary>
        /// 当触发本类中的成交回报事件时，触发此事件
        /// </summary>
        public Action<ExecutionReport> OnOwnOrders;

        /// <summary>
        /// last市场报价中本方可见报价集合
        /// </summary>
        private ConcurrentDictionary<string, DataRowView> _LstOrderDic = new ConcurrentDictionary<string, DataRowView>();

        /// <summary>
        /// The only access point, since the constructor is private, so all callers share one set of
        /// tables, lock objects, credit map and cache.
        /// </summary>
        public static MyOrderProcesser Processer
        {
            get
            {
                return proc;
            }
        }

        private MyOrderProcesser()
        {
            // Only the server clear callback is registered here. Order reports are not received
            // until Init subscribes to OrdersHandler.
            BaseHandler.Instance.Init(this.Instance_OnClear);
        }

        /// <summary>
        /// Calls Dispose when the instance is collected, which through Clear also detaches both
        /// handlers. Because the static proc field holds the instance, that can only happen when
        /// the process ends.
        /// </summary>
        ~MyOrderProcesser()
        {
            this.Dispose();
        }

        /// <summary>
        /// Returns the same object that the MyOrdersDT getter, Sub_UpdateMyOrders,
        /// Processer_OnWarningOrders, Clear and Dispose lock. Outside code that enumerates or edits
        /// MyOrdersDT can lock it too, which keeps its work from interleaving with those updates.
        /// </summary>
        public object LockObj_MyOrders
        {
            get { return lockObj_MyOrders; }
        }

        /// <summary>
        /// Counterpart of LockObj_MyOrders for MyCancelOrdersDT. It is shared with
        /// Sub_UpdateMyCancelOrders, Clear and Dispose.
        /// </summary>
        public object LockObj_MyCancelOrders
        {
            get { return lockObj_MyCancelOrders; }
        }


        #region IB_MyOrderProcesser
        /// <summary>
        /// 我的订单
        /// </summary>
        public DataTable MyOrdersDT
        {
            get
            {
                // Creating the table under the lock stops two first callers on different threads
                // from each building one. Monitor locks are reentrant, so callers already holding
                // lockObj_MyOrders can use this property.
                lock (LockObj_MyOrders)
                {
                    if (_MyOrdersDT == null)
                    {
                        // Each SetValue in the two update methods names one of these columns. A
                        // field added to the updates therefore needs a column here, and adding it
                        // here also gives it to the canceled table through Clone.
                        _MyOrdersDT = new DataTable();
                        _MyOrdersDT.Columns.Add(ISCHECKED_ORDER_FIELD, typeof(bool));
                        _MyOrdersDT.Columns.Add(KEY_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SIDE_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SYMBOL_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SECURITYID_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(NETPRICE_ORDER_FIELD, typeof(decimal));
                        _MyOrdersDT.Columns.Add(PRICE_ORDER_FIELD, typeof(decimal));
                        _MyOrdersDT.Columns.Add(QTY_ORDER_FIELD, typeof(long));
                        _MyOrdersDT.Columns.Add(DEALINGQTY_ORDER_FIELD, typeof(long));
                        _MyOrdersDT.Columns.Add(EXECQTY_ORDER_FIELD, typeof(long));
                        _MyOrdersDT.Columns.Add(MYDEALER_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SETTLETYPE_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SETTLDATE_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(ORDTYPE_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(STCCODE_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(VENEUES_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(ORDERSTATUS_ORDER_FIELD, typeof(string));
                        // TransactTime and UpdateTime are stored as report text rather than
                        // DateTime, so the staleness checks and the view sort on UpdateTime are
                        // string comparisons.
                        _MyOrdersDT.Columns.Add(TRANSACTTIME_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(UPDATETIME_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(ALGONAME_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(FIRMFLAG_ORDER_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(NONFIRM_TIME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SECURITY_TYPE, typeof(string));
                        _MyOrdersDT.Columns.Add(REMAINING_TIME_FIELD, typeof(string));
                        // Holds a WPF Visibility value rather than a bool. The update methods set
                        // it to Visible or Collapsed.
                        _MyOrdersDT.Columns.Add(SHOWDELETEBTN_ORDER_FIELD, typeof(Visibility));
                        _MyOrdersDT.Columns.Add(ENABLEDBTN_ORDER_FIELD, typeof(bool));

                        _MyOrdersDT.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(CROSS_VENUES_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(VENUES_SELECT_F_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(VENUES_RDM_NUM_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SELF_SELECT_VENUES_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(VENUES_SELECT_DISPLAY_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(INSTITUTIONID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(INSTITUTIONNAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(TRADERID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(TRADERNAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(VENUETYPEGW_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(QUANTID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(TIMEINFORCE_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(BIZTYPEID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(BIZTYPE_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(QUOTEID_FIELD, typeof(string));

                        _MyOrdersDT.Columns.Add(ROLEID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(ROLENAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(USERID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SHOW_TRADER_FIELD, typeof(string));

                        _MyOrdersDT.Columns.Add(TERMINAL_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(INFO3_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(EXECTYPE_FIELD, typeof(string));
                        // Integer column filled from
                        // CrossOrdersProcesser.GetWarningStatusByStrategyOrderID, both on each
                        // active-order report and on each OnWarningOrders event.
                        _MyOrdersDT.Columns.Add(WARINGSTATUS_FILED, typeof(int));
                        _MyOrdersDT.Columns.Add(IOCTIMEOUT_FIELD, typeof(string));

                        _MyOrdersDT.Columns.Add(ORDERTYPE_FIELD, typeof(string));

                        _MyOrdersDT.Columns.Add(COUNTERPARTYSUBNAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(PARTYNAME, typeof(string));

                        _MyOrdersDT.Columns.Add(COUNTER_PARTY_NAME, typeof(string));
                        _MyOrdersDT.Columns.Add(COUNTER_PARTY_ID, typeof(string));

                        _MyOrdersDT.Columns.Add(SALES_ID_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(SALES_NAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(FOLDER_NAME_FIELD, typeof(string));
                        _MyOrdersDT.Columns.Add(INTENTIONID_FIELD, typeof(string));

                        // Rows.Find in the update methods and in GetOrderById uses this key on
                        // ClOrdID. The key also makes Rows.Add throw for a second row with the
                        // same Key, which the Find-before-add order in the updates avoids.
                        _MyOrdersDT.PrimaryKey = new DataColumn[] { _MyOrdersDT.Columns[KEY_ORDER_FIELD] };
                        // UpdateLstOrderDic depends on this order to pick the newest row. Because
                        // UpdateTime is text, the sort is textual. "09:30:05" sorts above
                        // "09:30:04", but "9:30:05" would also sort above "10:00:00".
                        _MyOrdersDT.DefaultView.Sort = "UpdateTime desc";
                    }
                    return _MyOrdersDT;
                }
            }
        }

        /// <summary>
        /// 我的撤销的订单
        /// </summary>
        public DataTable MyCancelOrdersDT
        {
            get
            {
                // This lock is held while MyOrdersDT is read below, and that read takes
                // lockObj_MyOrders. Code holding lockObj_MyOrders should not then request
                // lockObj_MyCancelOrders, or two threads could wait on each other.
                lock (LockObj_MyCancelOrders)
                {
                    if (_MyCancelOrdersDT == null)
                    {
                        // Clone copies the columns and constraints but no rows and not the
                        // DefaultView sort. This table's default view therefore keeps the order in
                        // which rows were added.
                        _MyCancelOrdersDT = this.MyOrdersDT.Clone();
                        _MyCancelOrdersDT.PrimaryKey = new DataColumn[] { _MyCancelOrdersDT.Columns[KEY_ORDER_FIELD] };
                    }
                    return _MyCancelOrdersDT;
                }
            }
        }

        public void Init()
        {
            // Subscriptions happen once per isInit cycle. A second Init before Clear only repeats
            // the credit reload below.
            if (!isInit)
            {
                if (_ProcessMyOrdersThreadQueue == null)
                {
                    // Passes UpdateMyOrders as the handler that the queue runs for each report it
                    // dequeues.
                    _ProcessMyOrdersThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMyOrders);
                }
                OrdersHandler.Instance.OnOwnOrders += Instance_OnOrder;
                // Warning updates from CrossOrdersProcesser refresh WarningStatus on existing rows
                // directly, without going through the queue.
                CrossOrdersProcesser.Processer.OnWarningOrders += Processer_OnWarningOrders;
                isInit = true;
            }
            // Runs on every Init call, including repeated ones, so the party-name map is reloaded
            // off the calling thread. Until the reload finishes, lookups use the previous map, or
            // the empty initial map on first start.
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
            {
                this.BindCredit();
            });
        }

        /// <summary>
        /// A new credit map is filled from a query for the current user's institution and then
        /// replaces the old one. Entries whose Chinese full name is null are skipped, so lookups for those
        /// parties return null. Readers keep seeing the old map until the new one is complete.
        /// </summary>
        private void BindCredit()
        {
            BidirectionalMapping<string, string> newCredit = new BidirectionalMapping<string, string>();
            // If the query returns null or has no Datas, the empty map still replaces the old one
            // below. Every lookup then misses until a later reload succeeds.
            TCustCreditPos qryCustCreditPos = AdminHandler.Instance.QueryCustCredit(LocalEnv.UserInfo.InstitutionShortname);
            if(qryCustCreditPos!=null && qryCustCreditPos.Datas != null)
            {
                foreach(var data in qryCustCreditPos.Datas)
                {
                    if (data.FULL_NAME_CN != null)
                    {
                        newCredit.Add(data.TakerAccountPARTYID, data.FULL_NAME_CN);
                    }
                }
            }
            dicCredit = newCredit;
        }

        public void Clear()
        {
            // The handlers are detached before the rows are removed, so OrdersHandler queues no
            // new report while the tables are emptied. Reports already waiting in the queue are
            // cleared further down.
            OrdersHandler.Instance.OnOwnOrders -= Instance_OnOrder;
            CrossOrdersProcesser.Processer.OnWarningOrders -= Processer_OnWarningOrders;
            lock (lockObj_MyOrders)
            {
                if (_MyOrdersDT != null)
                {
                    // Only the rows are removed and the DataTable object is kept, so a view
                    // already bound to MyOrdersDT stays attached and shows an empty table.
                    _MyOrdersDT.Rows.Clear();
                }
            }
            lock (lockObj_MyCancelOrders)
            {
                if (_MyCancelOrdersDT != null)
                {
                    _MyCancelOrdersDT.Rows.Clear();
                }
            }
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Clear();
            }
            // Resetting the flag lets the next Init subscribe again. The queue object is left in
            // place for reuse.
            isInit = false;
        }

        /// <summary>
        /// 定价预警更新
        /// </summary>
        /// <param name="strategyOrderID"></param>
        private void Processer_OnWarningOrders(string strategyOrderID)
        {
            // A linear scan on STCCode is used rather than Find, because the primary key holds
            // ClOrdID while this event carries the strategy order ID.
            lock (lockObj_MyOrders)
            {
                // Convert.ToString turns DBNull into an empty string, so a row with no STCCode
                // matches only an empty strategyOrderID. If several rows share one ID, only the
                // first is updated.
                DataRow dr = this.MyOrdersDT.Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(Convert.ToString(r[STCCODE_ORDER_FIELD]), strategyOrderID));
                if (dr != null)
                {
                    // The status is read again from CrossOrdersProcesser rather than carried by
                    // the event, so the row gets whatever value that processer holds at this
                    // moment.
                    dr.SetValue(MyOrderProcesser.WARINGSTATUS_FILED, CrossOrdersProcesser.Processer.GetWarningStatusByStrategyOrderID(strategyOrderID));
                }
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void Dispose()
        {
            // Clear runs first, which detaches both handlers and empties the rows. The tables and
            // the queue are then released and their fields set to null.
            this.Clear();
            lock (lockObj_MyOrders)
            {
                if (_MyOrdersDT != null)
                {
                    _MyOrdersDT.Clear();
                    _MyOrdersDT.Dispose();
                    // After this, the next MyOrdersDT access builds a new empty table with the
                    // same schema. References taken earlier still point to the disposed table.
                    _MyOrdersDT = null;
                }
            }
            lock (lockObj_MyCancelOrders)
            {
                if (_MyCancelOrdersDT != null)
                {
                    _MyCancelOrdersDT.Clear();
                    _MyCancelOrdersDT.Dispose();
                    _MyCancelOrdersDT = null;
                }
            }
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Clear();
                _ProcessMyOrdersThreadQueue.Dispose();
                // With the queue null, Instance_OnOrder drops reports until Init creates a new
                // queue.
                _ProcessMyOrdersThreadQueue = null;
            }
            isInit = false;
        }
        /// <summary>
        /// 重置数据
        /// </summary>
        public void ResetClear()
        {
            LogHandler.Info("MyOrderProcesser ResetClear.");
            // Clear and Init are posted to the UI dispatcher, the same thread where report-driven
            // row changes run, so a reset does not interleave with a row update. BeginInvoke
            // returns at once and the reset happens later.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Clear();
                Init();
            }));
        }

        private void Instance_OnClear(Common.Model.Base.ClearPo obj)
        {
            LogHandler.Info("MyOrderProcesser Clear");
            // Only a ClearPo whose IsClear is exactly "Y" resets the data. A null argument or any
            // other value only writes the log line.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Clear();
                    Init();
                }));
            }
        }

        private void Instance_OnOrder(ExecutionReport obj)
        {
            // Runs on the thread that raises OrdersHandler.OnOwnOrders and only enqueues, so that
            // thread is not held up by table work. The null check drops reports after Dispose.
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Enqueue(obj);
            }
        }

        /// <summary>
        /// 更新我的订单
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateMyOrders(ExecutionReport obj)
        {
            // Work is posted to the UI dispatcher because the tables feed WPF views. Posts at one
            // priority run in posting order, so reports reach the tables in the order the queue
            // delivered them.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                // For ExecType "6", the edit window named from OrderID is closed before the row is
                // updated. For example, OrderID "A1" gives "EditOrder-A1".
                if (obj.ExecType == "6")
                {
                    WindowManager.Instance.CloseWindow("EditOrder-" + obj.OrderID);
                }

                // Runs before the cross-order removal and the canceled-table copy below. For codes
                // outside the kept set, it removes the order's row from MyOrdersDT.
                this.Sub_UpdateMyOrders(obj);//唯一变易

                // The kept codes here, N, 0, 1, S and 6, are the same set that Sub_UpdateMyOrders
                // uses. Any other code drops the row from MyOrdersDT and also removes the strategy
                // row keyed by OrderID from CrossOrdersProcesser, so the two lists need to change
                // together.
                if (obj.ExecType != "N" &&
                    obj.ExecType != "0" &&
                    obj.ExecType != "1" &&
                    obj.ExecType != "S" &&
                    obj.ExecType != "6")
                {
                    CrossOrdersProcesser.Processer.RemoveDataRowByStrategyOrderId(obj.OrderID);
                }

                // Only ExecType "4" with TimeInForce "0" outside QUANT and IDB is copied, and the
                // venue is upper-cased so "quant" is excluded too. Since "4" is not a kept code,
                // Sub_UpdateMyOrders has just removed this order from MyOrdersDT, so the order
                // moves from one table to the other. Venues is read outside any try block, so such
                // reports need a non-null Venues.
                if (obj.ExecType == "4"
                    && obj.TimeInForce == "0"
                    && obj.Venues.ToUpper() != "QUANT"
                    && obj.Venues.ToUpper() != "IDB")
                {
                    this.Sub_UpdateMyCancelOrders(obj);//唯一变易
                }
            }));
        }

        /// <summary>
        /// 更新记录已被撤销的订单
        /// </summary>
        /// <param name="obj"></param>
        private void Sub_UpdateMyCancelOrders(ExecutionReport obj)
        {
            try
            {
                // The lookup, staleness check, insert and all field writes run under one lock, so
                // a reader holding LockObj_MyCancelOrders never sees a half-filled canceled row.
                lock (lockObj_MyCancelOrders)
                {
                    // The lookup uses ClOrdID, the key that new rows are given (below).
                    DataRow dr = this.MyCancelOrdersDT.Rows.Find(obj.ClOrdID);
                    if (dr != null)
                    {
                        // A stored UpdateTime that compares greater as text than the incoming one
                        // means this report is older, so it is ignored. For example, stored
                        // "10:05:00" with incoming "10:04:59" returns here, while an equal value
                        // is applied again.
                        if (dr[UPDATETIME_ORDER_FIELD].ConvertToString().CompareTo(obj.UpdateTime) > 0)
                        {
                            return;//待确认状态时最后才到达
                        }
                    }
                    else
                    {
                        // A new row gets ClOrdID as its key, IsChecked false and EnabledBtn true,
                        // and is added before its other fields are filled. EnabledBtn is set again
                        // below from ExecType.
                        dr = this.MyCancelOrdersDT.NewRow();
                        dr.SetValue(MyOrderProcesser.KEY_ORDER_FIELD, obj.ClOrdID);
                        dr.SetValue(MyOrderProcesser.ISCHECKED_ORDER_FIELD, false);
                        dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, true);
                        MyCancelOrdersDT.Rows.Add(dr);
                    }

                    if (dr != null)
                    {
                        dr.SetValue(MyOrderProcesser.TERMINAL_FIELD, obj.Terminal);
                        dr.SetValue(MyOrderProcesser.SIDE_ORDER_FIELD, obj.Side);
                        dr.SetValue(MyOrderProcesser.SYMBOL_ORDER_FIELD, obj.Symbol);
                        dr.SetValue(MyOrderProcesser.SECURITYID_ORDER_FIELD, obj.SecurityID);
                        dr.SetValue(MyOrderProcesser.NETPRICE_ORDER_FIELD, obj.NetPrice);

                        dr.SetValue(MyOrderProcesser.PRICE_ORDER_FIELD, obj.Price);
                        dr.SetValue(MyOrderProcesser.QTY_ORDER_FIELD, obj.OrderQty);
                        dr.SetValue(MyOrderProcesser.DEALINGQTY_ORDER_FIELD, obj.OpenQty);
                        dr.SetValue(MyOrderProcesser.EXECQTY_ORDER_FIELD, obj.CumQty);
                        // A PartyID missing from the map triggers a reload on this thread, with
                        // the lock held, before the name is read. Each report with an unknown
                        // PartyID repeats the query, and a party whose full name is null stays
                        // unknown.
                        if (obj.PartyID != null && dicCredit.GetT2(obj.PartyID) == null)
                        {
                            BindCredit();
                        }
                        // Unlike Sub_UpdateMyOrders, a null PartyID is passed to the lookup as it
                        // is rather than being replaced with an empty string.
                        dr.SetValue(MyOrderProcesser.MYDEALER_ORDER_FIELD, dicCredit.GetT2(obj.PartyID));

                        dr.SetValue(MyOrderProcesser.SETTLETYPE_ORDER_FIELD, obj.SettlType);
                        dr.SetValue(MyOrderProcesser.SETTLDATE_ORDER_FIELD, obj.SettlDate);
                        // OrdType is filled from AlgoName, the same value written to the AlgoName
                        // column below. STCCode receives OrderID.
                        dr.SetValue(MyOrderProcesser.ORDTYPE_ORDER_FIELD, obj.AlgoName);
                        dr.SetValue(MyOrderProcesser.STCCODE_ORDER_FIELD, obj.OrderID);
                        dr.SetValue(MyOrderProcesser.VENEUES_ORDER_FIELD, obj.Venues);

                        var oldOrderStatus = dr[MyOrderProcesser.ORDERSTATUS_ORDER_FIELD].ConvertToString();
                        dr.SetValue(MyOrderProcesser.ORDERSTATUS_ORDER_FIELD, obj.OrdStatus);
                        dr.SetValue(MyOrderProcesser.TRANSACTTIME_ORDER_FIELD, obj.TransactTime);
                        dr.SetValue(MyOrderProcesser.UPDATETIME_ORDER_FIELD, obj.UpdateTime);
                        dr.SetValue(MyOrderProcesser.ALGONAME_ORDER_FIELD, obj.AlgoName);

                        dr.SetValue(MyOrderProcesser.FIRMFLAG_ORDER_FIELD, obj.FirmFlag);


                        // NonfirmTime and RemainingTime both start from this same transition time,
                        // with a null value turned into an empty string.
                        string firmToNonTime = string.IsNullOrEmpty(obj.FirmToNonTime) ? string.Empty : obj.FirmToNonTime;//转非确认时间（可能为空）

                        dr.SetValue(MyOrderProcesser.NONFIRM_TIME_FIELD, firmToNonTime);
                        dr.SetValue(MyOrderProcesser.SECURITY_TYPE, obj.SecurityType);
                        dr.SetValue(MyOrderProcesser.REMAINING_TIME_FIELD, firmToNonTime);

                        dr.SetValue(MyOrderProcesser.WHOLE_FLAG_FIELD, obj.WholeFlag);
                        dr.SetValue(MyOrderProcesser.CROSS_VENUES_FIELD, obj.CrossVenues);
                        dr.SetValue(MyOrderProcesser.VENUETYPEGW_FIELD, obj.VenueTypeGW);
                        dr.SetValue(MyOrderProcesser.QUANTID_FIELD, obj.QuantID);

                        dr.SetValue(MyOrderProcesser.TIMEINFORCE_FIELD, obj.TimeInForce);
                        dr.SetValue(MyOrderProcesser.BIZTYPE_FIELD, obj.BizType);//新增业务类型字段
                        dr.SetValue(MyOrderProcesser.BIZTYPEID_FIELD, obj.BizTypeID);
                        dr.SetValue(MyOrderProcesser.QUOTEID_FIELD, obj.QuoteID);

                        dr.SetValue(MyOrderProcesser.ROLEID_FIELD, obj.RoleID);
                        dr.SetValue(MyOrderProcesser.ROLENAME_FIELD, obj.RoleName);
                        dr.SetValue(MyOrderProcesser.USERID_FIELD, obj.UserID);

                        dr.SetValue(MyOrderProcesser.VENUES_SELECT_F_FIELD, obj.VenuesSelectF);
                        dr.SetValue(MyOrderProcesser.VENUES_RDM_NUM_FIELD, obj.VenuesRdmNum);
                        dr.SetValue(MyOrderProcesser.SELF_SELECT_VENUES_FIELD, obj.SelfSelectVenues);

                        dr.SetValue(MyOrderProcesser.INFO3_FIELD, obj.Info3);
                        dr.SetValue(MyOrderProcesser.EXECTYPE_FIELD, obj.ExecType);

                        dr.SetValue(MyOrderProcesser.IOCTIMEOUT_FIELD, obj.IocTimeOut);
                        dr.SetValue(MyOrderProcesser.COUNTER_PARTY_NAME, obj.CounterPartyName);
                        dr.SetValue(MyOrderProcesser.COUNTER_PARTY_ID, obj.CounterPartyID);

                        // PartyName receives the raw PartyID, while MyDealer above holds its
                        // mapped full name.
                        dr.SetValue(MyOrderProcesser.PARTYNAME, obj.PartyID);
                       
                        

                        // TimeInForce "0" and "3" set the order-type text. Any other value leaves
                        // the previous text in place, or DBNull on a new row.
                        if (obj.TimeInForce == "0") { dr.SetValue(MyOrderProcesser.ORDERTYPE_FIELD, "限价单"); }
                        else if (obj.TimeInForce == "3") { dr.SetValue(MyOrderProcesser.ORDERTYPE_FIELD, "市价单"); }

                        // Builds the venue display text. VenuesSelectF "2" with VenuesRdmNum "3"
                        // gives "默认+3家", and with an empty count gives "默认". "3" lists the chosen
                        // venues, and any other value keeps "TradeBook".
                        string venuestype = "TradeBook";
                        if (obj.VenuesSelectF == "2")
                        {
                            if (!string.IsNullOrEmpty(obj.VenuesRdmNum))
                            {
                                venuestype = "默认+" + obj.VenuesRdmNum + "家";
                            }
                            else
                            {
                                venuestype = "默认";
                            }
                        }
                        else if (obj.VenuesSelectF == "3")
                        {
                            StringBuilder strVenues = new StringBuilder();
                            // Each non-empty comma item is cut to the text after its first '-' and
                            // looked up in the "venues" enum. For example, "1-AAA,,2-BBB" looks up
                            // "AAA" and "BBB" and gives "指定<n1><n2>" from the two names found. An
                            // item with no '-' gives IndexOf -1, so Substring(0) looks up the
                            // whole item. A null SelfSelectVenues throws here and ends in the
                            // catch below.
                            foreach (string venues in obj.SelfSelectVenues.Split(','))
                            {
                                if (!string.IsNullOrEmpty(venues))
                                {
                                    var nameCN =ComboSourceUtil.Instance.FindEnum(venues.Substring(venues.IndexOf('-') + 1), "venues");
                                    strVenues.Append("<" + nameCN + ">");
                                }
                            }
                            venuestype = string.Format("指定{0}", strVenues);
                        }
                        dr.SetValue(MyOrderProcesser.VENUES_SELECT_DISPLAY_FIELD, venuestype);


                        //新增状态时，启用
                        if (obj.ExecType == "N" || obj.ExecType == "6")
                        {
                            // This method is only reached for ExecType "4", so here EnabledBtn
                            // always ends true and the delete-button branch below always ends
                            // Collapsed.
                            dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, false);
                        }
                        else
                        {
                            dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, true);
                        }

                        //20200508：自动订单复制新增状态时，隐藏撤销按钮
                        if (obj.ExecType == "0"
                            || obj.ExecType == "1"
                            || obj.ExecType == "N"
                            || obj.ExecType == "6"
                            )
                        {
                            // The QUANT test here is case-sensitive, unlike the upper-cased venue
                            // test in UpdateMyOrders.
                            if (obj.AlgoName != "XBOND"
                                    && obj.Venues != "QUANT"
                                   && string.IsNullOrEmpty(obj.IocTimeOut))
                            {
                                dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Visible);
                            }
                            else
                            {
                                dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Collapsed);
                            }
                        }
                        else
                        {
                            dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Collapsed);
                        }
                        dr.SetValue(MyOrderProcesser.INSTITUTIONID_FIELD, obj.InstitutionID);
                        dr.SetValue(MyOrderProcesser.INSTITUTIONNAME_FIELD, obj.InstitutionName);
                        dr.SetValue(MyOrderProcesser.TRADERID_FIELD, obj.TraderID);
                        dr.SetValue(MyOrderProcesser.TRADERNAME_FIELD, obj.TraderName);
                        dr.SetValue(MyOrderProcesser.SHOW_TRADER_FIELD, obj.ShowTrader);
                        dr.SetValue(MyOrderProcesser.COUNTERPARTYSUBNAME_FIELD, obj.CounterPartySubName);
                        // Per-report logging is active only when ClientApi.EnabledMsgLog is "1".
                        if (ClientApi.Instance.EnabledMsgLog == "1")
                        {
                            LogHandler.Info("已撤订单" + obj.ClOrdID);
                        }
                    }
                    // AcceptChanges marks the row Unchanged, so the table carries no pending Added
                    // or Modified state from one report to the next.
                    dr.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. A row added before the failure stays in the
                // table with only the fields set up to that point.
                LogHelper.Error("UpdateMyCancelOrders", e);
            }
        }

        /// <summary>
        /// 更新我的订单
        /// </summary>
        /// <param name="obj"></param>
        private void Sub_UpdateMyOrders(ExecutionReport obj)
        {
            try
            {
                lock (lockObj_MyOrders)
                {
                    // ClOrdID is the row key, so successive reports for one order update a single
                    // row.
                    DataRow dr = this.MyOrdersDT.Rows.Find(obj.ClOrdID);
                    // A report for an order that has no row yet, and whose code is outside N, 0,
                    // 1, S and 6, creates nothing. It also leaves the cache alone and raises no
                    // event.
                    if (dr != null)
                    {
                        // An existing row whose report has a code outside the kept set is removed
                        // at once, without the staleness check. The cached newest row for its
                        // security and side is then recomputed before returning. AcceptChanges is
                        // skipped because the row is no longer in the table.
                        if (obj.ExecType != "N" &&
                            obj.ExecType != "0" &&
                            obj.ExecType != "1" &&
                            obj.ExecType != "S" &&
                            obj.ExecType != "6")
                        {
                            //非我要处理的消息，在引擎中已经处理
                            MyOrdersDT.Rows.Remove(dr);
                            UpdateLstOrderDic(obj);
                            return;
                        }
                        else if (dr[UPDATETIME_ORDER_FIELD].ConvertToString().CompareTo(obj.UpdateTime) > 0)
                        {
                            return;//待确认状态时最后才到达
                        }
                    }
                    else
                    {
                        //全价自动订单现在也是报价的，不做处理
                        if (obj.ExecType != "N" &&
                            obj.ExecType != "0" &&
                            obj.ExecType != "1" &&
                            obj.ExecType != "S" &&
                            obj.ExecType != "6")
                        {
                            //我的订单页面,仅处理成交回报,FIRM交易申请的传单状态时间回报及全价自动订单在IB处理
                            return;
                        }

                        // A new row starts like a canceled-table row: ClOrdID as key, unchecked,
                        // buttons enabled until ExecType decides below.
                        dr = this.MyOrdersDT.NewRow();
                        dr.SetValue(MyOrderProcesser.KEY_ORDER_FIELD, obj.ClOrdID);
                        dr.SetValue(MyOrderProcesser.ISCHECKED_ORDER_FIELD, false);
                        dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, true);
                        MyOrdersDT.Rows.Add(dr);
                    }

                    if (dr != null)
                    {
                        dr.SetValue(TERMINAL_FIELD, obj.Terminal);
                        dr.SetValue(SIDE_ORDER_FIELD, obj.Side);
                        dr.SetValue(SYMBOL_ORDER_FIELD, obj.Symbol);
                        dr.SetValue(SECURITYID_ORDER_FIELD, obj.SecurityID);
                        dr.SetValue(NETPRICE_ORDER_FIELD, obj.NetPrice);

                        dr.SetValue(PRICE_ORDER_FIELD, obj.Price);
                        dr.SetValue(QTY_ORDER_FIELD, obj.OrderQty);
                        dr.SetValue(DEALINGQTY_ORDER_FIELD, obj.OpenQty);
                        dr.SetValue(EXECQTY_ORDER_FIELD, obj.CumQty);
                        // A miss triggers the same reload as in the canceled table, run on the UI
                        // thread while lockObj_MyOrders is held.
                        if (obj.PartyID != null && dicCredit.GetT2(obj.PartyID) == null)
                        {
                            BindCredit();
                        }
                        // A null PartyID gives an empty MyDealer without any lookup. A known
                        // PartyID whose full name was null gives whatever the map returns for a
                        // miss.
                        dr.SetValue(MYDEALER_ORDER_FIELD, obj.PartyID == null ? "" : dicCredit.GetT2(obj.PartyID));

                        dr.SetValue(SETTLETYPE_ORDER_FIELD, obj.SettlType);
                        dr.SetValue(SETTLDATE_ORDER_FIELD, obj.SettlDate);
                        dr.SetValue(ORDTYPE_ORDER_FIELD, obj.AlgoName);
                        // STCCode takes OrderID. Processer_OnWarningOrders and the warning status
                        // lookup below both key on this value.
                        dr.SetValue(STCCODE_ORDER_FIELD, obj.OrderID);
                        dr.SetValue(VENEUES_ORDER_FIELD, obj.Venues);

                        var oldOrderStatus = dr[ORDERSTATUS_ORDER_FIELD].ConvertToString();
                        dr.SetValue(ORDERSTATUS_ORDER_FIELD, obj.OrdStatus);
                        dr.SetValue(TRANSACTTIME_ORDER_FIELD, obj.TransactTime);
                        dr.SetValue(UPDATETIME_ORDER_FIELD, obj.UpdateTime);
                        dr.SetValue(ALGONAME_ORDER_FIELD, obj.AlgoName);

                        dr.SetValue(FIRMFLAG_ORDER_FIELD, obj.FirmFlag);


                        string firmToNonTime = string.IsNullOrEmpty(obj.FirmToNonTime) ? string.Empty : obj.FirmToNonTime;//转非确认时间（可能为空）

                        dr.SetValue(NONFIRM_TIME_FIELD, firmToNonTime);
                        dr.SetValue(SECURITY_TYPE, obj.SecurityType);
                        dr.SetValue(REMAINING_TIME_FIELD, firmToNonTime);

                        dr.SetValue(WHOLE_FLAG_FIELD, obj.WholeFlag);
                        dr.SetValue(CROSS_VENUES_FIELD, obj.CrossVenues);
                        dr.SetValue(VENUETYPEGW_FIELD, obj.VenueTypeGW);
                        dr.SetValue(QUANTID_FIELD, obj.QuantID);

                        dr.SetValue(TIMEINFORCE_FIELD, obj.TimeInForce);
                        dr.SetValue(BIZTYPE_FIELD, obj.BizType);//新增业务类型字段
                        dr.SetValue(BIZTYPEID_FIELD, obj.BizTypeID);
                        dr.SetValue(QUOTEID_FIELD, obj.QuoteID);

                        dr.SetValue(ROLEID_FIELD, obj.RoleID);
                        dr.SetValue(ROLENAME_FIELD, obj.RoleName);
                        dr.SetValue(USERID_FIELD, obj.UserID);

                        dr.SetValue(VENUES_SELECT_F_FIELD, obj.VenuesSelectF);
                        dr.SetValue(VENUES_RDM_NUM_FIELD, obj.VenuesRdmNum);
                        dr.SetValue(SELF_SELECT_VENUES_FIELD, obj.SelfSelectVenues);

                        dr.SetValue(INFO3_FIELD, obj.Info3);
                        dr.SetValue(EXECTYPE_FIELD, obj.ExecType);

                        // Warning status is read from CrossOrdersProcesser by OrderID.
                        // Processer_OnWarningOrders later looks up rows by the strategy order ID
                        // stored in the STCCode column, which is the OrderID.
                        dr.SetValue(WARINGSTATUS_FILED, CrossOrdersProcesser.Processer.GetWarningStatusByStrategyOrderID(obj.OrderID));

                        dr.SetValue(IOCTIMEOUT_FIELD, obj.IocTimeOut);
                        dr.SetValue(COUNTER_PARTY_NAME, obj.CounterPartyName);
                        dr.SetValue(COUNTER_PARTY_ID, obj.CounterPartyID);

                        // PartyName stores the raw PartyID, next to the mapped name held in
                        // MyDealer.
                        dr.SetValue(PARTYNAME, obj.PartyID);

                        // The sales, folder and info4 fields, and the warning status above, are
                        // filled only for active orders. Canceled-table rows leave these columns
                        // empty.
                        dr.SetValue(SALES_ID_FIELD, obj.SalesID);
                        dr.SetValue(SALES_NAME_FIELD, obj.SalesName);
                        dr.SetValue(FOLDER_NAME_FIELD, obj.FolderName);

                        dr.SetValue(INTENTIONID_FIELD, obj.Info4);

                        // TimeInForce "0" and "3" set the order-type text. Other values keep the
                        // previous text.
                        if (obj.TimeInForce == "0") { dr.SetValue(MyOrderProcesser.ORDERTYPE_FIELD, "限价单"); }
                        else if (obj.TimeInForce == "3") { dr.SetValue(MyOrderProcesser.ORDERTYPE_FIELD, "市价单"); }

                        // Applies the same venue display rules as Sub_UpdateMyCancelOrders, so the
                        // two copies need to stay in step.
                        string venuestype = "TradeBook";
                        if (obj.VenuesSelectF == "2")
                        {
                            if (!string.IsNullOrEmpty(obj.VenuesRdmNum))
                            {
                                venuestype = "默认+" + obj.VenuesRdmNum + "家";
                            }
                            else
                            {
                                venuestype = "默认";
                            }
                        }
                        else if (obj.VenuesSelectF == "3")
                        {
                            StringBuilder strVenues = new StringBuilder();
                            // As in the canceled table, each item is cut after its first '-'
                            // before the enum lookup, and a null SelfSelectVenues throws into the
                            // catch.
                            foreach (string venues in obj.SelfSelectVenues.Split(','))
                            {
                                if (!string.IsNullOrEmpty(venues))
                                {
                                    var nameCN = ComboSourceUtil.Instance.FindEnum(venues.Substring(venues.IndexOf('-') + 1), "venues");
                                    strVenues.Append("<" + nameCN + ">");
                                }
                            }
                            venuestype = string.Format("指定{0}", strVenues);
                        }
                        dr.SetValue(VENUES_SELECT_DISPLAY_FIELD, venuestype);


                        //新增状态时，启用
                        if (obj.ExecType == "N" || obj.ExecType == "6")
                        {
                            // EnabledBtn is false for codes N and 6 and true for the other kept
                            // codes 0, 1 and S.
                            dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, false);
                        }
                        else
                        {
                            dr.SetValue(MyOrderProcesser.ENABLEDBTN_ORDER_FIELD, true);
                        }

                        //20200508：自动订单复制新增状态时，隐藏撤销按钮
                        if (obj.ExecType == "0"
                            || obj.ExecType == "1"
                            || obj.ExecType == "N"
                            || obj.ExecType == "6"
                            )
                        {
                            // The delete button shows only for codes 0, 1, N and 6. It also
                            // requires an AlgoName other than "XBOND", a Venues other than exactly
                            // "QUANT" and an empty IocTimeOut. Code S always hides it.
                            if (obj.AlgoName != "XBOND"
                                    && obj.Venues != "QUANT"
                                   && string.IsNullOrEmpty(obj.IocTimeOut))
                            {
                                dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Visible);
                            }
                            else
                            {
                                dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Collapsed);
                            }
                        }
                        else
                        {
                            dr.SetValue(MyOrderProcesser.SHOWDELETEBTN_ORDER_FIELD, System.Windows.Visibility.Collapsed);
                        }

                        dr.SetValue(INSTITUTIONID_FIELD, obj.InstitutionID);
                        dr.SetValue(INSTITUTIONNAME_FIELD, obj.InstitutionName);
                        dr.SetValue(TRADERID_FIELD, obj.TraderID);
                        dr.SetValue(TRADERNAME_FIELD, obj.TraderName);
                        dr.SetValue(SHOW_TRADER_FIELD, obj.ShowTrader);
                        dr.SetValue(COUNTERPARTYSUBNAME_FIELD, obj.CounterPartySubName);
                        if (ClientApi.Instance.EnabledMsgLog == "1")
                        {
                            LogHandler.Info("我的订单" + obj.ClOrdID);
                        }

                        // The visible-order entry is refreshed while lockObj_MyOrders is still
                        // held, so the row state is consistent with this update.
                        UpdateLstOrderDic(obj);
                    }
                    // Runs after UpdateLstOrderDic, so handlers of OnOwnOrders see the row before
                    // its changes are accepted.
                    dr.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. If the failure comes before UpdateLstOrderDic,
                // neither the cache nor OnOwnOrders reflects this report.
                LogHelper.Error("UpdateMyOrders", e);
            }
        }

        /// <summary>
        /// 根据订单号获取订单
        /// </summary>
        /// <param name="orderId">订单id</param>
        public DataRow GetOrderById(string orderId)
        {
            // Find searches the Key column, which holds ClOrdID, so a value stored only in STCCode
            // (the OrderID) returns null. No lock is taken here, so callers that need consistency
            // with concurrent updates can hold LockObj_MyOrders.
            return MyOrdersDT.Rows.Find(orderId);
        }

        /// <summary>
        /// 维护last市场报价中本方可见报价集合
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateLstOrderDic(ExecutionReport obj)
        {
            // The shared DefaultView is only read, never filtered, so any UI bound to it is
            // unaffected. Because DefaultView is sorted by UpdateTime desc, the first matching
            // row is the most recently updated own order for this security and side.
            // The key joins security and side with '#'. For example, SecurityID "190210" and Side
            // "1" give "190210#1". GetLstOrderBySecurityID must build the key the same way.
            String key = obj.SecurityID + "#" + obj.Side;
            // String.Intern returns one shared instance per distinct text, so two calls with the
            // same security and side lock the same object. Different keys do not block each other.
            lock (String.Intern(key))
            {
                // Comparing through Convert.ToString lets the report's SecurityID and Side match
                // the string columns whatever their property types are. The scan walks the sorted
                // view until the first match.
                DataRowView latest = MyOrdersDT.DefaultView.Cast<DataRowView>().FirstOrDefault(v =>
                    Convert.ToString(v[SECURITYID_ORDER_FIELD]) == Convert.ToString(obj.SecurityID)
                    && Convert.ToString(v[SIDE_ORDER_FIELD]) == Convert.ToString(obj.Side));
                if (latest != null)
                {
                    // The cache stores a DataRowView, a live view onto the row, so later field
                    // changes show through it without writing a new entry.
                    _LstOrderDic[key] = latest;
                }
                else
                {
                    DataRowView index;
                    // When no row matches, for example after the last order for this key was
                    // removed, the entry is dropped. A key that was never cached is simply left
                    // absent.
                    _LstOrderDic.TryRemove(key, out index);
                }
            }

            // Raised after the cache update, on the thread running Sub_UpdateMyOrders and while
            // lockObj_MyOrders is held. Handlers see the new cache entry and should not wait on
            // another thread that needs that lock.
            if (OnOwnOrders != null)
            {
                OnOwnOrders(obj);
            }
        }

        /// <summary>
        /// 获取last市场报价中本方可见报价集合
        /// </summary>
        /// <param name="securityID"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public DataRowView GetLstOrderBySecurityID(String securityID, String side)
        {
            try
            {
                // The key text must match UpdateLstOrderDic's format exactly, including case,
                // since the dictionary uses default string equality.
                String key = securityID + "#" + side;
                // If the entry is removed between ContainsKey and the indexer, the indexer throws
                // and the catch turns that into a null result.
                if (_LstOrderDic.ContainsKey(key))
                {
                    DataRowView dataRowView = _LstOrderDic[key];

                    // A row in Deleted state is treated as absent.
                    if (dataRowView.Row.RowState == DataRowState.Deleted)
                    {
                        return null;
                    }
                    var execType = dataRowView[EXECTYPE_FIELD].ConvertToString();
                    // Only rows whose last code is 0, 1 or 6 count as a visible own quote. Rows
                    // kept with N or S stay in the table but return null here.
                    if (execType == "0" || execType == "1" || execType == "6")
                    {
                        return dataRowView;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during the lookup is logged and the caller receives null, the same
                // result as a missing entry.
                LogHandler.Error(e);
            }

            return null;
        }
        #endregion

        #region 生成测试数据

        /// <summary>
        /// 生成测试数据
        /// </summary>
        private void GenerateTestData()
        {
        }

        #endregion generate test data end
    }
}

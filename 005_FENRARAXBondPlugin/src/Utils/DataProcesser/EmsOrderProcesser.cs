/*
 * Caches working EMS orders by OrderID and keeps two running counts. One count is per price key,
 * built from security, settle type, venue, price and side. The other is, per security, a four-slot
 * list of buy and sell orders, split by whether they belong to the current user. Reports enter
 * through Instance_OnEmsOrders and pass through a ThreadQueue built by Init; each is applied under
 * detailDvLockObj. An order is counted when it first arrives with status 0 or 1, and uncounted and
 * removed when a later report brings any other status. _CountedOrders keeps the buckets used at
 * count time so that the decrement hits the same ones.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using System;
using FENRARA.Frame.Utils;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// EMS订单缓存处理
    /// </summary>
    public class EmsOrderProcesser
    {
        #region 字段

        //customField
        public const string KEY_FIELD = "Key";

        //订单编号
        public const string ORDERID_FIELD = "OrderID";

        //债券代码
        public const string SECURITY_ID_FIELD = "SecurityID";

        //方向
        public const string SIDE_FIELD = "Side";

        //价格
        public const string PX_FIELD = "Px";

        //全价
        public const string NET_PRICE_FIELD = "NetPrice";

        //数量
        public const string QTY_FIELD = "Qty";

        //结算方式
        public const string SETTLE_TYPE_FIELD = "SettleType";

        //成交交易员
        public const string USER_NAME_FIELD = "UserName";

        //订单状态
        public const string ORDER_STATUS_FIELD = "OrdStatus";

        //来源
        public const string VENUES_FIELD = "Venues";

        //类型
        public const string VENUES_TYPE_GW_FIELD = "VenuesTypeGW";

        //自己的单
        public const string IS_ME_FIELD = "IsMe";

        //组合号
        public const string STRATEGYORDERID_FIELD = "StrategyOrderId";

        //客户订单号
        public const string CLORDID_FIELD = "ClOrdID";

        //时间
        public const string TRANSACTTIME_FIELD = "TransactTime";

        #endregion

        #region 属性

        /// <summary>
        /// Created eagerly with the type; the constructor registers the market clear callback.
        /// </summary>
        private static EmsOrderProcesser proc = new EmsOrderProcesser();

        public static EmsOrderProcesser Processer
        {
            get
            {
                return proc;
            }
        }

        /// <summary>
        /// 单边挂单数量-以债券纬度
        /// </summary>
        private ConcurrentDictionary<string, List<int>> _MyPartyCountDicBySecurityID = new ConcurrentDictionary<string, List<int>>();

        /// <summary>
        /// 自己的单边挂单数量-以价格纬度
        /// </summary>
        private ConcurrentDictionary<string, int> _MyPartyCountDic = new ConcurrentDictionary<string, int>();

        //已计数订单：OrderID -> (价格键, 债券代码, 方向, 交易员)，在 detailDvLockObj 下访问
        private Dictionary<string, Tuple<string, string, string, string>> _CountedOrders = new Dictionary<string, Tuple<string, string, string, string>>();

        //是否已初始化
        private volatile bool isInit = false;

        //缓存中订单详情数据表  长时间存缓存
        private DataTable _DetailDT;

        //缓存中订单详情数据同步锁
        private object detailDvLockObj = new object();

        //市场成交处理
        private ThreadQueue<ExecutionReport> _ProcessMarketExecutioinsThreadQueue;

        #endregion

        #region 构造函数

        private EmsOrderProcesser()
        {
            //清空市场
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        ~EmsOrderProcesser()
        {
            Dispose();
        }


        #endregion

        #region 函数
        /// <summary>
        /// 缓存中订单详情数据同步锁
        /// </summary>
        public object DetailDvLockObj
        {
            get
            {
                return detailDvLockObj;
            }
        }

        /// <summary>
        /// 缓存中订单数据表  长时间存缓存
        /// </summary>
        public DataTable DetailDT
        {

            get
            {
                // Processer.DetailDvLockObj is this singleton's detailDvLockObj. Monitor locks are
                // reentrant, so this getter also works inside UpdateEmsOrders, which already holds
                // the lock.
                lock (EmsOrderProcesser.Processer.DetailDvLockObj)
                {
                    if (_DetailDT == null)
                    {
                        _DetailDT = new DataTable();
                        _DetailDT.Columns.Add(KEY_FIELD, typeof(String));
                        _DetailDT.Columns.Add(ORDERID_FIELD, typeof(String));
                        _DetailDT.Columns.Add(SECURITY_ID_FIELD, typeof(String));
                        _DetailDT.Columns.Add(SIDE_FIELD, typeof(String));
                        _DetailDT.Columns.Add(PX_FIELD, typeof(Decimal));
                        _DetailDT.Columns.Add(NET_PRICE_FIELD, typeof(Decimal));
                        _DetailDT.Columns.Add(QTY_FIELD, typeof(long));
                        _DetailDT.Columns.Add(SETTLE_TYPE_FIELD, typeof(String));
                        _DetailDT.Columns.Add(USER_NAME_FIELD, typeof(String));
                        _DetailDT.Columns.Add(ORDER_STATUS_FIELD, typeof(String));
                        _DetailDT.Columns.Add(VENUES_FIELD, typeof(String));
                        _DetailDT.Columns.Add(VENUES_TYPE_GW_FIELD, typeof(String));
                        _DetailDT.Columns.Add(IS_ME_FIELD, typeof(Visibility));
                        _DetailDT.Columns.Add(STRATEGYORDERID_FIELD, typeof(String));
                        _DetailDT.Columns.Add(CLORDID_FIELD, typeof(String));
                        _DetailDT.Columns.Add(TRANSACTTIME_FIELD, typeof(String));
                        // The primary key is KEY_FIELD, which is filled with the OrderID, so
                        // Rows.Find(OrderID) locates an order's row.
                        _DetailDT.PrimaryKey = new DataColumn[] { _DetailDT.Columns[KEY_FIELD] };
                    }
                    return _DetailDT;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Only null members are created, so Init rebuilds what Dispose released. Reports
            // arriving before Init are dropped by Instance_OnEmsOrders.
            if (!isInit)
            {
                if (_MyPartyCountDic == null)
                {
                    _MyPartyCountDic = new ConcurrentDictionary<string, int>();
                }
                if (_MyPartyCountDicBySecurityID == null)
                {
                    _MyPartyCountDicBySecurityID = new ConcurrentDictionary<string, List<int>>();
                }
                if (_ProcessMarketExecutioinsThreadQueue == null)
                {
                    _ProcessMarketExecutioinsThreadQueue = new ThreadQueue<ExecutionReport>(UpdateEmsOrders);
                }

                isInit = true;
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Table rows and _CountedOrders are emptied together under the lock so they stay in
            // step; the counts are cleared afterwards.
            lock (detailDvLockObj)
            {
                if (_DetailDT != null)
                {
                    _DetailDT.Rows.Clear();
                }
                _CountedOrders.Clear();
            }

            if (_MyPartyCountDic != null)
            {
                _MyPartyCountDic.Clear();
            }

            if (_MyPartyCountDicBySecurityID != null)
            {
                // The slot lists are emptied in place, so a list previously returned by
                // GetMyPartyCountBySecurityID becomes empty too.
                foreach (List<int> lst in _MyPartyCountDicBySecurityID.Values)
                {
                    lst.Clear();
                }
                _MyPartyCountDicBySecurityID.Clear();
            }

            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Clear();
            }
            isInit = false;
        }

        public void Dispose()
        {
            Clear();

            lock (detailDvLockObj)
            {
                if (_DetailDT != null)
                {
                    _DetailDT.Clear();
                    _DetailDT.Dispose();
                    _DetailDT = null;
                }
            }

            if (_MyPartyCountDic != null)
            {
                _MyPartyCountDic.Clear();
                // After Dispose these fields are null until Init creates them again; updates or
                // queries in between throw NullReferenceException.
                _MyPartyCountDic = null;
            }


            if (_MyPartyCountDicBySecurityID != null)
            {
                foreach (List<int> lst in _MyPartyCountDicBySecurityID.Values)
                {
                    lst.Clear();
                }
                _MyPartyCountDicBySecurityID.Clear();
                _MyPartyCountDicBySecurityID = null;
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
        /// 清空处理
        /// </summary>
        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("EmsOrderProcesser Clear");
            // Only IsClear "Y" resets anything, with Clear then Init posted in that order to the
            // WPF dispatcher.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    Clear();
                    Init();
                }));
            }
        }

        /// <summary>
        /// 处理交易系统订单
        /// </summary>
        public void Instance_OnEmsOrders(ExecutionReport obj)
        {
            // Reports are accepted only once Init has created the queue.
            if (_ProcessMarketExecutioinsThreadQueue != null)
            {
                _ProcessMarketExecutioinsThreadQueue.Enqueue(obj);
            }
        }
        private void UpdateEmsOrders(ExecutionReport obj)
        {
            // Reports are applied one at a time under the lock; an exception is logged and that
            // report is skipped.
            lock (detailDvLockObj)
            {
                try
                {
                    Sub_UpdateEmsOrders(obj);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            }
        }
        private void Sub_UpdateEmsOrders(ExecutionReport obj)
        {
            // For example, SecurityID A1, SettlType 1, venue ODM, price 101.50 and side 1 give
            // "A1#1#ODM#101.5#1". The format drops trailing zeros, so 101.50 and 101.5 share a
            // key.
            string key = obj.SecurityID + "#" + obj.SettlType + "#" + obj.Venues + "#" + CommonUtils.ConvertToDecimal(obj.Price).ToString("#.########") + "#" + obj.Side;
            //订单号
            DataRow dr = DetailDT.Rows.Find(obj.OrderID);

            // A known order leaving status 0 or 1 is taken out of both counts and its row is
            // removed. The key and slot are those recorded when the order was counted.
            if (dr != null && obj.OrdStatus != "0" && obj.OrdStatus != "1")
            {
                // Falls back to the incoming report's values when the order has no entry in
                // _CountedOrders.
                string secId = obj.SecurityID, side = obj.Side, userName = obj.UserName;
                Tuple<string, string, string, string> counted;
                if (_CountedOrders.TryGetValue(obj.OrderID, out counted))
                {
                    key = counted.Item1;
                    secId = counted.Item2;
                    side = counted.Item3;
                    userName = counted.Item4;
                    _CountedOrders.Remove(obj.OrderID);
                }
                // When a price count reaches zero its entry is removed, so GetCacheEmsOrders finds
                // no key rather than a zero.
                if (_MyPartyCountDic.ContainsKey(key))
                {
                    _MyPartyCountDic[key]--;

                    if (_MyPartyCountDic[key] == 0)
                    {
                        int removeValue = 0;
                        _MyPartyCountDic.TryRemove(key, out removeValue);
                    }
                }

                // The UserName recorded when the order was counted decides which slot is decremented.
                if (_MyPartyCountDicBySecurityID.ContainsKey(secId))
                {
                    // Slots 0 and 1 are buys by the current user and by others; slots 2 and 3 are
                    // sells by the same split.
                    if (side == "1")
                    {
                        if (userName == LocalEnv.UserInfo.UserName)
                        {
                            _MyPartyCountDicBySecurityID[secId][0]--;
                        }
                        else
                        {
                            _MyPartyCountDicBySecurityID[secId][1]--;
                        }
                    }
                    else if (side == "2")
                    {
                        if (userName == LocalEnv.UserInfo.UserName)
                        {
                            _MyPartyCountDicBySecurityID[secId][2]--;
                        }
                        else
                        {
                            _MyPartyCountDicBySecurityID[secId][3]--;
                        }
                    }

                    // When all four slots are back to zero the security is dropped, and
                    // GetMyPartyCountBySecurityID then returns null for it.
                    if (_MyPartyCountDicBySecurityID[secId][0] == 0
                        && _MyPartyCountDicBySecurityID[secId][1] == 0
                        && _MyPartyCountDicBySecurityID[secId][2] == 0
                        && _MyPartyCountDicBySecurityID[secId][3] == 0
                        )
                    {
                        List<int> removeValue = null;
                        _MyPartyCountDicBySecurityID.TryRemove(secId, out removeValue);
                    }
                }

                DetailDT.Rows.Remove(dr);

            }
            else
            {
                if (dr == null)
                {
                    // An unknown order with a status other than 0 or 1 adds no row and changes no
                    // count.
                    if (obj.OrdStatus != "0" && obj.OrdStatus != "1")
                    {
                        return;
                    }
                    if (!_MyPartyCountDic.ContainsKey(key))
                    {
                        _MyPartyCountDic[key] = 0;
                    }

                    if (!_MyPartyCountDicBySecurityID.ContainsKey(obj.SecurityID))
                    {
                        // Starts as four zeros: my buys, other buys, my sells, other sells.
                        _MyPartyCountDicBySecurityID[obj.SecurityID] = new List<int>(new int[4]);
                    }

                    _MyPartyCountDic[key]++;

                    // A side other than 1 or 2 still adds to the price count and creates the
                    // security entry, but changes no slot.
                    if (obj.Side == "1") //1--B
                    {
                        if (obj.UserName == LocalEnv.UserInfo.UserName)
                        {
                            _MyPartyCountDicBySecurityID[obj.SecurityID][0]++;
                        }
                        else
                        {
                            _MyPartyCountDicBySecurityID[obj.SecurityID][1]++;
                        }
                    }
                    else if (obj.Side == "2")//2--S
                    {
                        if (obj.UserName == LocalEnv.UserInfo.UserName)
                        {
                            _MyPartyCountDicBySecurityID[obj.SecurityID][2]++;
                        }
                        else
                        {
                            _MyPartyCountDicBySecurityID[obj.SecurityID][3]++;
                        }
                    }

                    // Records the buckets used here so the later decrement uses them even if a
                    // report changes the price or user.
                    _CountedOrders[obj.OrderID] = Tuple.Create(key, obj.SecurityID, obj.Side, obj.UserName);

                    dr = DetailDT.NewRow();
                    // Both columns hold the OrderID; KEY_FIELD is the one Rows.Find searches.
                    dr[KEY_FIELD] = obj.OrderID;
                    dr[ORDERID_FIELD] = obj.OrderID;
                    DetailDT.Rows.Add(dr);
                }

                // For known orders still at 0 or 1 only the columns are refreshed; counts and
                // _CountedOrders stay as first recorded. IS_ME follows UserName, while the user
                // name column below is filled from PartySubName.
                dr[IS_ME_FIELD] = (obj.UserName == LocalEnv.UserInfo.UserName ? Visibility.Visible : Visibility.Hidden);

                //债券代码
                dr[SECURITY_ID_FIELD] = obj.SecurityID;
                //方向
                dr[SIDE_FIELD] = obj.Side;
                //价格
                dr[PX_FIELD] = CommonUtils.ConvertToDecimal(obj.Price);
                //全价
                dr[NET_PRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
                //数量
                dr[QTY_FIELD] = CommonUtils.ConvertToLong(obj.OrderQty);
                //结算方式
                dr[SETTLE_TYPE_FIELD] = obj.SettlType;

                //成交交易员
                dr[USER_NAME_FIELD] = obj.PartySubName;
                //订单状态
                dr[ORDER_STATUS_FIELD] = obj.OrdStatus;
                //来源
                dr[VENUES_FIELD] = obj.Venues;
                //类型
                dr[VENUES_TYPE_GW_FIELD] = obj.VenueTypeGW;

                dr[STRATEGYORDERID_FIELD] = obj.StrategyOrderId;
                dr[CLORDID_FIELD] = obj.ClOrdID;
            }
        }

        /// <summary>
        /// 查询缓存中EMS订单数量
        /// </summary>
        public int GetCacheEmsOrders(string securityID, string settlType, string venues, string venueTypeGw, decimal entryPx, string side)
        {
            int returnvalue = 0;

            // A list such as "1,2" sums the counts of both keys. Empty pieces, as in "1,,2", are
            // skipped. The price is formatted as in Sub_UpdateEmsOrders so the keys match.
            foreach (var settlType_ in settlType.Split(','))
            {
                if (string.IsNullOrEmpty(settlType_))
                {
                    continue;
                }
                string key = securityID + "#" + settlType_ + "#" + venues + "#" + entryPx.ToString("#.########") + "#" + side;
                if (_MyPartyCountDic.ContainsKey(key))
                {
                    returnvalue = returnvalue + _MyPartyCountDic[key];
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// 查询缓存中挂单数量
        /// </summary>
        /// <returns>B_my, B_other, S_my, S_other</returns>
        public List<int> GetMyPartyCountBySecurityID(string securityID)
        {
            // Returns the stored list itself, so the caller sees later count changes.
            if (_MyPartyCountDicBySecurityID.ContainsKey(securityID))
            {
                return _MyPartyCountDicBySecurityID[securityID];
            }

            // Null means no working order for this security is counted.
            return null;
        }
        #endregion
    }
}

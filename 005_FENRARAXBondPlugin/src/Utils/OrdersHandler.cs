/*
 * Caches orders by OrderID and by SecurityID plus Side, publishes every order update to
 * subscribers, and replays the cache to new ones. Orders arrive from the TBook callback registered
 * by init and from a paged query of today's orders. An order is modified by cancel-and-replace:
 * ModifyOrders stores the replacement and a reply callback under the OrderID and sends a cancel. A
 * later update with ExecType "4" places the replacement, while any ExecType outside 6, 0, N and S
 * refuses with code 0003. The file also holds WPF command types that forward to delegates.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading;
using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private, so all callers share one
    /// set of caches and pending modifications.
    /// </summary>
    public class OrdersHandler
    {
        private readonly object m_OnOwnOrdersEventLock = new object();

        public event Action<ExecutionReport> OnOwnOrders
        {
            add
            {
                lock (m_OnOwnOrdersEventLock)
                {
                    // There is no duplicate check, so a handler added twice is called twice per
                    // update, and each addition queues its own replay of _CacheOwnOrders.
                    _OnOwnOrders += value;
                }
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    // The replay enumerates while live updates continue, so a new handler may see
                    // one order both live and replayed, in either order.
                    foreach (var item in _CacheOwnOrders)
                    {
                        value?.Invoke(item.Value);
                    }
                });
            }
            remove
            {
                lock (m_OnOwnOrdersEventLock)
                {
                    _OnOwnOrders -= value;
                }
            }
        }

        /// <summary>
        /// Latest report per OrderID; every update overwrites it, whatever its ExecType.
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> _CacheOwnOrders = new ConcurrentDictionary<string, ExecutionReport>();
        private Action<ExecutionReport> _OnOwnOrders;
        /// <summary>
        /// Pending modify callbacks by OrderID, set by ModifyOrders; failure paths remove them,
        /// while success paths read them and leave them in place.
        /// </summary>
        private ConcurrentDictionary<string, Action<ModifyOrdersReply>> _modifyOrderReplyDic = new ConcurrentDictionary<string, Action<ModifyOrdersReply>>();
        /// <summary>
        /// Replacement orders waiting for their cancel to finish, keyed by OrderID; removed when
        /// placed or when the modification is refused.
        /// </summary>
        private ConcurrentDictionary<string, NewOrderSingle> _modifyOrderDic = new ConcurrentDictionary<string, NewOrderSingle>();
        /// <summary>
        /// Most recent report per SecurityID#Side key, filled by UpdateLstOrderDic and read by
        /// GetLstOrderBySecurityID.
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> _LstOrderDic = new ConcurrentDictionary<string, ExecutionReport>();

        /// <summary>
        /// Runs during type initialization of server and hands Instance_OnClear to BaseHandler.
        /// </summary>
        private OrdersHandler()
        {
            BaseHandler.Instance.Init(this.Instance_OnClear);
        }

        volatile bool isInit = false;

        /// <summary>
        /// Registers Instance_OnOrder with TBookHandler, passing null as the second argument, then
        /// queues RequestOrders; isInit is set after both calls.
        /// </summary>
        public void init()
        {
            if (!isInit)
            {
                TBookHandler.Instance.Init(this.Instance_OnOrder, null);
                this.RequestOrders();
                isInit = true;
            }
        }

        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("OrdersHandler Clear");
            // Only an exact "Y" resets. Both order caches are emptied and init runs again, while
            // pending entries in _modifyOrderReplyDic and _modifyOrderDic are left as they are.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                _CacheOwnOrders.Clear();
                _LstOrderDic.Clear();
                isInit = false;
                init();
            }
        }

        private void Instance_OnOrder(ExecutionReport obj)
        {
            // ModifyOrders takes the same interned OrderID lock, so the pending check below sees
            // either both of its entries or neither.
            lock (String.Intern(obj.OrderID))
            {
                _CacheOwnOrders.AddOrUpdate(obj.OrderID, obj, (key, value) => { return obj; });

                // ExecType 6, 0, N and S leave a pending modification waiting; any other value,
                // such as 4, 1 or 2, settles it in TakesAWhileCallBack.
                if (obj.ExecType != "6" && obj.ExecType != "0" && obj.ExecType != "N" && obj.ExecType != "S")
                {
                    if (_modifyOrderReplyDic.ContainsKey(obj.OrderID))
                    {
                        Func<ExecutionReport, ExecutionReport> fun = TakeAWhile;
                        // BeginInvoke runs TakeAWhile on a pool thread and then
                        // TakesAWhileCallBack with the IAsyncResult, so placing the replacement
                        // and replying happen off this thread and outside the lock; delegate
                        // BeginInvoke and the remoting AsyncResult are .NET Framework features.
                        fun.BeginInvoke(obj, TakesAWhileCallBack, obj);
                    }
                }
            }
            // The SecurityID#Side index and the event run for every update, after the lock is
            // released.
            UpdateLstOrderDic(obj);
            this._OnOwnOrders?.Invoke(obj);
        }

        /// <summary>
        /// Sends a report through the same caching, modify check, index and event as a live update.
        /// </summary>
        public void TestOnOrder(ExecutionReport obj)
        {
            this.Instance_OnOrder(obj);
        }

        /// <summary>
        /// Identity function used as the asynchronous call's target; EndInvoke hands the same
        /// report back to the callback.
        /// </summary>
        private static ExecutionReport TakeAWhile(ExecutionReport obj)
        {
            return obj;
        }

        private void TakesAWhileCallBack(IAsyncResult fun)
        {
            try
            {
                if (fun == null)
                {
                    LogHelper.Info("fun is null");
                    return;
                }
                // AsyncDelegate is the Func that BeginInvoke was called on, and EndInvoke on it
                // returns the ExecutionReport that was passed in.
                var func = (Func<ExecutionReport, ExecutionReport>)((System.Runtime.Remoting.Messaging.AsyncResult)fun).AsyncDelegate;
                var obj = func.EndInvoke(fun);
                // In FIX, ExecType "4" is Canceled, so here the old order is gone and the stored
                // replacement is sent as a new order.
                if (obj.ExecType == "4")
                {
                    // TryRemove takes the replacement out, so a later "4" report for the same
                    // OrderID cannot place it a second time.
                    _modifyOrderDic.TryRemove(obj.OrderID, out var order);
                    // Before cloning, the replacement is stamped with the values EngineHelper
                    // returns for MacID, InsideIP and HardDiskID.
                    order.MacID = EngineHelper.GetMacByNetworkInterface();
                    order.InsideIP = EngineHelper.GetIp();
                    order.HardDiskID = EngineHelper.Getharddiskid2();
                    var requestOrder = order.Clone();

                    requestOrder.StrategyOrderId = string.Empty;//批量平仓ID,复用下单需要置空

                    var placeOrderResult = PlaceOrder(requestOrder);

                    // A null result replies with code 0001 and a placement-failed message. A
                    // result that is present but failed replies with its own code and message.
                    if (null == placeOrderResult || !placeOrderResult.IsSuccess())
                    {
                        //下单失败
                        if (_modifyOrderReplyDic.TryRemove(obj.OrderID, out var callbackAction))
                        {
                            ModifyOrdersReply reply = new ModifyOrdersReply();
                            reply.Code = null == placeOrderResult ? "0001" : placeOrderResult.Code;
                            reply.Msg = null == placeOrderResult ? "下单失败" : placeOrderResult.Msg;
                            reply.OrderID = obj.OrderID;
                            callbackAction?.Invoke(reply);
                        }
                    }
                    else
                    {
                        //修改成功
                        if (_modifyOrderReplyDic.TryGetValue(obj.OrderID, out var callbackAction))
                        {
                            // On success the reply carries the placement's own Code with an empty
                            // Msg, and the callback stays registered in _modifyOrderReplyDic.
                            ModifyOrdersReply reply = new ModifyOrdersReply();
                            reply.Code = placeOrderResult.Code;
                            reply.Msg = "";
                            reply.OrderID = obj.OrderID;
                            callbackAction?.Invoke(reply);
                        }
                    }
                }
                else
                {
                    // Any other settling ExecType refuses the modification with code 0003. "1" and
                    // "2" each get a fixed message, and any other value gets a message containing
                    // the ExecType; the stored replacement is dropped afterwards even when no
                    // callback was pending.
                    if (_modifyOrderReplyDic.TryRemove(obj.OrderID, out var callbackAction))
                    {
                        ModifyOrdersReply reply = new ModifyOrdersReply();
                        reply.Code = "0003";
                        switch (obj.ExecType)
                        {
                            case "1":
                                reply.Msg = "订单状态为部分成交，无法修改订单";
                                break;

                            case "2":
                                reply.Msg = "订单状态为完全成交，无法修改订单";
                                break;

                            default:
                                reply.Msg = "订单状态为" + obj.ExecType + "，无法修改订单";
                                break;
                        }
                        reply.OrderID = obj.OrderID;
                        callbackAction?.Invoke(reply);
                    }

                    _modifyOrderDic.TryRemove(obj.OrderID, out var requestOrder);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from placing, stamping or a callback are logged here and not rethrown
                // on the pool thread.
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Returns the first cached order whose SecurityID, SettlType, Venues and VenueTypeGW all
        /// match exactly, or null; when several match, which comes first follows
        /// ConcurrentDictionary enumeration order, which is not defined.
        /// </summary>
        public ExecutionReport GetCacheOrders(string securityID, string settlType, string venues, string venueTypeGw)
        {
            var orderList = _CacheOwnOrders.Values.Where(p => p.SecurityID == securityID && p.SettlType == settlType &&
                                                              p.Venues == venues && p.VenueTypeGW == venueTypeGw);
            if (orderList.Count() > 0)
            {
                return orderList.First();
            }

            return null;
        }

        private static OrdersHandler server = new OrdersHandler();

        public static OrdersHandler Instance
        {
            get
            {
                return server;
            }
        }

        /// <summary>
        /// Queues a paged query of today's orders for LocalEnv.UserInfo.UserName with no status
        /// filter, caching and publishing each row; paging ends on a null reply, null datas, or a
        /// page shorter than 2000.
        /// </summary>
        public void RequestOrders()
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    var req = new QueryOrderReq();
                    // The window is the server's calendar day as yyyyMMdd, from 00:00:00.000 to
                    // 23:59:59.999.
                    var cdt = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                    req.dealTimeBegin = cdt + " 00:00:00.000";
                    req.dealTimeEnd = cdt + " 23:59:59.999";

                    req.userName = LocalEnv.UserInfo.UserName;
                    
                    int pageNum =0; // 当前页码
                    req.pageSize = 2000; // 数据量
                    bool hasMorePages = true; //是否继续分页


                    while (hasMorePages)
                    {
                        req.pageNum = pageNum;
                        var reply = TBookHandler.Instance.QueryOrderForTBook(req);
                        if (reply == null || reply.datas == null)
                        {
                            hasMorePages = false;
                            break;
                        }
                        if (reply != null)
                        {
                            if (reply.datas != null)
                            {
                                foreach (var item in reply.datas)
                                {
                                    lock (String.Intern(item.OrderID))
                                    {
                                        // Rows go through the cache, the SecurityID#Side index and
                                        // the event like live updates, but they never check or
                                        // settle pending modifications.
                                        _CacheOwnOrders.AddOrUpdate(item.OrderID, item, (key, value) => { return item; });

                                    }
                                    UpdateLstOrderDic(item);
                                    this._OnOwnOrders?.Invoke(item);
                                }

                                if (reply.datas.Count < req.pageSize)
                                {
                                    hasMorePages = false;
                                }
                                else
                                {
                                    pageNum++;
                                }
                            }                            
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends paging; rows already handled stay cached.
                    LogHelper.Error("RequestOrders", ex);
                }
            });
        }

        /// <summary>
        /// Starts a cancel-and-replace and returns after the cancel call. The callback can fire
        /// twice: with 0000 when the cancel is accepted, and again from TakesAWhileCallBack when
        /// the order update arrives. A null cancel result sends no immediate reply and leaves the
        /// outcome to that update.
        /// </summary>
        public void ModifyOrders(NewOrderSingle modifyOrderSingle, string orderID, Action<ModifyOrdersReply> callbackAction, OrderCancelRequest cancelPos = null)
        {
            lock (String.Intern(orderID))
            {
                // Both entries are written under the OrderID lock before the cancel is sent, so
                // the resulting order update finds them; a second call for the same OrderID
                // replaces both the callback and the replacement.
                _modifyOrderReplyDic.AddOrUpdate(orderID, callbackAction, (key, value) => { return callbackAction; });
                _modifyOrderDic.AddOrUpdate(orderID, modifyOrderSingle, (key, value) => { return modifyOrderSingle; });
            }

            var cancelOrder = new OrderCancelRequest();
            cancelOrder.AlgoName = modifyOrderSingle.AlgoName;
            // Without cancelPos, a plain cancel gets a fresh ClOrdID from DataTimeSequence. With
            // cancelPos, the request is marked action "M", takes AlgoName, ClOrdID and Venues from
            // cancelPos, and carries the replacement in OrderSingleExtn.
            if (null == cancelPos)
            {
                cancelOrder.ClOrdID = DataTimeSequence.Instance.GetId();
            }
            else
            {
                cancelOrder.action = "M";

                cancelOrder.AlgoName = cancelPos.AlgoName;
                cancelOrder.ClOrdID = cancelPos.ClOrdID;
                cancelOrder.Venues = cancelPos.Venues;
                cancelOrder.OrderSingleExtn = modifyOrderSingle;
            }

            cancelOrder.OrderID = orderID;
            var result = CancelOrder(cancelOrder);
            if (null != result)
            {
                // Failure needs both IsSuccess false and a Code other than "0000"; for example, a
                // result with Code "0000" counts as accepted even when IsSuccess is false.
                if (!result.IsSuccess() && result.Code != "0000")
                {
                    //撤单失败
                    if (_modifyOrderReplyDic.TryRemove(orderID, out var replyAction))
                    {
                        ModifyOrdersReply reply = new ModifyOrdersReply();
                        reply.Code = "0001";
                        reply.Msg = "撤单失败";
                        reply.OrderID = orderID;
                        replyAction?.Invoke(reply);
                        // The replacement is removed only inside this branch, that is, when a
                        // pending callback was found and answered.
                        _modifyOrderDic.TryRemove(orderID, out var requestOrder);
                    }
                }
                else
                {
                    // TryGetValue keeps the callback registered so the later order update can
                    // still report the outcome of placing the replacement.
                    if (_modifyOrderReplyDic.TryGetValue(orderID, out var replyAction))
                    {
                        ModifyOrdersReply reply = new ModifyOrdersReply();
                        reply.Code = "0000";
                        reply.Msg = "修改订单成功";
                        reply.OrderID = orderID;
                        replyAction?.Invoke(reply);
                    }
                }
            }
        }
        private void UpdateLstOrderDic(ExecutionReport obj)
        {
            // The key joins SecurityID and Side with "#", so SecurityID "X1" and Side "1" give
            // "X1#1"; a null part becomes empty text in the concatenation.
            var key = obj.SecurityID + "#" + obj.Side;
            lock (String.Intern(key))
            {
                // Both branches assign the same way, so the newest report for a key always
                // replaces the old one, whatever its ExecType.
                if (!_LstOrderDic.ContainsKey(key))
                {
                    //add
                    _LstOrderDic[key] = obj;
                }
                else
                {
                    _LstOrderDic[key] = obj;
                }
            }
        }

        /// <summary>
        /// Returns the newest report for the pair only while its ExecType is "0", "1" or "6"; any
        /// other state, or a missing entry, gives null.
        /// </summary>
        public ExecutionReport GetLstOrderBySecurityID(string securityID, string side)
        {
            var key = securityID + "#" + side;
            if (_LstOrderDic.ContainsKey(key))
            {
                var order = _LstOrderDic[key];
                if (order.ExecType == "0" || order.ExecType == "1" || order.ExecType == "6")
                {
                    return order;
                }
            }
            return null;
        }

        #region web api function

        /// <summary>
        /// Pass-through to TBookHandler; TakesAWhileCallBack uses it to send the replacement order.
        /// </summary>
        public PResult PlaceOrder(NewOrderSingle order)
        {
            return TBookHandler.Instance.PlaceOrder(order);
        }

        /// <summary>
        /// Pass-through to TBookHandler; ModifyOrders uses it to send the cancel.
        /// </summary>
        public TBookCancelReplyPo CancelOrder(OrderCancelRequest cancelOrder)
        {
            return TBookHandler.Instance.CancelOrder(cancelOrder);
        }

        #endregion web api function
    }

    /// <summary>
    /// Reply handed to ModifyOrders callbacks: Code and Msg from BaseReplyPo plus the OrderID it
    /// concerns. Codes set here are 0000, 0001, 0003, or the placement result's own Code.
    /// </summary>
    public class ModifyOrdersReply : BaseReplyPo
    {
        public string OrderID;
    }

    /// <summary>
    /// Parameterless ICommand that forwards to delegates; execute is required, and a null
    /// canExecute makes the command always executable.
    /// </summary>
    public class RelayCommand : System.Windows.Input.ICommand
    {
        readonly Func<bool> _canExecute;
        readonly Action _execute;

        public RelayCommand(Action execute) : this(execute, null) { }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested only when a predicate
            // exists, because without one CanExecute always returns true.
            add { if (_canExecute != null) System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>
    /// A command whose sole purpose is to
    /// relay its functionality to other
    /// objects by invoking delegates.
    /// The default return value for the
    /// CanExecute method is 'true'.
    /// </summary>
    public class RelayCommand<T> : System.Windows.Input.ICommand
    {
        readonly Action<T> _execute;
        readonly Predicate<T> _canExecute;

        /// <summary>
        /// With this constructor canExecute is null, so CanExecute always returns true.
        /// </summary>
        public RelayCommand(Action<T> execute) : this(execute, null) { }
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }



        /// <summary>
        /// The cast to T runs whenever a predicate exists; a parameter of another type throws
        /// InvalidCastException, and a null parameter throws when T is a value type.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        /// <summary>
        /// The public event ignores its handlers; WPF subscribes through ICommand, which reaches
        /// the explicit implementation below that hooks RequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
        /// <summary>
        /// The explicit interface members mirror the public ones, so calls through ICommand and
        /// through RelayCommand&lt;T&gt; differ only in CanExecuteChanged.
        /// </summary>
        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        event EventHandler System.Windows.Input.ICommand.CanExecuteChanged
        {
            add { if (_canExecute != null) System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}

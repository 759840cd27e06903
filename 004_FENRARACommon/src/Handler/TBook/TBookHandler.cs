/*
 * Relays ClientApi pushes for orders, bond open/close state, transactions, session status and
 * system parameters to UI callbacks, and caches orders and bonds. For orders, bonds, session
 * status and system parameters, a flag per push type makes the ClientApi subscription happen once.
 * For orders and bonds, later Init calls replay the cache through the same handlers instead. Live
 * orders stay in dic only while their status is "0", and QueryOrderForTBook and
 * QueryHisOrderForTBook merge their results into the caches by the same rule. SystemParamHandler
 * consumes OnSystemParam, and the remaining public methods pass requests straight to ClientApi.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.ODM;
using FENRARA.Common.Model.Risk;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.Common.Handler.TBook
{
    public class TBookHandler : ITBookHandler
    {
        /// <summary>
        /// Eagerly created singleton reached only through Instance.
        /// </summary>
        private static ITBookHandler server = new TBookHandler();
        /// <summary>
        /// Each flag marks that the matching ClientApi subscription exists; UnSubscribeAll resets
        /// only the order and bond flags.
        /// </summary>
        private bool isSubscribeForTBookOrder = false;//是否订阅服务端回调
        private bool isSubscribeForTBookBond = false;
        private bool isSubscribeForTBookConStatus = false;
        private bool isSubscribeForTbookSysParam = false;
        /// <summary>
        /// 定义委托命名空间，用于注册回掉函数
        /// (手工输入用此)
        /// </summary>
        private event Action<ExecutionReport> OnOrder;
        /// <summary>
        /// 定义委托命名空间，用于注册回掉函数
        /// (录单用此)
        /// 用于接受交易明细
        /// </summary>
        private event Action<TransactionRecordReq> OnTranc;
        /// <summary>
        /// 债券是否开仓（回调函数）
        /// </summary>
        private event Action<List<Bond>> OnBondChange;
        /// <summary>
        /// SubscribeConStatus adds without a duplicate check, so registering the same delegate
        /// twice calls it twice per status push.
        /// </summary>
        private event Action<List<SessionStatus>> OnConStatus;
        /// <summary>
        /// Delivers each system parameter push to subscribers, SystemParamHandler included.
        /// </summary>
        private event Action<UserSetting> OnSystemParam;//系统参数
        /// <summary>
        /// 存放委托
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> dic = new ConcurrentDictionary<string, ExecutionReport>();
        //弄一个历史委托字典存放历史委托
        private ConcurrentDictionary<string, Model.Garriza.GarrizaMdtTakerOrders> HisOrderDic = new ConcurrentDictionary<string, Model.Garriza.GarrizaMdtTakerOrders>();
        /// <summary>
        /// 存放债券是否开仓
        /// </summary>
        private ConcurrentDictionary<string, Bond> bondDic = new ConcurrentDictionary<string, Bond>();

        /// <summary>
        /// 存放交易明细
        /// </summary>
        private ConcurrentDictionary<string, TransactionRecordReq> dicTranc = new ConcurrentDictionary<string, TransactionRecordReq>();
        /// <summary>
        /// 构造函数（构造函数是类实例化的时候执行）
        /// </summary>
        private TBookHandler()
        {
        }
        /// <summary>
        /// 属性类型
        /// </summary>
        public static ITBookHandler Instance
        {
            get { return server; }
        }
        /// <summary>
        /// 页面上关闭事件，关闭回掉函数
        /// </summary>
        /// <param name="isSubscribe">标识</param>
        public void UnSubscribeAll(bool isSubscribe)
        {
            // Clears the order, bond and transaction callbacks and the order, bond and transaction
            // caches. Session status and system parameter callbacks, their flags, and HisOrderDic
            // are left as they are. Passing true makes later Init calls replay the now-empty
            // caches rather than resubscribe.
            if (OnOrder != null)
            {
                OnOrder = null;
            }
            if (OnBondChange != null)
            {
                OnBondChange = null;
            }
            if (OnTranc != null)
            {
                OnTranc = null;
            }
            //释放缓存内容
            dic.Clear();
            bondDic.Clear();
            dicTranc.Clear();
            isSubscribeForTBookBond = isSubscribe;
            isSubscribeForTBookOrder = isSubscribe;

        }

        /// <summary>
        /// 解除委托回调函数
        /// </summary>
        /// <param name="onOrderCallBack"></param>
        public void UnSubscribeOrder(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null && OnOrder != null && OnOrder.GetInvocationList().Contains(onOrderCallBack))
            {
                OnOrder -= onOrderCallBack;
            }
        }
        /// <summary>
        /// 解除成交回调函数
        /// </summary>
        /// <param name="onTrancCallBack"></param>
        public void UnSubscribeTranc(Action<TransactionRecordReq> onTrancCallBack)
        {
            // Once the last transaction callback is gone, the server-side transaction feed is
            // cancelled too.
            if (onTrancCallBack != null && OnTranc != null && OnTranc.GetInvocationList().Contains(onTrancCallBack))
            {
                OnTranc -= onTrancCallBack;
            }
            //解除订阅成交
            if (OnTranc == null)
            {
                ClientApi.Instance.unSubscribeForTranc();
            }
        }
        /// <summary>
        /// 解除债券是否开仓回调函数
        /// </summary>
        /// <param name="onBondCallBack"></param>
        public void UnSubscribeBond(Action<List<Bond>> onBondCallBack)
        {
            // Removing a delegate that was never added leaves the event unchanged, so no
            // membership check is needed here.
            if (OnBondChange != null && onBondCallBack != null)
            {
                OnBondChange -= onBondCallBack;
            }
        }
        /// <summary>
        /// 初始化客户端动作，连接到服务端，连接以后客户端才可以处理业务。
        /// </summary>
        /// <param name="onOrderCallBack">委托回调函数</param>
        /// <param name="onBondCallBack">债券开仓回调函数</param>
        public void Init(Action<ExecutionReport> onOrderCallBack, Action<List<Bond>> onBondCallBack)
        {
            if (onOrderCallBack != null)
            {
                if (OnOrder == null || !OnOrder.GetInvocationList().Contains(onOrderCallBack))
                {
                    OnOrder += onOrderCallBack;
                }
                // The order subscription is opened only when an order callback is supplied.
                if (isSubscribeForTBookOrder == false)
                {
                    ClientApi.Instance.subscribeForTBook(Instance_OnOrder);//绑定更新客户端回调函数
                    isSubscribeForTBookOrder = true;
                }
                else
                {
                    // ToList takes a snapshot so pushes can change dic during the replay. Each
                    // cached order goes through Instance_OnOrder, so every registered callback
                    // sees it again, not only the new one.
                    foreach (var item in dic.Values.ToList<ExecutionReport>())
                    {
                        Instance_OnOrder(item);
                    }
                }
            }
            if (onBondCallBack != null)
            {
                if (OnBondChange == null || !OnBondChange.GetInvocationList().Contains(onBondCallBack))
                {
                    OnBondChange += onBondCallBack;
                }
                if (isSubscribeForTBookBond == false)
                {
                    ClientApi.Instance.subscribeBondForTBook(Instance_OnBond);//订阅债券前端
                    isSubscribeForTBookBond = true;
                }
                else
                {
                    ////如果已经订阅过了，现在需要取缓存处理数据
                    Instance_OnBond(bondDic.Values.ToList<Bond>());
                }
            }
        }
        /// <summary>
        /// 初始化客户端动作，连接到服务端，连接以后客户端才可以处理业务。
        /// </summary>
        /// <param name="onTrancCallBack">成交回调函数</param>
        /// <param name="bondId">债券ID</param>
        public void InitTrans(Action<TransactionRecordReq> onTrancCallBack, string bondId)
        {
            if (onTrancCallBack != null)
            {
                if (OnTranc == null || !OnTranc.GetInvocationList().Contains(onTrancCallBack))
                {
                    OnTranc += onTrancCallBack;
                }
            }
            // No flag guards this call; each InitTrans subscribes again with the given bondId.
            ClientApi.Instance.subscribeForTranc(Instance_OnTranc, bondId);
        }

        public void SubscribeConStatus(Action<List<SessionStatus>> onConStatusCallback)
        {
            if (onConStatusCallback != null)
            {
                OnConStatus += onConStatusCallback;
            }
            if (isSubscribeForTBookConStatus == false)
            {
                ClientApi.Instance.subscribeForTBookConStatus(Instance_OnConStatus);//绑定更新客户端回调函数
                isSubscribeForTBookConStatus = true;
            }
        }

        private void Instance_OnConStatus(List<SessionStatus> sessionStatus)
        {
            OnConStatus?.Invoke(sessionStatus);
        }

        /// <summary>
        /// Cache key joins four fields with '#'. For securityid "X1", settltype "1", venues "V" and
        /// venuetypegw "G" the key is "X1#1#V#G", and a later push with the same four values
        /// replaces the entry. Callbacks receive the pushed list, not the whole cache.
        /// </summary>
        private void Instance_OnBond(List<Bond> bonds)
        {
            foreach (Bond bond in bonds)
            {
                string bondKey = string.Format("{0}#{1}#{2}#{3}",
                                    bond.securityid, bond.settltype, bond.venues, bond.venuetypegw);
                bondDic.AddOrUpdate(bondKey, bond, (key, value) =>
                {
                    return bond;
                });
            }
            OnBondChange?.Invoke(bonds);
        }

        private void Instance_OnOrder(ExecutionReport order)
        {
            // Locking on the interned OrderID serializes handling of one order across pushes and
            // query merges while other orders proceed. The interned string is shared process-wide,
            // so any other lock on an equal string contends with this one.
            lock (string.Intern(order.OrderID))
            {
                // Status "0" inserts or replaces the cached order, and any other status removes
                // it.
                if (order.OrdStatus == "0")
                {
                    dic.AddOrUpdate(order.OrderID, order, (key, value) =>
                    {
                        return order;
                    });
                }
                else
                {
                    ExecutionReport target = null;
                    dic.TryRemove(order.OrderID, out target);
                }
                // Callbacks are notified for every order, including ones just removed from the
                // cache.
                OnOrder?.Invoke(order);
            }
        }
        private void Instance_OnTranc(TransactionRecordReq order)
        {
            OnTranc?.Invoke(order);
        }
        /// <summary>
        /// 获取企业号下用户的单号
        /// </summary>
        /// <returns></returns>
        public List<ExecutionReport> GetOrderBySymbol(string symbol)
        {
            // Searches only the cached status-"0" orders, matching Symbol exactly.
            return dic.Values.Where((order) =>
            {
                if (order.Symbol.Equals(symbol))
                {
                    return true;
                }
                return false;
            }).ToList<ExecutionReport>();
        }

        public TBookCancelReplyPo CancelOrder(Model.TBook.OrderCancelRequest cancelPo)
        {

            TBookCancelReplyPo reply = ClientApi.Instance.cancelOrderForTBook(cancelPo);
            return reply;
        }

        public PResult PlaceOrder(NewOrderSingle newOrder)
        {
            return ClientApi.Instance.placeOrderForTBook(newOrder);
        }

        public PResult OpenCloseBond(List<BondOperationPo> request)
        {
            return ClientApi.Instance.OpenCloseBondForTBook(request);
        }

        public TBookSalesRele QuerySalesReleAndFolder(string username)
        {
            return ClientApi.Instance.querySalesReleAndFolder(username);
        }

        public TBookOrder QueryOrderForTBook(QueryOrderReq req)
        {
            // Results are merged into dic but not sent to OnOrder, so callbacks learn of them only
            // through later pushes or an Init replay.
            TBookOrder reply = ClientApi.Instance.queryOrderForTBook(req);
            if (reply != null)
            {
                if (reply.datas != null && reply.datas.Count > 0)
                {
                    foreach (ExecutionReport order in reply.datas)
                    {
                        lock (string.Intern(order.OrderID))
                        {
                            if (order.OrdStatus == "0")
                            {
                                dic.AddOrUpdate(order.OrderID, order, (key, value) =>
                                {
                                    return order;
                                });
                            }
                            else
                            {
                                ExecutionReport target = null;
                                dic.TryRemove(order.OrderID, out target);
                            }
                        }
                    }
                }
            }

            return reply;
        }
        public void SubscribeSystemParam(Action<UserSetting> onSystemParamCallback)
        {
            if (onSystemParamCallback != null)
            {
                // No duplicate check, unlike the order and bond registrations.
                OnSystemParam += onSystemParamCallback;
            }
            if (isSubscribeForTbookSysParam == false)
            {
                ClientApi.Instance.subscribeForTBookSystemParam(Instance_OnSysParam);//系统参数
                isSubscribeForTbookSysParam = true;
            }
        }

        private void Instance_OnSysParam(UserSetting us)
        {

            OnSystemParam?.Invoke(us);
        }

        public PResult UpdatesystemParas(UserSetting request)
        {
            return ClientApi.Instance.updatesystemParas(request);
        }

        public PResult XBondMDSub(List<MdSecurityIdReq> req)
        {
            return ClientApi.Instance.XBondMDSub(req);
        }

        public MdSecurityidsReplyPo queryMDSecurityId(MdSecurityIdReq req)
        {
            return ClientApi.Instance.queryMDSecurityId(req);
        }

        public RiskParaReplyPo queryRiskPara(RiskParaReq req)
        {
            return ClientApi.Instance.queryRiskPara(req);
        }
        public PResult updateRiskPara(RiskParaReq req)
        {
            return ClientApi.Instance.updateRiskPara(req);
        }

        public PResult updateOrder(NewOrderSingle req)
        {
            // Replacement of an existing order is sent through repalceOrderForTBook.
            return ClientApi.Instance.repalceOrderForTBook(req);
        }
        public TBookHisOrder QueryHisOrderForTBook(QueryHisOrderReq req)
        {
            // Merges history results into HisOrderDic with the same per-order lock and status-"0"
            // rule as the live orders.
            TBookHisOrder reply = ClientApi.Instance.queryHisOrderForTBook(req);
            if (reply != null)
            {
                if (reply.datas != null && reply.datas.Count > 0)
                {
                    foreach (Model.Garriza.GarrizaMdtTakerOrders order in reply.datas)
                    {
                        lock (string.Intern(order.orderid))
                        {
                            if (order.orderstatus == "0")
                            {
                                HisOrderDic.AddOrUpdate(order.orderid, order, (key, value) =>
                                {
                                    return order;
                                });
                            }
                            else
                            {
                                Model.Garriza.GarrizaMdtTakerOrders target = null;
                                HisOrderDic.TryRemove(order.orderid, out target);
                            }
                        }
                    }
                }
            }

            return reply;
        }
    }
}

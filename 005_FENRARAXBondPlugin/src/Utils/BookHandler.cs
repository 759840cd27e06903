/*
 * Keeps the block-trade execution book state as one process-wide instance. A single subscription
 * sends lists of ExecutionReport into Instance_OnBlocks. That method caches the latest list for
 * each block number and forwards it to OnBlocks subscribers. Adding a subscriber replays every
 * cached list in the background, so late subscribers still get blocks pushed before they joined. A
 * clear notification, registered in the constructor, resets the subscription flag and subscribes
 * again. It also builds lazily created DataView tables for a main book and a sub book, and sorts
 * the server's account list into sales, self-operated and public holders for later membership
 * checks.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.BookManagement;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

/*
数据业务处理层 
 
*/
namespace FENRARA.XBond.Plugin.Utils
{
    public class BookHandler
    {
        /// <summary>
        /// Holds accounts from the last successful RequestAccountInfoQuery whose Saleflag is
        /// exactly "1". It is static and shared by every caller, and each successful query clears
        /// and refills it.
        /// </summary>
        public static List<StcTbookUsers> SalesList = new List<StcTbookUsers>();
        /// <summary>
        /// Holds accounts from the same query whose Saleflag is anything other than "1", including
        /// null, leaving out names containing 公账. CheckUserIsExit searches only this list in the
        /// non-sales case.
        /// </summary>
        public static List<StcTbookUsers> SelfList = new List<StcTbookUsers>();

        /// <summary>
        /// Guards changes to the _OnBlocks delegate. Raising it, both here and in the replay, reads
        /// the field without this lock.
        /// </summary>
        private readonly object m_OnBlocksEventLock = new object();
        private Action<List<ExecutionReport>> _OnBlocks;
        /// <summary>
        /// Maps each block number to its latest report list, as written by Instance_OnBlocks. A
        /// later push for the same block replaces the whole list, and nothing in this class removes
        /// entries, not even a clear.
        /// </summary>
        private ConcurrentDictionary<string, List<ExecutionReport>> _CacheBlocks = new ConcurrentDictionary<string, List<ExecutionReport>>();
        /// <summary>
        /// Subscribing adds the handler under the lock and then schedules a replay of the cache.
        /// Unsubscribing only removes the handler.
        /// </summary>
        public event Action<List<ExecutionReport>> OnBlocks
        {
            add
            {
                // 可能有多个组件订阅OnBlocks事件
                lock (m_OnBlocksEventLock)
                {
                    _OnBlocks += value;
                }
                // The replay runs on a thread pool thread and invokes the whole delegate, so
                // subscribers already attached receive every cached list again too. Enumerating
                // the ConcurrentDictionary is live, so lists added during the replay may or may
                // not be included.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    foreach (var item in _CacheBlocks)
                    {
                        _OnBlocks?.Invoke(item.Value);
                    }

                });
            }
            remove
            {
                lock (m_OnBlocksEventLock)
                {
                    _OnBlocks -= value;
                }
            }
        }

        /// <summary>
        /// These column names are shared by both book tables, and each table adds only its own
        /// subset. For example, IsExpanded, OpsEnabled, Info7, IsTip and exectype exist only in the
        /// main book, and dealtype only in the sub book.
        /// </summary>
        public const string ISEXPANDED_FIELD = "IsExpanded";
        public const string BLOCK_NUM_FIELD = "blocknum";
        public const string EXEC_TYPE_FIELD = "exectype";
        public const string SYNC_FLAG_FIELD = "syncflag";
        public const string SIDE_FIELD = "side";
        public const string SECURITY_ID_FIELD = "securityid";
        public const string SYMBOL_FIELD = "symbol";
        public const string PARTY_SUB_NAME_FIELD = "partysubname";
        public const string COUNTER_PARTY_NAME_FILED = "counterpartyname";
        public const string COUNTER_PARTY_SUB_NAME_FIELD = "counterpartysubname";
        public const string YIELD_FIELD = "yield";
        public const string PARENTFLAGQTY_FIELD = "ParentFlagQty";
        public const string QTY_FIELD = "qty";
        public const string SETTLE_TYPE_FIELD = "settltype";
        public const string TRADE_DATE_FIELD = "tradeDate";
        public const string SETTLE_DATE_FIELD = "settldate";
        public const string EXEC_ID_FIELD = "execid";
        public const string PRICE_FIELD = "price";
        public const string TERMINAL_FIELD = "terminal";
        public const string NUM_FIELD = "num";
        public const string CLOSE_BY_FIELD = "closeby";
        public const string UPDATE_TIME_FIELD = "updatetime";
        public const string SEND_TIME_FIELD = "sendtime";
        public const string DEALTYPE_FIELD = "dealtype";
        //只用于sub book
        public const string NETPRICE_FIELD = "netprice";
        public const string DIRTYPRICE_FIELD = "dirtyPrice";
        public const string OPSENABLED_FIELD = "OpsEnabled";
        public const string INFO7_FIELD = "Info7";
        public const string ISTIP_FIELD = "IsTip";

        /// <summary>
        /// Created eagerly. Its construction runs the private constructor, which registers the
        /// clear callback before any caller can reach Instance.
        /// </summary>
        private static BookHandler server = new BookHandler();

        public static BookHandler Instance
        {
            get
            {
                return server;
            }
        }

        private object _mainBookLockObj = new object();

        private object _subBookLockObj = new object();

        /// <summary>
        /// Volatile, so a reset made by the clear callback on another thread is seen by the next
        /// init call.
        /// </summary>
        private volatile bool isInit;

        List<ExecutionReport> datas = new List<ExecutionReport>();
        private DataView _MainBookDV;
        private DataView _SubBookDV;

        /// <summary>
        /// Only registers the clear callback; block data is not subscribed until init is called.
        /// </summary>
        private BookHandler()
        {
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// 初始化FIX消息推送订阅。
        /// </summary>
        public void init()
        {
            // Only the first call after construction or after a clear subscribes; later calls
            // return without doing anything.
            if (!isInit)
            {
                //订阅block数据，在订阅方法中会存入缓存，后续推送的消息会使用当前缓存
                BookMgtHandler.Instance.SubscribeExecOrdersForBlock(Instance_OnBlocks);
                isInit = true;
            }
        }

        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("BookHandler Clear");
            // Only an explicit "Y" in IsClear triggers re-subscription; a null object or any other
            // value just logs. Resetting isInit first is what lets init pass its guard again.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                isInit = false;
                init();
            }
        }

        /// <summary>
        /// 主簿视图
        /// </summary>
        public DataView MainBookDV
        {
            get
            {
                // Building under the lock means concurrent first readers all get the same view.
                // Later reads still take the lock but skip the build.
                lock (_mainBookLockObj)
                {
                    if (_MainBookDV == null)
                    {

                        _MainBookDV = new DataView();
                        _MainBookDV.Table = new DataTable("MainBook");
                        _MainBookDV.Table.Columns.Add(ISEXPANDED_FIELD, typeof(bool));
                        _MainBookDV.Table.Columns.Add(BLOCK_NUM_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(EXEC_TYPE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SYNC_FLAG_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SYMBOL_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(COUNTER_PARTY_NAME_FILED, typeof(string));
                        _MainBookDV.Table.Columns.Add(COUNTER_PARTY_SUB_NAME_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(YIELD_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(PARENTFLAGQTY_FIELD, typeof(long));
                        _MainBookDV.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _MainBookDV.Table.Columns.Add(SETTLE_TYPE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(TRADE_DATE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SETTLE_DATE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(EXEC_ID_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(PRICE_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(NUM_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(TERMINAL_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(CLOSE_BY_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(UPDATE_TIME_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(SEND_TIME_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(OPSENABLED_FIELD, typeof(bool));
                        _MainBookDV.Table.Columns.Add(INFO7_FIELD, typeof(string));
                        _MainBookDV.Table.Columns.Add(ISTIP_FIELD, typeof(string));

                        // Keyed by block number, so adding a second row with the same blocknum
                        // throws a ConstraintException. A changed block has to update its existing
                        // row.
                        _MainBookDV.Table.PrimaryKey = new DataColumn[] { _MainBookDV.Table.Columns[BLOCK_NUM_FIELD] };
                        // updatetime is a string column, so the view orders rows as text, not as
                        // parsed times. This follows time order only when every value uses the
                        // same fixed-width format.
                        _MainBookDV.Sort = UPDATE_TIME_FIELD;
                    }
                }
                return _MainBookDV;
            }
        }

        /// <summary>
        /// 副簿视图
        /// </summary>
        public DataView SubBookDV
        {
            get
            {
                lock (_subBookLockObj)
                {
                    if (_SubBookDV == null)
                    {
                        _SubBookDV = new DataView();
                        _SubBookDV.Table = new DataTable("SubBook");
                        _SubBookDV.Table.Columns.Add(BLOCK_NUM_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(EXEC_ID_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(DEALTYPE_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(SYMBOL_FIELD, typeof(string));
                        // Unlike the main book, yield and both prices are decimal columns here, so
                        // filled values must be numeric or DBNull.
                        _SubBookDV.Table.Columns.Add(YIELD_FIELD, typeof(decimal));
                        _SubBookDV.Table.Columns.Add(NETPRICE_FIELD, typeof(decimal));
                        _SubBookDV.Table.Columns.Add(DIRTYPRICE_FIELD, typeof(decimal));
                        _SubBookDV.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _SubBookDV.Table.Columns.Add(SETTLE_TYPE_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(TRADE_DATE_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(SETTLE_DATE_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(COUNTER_PARTY_NAME_FILED, typeof(string));
                        _SubBookDV.Table.Columns.Add(COUNTER_PARTY_SUB_NAME_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(NUM_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(CLOSE_BY_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(UPDATE_TIME_FIELD, typeof(string));
                        _SubBookDV.Table.Columns.Add(SEND_TIME_FIELD, typeof(string));

                        // Sub book rows are keyed by execution id. Several rows can share one
                        // blocknum, but each execid must be unique.
                        _SubBookDV.Table.PrimaryKey = new DataColumn[] { _SubBookDV.Table.Columns[EXEC_ID_FIELD] };
                        _SubBookDV.Sort = UPDATE_TIME_FIELD;
                    }
                }
                return _SubBookDV;
            }
        }

        public void Instance_OnBlocks(List<ExecutionReport> blocks)
        {
            // The block number comes from the first report only. A null or empty list, or a first
            // report without a block number, skips caching but is still forwarded to subscribers.
            string _blockNum = string.Empty;
            if (blocks != null && blocks.Count > 0)
            {
                _blockNum = blocks[0].BlockNum;
            }
            if (!string.IsNullOrEmpty(_blockNum))
            {
                // Locking on the interned string gives one shared lock object for each distinct
                // block number text, which serializes cache writes for the same block.
                lock (string.Intern(_blockNum))
                {
                    // 更新缓存中对象
                    _CacheBlocks.AddOrUpdate(_blockNum, blocks, (key, value) => {
                        return blocks;
                    });
                }
            }            

            // Raised after caching, outside the lock, on the caller's thread.
            _OnBlocks?.Invoke(blocks);
        }

        /// <summary>
        /// 从服务端查询账户信息
        /// </summary>

        public void RequestAccountInfoQuery()
        {
            // Prefers the cached reply and calls stcUserQuery only when nothing is cached.
            STCUserReplyPo userInfo = AdminHandler.Instance.GetCachestcUserQuery();
            if (userInfo == null)
            {
                userInfo = AdminHandler.Instance.stcUserQuery();
            }
            // Only a reply with code "0000" and at least one entry replaces the lists. On failure
            // or an empty list, the previous SalesList, SelfList and publicUser stay as they were.
            if (userInfo != null && "0000".Equals(userInfo.Code) && userInfo.Datas.Count > 0)
            {
                SalesList.Clear();
                SelfList.Clear();
                foreach (var user in userInfo.Datas)
                {
                    // Accounts whose name contains 公账 go to publicUser instead of either list. If
                    // several match, the last one in the reply wins.
                    if (user.Name.Contains("公账"))   
                    {
                        publicUser = user;
                        continue;
                    }
                    // Anything other than exactly "1", including null, goes to SelfList.
                    if ("1".Equals(user.Saleflag))
                    {
                        SalesList.Add(user);
                    }
                    else
                    {
                        SelfList.Add(user);
                    }
                }
            }
        }


        /// <summary>
        /// Set only by RequestAccountInfoQuery, and not reset when a later successful reply has no
        /// such account.
        /// </summary>
        public static StcTbookUsers publicUser;

        /// <summary>
        /// 判断当前所选择的用户是否在自营/销售账户列表中
        /// </summary>
        /// <param name="user"></param>
        /// <param name="isSale"></param>
        /// <returns></returns>
        public bool CheckUserIsExit(StcTbookUsers user, bool isSale)     //查询账户是否存在
        {
            // A match needs equal Biztypeid, Name and Userid, with null on either side compared as
            // an empty string. For example, a stored user with null Biztypeid matches a query user
            // whose Biztypeid is "". The comparisons are ordinal and case-sensitive.
            var userInfo = AdminHandler.Instance.GetCachestcUserQuery();
            List<StcTbookUsers> _list = null;
            if (isSale)
            {
                if (userInfo == null)
                {
                    return false;
                }
                // The sales check uses the cached server reply directly, not SalesList, so a
                // public account with Saleflag "1" can still match here. A null cached reply
                // returns false.
                _list = userInfo.Datas.Where(tbookUser => {
                    if ("1".Equals(tbookUser.Saleflag))
                    {
                        if ((tbookUser.Biztypeid ?? "").Equals(user.Biztypeid ?? ""))
                        {
                            if ((tbookUser.Name ?? "").Equals(user.Name ?? ""))
                            {
                                if ((tbookUser.Userid ?? "").Equals(user.Userid ?? ""))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }).ToList();
            }
            else
            {
                // The self check reads SelfList, so it returns false until RequestAccountInfoQuery
                // has filled it. The Saleflag test repeats the rule that already placed each entry
                // there.
                _list = SelfList.Where(tbookUser => {
                    if (!"1".Equals(tbookUser.Saleflag))
                    {
                        if ((tbookUser.Biztypeid ?? "").Equals(user.Biztypeid ?? ""))
                        {
                            if ((tbookUser.Name ?? "").Equals(user.Name ?? ""))
                            {
                                if ((tbookUser.Userid ?? "").Equals(user.Userid ?? ""))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }).ToList();
            }
            // True when at least one entry matched, so duplicate matching entries still give true.
            return (_list != null) && (_list.Count > 0);
        }
        #region test
        public void GenerateTestData()
        {
            ExecutionReport data = new ExecutionReport();
            data.TimeInForce = "3"; //datetoyear
            data.ExecID = "main-1";
            data.SecurityID = "180210";
            data.Symbol = "18国债82";
            data.Side = "2";
            data.SendingTime = "2020-08-26";
            data.LastPx = "3.25";
            data.LastQty = "4000";
            data.SettlType = "1";
            data.Venues = "IDB"; //dealtype
        }
        #endregion test
    }
}

/*
 * Caches the user's home-page favorite groups and the securities inside them, fetched through
 * AdminHandler, and keeps a flat set of favorite security IDs for fast membership checks.
 * LoadGroupBonds fills both caches at once: the groups sorted by ordersn and the ID set.
 * RequestGroups decides when to reload, while the lookup helpers only read whatever is already
 * cached. AddGroup edits on the server, reloads and then raises OnFavoritesChanged; other callers
 * raise it through Notify. Per-page display modes live in a concurrent dictionary that is read
 * from and written to an INI file under a per-user section.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.Utils
{
    public class HomePageDataHandler
    {

        /// <summary>
        /// Guards only subscribing and unsubscribing. Raisers read the delegate field without the
        /// lock; since delegates are immutable, each raise sees a complete handler list.
        /// </summary>
        private static readonly object m_OnFavoriteEventLock = new object();
        /// <summary>
        /// The third argument varies by caller: AddGroup passes the group name, while Notify passes
        /// whatever string its caller supplies.
        /// </summary>
        private static Action<FavoriteTypeEnum, string, string> _OnFavoritesChanged;
        public static event Action<FavoriteTypeEnum, string, string> OnFavoritesChanged
        {
            add
            {
                lock (m_OnFavoriteEventLock)
                {
                    _OnFavoritesChanged += value;
                }
            }
            remove
            {
                lock (m_OnFavoriteEventLock)
                {
                    _OnFavoritesChanged -= value;
                }
            }
        }

        /// <summary>
        /// Used as a set, mapping each favorite security ID to itself, and also serves as its own
        /// lock object. LoadGroupBonds clears and rebuilds it on every successful load.
        /// </summary>
        private static Dictionary<string, string> _FavoriteSecurityDic = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until ReadHomePageDisplayMode runs, so that call must come before
        /// WriteHomePageDisplayMode, which enumerates it.
        /// </summary>
        public static ConcurrentDictionary<string, string> CatchHomePageDisplayModeDic = null;

        public enum FavoriteTypeEnum
        {
            AddGroup,
            DelGroup,
            UpdateGroup,
            AddBond,
            DelBond,
            BatchImport
        }

        /// <summary>
        /// Prefix of the INI section name; GetCacheKey appends the user name to it.
        /// </summary>
        private const string HomePageMode = "HomePageMode";
        private const string Modes = "Modes";
        #region 查询分组信息
        /// <summary>
        /// 查询分组的名单信息数据
        /// </summary>
        /// <param name="isUpdateFromServer">是否需要从服务端更新</param>
        /// <returns></returns>
        public static IOrderedEnumerable<KeyValuePair<string, HomeGroupInfo>> RequestGroups(bool isUpdateFromServer)
        {
            // True always reloads; false reloads only while nothing is cached yet. On the very
            // first load LoadGroupBonds uses the cached query even when true is passed.
            if (isUpdateFromServer)
            {
                LoadGroupBonds(); //把服务端数据更新到了本地
            }
            else
            {
                // 否则只查询本地数据
                if (_CacheSortedGroups == null)
                {
                    LoadGroupBonds();
                }
            }
            // Can still be null if the load failed, either because the reply was null or not
            // "0000" or because Datas was null.
            return _CacheSortedGroups;
        }
        /// <summary>
        /// 查询分组的名单信息数据(异步)
        /// </summary>
        /// <param name="isUpdateFromServer">是否需要从服务端更新</param>
        /// <returns></returns>
        public static Task<IOrderedEnumerable<KeyValuePair<string, HomeGroupInfo>>> AsyncRequestGroups(bool isUpdateFromServer)
        {
            return Task<IOrderedEnumerable<KeyValuePair<string, HomeGroupInfo>>>.Run(() => { return RequestGroups(isUpdateFromServer); });
        }
        /// <summary>
        /// Holds a deferred OrderBy over the reply's Datas, so every foreach over it re-sorts that
        /// dictionary.
        /// </summary>
        private static IOrderedEnumerable<KeyValuePair<string, HomeGroupInfo>> _CacheSortedGroups = null;
        /// <summary>
        /// 按ID 取分组全称
        /// </summary>
        /// <param name="list"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static HomeGroupInfo GetHomeGroupInfo(IOrderedEnumerable<KeyValuePair<string, HomeGroupInfo>> list, string groupId)
        {
            // Linear scan. A null list or an unknown ID yields null.
            if (list != null)
            {
                foreach (var item in list)
                {
                    if (item.Key == groupId)
                        return item.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// 查询分组下的名单(同步)
        /// </summary>
        /// <returns></returns>
        private static void LoadGroupBonds()
        {
            HomeGroupSecurityidsReplyPo replyPo = null;
            // 首次加载时使用缓存数据,之后从服务端查询
            if (_CacheSortedGroups == null)
            {
                replyPo = AdminHandler.Instance.GetCacheHomeGroupSecurityidsQuery();
            }
            else
            {
                replyPo = AdminHandler.Instance.homeGroupSecurityidsQuery();
            }
            // Only a "0000" reply with non-null Datas replaces the caches; anything else leaves
            // the previous data in place.
            if (replyPo != null && replyPo != null && replyPo.Code == "0000" && replyPo.Datas != null)
            {
                lock (_FavoriteSecurityDic)
                {
                    // Clearing and refilling under the same lock that IsFavorite takes means a
                    // reader sees either the old set or the new one, never a half-built set.
                    _FavoriteSecurityDic.Clear();
                    foreach (var ids in replyPo.Datas.Values)
                    {
                        foreach (var item in ids.securityids)
                        {
                            if (item != null)
                                _FavoriteSecurityDic[item.securityid] = item.securityid;
                            else
                            {
                                LogHandler.Info("收藏数据有空值");
                            }
                        }

                    }
                }
                // Assigned after the ID set is rebuilt and outside the lock. Groups are ordered
                // ascending by ordersn.
                _CacheSortedGroups = replyPo.Datas.OrderBy(o => o.Value.ordersn);
            }
        }
        /// <summary>
        /// 判断债券是否是已收藏的债券
        /// </summary>
        /// <param name="securityID"></param>
        /// <returns>0 没有收藏 1 已经收藏</returns>
        public static string IsFavorite(string securityID)
        {
            if (_FavoriteSecurityDic != null)
            {
                // Loads the caches on the first call only; later calls do not contact the server.
                RequestGroups(false);
                lock (_FavoriteSecurityDic)
                {
                    // A null or empty ID falls through to "0".
                    if (!string.IsNullOrEmpty(securityID))
                    {
                        if (_FavoriteSecurityDic.ContainsKey(securityID))
                            return "1";
                    }
                }
            }
            return "0";
        }


        #endregion

        #region 分组业务
        /// <summary>
        /// 增加组
        /// </summary>
        /// <param name="groupName"></param>

        public static async void AddGroup(string groupName)
        {
            // Being async void, this cannot be awaited by callers, so every failure is caught and
            // logged here. The event is the only signal of success.
            try
            {
                // The list is sorted ascending, so Last holds the largest ordersn. For example,
                // with groups 1, 2 and 5 the new group gets 6; with no groups it gets 1.
                int ordersn = 1;
                var groups = RequestGroups(false);
                if (groups != null && groups.Count() > 0)
                {
                    ordersn = groups.Last().Value.ordersn + 1;    // 查询最后一个
                }
                var groupname = groupName;
                if (!string.IsNullOrEmpty(groupname))
                {
                    var info = new HomeGroupUpdateReq();
                    info.groupname = groupname;
                    info.action = "1"; //1新增
                    info.ordersn = ordersn.ToString();
                    info.terminal = LocalEnv.ServerInfo.Version;
                    var message = AdminHandler.Instance.homeGroupUpdate(info);
                    if (message != null && message.Code == "0000")
                    {
                        // The cache is non-null by now, so this reload queries the server. That
                        // lets GetGroupIdByGroupName find the new group; if the group is missing
                        // it returns an empty string.
                        await AsyncRequestGroups(true);
                        // 通知修改
                        _OnFavoritesChanged?.Invoke(FavoriteTypeEnum.AddGroup, GetGroupIdByGroupName(groupname), groupname);
                    }
                }
            }
            catch (Exception exc)
            {
                LogHandler.Error(exc);
            }
        }
        /// <summary>
        /// 修改组 
        /// </summary>
        /// <param name="request"></param>
        public static PResult UpdateGroups(HomeGroupUpdateReq request)
        {
            // Does not reload the cached groups; callers must call RequestGroups(true) to see the
            // change.
            return AdminHandler.Instance.homeGroupUpdate(request);
        }
        public static Task<PResult> AsyncUpdateGroups(HomeGroupUpdateReq request)
        {
            // Exceptions are logged and null is returned, so a null result means either a failure
            // or no reply.
            return Task<PResult>.Run(delegate ()
            {
                PResult message = null;
                try
                {
                    message = UpdateGroups(request);
                }
                catch (Exception exc)
                {
                    LogHandler.Error(exc);
                }
                return message;
            });
        }
        /// <summary>
        /// 更新名单
        /// </summary>
        /// <param name="request"></param>
        public static PResult UpdateSecurityids(HomeGroupSecurityidsUpdateReq request)
        {
            return AdminHandler.Instance.homeSecurityidsUpdate(request);
        }
        public static Task<PResult> AsyncUpdateSecurityids(HomeGroupSecurityidsUpdateReq request)
        {
            // Same pattern as AsyncUpdateGroups: errors are logged and come back as null.
            return Task<PResult>.Run(delegate ()
            {
                PResult message = null;
                try
                {
                    message = UpdateSecurityids(request);
                }
                catch (Exception exc)
                {
                    LogHandler.Error(exc);
                }
                return message;
            });
        }

        /// <summary>
        /// Raises the event for changes made through UpdateGroups or UpdateSecurityids, which do
        /// not raise it themselves.
        /// </summary>
        public static void Notify(FavoriteTypeEnum favoriteTypeEnum, string groupid, string securtityID)
        {
            _OnFavoritesChanged?.Invoke(favoriteTypeEnum, groupid, securtityID);
        }
        #endregion


        private static string GetCacheKey()
        {
            // For example, user name "trader1" gives the section "HomePageMode-trader1".
            return string.Format("{0}-{1}", HomePageMode, LocalEnv.UserInfo.UserName);
        }
        /// <summary>
        /// 写缓存
        /// </summary>
        public static void WriteHomePageDisplayMode()
        {
            // Builds comma-separated "key-value" pairs; for example, A→1 and B→2 give "A-1,B-2".
            StringBuilder sb = new StringBuilder();
            foreach (var item in CatchHomePageDisplayModeDic)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append(item.Key + "-" + item.Value);
            }
            // An empty dictionary writes nothing, so the value already stored in the file is kept.
            if (sb.Length > 0)
            {
                IniFileHelper.WriteValue(GetCacheKey(), Modes, sb.ToString());
            }
        }
        /// <summary>
        /// 读缓存
        /// </summary>
        /// <returns></returns>
        public static void ReadHomePageDisplayMode()
        {
            // Loads only once per process; later calls keep the in-memory dictionary, including
            // any unsaved edits.
            if (CatchHomePageDisplayModeDic == null)
            {
                CatchHomePageDisplayModeDic = new ConcurrentDictionary<string, string>();
                var modelist = IniFileHelper.ReadValue(GetCacheKey(), Modes);
                if (!string.IsNullOrEmpty(modelist))
                {
                    var usermodes = modelist.Split(Constants.COMMA_CHAR, System.StringSplitOptions.RemoveEmptyEntries);
                    if (usermodes != null)
                    {
                        foreach (var subitem in usermodes)
                        {
                            // Entries that do not split into exactly two non-empty parts are
                            // skipped.
                            var itemArr = subitem.Split(Constants.MID_LINE_CHAR, System.StringSplitOptions.RemoveEmptyEntries);
                            if (itemArr != null && itemArr.Length == 2)
                            {
                                // When a key appears twice in the file, the later value wins.
                                CatchHomePageDisplayModeDic.AddOrUpdate(itemArr[0], itemArr[1], (key, value) => { return itemArr[1]; });
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 验证分组名称是否已经存在
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static bool IsGroupNameExist(string groupName)
        {
            // Reads the cache without loading it, so this returns false before the first
            // RequestGroups. The comparison is exact and case-sensitive.
            if (_CacheSortedGroups != null)
            {
                foreach (var item in _CacheSortedGroups)
                {
                    if (item.Value.groupname == groupName) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据组ID查名称
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static string GetGroupNameByGroupID(string groupId)
        {
            if (_CacheSortedGroups != null)
            {
                foreach (var item in _CacheSortedGroups)
                {
                    if (item.Key == groupId)
                        return item.Value.groupname;
                }
            }
            // An empty string means either the ID is not found or nothing is loaded yet.
            return string.Empty;
        }
        public static string GetOrdersnByGroupID(string groupId)
        {
            if (_CacheSortedGroups != null)
            {
                foreach (var item in _CacheSortedGroups)
                {
                    if (item.Key == groupId)
                        return item.Value.ordersn + "";
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 根据组名称查组ID
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static string GetGroupIdByGroupName(string groupName)
        {
            if (_CacheSortedGroups != null)
            {
                foreach (var item in _CacheSortedGroups)
                {
                    // groupName must not be null, because Equals is called on it.
                    if (groupName.Equals(item.Value.groupname))
                        return item.Key;
                }
            }
            return string.Empty;
        }
        public static List<string> GetGroupNameList()
        {
            List<string> list = new List<string>();
            if (_CacheSortedGroups != null)
            {
                foreach (var item in _CacheSortedGroups)
                {
                    // Drops duplicate names and keeps the first occurrence in ordersn order.
                    if (!list.Contains(item.Value.groupname))
                        list.Add(item.Value.groupname);
                }
            }
            return list;
        }
    }

}

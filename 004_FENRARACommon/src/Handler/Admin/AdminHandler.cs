/*
 * Keeps one shared admin-side object that forwards queries and updates to ClientApi and caches
 * selected results for later lookups. The user lookups read the list stored by
 * stcUserAndGroupsQuery, and the permission checks read the list stored by roleModulesActionQuery,
 * so those queries must run first or the lookups return null or false. System message pushes are
 * subscribed with ClientApi once, guarded by isSubscribeForAdmin, and fanned out to the callbacks
 * registered through Init. Two further results are cached separately and returned by their
 * GetCache methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Api;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Utils;

namespace FENRARA.Common.Handler.Admin
{
    /// <summary>
    /// Singleton: the private constructor and the static field give a single instance, reached
    /// through Instance.
    /// </summary>
    public class AdminHandler : IAdminHandler
    {
        private static AdminHandler adminHandler = new AdminHandler();

        public static IAdminHandler Instance
        {
            get { return adminHandler; }
        }

        /// <summary>
        /// True once ClientApi has been subscribed for admin messages; Init checks it so the
        /// subscription happens only once, and UnSubscribeAll can reset it.
        /// </summary>
        private bool isSubscribeForAdmin = false;

        /// <summary>
        /// Set only by stcUserAndGroupsQuery; read by both user lookup methods.
        /// </summary>
        private STCUserReplyPo _currentStcUser;
        /// <summary>
        /// Set only by roleModulesActionQuery; GetModuleById and CheckPermission search it.
        /// </summary>
        private TRoleModulesActionQuery _currentRoleModulesAction;

        private STCUserReplyPo _Cache_STCUserReplyPo = null;
        private HomeGroupSecurityidsReplyPo _Cache_HomeGroupSecurityidsReplyPo = null;
        /// <summary>
        /// Tracks, by reference, the cached user entries whose Name and Username have already been
        /// swapped; cleared whenever stcUserAndGroupsQuery loads a fresh list.
        /// </summary>
        private readonly List<StcTbookUsers> _swappedStcTbookUsers = new List<StcTbookUsers>();

        private event Action<List<TTbookSystemMessage>> OnAdminMsg;

        private AdminHandler()
        {
        }

        public void UnSubscribeAll(bool isSubscribe)
        {
            // Drops every registered callback at once but does not touch the ClientApi
            // subscription; passing false lets the next Init subscribe with ClientApi again, while
            // passing true stops Init from doing so.
            if (OnAdminMsg != null)
            {
                OnAdminMsg = null;
            }

            isSubscribeForAdmin = isSubscribe;
        }

        public void UnSubscribeOrder(Action<List<TTbookSystemMessage>> onMsgCallBack)
        {
            if (onMsgCallBack != null)
            {
                if (OnAdminMsg != null)
                {
                    // Removes one occurrence of the callback; other callbacks keep receiving
                    // messages.
                    OnAdminMsg -= onMsgCallBack;
                }
            }
        }

        public STCUserReplyPo stcUserAndGroupsQuery()
        {
            _currentStcUser = ClientApi.Instance.stcUserAndGroupsQuery();
            // Entries from the fresh query have not been swapped yet, so the swap record is reset
            // along with the list.
            _swappedStcTbookUsers.Clear();
            return _currentStcUser;
        }

        public List<StcTbookUsers> GetStcTbookUsers()
        {
            if (_currentStcUser == null || _currentStcUser.Datas == null)
            {
               return null;
            }
            // Returns only entries with an empty IsUsers; null when no user list has been loaded.
            return (from stcTbookUsers in _currentStcUser.Datas where string.IsNullOrEmpty(stcTbookUsers.IsUsers) select stcTbookUsers).ToList();
        }

        public List<StcTbookUsers> GetStcTbookUsersByUser(string user)
        {
            // Entries with IsUsers set hold a comma-separated Userid and match when user is one of
            // its parts, e.g. Userid "u1,,u2" splits to u1 and u2 and matches "u2"; other entries
            // need Userid to equal user exactly. The result is null when nothing is loaded and may
            // be an empty list.
            var tempCurrentStcUser = _currentStcUser != null && _currentStcUser.Datas != null
                ? (from stcTbookUsers in _currentStcUser.Datas
                   where !string.IsNullOrEmpty(stcTbookUsers.IsUsers)
                       ? stcTbookUsers.Userid.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Contains(user)
                       : stcTbookUsers.Userid.Equals(user)
                   select stcTbookUsers).ToList()
                : null;
            if (tempCurrentStcUser != null && tempCurrentStcUser.Count > 0)
            {
                foreach (var stcTbookUsers in tempCurrentStcUser)
                {
                    // This swaps Name and Username in place on the cached objects, once per
                    // object, so later calls for an overlapping user see the same values.
                    if (!string.IsNullOrEmpty(stcTbookUsers.IsUsers)
                        && !_swappedStcTbookUsers.Any(s => ReferenceEquals(s, stcTbookUsers)))
                    {
                        string strUserName = stcTbookUsers.Name;
                        stcTbookUsers.Name = stcTbookUsers.Username;
                        stcTbookUsers.Username = strUserName;
                        _swappedStcTbookUsers.Add(stcTbookUsers);
                    }
                }
            }
            return tempCurrentStcUser;
        }

        /// <summary>
        /// 查找系统消息
        /// </summary>
        public TQueryMessage SearchSysMsg(SystemMessageReq request)
        {
            return ClientApi.Instance.searchSystemMessageForAdmin(request);
        }
        /// <summary>
        /// 查找系统消息
        /// </summary>
        public TQueryMessage SearchSysMsgmvt(SystemMessageReq request)
        {
            return ClientApi.Instance.searchSystemMessageForAdminmvt(request);
        }
        /// <summary>
        /// 更新系统消息
        /// </summary>
        public void UpdateSysMsg(SystemMessageReq request)
        {
           ClientApi.Instance.updateSystemMessageForAdmin(request);
        }

        /// <summary>
        /// 更新系统消息
        /// </summary>
        public PResult BatchUpdateSysMsg(TBatchMsgReq batchMsgReq)
        {
            return ClientApi.Instance.batchUpdateSystemMessageForAdmin(batchMsgReq);
        }

        public void Init(Action<List<TTbookSystemMessage>> onAdminMsg)
        {
            if (onAdminMsg != null)
            {
                // The invocation-list check keeps the same callback from being added twice, so
                // repeated Init calls do not make it receive each message twice.
                if (OnAdminMsg == null || !OnAdminMsg.GetInvocationList().Contains(onAdminMsg))
                {
                    OnAdminMsg += onAdminMsg;
                }
            }
            // The lock makes the check-and-subscribe step atomic, so concurrent Init calls
            // subscribe with ClientApi only once.
            lock (this)
            {
                if (!isSubscribeForAdmin)
                {
                    ClientApi.Instance.subscribeSystemMessageForAdmin(Instance_OnAdminMsg);
                    isSubscribeForAdmin = true;
                }
            }
        }

        /// <summary>
        /// Single callback given to ClientApi; it forwards each push to the current callbacks, or
        /// does nothing if all were removed.
        /// </summary>
        private void Instance_OnAdminMsg(List<TTbookSystemMessage> msg)
        {
            if(OnAdminMsg!=null)
                OnAdminMsg(msg);
        }

        public Module GetModuleById(string id)
        {
            Module module = null;
            // Linear search by id over the last roleModulesActionQuery result; null when that
            // query has not run or no module matches.
            if (_currentRoleModulesAction != null && _currentRoleModulesAction.Datas != null)
            {
                foreach (var item in _currentRoleModulesAction.Datas)
                {
                    if (item.id.Equals(id))
                    {
                        module = item;
                        break;
                    }
                }
            }
            return module;
        }

        public bool CheckPermission(string moduleId, string moduleActionId)
        {
            bool bRet = false;
            Module module = GetModuleById(moduleId);
            if (module != null)
            {
                // An empty or null action id grants access whenever the module exists; otherwise
                // the action id must be one of the module's actions.
                if (!string.IsNullOrEmpty(moduleActionId))
                {
                    foreach (var moduleAction in module.moduleaction)
                    {
                        if (moduleAction.id.Equals(moduleActionId))
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                else
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        public TUsersQuery usersQuery()
        {
            return ClientApi.Instance.usersQuery();
        }

        public TRolesQuery rolesQuery()
        {
            return ClientApi.Instance.rolesQuery();
        }

        public TMdtRoleModulesQuery roleModulesQuery()
        {
            return ClientApi.Instance.roleModulesQuery();
        }

        public TRoleUpdate roleUpdate(RoleUpdateReq req)
        {
            return ClientApi.Instance.roleUpdate(req);
        }

        public TModulesQuery modulesQuery()
        {
            return ClientApi.Instance.modulesQuery();
        }

        public TModulesActionQuery  modulesActionQuery()
        {
            return ClientApi.Instance.modulesActionQuery();
        }

        public PResult rolesModulesActionUpdate(RolesModulesActionUpdateReq request)
        {
            return ClientApi.Instance.rolesModulesActionUpdate(request);
        }

        public TRoleModulesActionQuery roleModulesActionQuery(RoleModulesActionQueryReq request)
        {
            // The stored result becomes the permission data for GetModuleById and CheckPermission.
            _currentRoleModulesAction = ClientApi.Instance.roleModulesActionQuery(request);
            return _currentRoleModulesAction;
        }

        public PResult userRoleUpdate(UserRequest request)
        {
            return ClientApi.Instance.userRoleUpdate(request);
        }

        public STCUserReplyPo stcUserQuery()
        {
            // Cached for GetCachestcUserQuery; this cache is separate from the list used by the
            // user lookup methods.
            _Cache_STCUserReplyPo = ClientApi.Instance.stcUserQuery();
            return _Cache_STCUserReplyPo;
        }

        public STCUserReplyPo GetCachestcUserQuery()
        {
            // Null until stcUserQuery has run.
            return _Cache_STCUserReplyPo;
        }

        public PResult homeGroupUpdate(HomeGroupUpdateReq request)
        {
            return ClientApi.Instance.homeGroupUpdate(request);
        }

        public HomeGroupReplyPo homeGroupQuery()
        {
            return ClientApi.Instance.homeGroupQuery();
        }

        public PResult homeSecurityidsUpdate(HomeGroupSecurityidsUpdateReq request)
        {
            return ClientApi.Instance.homeGroupSecurityidsUpdate(request);
        }

        public HomeGroupSecurityidsReplyPo homeGroupSecurityidsQuery()
        {
            // Cached for GetCacheHomeGroupSecurityidsQuery, which returns null until this has run.
            _Cache_HomeGroupSecurityidsReplyPo = ClientApi.Instance.homeGroupSecurityIdsQuery();
            return _Cache_HomeGroupSecurityidsReplyPo;
        }

        public HomeGroupSecurityidsReplyPo GetCacheHomeGroupSecurityidsQuery()
        {
            return _Cache_HomeGroupSecurityidsReplyPo;
        }


        public CounterpartyReplyPo counterpartyQuery(CounterpartyReq request)
        {
            return ClientApi.Instance.counterpartyQuery(request);
        }

        public TQueryMessage SearchHisMsgForTbook(SystemMessageReq request)
        {
            return ClientApi.Instance.searchSystemMessageForTbook(request);
        }

        public TCustCreditPos QueryCustCredit(string req)
        {
            return ClientApi.Instance.queryPartyCredit(req);
        }

        public TAllPartyInfo QueryAllPartyInfo(string req)
        {
            return ClientApi.Instance.queryAllPartyInfo( req);
        }
        /// <summary>
        /// Like the other query methods without a cache, passes the request straight to ClientApi
        /// and returns its result.
        /// </summary>
        public TransactionRecordInfo QueryAllBondId(GarrizaTrademkt req)
        {
            return ClientApi.Instance.queryAllBondId(req);
        }
    }
}

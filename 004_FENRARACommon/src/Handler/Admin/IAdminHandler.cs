using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.Admin
{
    /// <summary>
    /// 系统管理模块接口
    /// </summary>
    public interface IAdminHandler
    {
        /// <summary>
        /// 查询系统消息
        /// </summary>
        TQueryMessage SearchSysMsg(SystemMessageReq request);
        /// <summary>
        /// 查询消息，ignoreExpiry
        /// </summary>
        TQueryMessage SearchSysMsgmvt(SystemMessageReq request);

        /// <summary>
        /// 更新系统消息
        /// </summary>
        void UpdateSysMsg(SystemMessageReq request);

        /// <summary>
        /// 注销消息订阅
        /// </summary>
        /// <param name="isSubscribe">当前用户配置项，如果已经订阅为false，如果不设置订阅为true，默认为true</param>
        void UnSubscribeAll(bool isSubscribe);

        /// <summary>
        /// 注销消息订阅
        /// </summary>
        void UnSubscribeOrder(Action<List<TTbookSystemMessage>> onMsgCallBack);

        /// <summary>
        /// Registers the callback for admin system messages; UnSubscribeOrder removes it by the
        /// same delegate instance.
        /// </summary>
        void Init(Action<List<TTbookSystemMessage>> onAdminMsg);

        /// <summary>
        /// 客户交易员权限查询
        /// </summary>
        /// <param name="user">交易员名称</param>
        List<StcTbookUsers> GetStcTbookUsersByUser(string user);

        /// <summary>
        /// 账户详情查询（含所属组）
        /// </summary>
        STCUserReplyPo stcUserAndGroupsQuery();
        /// <summary>
        /// 用户查询
        /// </summary>
        TUsersQuery usersQuery();
        /// <summary>
        /// 角色查询
        /// </summary>
        TRolesQuery rolesQuery();
        /// <summary>
        /// 角色模块查询
        /// </summary>
        TMdtRoleModulesQuery roleModulesQuery();

        /// <summary>
        ///角色权限修改
        /// </summary>
        TRoleUpdate roleUpdate(RoleUpdateReq req);

        /// <summary>
        /// 模块查询（查询所有）
        /// </summary>
        TModulesQuery modulesQuery();

        /// <summary>
        /// 模块操作查询（查询所有）
        /// </summary>
        TModulesActionQuery modulesActionQuery();

        /// <summary>
        /// 模块操作组件更新
        /// </summary>
        PResult rolesModulesActionUpdate(RolesModulesActionUpdateReq request);

        /// <summary>
        /// 角色权限的操作查询
        /// </summary>
        TRoleModulesActionQuery roleModulesActionQuery(RoleModulesActionQueryReq request);

        /// <summary>
        /// 客户角色修改
        /// </summary>
        PResult userRoleUpdate(UserRequest request);

        /// <summary>
        /// 客户查询
        /// </summary>
        STCUserReplyPo stcUserQuery();
        /// <summary>
        /// 缓存中的客户查询
        /// </summary>
        STCUserReplyPo GetCachestcUserQuery();

        /// <summary>
        /// 客户交易员权限查询
        /// </summary>
        List<StcTbookUsers> GetStcTbookUsers();

        /// <summary>
        /// 客户更新我的组
        /// </summary>
        PResult homeGroupUpdate(HomeGroupUpdateReq request);

        /// <summary>
        /// 客户更我的组（无所属组客户）
        /// </summary>
        HomeGroupReplyPo homeGroupQuery();

        /// <summary>
        /// 客户更我的组中bondid的操作
        /// </summary>
        PResult homeSecurityidsUpdate(HomeGroupSecurityidsUpdateReq request);

        /// <summary>
        /// 客户查询想通过的组
        /// </summary>
        HomeGroupSecurityidsReplyPo homeGroupSecurityidsQuery();

        /// <summary>
        /// 客户查询缓存中的相同的组
        /// </summary>
        HomeGroupSecurityidsReplyPo GetCacheHomeGroupSecurityidsQuery();

        /// <summary>
        /// 根据模块id查询模块
        /// </summary>
        Module GetModuleById(string id);

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="moduleId">模块id</param>
        /// <param name="moduleActionId">模块操作id</param>
        bool CheckPermission(string moduleId, string moduleActionId);

        /// <summary>
        /// 批量更新系统消息
        /// </summary>
        PResult BatchUpdateSysMsg(TBatchMsgReq batchMsgReq);

        /// <summary>
        /// Counterparty lookup, sent on Topic_stc_counterparty.
        /// </summary>
        CounterpartyReplyPo counterpartyQuery(CounterpartyReq request);

        /// <summary>
        /// 查询消息，ignoreExpiry
        /// </summary>
        TQueryMessage SearchHisMsgForTbook(SystemMessageReq request);

        /// <summary>
        /// Customer credit query; the request is passed as a plain string.
        /// </summary>
        TCustCreditPos QueryCustCredit(string req);

        /// <summary>
        /// Party information query; the request is passed as a plain string.
        /// </summary>
        TAllPartyInfo QueryAllPartyInfo(string req);

        /// <summary>
        /// Traded bond ids for a market request; see Topic_garriza_trademkt_a.
        /// </summary>
        TransactionRecordInfo QueryAllBondId(GarrizaTrademkt req);
    }
}

/*
 * Holds the string constants that name the back-end services and the message topics the client
 * handlers send to or subscribe on, grouped by service in regions. Dotted topics ending in "**" or
 * "*" are wildcards, and many have a matching prefix constant that is the same text without the
 * trailing stars, e.g. "garriza.ems.v.**" and "garriza.ems.v.". Other topics are plain names such
 * as "orderQuery". Several values repeat under two names, and a few are static fields instead of
 * const.
 */
using FENRARA.Common.Api;

namespace FENRARA.Common.Api
{
    /// <summary>
    /// Values declared const are copied by C# into every assembly that uses them at compile time,
    /// so changing one means rebuilding those callers; the static fields in the BondRetail region
    /// are read at runtime instead.
    /// </summary>
    public class ApiConsts
    {
        #region 通用
        public const string JSON = "JSON";
        #endregion

        #region EMS
        public const string EMSSVR = "EMSSvr";
        /// <summary>
        /// Sits under the sor root although it is grouped with the EMS topics.
        /// </summary>
        public const string Topic_stc_ems_execOrderQuery = "sor.execution.query";
        /// <summary>
        /// A plain name with no dotted root, like updateExecOrder and calSettlementDate below,
        /// unlike the garriza and sor topics around it.
        /// </summary>
        public const string Topic_stc_ems_orderQuery = "orderQuery";
        /// <summary>
        /// Place and cancel share "garriza.ems.o." and differ only in the last segment: "n" here
        /// and "c" for cancel; TBook placement uses the same "o.n" ending.
        /// </summary>
        public const string Topic_stc_ems_placeorder = "garriza.ems.o.n";
        public const string Topic_stc_ems_cancelorder = "garriza.ems.o.c";
        /// <summary>
        /// Pairs with the prefix on the next line: removing the trailing "**" from
        /// "sor.orderstatus.e.**" gives "sor.orderstatus.e.", so the two must change together.
        /// </summary>
        public const string Topic_stc_ems_executionreport_cdh = "sor.orderstatus.e.**";
        public const string Topic_stc_ems_executionreport_cdh_prefix = "sor.orderstatus.e.";
        /// <summary>
        /// Narrower than Topic_stc_ems_all: only execution reports under the odm segment, while
        /// Topic_stc_ems_all takes every garriza.ems.e topic.
        /// </summary>
        public const string Topic_stc_ems_executionreport_own = "garriza.ems.e.odm.**";
        /// <summary>
        /// Prefix of both execution-report wildcards: "garriza.ems.e." + "odm.**" gives the own
        /// topic above, and "garriza.ems.e." + "**" gives Topic_stc_ems_all.
        /// </summary>
        public const string Topic_stc_ems_executionreport_prefix = "garriza.ems.e.";
        public const string Topic_stc_ems_all = "garriza.ems.e.**";
        /// <summary>
        /// Wildcard for garriza.ems.v topics; its prefix on the next line is the same text without
        /// "**".
        /// </summary>
        public const string Topic_stc_ems_order = "garriza.ems.v.**";
        public const string Topic_stc_ems_order_prefix = "garriza.ems.v.";
        public const string Topic_stc_ems_updateExecOrder = "updateExecOrder";

        /// <summary>
        /// Same name as ICalHandler.calSettlementDate, though declared in the EMS region rather
        /// than CalSvr.
        /// </summary>
        public const string Topic_stc_calSettlementDate = "calSettlementDate";
        #endregion
        #region TBOOK
        public const string TBookSvr = "TBookSvr";
        public const string Topic_stc_tbook_salesReleQuery = "querySalesRele";
        /// <summary>
        /// Order search under the sor root, grouped with TBook; Topic_stc_ems_orderQuery is a
        /// separate plain name.
        /// </summary>
        public const string Topic_stc_tbook_orderQuery = "sor.order.search";
        public const string Topic_stc_tbook_xbond = "garriza.tbook.mm.xbond";
        /// <summary>
        /// This wildcard is garriza.tbook.s, while Topic_stc_tbook_prefix is sor.orderstatus.s, so the
        /// two do not share a root.
        /// </summary>
        public const string Topic_stc_tbook_order = "garriza.tbook.s.**";
        /// <summary>
        /// Differs from Topic_stc_ems_executionreport_cdh_prefix in one segment only: "s" here, "e"
        /// there.
        /// </summary>
        public const string Topic_stc_tbook_prefix = "sor.orderstatus.s.";
        public const string Topic_stc_tbook_cancel = "sor.order.withdraw";
        public const string Topic_stc_tbook_placeOrder = "garriza.tbook.o.n";
        /// <summary>
        /// Ends in a single "*" rather than "**"; its prefix on the next line is the same text
        /// without the star.
        /// </summary>
        public const string Topic_stc_tbook_conStatus = "garriza.tbook.t.*";
        public const string Topic_stc_tbook_con_prefix = "garriza.tbook.t.";
        /// <summary>
        /// Update ends in "o.r", beside placement "o.n", under the same "garriza.tbook.o." root.
        /// </summary>
        public const string Topic_stc_tbook_update = "garriza.tbook.o.r";
        public const string SORSvrName = "SOR";
        /// <summary>
        /// Holds two names in one string, separated by a comma, unlike the single-name constants
        /// around it.
        /// </summary>
        public const string CFETSTradeSvrName = "QDM,NDM";
        public const string XBondSvrName = "ODM";
        public const string CDHSvrName = "CDH";

        public const string Price = "PRICE";
        public const string Trade = "TRADE";
        public const string Inner = "INNER";
        /// <summary>
        /// "garriza.tbook.systemparas.all" on the next line has the same root, with "all" where
        /// this pattern has "*".
        /// </summary>
        public const string Topic_stc_tbook_system_param = "garriza.tbook.systemparas.*";
        public const string Topic_stc_tbook_system_param_all = "garriza.tbook.systemparas.all";

        public const string Topic_systemParasUpdate = "systemParasUpdate";

        /// <summary>
        /// Same value as SORSvrName, "SOR".
        /// </summary>
        public const string SOR = "SOR";

        /// <summary>
        /// Uppercase "CT", while the md topics use lowercase: Topic_stc_md_prefix + CT gives
        /// "garriza.md.CT", not Topic_stc_md_prefix_ct, which is "garriza.md.ct".
        /// </summary>
        public const string CT = "CT";
        public const string H0 = "h0";
        #endregion

        #region MDSvr
        public const string MDSvr = "MDSvr";
        public const string Topic_stc_md_prefix = "garriza.md.";
        /// <summary>
        /// Equals Topic_stc_md_prefix + H0, e.g. "garriza.md." + "h0" = "garriza.md.h0".
        /// </summary>
        public const string Topic_stc_md_prefix_best = "garriza.md.h0";
        public const string Topic_stc_md_prefix_ct = "garriza.md.ct";
        public const string Topic_stc_md_securityidQuery = "mdSecurityIdQuery";
        public const string Topic_stc_md_prefix_n = "garriza.md.p.n";
        /// <summary>
        /// Does not start with Topic_stc_md_gj_price_filter: after "garriza.lstagentmd" this value
        /// continues with "his", not ".".
        /// </summary>
        public const string Topic_stc_md_gj_request = "garriza.lstagentmdhis.q";
        #endregion
        #region baseSvr
        public const string BaseSvr = "BaseSvr";
        public const string Topic_stc_base_search = "garriza.base.search";
        public const string Topic_stc_base_clear = "garriza.base.clear";
        public const string Topic_stc_queryPartyDealerInfo = "queryPartyDealerInfo";//交易员信息查询
        #endregion

        #region AdminSvr
        public const string AdminSvr = "AdminSvr";
        public const string Topic_stc_admin_msg = "garriza.admin.message";
        public const string Topic_stc_admin_search = "garriza.sc.a.s";
        /// <summary>
        /// Same value, "garriza.sc.a.smvt", as Topic_stc_tbook_hisMsg in the SORSvr region.
        /// </summary>
        public const string Topic_stc_admin_searchmvt = "garriza.sc.a.smvt";
        public const string Topic_stc_admin_update = "garriza.sc.a.u";

        //更新系统消息
        public const string Topic_stc_admin_prefix = "garriza.sc.sysMessage.";
        public const string Topic_stc_usersQuery = "usersQuery";
        public const string Topic_stc_rolesQuery = "rolesQuery";

        /// <summary>
        /// Dotted under garriza, unlike the plain role and module query names around it.
        /// </summary>
        public const string Topic_stc_roleModulesQuery = "garriza.roleModules";

        public const string Topic_stc_roleUpdate = "roleUpdate";

        public const string Topic_stc_modulesQuery = "modulesQuery";

        public const string Topic_stc_modulesActionQuery = "modulesActionQuery";

        public const string Topic_stc_rolesModulesActionUpdate = "rolesModulesActionUpdate";

        public const string Topic_stc_roleModulesActionQuery = "roleModulesActionQuery";

        /// <summary>
        /// The string value is "accountInfoQuery", which differs from the constant name.
        /// </summary>
        public const string Topic_stc_userQuery = "accountInfoQuery";

        public const string Topic_stc_userRoleUpdate = "userRoleUpdate";

        public const string Topic_stc_homeGroupUpdate = "homeGroupUpdate";

        public const string Topic_stc_homeGroupQuery = "queryHomeGroup";

        /// <summary>
        /// The value "homeSecurityidsUpdate" leaves out the "Group" part of the constant name.
        /// </summary>
        public const string Topic_stc_homeGroupSecurityIdsUpdate = "homeSecurityidsUpdate";

        public const string Topic_stc_homeGroupSecurityIdsQuery = "homeGroupSecurityidsQuery";

        public const string Topic_stc_userAndGroupsQuery = "accountAndGroupsQuery";

        /// <summary>
        /// The only topic here under an "app." root.
        /// </summary>
        public const string Topic_stc_counterparty = "app.counterparty";

        public const string Topic_stc_partyCredit = "garriza.partyCredit";


        public const string Topic_record = "garriza.record";
        #endregion

        /// <summary>
        /// Declared outside any region; IAdminHandler.QueryAllBondId refers to it.
        /// </summary>
        public const string Topic_garriza_trademkt_a = "garriza.trademkt.a";

        #region 簿记管理
        public const string RMQSvr = "RMQSvr";
        public const string Topic_stc_BlockQuery = "blockQuery";
        public const string Topic_stc_BlockNumQuery = "blockNumQuery";
        public const string Topic_stc_BlockUpdate = "blockUpdate";
        public const string Topic_stc_BlockDelete = "blockDelete";
        public const string Topic_stc_BlockReSend = "blockReSend";
        public const string Topic_stc_SorExecAckQuery = "sorExecAckQuery";//可否申请退弹

        public const string Topic_stc_Block = "garriza.rmq.blocknum.execorders";
        /// <summary>
        /// Same value as CDHSvrName, "CDH".
        /// </summary>
        public const string CDH = "CDH";
        #endregion

        #region CalSvr
        public const string CalSvr = "CalSvr";
        public const string Topic_stc_calbond = "garriza.broker.calbond";
        #endregion

        #region riskSvr
        public const string RiskSvr = "RiskSvr";
        public const string Topic_stc_riskParaQuery = "queryRiskParas";
        public const string Topic_stc_riskParaUpdate = "updateRiskParas";
        public const string Topic_stc_risk_prefix = "garriza.risk.r.";
        /// <summary>
        /// Plain name with no trailing dot, unlike Topic_stc_risk_prefix above.
        /// </summary>
        public const string Topic_stc_riskLogprefix = "queryRiskLog";
        #endregion      

        #region InnerSvr
        /// <summary>
        /// The value starts with uppercase "INNER", unlike the mixed-case service names elsewhere
        /// such as "BaseSvr", and C# string equality is case-sensitive by default.
        /// </summary>
        public const string InnerSvr = "INNERSvr";
        public const string Topic_stc_inner_order = "garriza.inner.canal";
        public const string Topic_stc_inner_queryInnerOrder = "queryInnerOrder";
        public const string Topic_stc_inner_transaction = "transaction";
        public const string Topic_stc_inner_cancelOrder = "cancelOrder";
        public const string Topic_stc_inner_fakTransaction = "fakTransaction";
        public const string Topic_stc_inner_fakCancel = "fakCancel";
        #endregion

        #region TradeSvr
        public const string TradeSvr = "TradeSvr";
        /// <summary>
        /// Price and trade topics share the "bond." root rather than garriza.
        /// </summary>
        public const string Topic_stc_tradesvr_price = "bond.price.out";
        public const string Topic_stc_tradesvr_trade = "bond.trade.out";
        /// <summary>
        /// The QQ and WX groups each pair a "**" wildcard with its prefix, e.g. "fenrara.qq.msg.**"
        /// and "fenrara.qq.msg.".
        /// </summary>
        public const string Topic_stc_tradesvr_groupQQ = "fenrara.qq.msg.**";
        public const string Topic_stc_tradesvr_prefix = "fenrara.qq.msg.";
        public const string Topic_stc_tradesvr_groupWX = "fenrara.wx.msg.**";
        public const string Topic_stc_tradesvr_prefixWX = "fenrara.wx.msg.";
        /// <summary>
        /// Base send and plain send differ by the "base." segment: "garriza.base.send.qq" versus
        /// "garriza.send.qq".
        /// </summary>
        public const string Topic_stc_tradesvr_basesendqq = "garriza.base.send.qq";
        public const string Topic_stc_tradesvr_sendqq = "garriza.send.qq";
        public const string Topic_stc_tradesvr_venueqq = "garriza.inner.venueqq";
        /// <summary>
        /// Extends the venueqq topic by inserting "orderstatus." before "venueqq".
        /// </summary>
        public const string Topic_stc_tradesvr_venueqq_orderstatus = "garriza.inner.orderstatus.venueqq";
        #endregion

        #region MnlpSvr
        /// <summary>
        /// 语义识别服务
        /// </summary>
        public const string MnlpSvr = "MnlpSvr";        
        public const string Topic_mnlp_identify = "garriza.nlp";
        #endregion

        #region BondRetail
        public const string BondRetailSvr = "BondRetailSvr";
        /// <summary>
        /// Static, not const: the value can be reassigned at runtime and cannot be used where C#
        /// needs a constant, such as a case label. The same holds for Topic_bond_active and the
        /// detail delete, update and insert fields.
        /// </summary>
        public static string Topic_bond_name = "garriza.bond.name.search";
        public const string Topic_bond_importtips = "garriza.bond.issue.importtips";
        public const string Topic_bond_importnote = "garriza.bond.issue.importnote";
        public const string Topic_bond_search = "garriza.bond.issue.search";
        public const string Topic_bond_push = "garriza.bond.issue.push";
        public const string Topic_bond_note = "garriza.bond.issue.note";

        public const string Topic_bond_retail = "garriza.bond.retail.search";
        /// <summary>
        /// Same value as Topic_detail_search below.
        /// </summary>
        public const string Topic_bond_detail = "garriza.bond.detail.search";
        public const string Topic_bond_retail_status = "garriza.bond.retail.status";
        public const string Topic_bond_retail_tenor = "garriza.bond.retail.tenor";
        public const string Topic_bond_detail_tenor = "garriza.bond.detail.tenor";
        public static string Topic_bond_active = "garriza.bond.issue.active";
        public const string Topic_bond_idsearch = "garriza.bond.issue.idsearch";

        public const string Topic_detail_search = "garriza.bond.detail.search";
        public static string Topic_bond_detail_delete = "garriza.bond.detail.delete";
        public static string Topic_bond_detail_update = "garriza.bond.detail.update";
        /// <summary>
        /// The constant name says insert, but the value ends in "add".
        /// </summary>
        public static string Topic_bond_detail_insert = "garriza.bond.detail.add";

        public const string Topic_bond_retail_info = "garriza.bond.retail.info";
        public const string Topic_bond_retail_detail = "garriza.bond.retail.detail";
        #endregion

        #region SORSvr
        /// <summary>
        /// SOR名
        /// </summary>
        public const string SorSvr = "SorSvr";
        /// <summary>
        /// pom的债券行情
        /// </summary>
        public const string Topic_stc_md_garriza_bond = "sor.md.**";
        /// <summary>
        /// 过滤机构盘推送地址
        /// </summary>
        public const string Topic_stc_md_gj_price_filter = "garriza.lstagentmd.";
        /// <summary>
        /// 过滤qq行情topic
        /// </summary>
        public const string Topic_stc_md_qq_price_filter = "sor.lstmd.";
        /// <summary>
        /// 过滤pom债券行情topic
        /// </summary>
        public const string Topic_stc_md_garriza_bond_filter = "sor.md.";
        /// <summary>
        /// 过滤pom债券行情
        /// </summary>
        public const string Topic_stc_md_garriza_bondPrice = "sor.quote.request";
        /// <summary>
        /// pom下单
        /// </summary>
        public const string Topic_stc_md_garriza_placeOrder = "sor.order.request";
        /// <summary>
        /// 简单委托查询（已废弃）
        /// </summary>
        public const string Topic_stc_tbook_hisOrderQuery = "sor.hisorder.search";
        /// <summary>
        /// 历史成交与历史订单
        /// </summary>
        public const string Topic_stc_tbook_hisDealQuery = "sor.hisdeal.query";
        /// <summary>
        /// 历史消息
        /// </summary>
        public const string Topic_stc_tbook_hisMsg = "garriza.sc.a.smvt";
        /// <summary>
        /// 语言终端历史行情查询
        /// </summary>
        public const string Topic_stc_md_qq_history = "sor.mdhis.query";
        /// <summary>
        /// 货币行情
        /// </summary>
        public const string Topic_stc_md_gt_price_filter = "sor.mm.ap.";
        /// <summary>
        /// 货币行情
        /// </summary>
        public const string Topic_stc_md_gt_price = "sor.mm.ap.**";
        /// <summary>
        /// CDHSVR
        /// </summary>
        public const string CDHSvr = "CDHSvr";
        /// <summary>
        /// 单边消息
        /// </summary>
        public const string Topic_garriza_cdh_d = "garriza.cdh.d.";
        /// <summary>
        /// 无单边消息
        /// </summary>
        public const string Topic_garriza_cdh_wd = "garriza.cdh.wd.";
        #endregion
    }
}

/*
 * Group add-or-edit request; action and ordersn are strings here, while GroupInfo holds them as
 * ints.
 */
namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 货币对/债券小组请求修改 
    /// </summary>
    public class HomeGroupUpdateReq
    {
        public string id ;
        public string groupname;
        public string action;
        public string ordersn;
        public string remark;
        public string terminal;
    }
}

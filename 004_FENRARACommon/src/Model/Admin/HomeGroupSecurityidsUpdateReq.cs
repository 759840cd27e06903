/*
 * Request for saving one security within a group; every field, action included, is a string that
 * defaults to null.
 */
namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 货币对/债券小组保存所需ID 
    /// </summary>
    public class HomeGroupSecurityidsUpdateReq
    {
        public string id;

        public string groupid;

        public string securityid;

        public string symbol;

        public string action;

        public string remark;

        public string terminal;
    }
}

using FENRARA.Common.Model.Base;


namespace FENRARA.Common.Model.Admin
{
    /// <summary> 
    /// 系统管理-角色权限管理-权限列表查询Req
    /// </summary>
    public class RoleModulesActionQueryReq
    {
        /// <summary>
        /// RoleId
        /// </summary>
        public string roleid;

    } 
 
}

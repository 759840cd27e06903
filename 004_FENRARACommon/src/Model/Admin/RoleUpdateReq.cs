namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 角色修改
    /// </summary>
    public class RoleUpdateReq
    {
        /// <summary>
        /// 编辑角色Req
        /// </summary>
        public string id;
        /// <summary>
        /// 角色名称
        /// </summary>
        public string rolename;
        /// <summary>
        /// bool类型，添加时为false，编辑时为true
        /// </summary>
        public string action;
        /// <summary>
        /// 终端机标识
        /// </summary>
        public string terminal;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 新增角色时，可直接复用其它角色的权限，选中某角色的id后，其下的权限便自动复用到新角色下
        /// </summary>
        public string copyRolePermissions;
    }
}

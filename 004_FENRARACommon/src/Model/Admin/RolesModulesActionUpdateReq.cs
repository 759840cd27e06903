using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 系统管理-角色权限管理-关联角色权限Req
    /// </summary>
    public class RolesModulesActionUpdateReq
    {
        /// <summary>
        /// 角色id
        /// </summary>
        public string roleid;
        /// <summary>
        /// 菜单重置模块封装类
        /// </summary>
        public List<ModulesInfo> modulesInfo = new List<ModulesInfo>();
    }

    /// <summary>
    /// 菜单重置模块封装类
    /// </summary>
    public class ModulesInfo
    {
        /// <summary>
        /// 模块id
        /// </summary>
        public string moduleid;
        /// <summary>
        /// 模块状态
        /// </summary>
        public string modulesStatus;
        /// <summary>
        /// 模块下的功能封装类
        /// </summary>
        public List<ModulesAction> moduleactionInfo = new List<ModulesAction>();

    }
}

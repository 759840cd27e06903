namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// pom系统管理模块权限币币权限树
    /// </summary>
    public class GarrizaMdtRoleModules
    {
        /// <summary>
        /// 权限ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 角色简称
        /// </summary>
        public string role_shortname { get; set; }

        /// <summary>
        /// 模块简称
        /// </summary>
        public string modules_shortname { get; set; }

        /// <summary>
        /// 查看内容，逗号分割，ALL全部，CTP: 银行互联网理财，FIC:非金机构，IBCP:内蒙古交易中心有限公司
        /// </summary>
        public string party { get; set; }

        /// <summary>
        /// 操作
        /// </summary>
        public string audit_action { get; set; }

        /// <summary>
        /// 是否当前，=1时当前
        /// </summary>
        public string audit_current { get; set; }

        /// <summary>
        /// 审计ID
        /// </summary>
        public string audit_id { get; set; }

        /// <summary>
        /// 是否历史记录，=1时历史记录
        /// </summary>
        public string audit_ishistory { get; set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string audit_table { get; set; }

        /// <summary>
        /// 修改权用户名
        /// </summary>
        public string audit_user { get; set; }

        /// <summary>
        /// 版本，返回当前最高版本
        /// </summary>
        public int audit_version { get; set; }
    }
}

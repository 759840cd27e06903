namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 角色修改
    /// </summary>
    public class TRoleUpdate
    {
        /// <summary>
        /// 编辑角色回报
        /// </summary>
        public string Code;
        /// <summary>
        /// 返回内容
        /// </summary>
        public Result Msg;
    }
    /// <summary>
    /// 返回内容
    /// </summary>
    public class Result
    {
        /// <summary>
        /// 角色id
        /// </summary>
        public string id;
    }
}

namespace FENRARA.Common.Model.Base
{
    /// <summary>
    /// 清理缓存
    /// </summary>
    public class ClearPo
    {
        /// <summary>
        /// 是否清理成功
        /// </summary>
        public string IsClear { get; set; }
    }
}

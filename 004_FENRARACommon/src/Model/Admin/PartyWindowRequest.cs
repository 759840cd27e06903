namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 访问对方弹窗  
    /// </summary>
    public class PartyWindowRequest
    { 
        /// <summary>
        /// 债券id
        /// </summary>
        public string securityid;

        /// <summary>
        ///  对手机构码ID
        /// </summary>
        public string takerId;


        /// <summary>
        ///  报价表对手机构码ID
        /// </summary>
        public string makerId;

        /// <summary>
        /// 对手机构代码
        /// </summary> 
        public string party;

        /// <summary>
        /// 方向 B  ，S
        /// </summary>
        public string side;
    }
}

/*
 * Single-property request object; PartyCode6 defaults to null until set.
 */
namespace FENRARA.Common.Model.Base
{
    public class PartydealerReq
    {
        /// <summary>
        /// 查询债券所在的6位机构代码
        /// </summary>
        public string PartyCode6 { get; set; }
       
    }
}

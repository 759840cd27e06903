/*
 * Reply holding a status code and a list of gateway users that is null until assigned.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    /// <summary> 
    /// STC  交易网关STC用户列表
    /// </summary>
    public class STCUserReplyPo
    {
        public string Code;
        public List<StcTbookUsers> Datas;
    }

    
}

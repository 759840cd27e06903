/*
 * Reply adding a datas list of StcTbookMdSecurityids, which is null until assigned, and a separate
 * totalSize count.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.ODM
{
    public class  MdSecurityidsReplyPo : BaseReplyPo
    {
        /// <summary>
        /// List<StcTbookMdSecurityids>
        /// </summary>
        public List<StcTbookMdSecurityids> datas;
        public int totalSize;
    }
}

/*
 * One page of historical deals: the total count in totalSize and the returned rows in datas.
 */
using FENRARA.Common.Model.Garriza;
using System.Collections.Generic;

namespace FENRARA.Common.Model.TBook
{
    public class TBookHisDeal
    {
        public int totalSize; //总笔数
        public List<GarrizaMdtTakerExecorders> datas;
    }
}

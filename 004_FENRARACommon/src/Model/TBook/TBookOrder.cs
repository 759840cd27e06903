/*
 * One page of an order query: the total count in totalSize and the execution reports in datas.
 */
using FENRARA.Common.Model.Fix.Message;
using System.Collections.Generic;

namespace FENRARA.Common.Model.TBook
{
    public class TBookOrder
    {
        public int totalSize; //总笔数
        public List<ExecutionReport> datas;
    }
}

/*
 * Query filters and paging for the risk history, all strings; id starts as "1" and every other
 * field stays null until set.
 */
namespace FENRARA.Common.Model.Risk
{
    public class RiskHistoryReq
    {
        public string type;
        public string operationResult; // 报价处理状态 1:风控通过；2：风控未通过；3：查价成功；4：查价超时或失败
        public string venues;
        public string firmflag;  // 实盘标记 0：实盘；1：线上
        public string securityid;
        public string userName;
        public string orderid;
        public string dealTimeBegin;
        public string dealTimeEnd;
        public string id = "1";
        public string pageNum;
        public string pageSize;
    }
}

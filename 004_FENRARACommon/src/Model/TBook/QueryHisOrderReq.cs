/*
 * Paged history-order query. pageSize and pageNum default to zero, and every string filter stays
 * null until set.
 */
namespace FENRARA.Common.Model.TBook
{
    public class QueryHisOrderReq
    {
        public int pageSize;
        public int pageNum;
        public string startDate;
        public string endDate;
        public string firmflag;
        public string orderId;
        public string counterpartyName;
        public string execId;
        public string userName;
        public string orderstatus;
        public string symbol;
        public string securityid;
    }
}

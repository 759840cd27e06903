/*
 * Counterparty reply with a code and a TCounterparty list, plus a request carrying an action and a
 * taker ID.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    public class CounterpartyReplyPo
    {
        public string Code;
        public List<TCounterparty> Datas;
    }

    public class CounterpartyReq
    {
        public string action { get; set; }
        public string takerID { get; set; }
    }
}

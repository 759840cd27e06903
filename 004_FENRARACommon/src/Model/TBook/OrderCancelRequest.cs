/*
 * Cancel request with algorithm name, order and client order IDs, venues and action.
 * OrderSingleExtn starts as a new NewOrderSingle, so it is non-null unless reassigned.
 */
using FENRARA.Common.Model.Fix.Message;
using System;


namespace FENRARA.Common.Model.TBook
{
    public class OrderCancelRequest
    {
        public String AlgoName;
        public String OrderID;
        public String ClOrdID;
        public String Venues;
        public String action;
        public NewOrderSingle OrderSingleExtn = new NewOrderSingle();
    }
}

/*
 * Exposes one shared handler whose only operation passes an order-update request to the client
 * API's EMS update call and returns that call's result unchanged.
 */
using Ats.Foundation.Condition;
using Ats.Foundation.Message;
using FENRARA.Common.Model.EMS;
using FENRARA.Common.Model.TBook;
using System.Collections.Concurrent;

namespace FENRARA.Common.Handler.EMS
{
    public class EMSHandler:IEMSHandler
    {
        private static IEMSHandler server=new EMSHandler();
        private EMSHandler() { }
        public static IEMSHandler Instance { get { return server; } }
        public Model.Fix.Message.PResult updateOrder(UpdateOrderReq request)
        {
            return Api.ClientApi.Instance.updateOrderForEMS(request);
        }
    }
}

/*
 * Single-call EMS contract: updateOrder takes an UpdateOrderReq and returns a PResult.
 */
using FENRARA.Common.Model.EMS;
using FENRARA.Common.Model.Fix.Message;

namespace FENRARA.Common.Handler.EMS
{
    /// <summary>
    /// EMS接口功能
    /// </summary>
    public interface IEMSHandler
    {
        PResult updateOrder(UpdateOrderReq request);
    }
}

/*
 * Produces a steady stream of fixed test orders. SimularPlaceOrder queues one thread-pool work
 * item that loops forever. Every five seconds it builds a NewOrderSingle with hard-coded fields,
 * sends it through the TBook handler, and writes it to the console. Each call starts another
 * independent loop.
 */
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Threading;

namespace FENRARA.XBond.Plugin.Simular
{
    public class SimularHandler
    {

        public static void SimularPlaceOrder()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                while (true)
                {
                    // The try covers the whole iteration, so an exception while building or
                    // sending one order is caught and the loop carries on with the next sleep.
                    try
                    {
                        // The sleep comes first, so the first order is sent five seconds after the
                        // call.
                        Thread.Sleep(5 * 1000);

                        NewOrderSingle fixMsg = new NewOrderSingle();
                        fixMsg.AlgoName = "STP"; //算法模型
                        fixMsg.VenueTypeGW = "SOR";
                        fixMsg.Venues = "TPSC"; //目标交易所
                        fixMsg.MarketIndicator = "4";
                        fixMsg.UserName = "trader1"; //trader 用户名
                        // Ticks count 100-nanosecond units, so orders sent five seconds apart
                        // differ by about 50,000,000 and get distinct IDs.
                        fixMsg.ClOrdID = "c" + DateTime.Now.Ticks;
                        fixMsg.SecurityID = "180210.IB";
                        fixMsg.Side = "1";
                        fixMsg.Price = "4.2";
                        fixMsg.OrdType = "2";
                        fixMsg.OrderQty = "1000";
                        fixMsg.TimeInForce = "0";
                        fixMsg.SettlType = "2";
                        fixMsg.Terminal = "client demo";
                        FENRARA.Common.Handler.TBook.TBookHandler.Instance.PlaceOrder(fixMsg);
                        Console.WriteLine("SimularPlaceOrder data:{0}", fixMsg);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            });
        }
    }
}

/*
 * Pairs a string code with a list of MarketDataSnapshotFullRefresh messages.
 */
using System.Collections.Generic;
using FENRARA.Common.Model.Fix.Message;

namespace FENRARA.Common.Model.Garriza
{
    public class QQHistoryResp
    {
        private string code;
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        public List<MarketDataSnapshotFullRefresh> Datas
        {
            get { return datas; }
            set { datas = value; }
        }
        /// <summary>
        /// Starts as an empty list so Datas is non-null on a new instance, though the setter
        /// accepts null.
        /// </summary>
        private List<MarketDataSnapshotFullRefresh> datas = new List<MarketDataSnapshotFullRefresh>();
    }
}

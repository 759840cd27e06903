/*
 * Holds two RiskParam sets, interestRateRiskParam and creditRiskParam, created with the object so
 * neither starts null.
 */
namespace FENRARA.Common.Model.Risk
{
    public class DefaultRiskParameter
    {
        public RiskParam interestRateRiskParam = new RiskParam();
        public RiskParam creditRiskParam = new RiskParam();


        #region inner class
        public class RiskParam
        {
            /// <summary>
            /// Within each set qtyMin and qtyMax start empty, while every other field starts null.
            /// </summary>
            public string qtyMin = "";
            public string qtyMax = "";
            public string bid;
            public string ofr;
            public string marketBid;
            public string marketOfr;
            public string dropAwayFromBid;
            public string dropAwayFromOfr;
            public string bidCheck;
            public string ofrCheck;
        }
        #endregion
    }
}

/*
 * Request carrying MsgType, Operator and Institution strings plus a MarketpriceList of
 * IMarketprice. The list field is declared after its property, but as an instance initializer it
 * is still created empty when the object is constructed.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class DealRequest
    {
        private string _operator;
        private string institution;
        private string msgType;

        public string MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }


        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }


        public string Institution
        {
            get { return institution; }
            set { institution = value; }
        }

        public List<IMarketprice> MarketpriceList
        {
            get { return marketpriceList; }
            set { marketpriceList = value; }
        }

        private List<IMarketprice> marketpriceList = new List<IMarketprice>();
    }
}

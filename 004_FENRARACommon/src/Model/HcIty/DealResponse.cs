/*
 * Deal reply that repeats DealRequest's MsgType, Operator and Institution and adds two string
 * lists, BondPriceList and FailedPriceList. Both lists start empty, so a reader can iterate them
 * without a null check unless a caller has assigned null through a setter.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class DealResponse
    {
        private List<string> bondPriceList = new List<string>();

        private List<string> failedPriceList = new List<string>();
        private string _operator;
        private string institution;
        private string msgType;

        public string MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }

        public List<string> BondPriceList
        {
            get { return bondPriceList; }
            set { bondPriceList = value; }
        }

        public List<string> FailedPriceList
        {
            get { return failedPriceList; }
            set { failedPriceList = value; }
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
    }
}

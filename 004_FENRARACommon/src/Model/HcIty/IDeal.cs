/*
 * Holds one executed trade as a serializable record of plain get/set properties: identifiers, bond
 * code and name, price and quantity, both counterparties and their traders, ratings and settlement
 * details. Price and quantity each have a string twin, LastpxStr and LastqtyStr, and Tradetime has
 * the string Tradetime2; each twin is set separately and never derived. Only Execid, Quoteid and
 * Code start as empty strings, while the other strings start as null.
 */
using System;

namespace FENRARA.Common.Model.HcIty
{
    [Serializable]
    public class IDeal
    {
        private string _execid = "";
        private string _quoteid = "";
        /// <summary>
        /// Tradedate is a string while Tradetime is a nullable DateTime, so the date and the time
        /// can disagree and nothing reconciles them.
        /// </summary>
        private string _tradedate;
        private DateTime? _tradetime;
        private string _code = "";
        private string _name;
        private string _term;
        /// <summary>
        /// Lastpx and Lastqty cannot be null, so an unset price reads 0, the same as an actual
        /// price of 0.
        /// </summary>
        private decimal _lastpx;
        private decimal _lastqty;
        private string _buyparty;
        private string _buytrader;
        private string _sellparty;
        private string _selltrader;
        /// <summary>
        /// _party and _trader are separate from the buy-side and sell-side fields, and nothing here
        /// fills them from either side.
        /// </summary>
        private string _party;
        private string _trader;
        private string _issuerextrating;
        private string _extrating;
        private string _settlementspeed;
        private string _settlementdate;
        private string _lastpxStr;
        private string _lastqtyStr;
        private string _tradetime2;
        public string Execid { get => _execid; set => _execid = value; }
        public string Quoteid { get => _quoteid; set => _quoteid = value; }
        public string Tradedate { get => _tradedate; set => _tradedate = value; }
        public DateTime? Tradetime { get => _tradetime; set => _tradetime = value; }
        public string Code { get => _code; set => _code = value; }
        public string Name { get => _name; set => _name = value; }
        public string Term { get => _term; set => _term = value; }
        public decimal Lastpx { get => _lastpx; set => _lastpx = value; }
        public decimal Lastqty { get => _lastqty; set => _lastqty = value; }
        public string Buyparty { get => _buyparty; set => _buyparty = value; }
        public string Buytrader { get => _buytrader; set => _buytrader = value; }
        public string Sellparty { get => _sellparty; set => _sellparty = value; }
        public string Selltrader { get => _selltrader; set => _selltrader = value; }
        public string Party { get => _party; set => _party = value; }
        public string Trader { get => _trader; set => _trader = value; }
        public string Issuerextrating { get => _issuerextrating; set => _issuerextrating = value; }
        public string Extrating { get => _extrating; set => _extrating = value; }
        public string Settlementspeed { get => _settlementspeed; set => _settlementspeed = value; }
        public string Settlementdate { get => _settlementdate; set => _settlementdate = value; }
        public string Tradetime2 { get => _tradetime2; set => _tradetime2 = value; }
        public string LastpxStr { get => _lastpxStr; set => _lastpxStr = value; }
        public string LastqtyStr { get => _lastqtyStr; set => _lastqtyStr = value; }
    }
}

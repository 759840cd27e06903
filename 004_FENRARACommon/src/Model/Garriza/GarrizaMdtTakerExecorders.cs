/*
 * Holds one execution record as a flat set of string and decimal properties, each a direct get/set
 * over its own private field with no validation, conversion or cross-field logic. A new instance
 * has every string null and every decimal 0, so an unset amount reads as 0. Property names match
 * their fields without the leading underscore.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class GarrizaMdtTakerExecorders
    {
        /// <summary>
        /// Backing fields, one per public property and touched only by that property's accessors;
        /// all values are text except the four decimal amounts.
        /// </summary>
        private string _clordid;
        private string _orderid;
        /// <summary>
        /// _execid and _venueexecid are separate fields; setting one never updates the other.
        /// </summary>
        private string _execid;
        private string _venueexecid;
        private string _venueid;
        private string _venuetypegw;
        private string _venues;
        private string _counterpartyid;
        private string _counterpartyname;
        private string _counterpartysubid;
        private string _counterpartysubname;
        private string _partyid;
        private string _username;
        private string _securityid;
        private string _symbol;
        private string _symboltype;
        private string _marketindicator;
        /// <summary>
        /// Decimal amounts default to 0m, so a record built without them cannot be told apart from
        /// one whose price or quantity is truly zero.
        /// </summary>
        private decimal _price;
        private decimal _qty;
        private string _exectype;
        private string _orderstatus;
        private string _terminal;
        /// <summary>
        /// _yield is held as text even though the neighbouring prices are decimal, so numeric use
        /// requires the caller to parse it.
        /// </summary>
        private string _yield;
        private decimal _netprice;
        private string _remark;
        private string _ip;
        /// <summary>
        /// Time stamps here and below are strings; the class checks no format and no ordering
        /// between create and update times.
        /// </summary>
        private string _createtime;
        private string _updatetime;
        /// <summary>
        /// The five inf slots are treated identically and never read by this class.
        /// </summary>
        private string _inf1;
        private string _inf2;
        private string _inf3;
        private string _inf4;
        private string _inf5;
        private string _firmflag;
        private string _wholeflag;
        private string _partyname;
        private string _partysubname;
        private string _settltype;
        private string _side;
        private string _timeinforce;
        private string _ordtype;
        /// <summary>
        /// _dirtyprice is a decimal kept apart from _netprice; nothing here derives one from the
        /// other.
        /// </summary>
        private decimal _dirtyprice;
        /// <summary>
        /// Transaction, trade and settlement dates are free text with no parsing.
        /// </summary>
        private string _transacttime;
        private string _tradedate;
        private string _settldate;

        /// <summary>
        /// Like every property below, the getter returns the field unchanged and the setter stores
        /// any value, null included.
        /// </summary>
        public string clordid
        {
            get { return _clordid; }
            set { _clordid = value; }
        }
        public string orderid
        {
            get { return _orderid; }
            set { _orderid = value; }
        }
        public string execid
        {
            get { return _execid; }
            set { _execid = value; }
        }
        public string venueexecid
        {
            get { return _venueexecid; }
            set { _venueexecid = value; }
        }
        public string venueid
        {
            get { return _venueid; }
            set { _venueid = value; }
        }
        public string venuetypegw
        {
            get { return _venuetypegw; }
            set { _venuetypegw = value; }
        }
        public string venues
        {
            get { return _venues; }
            set { _venues = value; }
        }
        public string counterpartyid
        {
            get { return _counterpartyid; }
            set { _counterpartyid = value; }
        }
        public string counterpartyname
        {
            get { return _counterpartyname; }
            set { _counterpartyname = value; }
        }
        public string counterpartysubid
        {
            get { return _counterpartysubid; }
            set { _counterpartysubid = value; }
        }
        public string counterpartysubname
        {
            get { return _counterpartysubname; }
            set { _counterpartysubname = value; }
        }
        public string partyid
        {
            get { return _partyid; }
            set { _partyid = value; }
        }
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }
        public string securityid
        {
            get { return _securityid; }
            set { _securityid = value; }
        }
        public string symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }
        public string symboltype
        {
            get { return _symboltype; }
            set { _symboltype = value; }
        }
        public string marketindicator
        {
            get { return _marketindicator; }
            set { _marketindicator = value; }
        }
        /// <summary>
        /// Decimal properties take no string, so text from a message must be converted before
        /// assignment, and a value never assigned reads back as 0m.
        /// </summary>
        public decimal price
        {
            get { return _price; }
            set { _price = value; }
        }
        public decimal qty
        {
            get { return _qty; }
            set { _qty = value; }
        }
        public string exectype
        {
            get { return _exectype; }
            set { _exectype = value; }
        }
        public string orderstatus
        {
            get { return _orderstatus; }
            set { _orderstatus = value; }
        }
        public string terminal
        {
            get { return _terminal; }
            set { _terminal = value; }
        }
        /// <summary>
        /// Returned as stored, so an empty or non-numeric string passes through unchanged.
        /// </summary>
        public string yield
        {
            get { return _yield; }
            set { _yield = value; }
        }
        public decimal netprice
        {
            get { return _netprice; }
            set { _netprice = value; }
        }
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }
        public string createtime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }
        public string updatetime
        {
            get { return _updatetime; }
            set { _updatetime = value; }
        }
        public string inf1
        {
            get { return _inf1; }
            set { _inf1 = value; }
        }
        public string inf2
        {
            get { return _inf2; }
            set { _inf2 = value; }
        }
        public string inf3
        {
            get { return _inf3; }
            set { _inf3 = value; }
        }
        public string inf4
        {
            get { return _inf4; }
            set { _inf4 = value; }
        }
        public string inf5
        {
            get { return _inf5; }
            set { _inf5 = value; }
        }
        /// <summary>
        /// firmflag and wholeflag are strings, so their values are whatever text the caller
        /// assigns.
        /// </summary>
        public string firmflag
        {
            get { return _firmflag; }
            set { _firmflag = value; }
        }
        public string wholeflag
        {
            get { return _wholeflag; }
            set { _wholeflag = value; }
        }
        public string partyname
        {
            get { return _partyname; }
            set { _partyname = value; }
        }
        public string partysubname
        {
            get { return _partysubname; }
            set { _partysubname = value; }
        }
        public string settltype
        {
            get { return _settltype; }
            set { _settltype = value; }
        }
        public string side
        {
            get { return _side; }
            set { _side = value; }
        }
        public string timeinforce
        {
            get { return _timeinforce; }
            set { _timeinforce = value; }
        }
        public string ordtype
        {
            get { return _ordtype; }
            set { _ordtype = value; }
        }
        /// <summary>
        /// Assigned independently of price and netprice; no consistency between them is enforced.
        /// </summary>
        public decimal dirtyprice
        {
            get { return _dirtyprice; }
            set { _dirtyprice = value; }
        }
        public string transacttime
        {
            get { return _transacttime; }
            set { _transacttime = value; }
        }
        public string tradedate
        {
            get { return _tradedate; }
            set { _tradedate = value; }
        }
        public string settldate
        {
            get { return _settldate; }
            set { _settldate = value; }
        }
    }
}

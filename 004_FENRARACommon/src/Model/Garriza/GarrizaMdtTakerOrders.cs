/*
 * Holds one order record as a flat set of string and decimal properties, each a direct get/set
 * over a private field with no validation or derived values. A new instance has all strings null
 * and the eight decimal amounts at 0. Every property name matches its field without the
 * underscore, except NetPrice, whose case differs from _netprice and from the lower-case style of
 * the rest.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class GarrizaMdtTakerOrders
    {

        /// <summary>
        /// Backing fields, one per property; only the accessors below read or write them.
        /// </summary>
        private string _clordid;
        private string _orderid;
        private string _strategyorderid;
        private string _quoteid;
        private string _mdreqid;
        private string _venuetypegw;
        private string _venues;
        private string _securityid;
        private string _symbol;
        private string _symboltype;
        private string _marketindicator;
        private string _partyid;
        private string _username;
        private string _orderstatus;
        private string _side;
        /// <summary>
        /// price, slippage and orderqty are decimals defaulting to 0m; slippage is stored as given
        /// and never applied to price here.
        /// </summary>
        private decimal _price;
        private decimal _slippage;
        private decimal _orderqty;
        private string _ordtype;
        private string _settltype;
        private string _currency;
        private string _tradedate;
        /// <summary>
        /// _validuntitime and the other times are strings, so expiry is neither checked nor
        /// compared by this class.
        /// </summary>
        private string _validuntitime;
        private string _timeinforce;
        private string _terminal;
        /// <summary>
        /// The three rejecter fields are independent strings; setting a code does not require a
        /// reason.
        /// </summary>
        private string _rejecter;
        private string _rejectercode;
        private string _rejecterreason;
        /// <summary>
        /// _executionqty is kept apart from _matchqty and _openqty; none is computed from another
        /// or from _orderqty.
        /// </summary>
        private decimal _executionqty;
        private string _ip;
        private string _remark;
        private string _createtime;
        private string _updatetime;
        /// <summary>
        /// Five interchangeable string slots the class never interprets.
        /// </summary>
        private string _inf1;
        private string _inf2;
        private string _inf3;
        private string _inf4;
        private string _inf5;
        private string _clearingmethod;
        private string _deliverytype;
        private string _counterpartyid;
        private string _counterpartyname;
        private string _counterpartysubid;
        private string _counterpartysubname;
        private string _firmflag;
        private string _wholeflag;
        /// <summary>
        /// _firmtonontime, _ocovenues and _riskmanualck are free text like the flags above them.
        /// </summary>
        private string _firmtonontime;
        private string _ocovenues;
        private string _riskmanualck;
        private string _exectype;
        /// <summary>
        /// These quantities default to 0m, so an unset quantity reads as zero; the class keeps no
        /// rule such as their sum matching _orderqty.
        /// </summary>
        private decimal _openqty;
        private decimal _cancelledqty;
        private decimal _matchqty;
        /// <summary>
        /// Exposed through NetPrice rather than a lower-case netprice property.
        /// </summary>
        private decimal _netprice;
        private string _partysubname;
        

        /// <summary>
        /// Declared ahead of the others but behaves like every property here: the getter returns
        /// the field and the setter stores any value, null included.
        /// </summary>
        public string partysubname
        {
            get { return _partysubname; }
            set { _partysubname = value; }
        }        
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
        public string strategyorderid
        {
            get { return _strategyorderid; }
            set { _strategyorderid = value; }
        }
        public string quoteid
        {
            get { return _quoteid; }
            set { _quoteid = value; }
        }
        public string mdreqid
        {
            get { return _mdreqid; }
            set { _mdreqid = value; }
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
        public string orderstatus
        {
            get { return _orderstatus; }
            set { _orderstatus = value; }
        }
        public string side
        {
            get { return _side; }
            set { _side = value; }
        }
        /// <summary>
        /// The only property with a capitalised name; code or mappings that match members by exact
        /// name must use NetPrice, not netprice.
        /// </summary>
        public decimal NetPrice
        {
            get { return _netprice; }
            set { _netprice = value; }
        }
        public decimal price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// Any sign or magnitude is accepted.
        /// </summary>
        public decimal slippage
        {
            get { return _slippage; }
            set { _slippage = value; }
        }
        /// <summary>
        /// Stored as given; zero or negative quantities are not rejected.
        /// </summary>
        public decimal orderqty
        {
            get { return _orderqty; }
            set { _orderqty = value; }
        }
        public string ordtype
        {
            get { return _ordtype; }
            set { _ordtype = value; }
        }
        public string settltype
        {
            get { return _settltype; }
            set { _settltype = value; }
        }
        public string currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        public string tradedate
        {
            get { return _tradedate; }
            set { _tradedate = value; }
        }
        public string validuntitime
        {
            get { return _validuntitime; }
            set { _validuntitime = value; }
        }
        public string timeinforce
        {
            get { return _timeinforce; }
            set { _timeinforce = value; }
        }
        public string terminal
        {
            get { return _terminal; }
            set { _terminal = value; }
        }
        public string rejecter
        {
            get { return _rejecter; }
            set { _rejecter = value; }
        }
        public string rejectercode
        {
            get { return _rejectercode; }
            set { _rejectercode = value; }
        }
        public string rejecterreason
        {
            get { return _rejecterreason; }
            set { _rejecterreason = value; }
        }
        /// <summary>
        /// Set separately from matchqty; updating one leaves the other unchanged.
        /// </summary>
        public decimal executionqty
        {
            get { return _executionqty; }
            set { _executionqty = value; }
        }
        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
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
        public string clearingmethod
        {
            get { return _clearingmethod; }
            set { _clearingmethod = value; }
        }
        public string deliverytype
        {
            get { return _deliverytype; }
            set { _deliverytype = value; }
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
        public string firmtonontime
        {
            get { return _firmtonontime; }
            set { _firmtonontime = value; }
        }
        public string ocovenues
        {
            get { return _ocovenues; }
            set { _ocovenues = value; }
        }
        public string riskmanualck
        {
            get { return _riskmanualck; }
            set { _riskmanualck = value; }
        }
        public string exectype
        {
            get { return _exectype; }
            set { _exectype = value; }
        }
        /// <summary>
        /// openqty, cancelledqty and matchqty are set one by one; changing any of them does not
        /// adjust the others.
        /// </summary>
        public decimal openqty
        {
            get { return _openqty; }
            set { _openqty = value; }
        }
        public decimal cancelledqty
        {
            get { return _cancelledqty; }
            set { _cancelledqty = value; }
        }
        public decimal matchqty
        {
            get { return _matchqty; }
            set { _matchqty = value; }
        }
    }
}

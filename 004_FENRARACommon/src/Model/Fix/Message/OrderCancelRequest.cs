/*
 * Typed view of an order-cancel message. Each property reads and writes one entry of the inherited
 * field store through Get and Put, keyed by MessageDictionary.Fields, so the class declares no
 * fields of its own. The constructor stamps the header's MsgType, callers set the properties they
 * need, and Clone builds a copy with its own cloned header and trailer. Values of every kind,
 * including prices, quantities, yields and times, travel as strings, and reads pass through
 * DataTypeConverter.ToString.
 */
namespace FENRARA.Common.Model.Fix.Message   
{
    public class OrderCancelRequest : FixMessage
    {
        // ctors
        public OrderCancelRequest()
        {
            // This runs after the base constructor, which is why the inherited StandardHeader can
            // be written here; Clone's initializer later replaces this header with a copy of the
            // source's, so a clone keeps the source's MsgType.
            this.StandardHeader.MsgType = "F"; //F-OrderRequestCancel
        }

        #region 属性Performery
        /// <summary>
        /// Every property in this region follows one pattern: the getter fetches the entry for its
        /// MessageDictionary key and passes it through DataTypeConverter.ToString, and the setter
        /// hands the string to Put. This class does no parsing, trimming or range checks, so
        /// numeric and time values stay text and their format is the caller's concern.
        /// </summary>
        public string VenueTypeGW
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        public string Venues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Venues)); }
            set { Put(MessageDictionary.Fields.Venues, value); }
        }

        public string MarketIndicator
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MarketIndicator)); }
            set { Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        /// <summary>
        /// Under the FIX convention this message follows, ClOrdID identifies this cancel request
        /// itself, while OrigClOrdID refers to the earlier order being cancelled.
        /// </summary>
        public string ClOrdID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ClOrdID)); }
            set { Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        /// <summary>
        /// Kept under its own key, separate from ClOrdID; Clone copies both, so a cloned request
        /// still points at the same original order unless OrigClOrdID is reassigned.
        /// </summary>
        public string OrigClOrdID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrigClOrdID)); }
            set { Put(MessageDictionary.Fields.OrigClOrdID, value); }
        }

        public string OrderID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderID)); }
            set { Put(MessageDictionary.Fields.OrderID, value); }
        }

        public string QuoteID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuoteID)); }
            set { Put(MessageDictionary.Fields.QuoteID, value); }
        }

        public string QuoteType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuoteType)); }
            set { Put(MessageDictionary.Fields.QuoteType, value); }
        }

        public string AlgoName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.AlgoName)); }
            set { Put(MessageDictionary.Fields.AlgoName, value); }
        }

        public string ValidUntilTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ValidUntilTime)); }
            set { Put(MessageDictionary.Fields.ValidUntilTime, value); }
        }

        /// <summary>
        /// Held as plain text like ValidUntilTime, and Clone copies it unchanged, so a clone
        /// carries the source's timestamp until a caller sets a new one.
        /// </summary>
        public string TransactTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TransactTime)); }
            set { Put(MessageDictionary.Fields.TransactTime, value); }
        }

        public string SecurityID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SecurityID)); }
            set { Put(MessageDictionary.Fields.SecurityID, value); }
        }

        public string Symbol
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Symbol)); }
            set { Put(MessageDictionary.Fields.Symbol, value); }
        }

        public string Side
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Side)); }
            set { Put(MessageDictionary.Fields.Side, value); }
        }

        /// <summary>
        /// Price, NetPrice and Yield each have a companion property with a 2 suffix, as OrderQty
        /// has OrderQty2; each pair is stored under two distinct keys, and nothing in this class
        /// keeps the two members of a pair consistent with each other.
        /// </summary>
        public string Price
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Price)); }
            set { Put(MessageDictionary.Fields.Price, value); }
        }

        public string Price2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Price2)); }
            set { Put(MessageDictionary.Fields.Price2, value); }
        }

        public string NetPrice
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.NetPrice)); }
            set { Put(MessageDictionary.Fields.NetPrice, value); }
        }

        public string NetPrice2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.NetPrice2)); }
            set { Put(MessageDictionary.Fields.NetPrice2, value); }
        }

        public string Yield
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Yield)); }
            set { Put(MessageDictionary.Fields.Yield, value); }
        }

        public string Yield2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Yield2)); }
            set { Put(MessageDictionary.Fields.Yield2, value); }
        }

        public string OrderQty
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderQty)); }
            set { Put(MessageDictionary.Fields.OrderQty, value); }
        }

        public string OrderQty2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderQty2)); }
            set { Put(MessageDictionary.Fields.OrderQty2, value); }
        }

        /// <summary>
        /// PartyID, PartyName, PartySubID and PartySubName are four independent keys, as are UserID
        /// and UserName; setting an id does not fill its name.
        /// </summary>
        public string PartyID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartyID)); }
            set { Put(MessageDictionary.Fields.PartyID, value); }
        }

        public string PartyName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartyName)); }
            set { Put(MessageDictionary.Fields.PartyName, value); }
        }

        public string PartySubID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartySubID)); }
            set { Put(MessageDictionary.Fields.PartySubID, value); }
        }

        public string PartySubName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartySubName)); }
            set { Put(MessageDictionary.Fields.PartySubName, value); }
        }

        public string UserID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.UserID)); }
            set { Put(MessageDictionary.Fields.UserID, value); }
        }

        public string UserName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.UserName)); }
            set { Put(MessageDictionary.Fields.UserName, value); }
        }

        public string BizType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.BizType)); }
            set { Put(MessageDictionary.Fields.BizType, value); }
        }

        /// <summary>
        /// Info1 to Info5 are free-form string slots, each with its own key; nothing in this class
        /// gives them any meaning.
        /// </summary>
        public string Info1
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info1)); }
            set { Put(MessageDictionary.Fields.Info1, value); }
        }

        public string Info2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info2)); }
            set { Put(MessageDictionary.Fields.Info2, value); }
        }

        public string Info3
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info3)); }
            set { Put(MessageDictionary.Fields.Info3, value); }
        }

        public string Info4
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info4)); }
            set { Put(MessageDictionary.Fields.Info4, value); }
        }

        public string Info5
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info5)); }
            set { Put(MessageDictionary.Fields.Info5, value); }
        }
        #endregion

        /// <summary>
        /// The object initializer runs after the constructor. The constructor first stamps MsgType,
        /// then the header is replaced by a copy of this one's and each property is read through
        /// its getter and written through its setter. Only the header, the trailer and the
        /// properties listed here carry over, so a new property must be added to the initializer or
        /// clones will lose it.
        /// </summary>
        public OrderCancelRequest Clone()
        {
            OrderCancelRequest clone = new OrderCancelRequest()
            {
                StandardHeader = this.StandardHeader.Clone(),
                StandardTrailer = this.StandardTrailer.Clone(),
                VenueTypeGW = this.VenueTypeGW,
                Venues = this.Venues,
                MarketIndicator = this.MarketIndicator,
                ClOrdID = this.ClOrdID,
                OrigClOrdID = this.OrigClOrdID,
                OrderID = this.OrderID,
                QuoteID = this.QuoteID,
                QuoteType = this.QuoteType,
                AlgoName = this.AlgoName,
                ValidUntilTime = this.ValidUntilTime,
                TransactTime = this.TransactTime,
                SecurityID = this.SecurityID,
                Symbol = this.Symbol,
                Side = this.Side,
                Price = this.Price,
                Price2 = this.Price2,
                NetPrice = this.NetPrice,
                NetPrice2 = this.NetPrice2,
                Yield = this.Yield,
                Yield2 = this.Yield2,
                OrderQty = this.OrderQty,
                OrderQty2 = this.OrderQty2,
                PartyID = this.PartyID,
                PartyName = this.PartyName,
                PartySubID = this.PartySubID,
                PartySubName = this.PartySubName,
                UserID = this.UserID,
                UserName = this.UserName,
                BizType = this.BizType,
                Info1 = this.Info1,
                Info2 = this.Info2,
                Info3 = this.Info3,
                Info4 = this.Info4,
                Info5 = this.Info5
            };
            return clone;
        }
    }
}

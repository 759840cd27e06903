using System;

namespace FENRARA.Common.Model.Fix.Message
{
    /// <summary>
    /// The class declares no fields of its own, so whatever serialization carries comes from the
    /// inherited store and header objects.
    /// </summary>
    [Serializable]
    public class MarketDataRequest : FixMessage
    {
        /// <summary>
        /// The message type is set here. A Clone or object initializer that assigns StandardHeader
        /// afterwards replaces this header with the one assigned (Clone assigns a copy).
        /// </summary>
        public MarketDataRequest()
        {
            // "V" is the FIX MsgType for a market data request; base constructors run before this
            // body, so the header it writes to must already exist by then.
            this.StandardHeader.MsgType = "V";
        }

        /// <summary>
        /// Every property below follows this pattern: the getter fetches the raw value under its
        /// key and converts it with DataTypeConverter.ToString, so whatever type was stored comes
        /// back as a string, and the setter hands the string to Put under that same key.
        /// </summary>
        public string VenueTypeGW
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { this.Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        public string Venues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Venues)); }
            set { this.Put(MessageDictionary.Fields.Venues, value); }
        }

        public string MDBookType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDBookType)); }
            set { this.Put(MessageDictionary.Fields.MDBookType, value); }
        }

        public string SubscriptionRequestType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SubscriptionRequestType)); }
            set { this.Put(MessageDictionary.Fields.SubscriptionRequestType, value); }
        }

        public string ClOrdID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClOrdID)); }
            set { this.Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        public string MDReqID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDReqID)); }
            set { this.Put(MessageDictionary.Fields.MDReqID, value); }
        }

        public string MarketIndicator
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MarketIndicator)); }
            set { this.Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        public string SecurityID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SecurityID)); }
            set { this.Put(MessageDictionary.Fields.SecurityID, value); }
        }

        public string Symbol
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Symbol)); }
            set { this.Put(MessageDictionary.Fields.Symbol, value); }
        }
        //报价状态
        public string QuoteStatus
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteStatus)); }
            set { this.Put(MessageDictionary.Fields.QuoteStatus, value); }
        }

        public string SettlType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SettlType)); }
            set { this.Put(MessageDictionary.Fields.SettlType, value); }
        }

        public string Side
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Side)); }
            set { this.Put(MessageDictionary.Fields.Side, value); }
        }

        /// <summary>
        /// The quantity is carried as a string; no numeric check or parse happens here, so callers
        /// must validate and parse it.
        /// </summary>
        public string OrderQty
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrderQty)); }
            set { this.Put(MessageDictionary.Fields.OrderQty, value); }
        }

        public string DeliveryType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DeliveryType)); }
            set { this.Put(MessageDictionary.Fields.DeliveryType, value); }
        }

        public string ClearingMethod
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClearingMethod)); }
            set { this.Put(MessageDictionary.Fields.ClearingMethod, value); }
        }

        /// <summary>
        /// ValidUntilTime and TransactTime are plain strings whose format is whatever the caller
        /// stored; nothing here parses or checks them.
        /// </summary>
        public string ValidUntilTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ValidUntilTime)); }
            set { this.Put(MessageDictionary.Fields.ValidUntilTime, value); }
        }

        public string TransactTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TransactTime)); }
            set { this.Put(MessageDictionary.Fields.TransactTime, value); }
        }

        public string PartyID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyID)); }
            set { this.Put(MessageDictionary.Fields.PartyID, value); }
        }
        //票面塞子账户ID
        public string PartySubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartySubID)); }
            set { this.Put(MessageDictionary.Fields.PartySubID, value); }
        }

        /// <summary>
        /// MarkerID has a key of its own, separate from PartyID and PartySubID, so setting one
        /// never touches the others.
        /// </summary>
        public string MarkerID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MarkerID)); }
            set { this.Put(MessageDictionary.Fields.MarkerID, value); }
        }

        /// <summary>
        /// Info1 to Info5 are five separate keys with no meaning enforced by this class; Clone
        /// copies each like any other property.
        /// </summary>
        public string Info1
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info1)); }
            set { this.Put(MessageDictionary.Fields.Info1, value); }
        }

        public string Info2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info2)); }
            set { this.Put(MessageDictionary.Fields.Info2, value); }
        }

        public string Info3
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info3)); }
            set { this.Put(MessageDictionary.Fields.Info3, value); }
        }

        public string Info4
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info4)); }
            set { this.Put(MessageDictionary.Fields.Info4, value); }
        }

        public string Info5
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info5)); }
            set { this.Put(MessageDictionary.Fields.Info5, value); }
        }

		/// <summary>
		/// Every listed property is assigned on the copy whether or not the source ever set it, and
		/// each value passes through the getter, so the copy holds its DataTypeConverter.ToString
		/// form. A value stored under a key that no property here exposes is not carried over, so a
		/// new property must also be added to this initializer.
		/// </summary>
		public MarketDataRequest Clone()
		{
			return new MarketDataRequest
			{
				StandardHeader = StandardHeader.Clone(),
				StandardTrailer = StandardTrailer.Clone(),
				VenueTypeGW = VenueTypeGW,
				Venues = Venues,
				MDBookType = MDBookType,
				SubscriptionRequestType = SubscriptionRequestType,
				ClOrdID = ClOrdID,
				MDReqID = MDReqID,
				MarketIndicator = MarketIndicator,
				SecurityID = SecurityID,
				Symbol = Symbol,
				QuoteStatus = QuoteStatus,
				SettlType = SettlType,
				Side = Side,
				OrderQty = OrderQty,
				DeliveryType = DeliveryType,
				ClearingMethod = ClearingMethod,
				ValidUntilTime = ValidUntilTime,
				TransactTime = TransactTime,
				PartyID = PartyID,
				PartySubID = PartySubID,
				MarkerID = MarkerID,
				Info1 = Info1,
				Info2 = Info2,
				Info3 = Info3,
				Info4 = Info4,
				Info5 = Info5,
			};
		}
	}
}

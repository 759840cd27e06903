using System;

namespace FENRARA.Common.Model.Fix.Message
{
    [Serializable]
    public class MarketDataRequestReject : FixMessage
    {
        public MarketDataRequestReject()
        {
            // "Y" is the FIX MsgType for a market data request reject; it is written into the
            // header the base class already created, and Clone's header copy overwrites it.
            this.StandardHeader.MsgType = "Y";
        }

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

        /// <summary>
        /// MDReqID and ClOrdID are stored under separate keys and read and written independently;
        /// neither is derived from the other.
        /// </summary>
        public string MDReqID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDReqID)); }
            set { this.Put(MessageDictionary.Fields.MDReqID, value); }
        }

        public string ClOrdID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClOrdID)); }
            set { this.Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        public string MDBookType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDBookType)); }
            set { this.Put(MessageDictionary.Fields.MDBookType, value); }
        }

        /// <summary>
        /// The reason is a string like every other field here; no set of allowed codes is checked,
        /// so the stored value comes back as given, after string conversion.
        /// </summary>
        public string MDReqRejReason
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDReqRejReason)); }
            set { this.Put(MessageDictionary.Fields.MDReqRejReason, value); }
        }

        public string RejectText
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RejectText)); }
            set { this.Put(MessageDictionary.Fields.RejectText, value); }
        }

        public string TransactTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TransactTime)); }
            set { this.Put(MessageDictionary.Fields.TransactTime, value); }
        }

        /// <summary>
        /// Party and counterparty each have an ID, a name, a sub-ID and a sub-name: eight
        /// independent keys, with no consistency kept between an ID and its name.
        /// </summary>
        public string PartyID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyID)); }
            set { this.Put(MessageDictionary.Fields.PartyID, value); }
        }

        public string PartyName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyName)); }
            set { this.Put(MessageDictionary.Fields.PartyName, value); }
        }

        public string PartySubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartySubID)); }
            set { this.Put(MessageDictionary.Fields.PartySubID, value); }
        }

        public string PartySubName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartySubName)); }
            set { this.Put(MessageDictionary.Fields.PartySubName, value); }
        }

        public string CounterPartyID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyID)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyID, value); }
        }

        public string CounterPartyName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyName)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyName, value); }
        }

        public string CounterPartySubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartySubID)); }
            set { this.Put(MessageDictionary.Fields.CounterPartySubID, value); }
        }

        public string CounterPartySubName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartySubName)); }
            set { this.Put(MessageDictionary.Fields.CounterPartySubName, value); }
        }

        /// <summary>
        /// Info1 to Info5 are generic slots under separate keys; this class attaches no meaning to
        /// them.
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
		/// Header and trailer are replaced with clones of this message's, and every property is
		/// read through its getter and written through its setter, even when unset on the source.
		/// Values under keys that no property here exposes are not copied.
		/// </summary>
		public MarketDataRequestReject Clone()
		{
			return new MarketDataRequestReject
			{
				StandardHeader = StandardHeader.Clone(),
				StandardTrailer = StandardTrailer.Clone(),
				VenueTypeGW = VenueTypeGW,
				Venues = Venues,
				MDReqID = MDReqID,
				ClOrdID = ClOrdID,
				MDBookType = MDBookType,
				MDReqRejReason = MDReqRejReason,
				RejectText = RejectText,
				TransactTime = TransactTime,
				PartyID = PartyID,
				PartyName = PartyName,
				PartySubID = PartySubID,
				PartySubName = PartySubName,
				CounterPartyID = CounterPartyID,
				CounterPartyName = CounterPartyName,
				CounterPartySubID = CounterPartySubID,
				CounterPartySubName = CounterPartySubName,
				Info1 = Info1,
				Info2 = Info2,
				Info3 = Info3,
				Info4 = Info4,
				Info5 = Info5,
			};
		}
	}
}

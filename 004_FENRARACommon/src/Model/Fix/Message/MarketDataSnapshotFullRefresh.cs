using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Fix.Message
{
    [Serializable]
    public class MarketDataSnapshotFullRefresh : FixMessage
    {
        /// <summary>
        /// Key under which the entry list is stored; as a field initializer it is read from
        /// MessageDictionary.Fields before the constructor body runs. Being an instance field of a
        /// serializable class, it is serialized with each object.
        /// </summary>
        private readonly string GROUP_NoMDEntries = MessageDictionary.Fields.NoMDEntries;
        /// <summary>
        /// "W" below is the FIX MsgType for a market data snapshot full refresh.
        /// </summary>
        public MarketDataSnapshotFullRefresh()
        {
            // The message type is set at construction. A Clone that assigns StandardHeader
            // afterwards overrides it with a copy of the source header.
            this.StandardHeader.MsgType = "W";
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

        public string MDBookType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDBookType)); }
            set { this.Put(MessageDictionary.Fields.MDBookType, value); }
        }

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

        public string CCDCValuation
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CCDCValuation)); }
            set { this.Put(MessageDictionary.Fields.CCDCValuation, value); }
        }

        /// <summary>
        /// SendingTime and LocalTime sit under their own keys as plain strings; nothing here fills,
        /// parses or compares them.
        /// </summary>
        public string SendingTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SendingTime)); }
            set { this.Put(MessageDictionary.Fields.SendingTime, value); }
        }

        public string LocalTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.LocalTime)); }
            set { this.Put(MessageDictionary.Fields.LocalTime, value); }
        }

        /// <summary>
        /// Unlike the scalars, the getter does no string conversion: it casts the stored object
        /// with as, so anything that is not a List&lt;GNoMDEntries&gt;, including null, yields
        /// null, and callers must check before iterating. The setter hands the list object itself
        /// to Put.
        /// </summary>
        public List<GNoMDEntries> NoMDEntries
        {
            get { return this.Get(this.GROUP_NoMDEntries) as List<GNoMDEntries>; }
            set { this.Put(this.GROUP_NoMDEntries, value); }
        }

        /// <summary>
        /// One entry of the repeating group. It has no constructor and sets no message type, so an
        /// entry is only a store whose properties use the same key-and-ToString pattern as the
        /// outer message. Keys such as MDReqID, VenueTypeGW and Venues exist on both levels, so an
        /// entry can hold values that differ from the outer message's.
        /// </summary>
        [Serializable]
        public class GNoMDEntries : BaseMessage
        {
            public string QuoteTransType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteTransType)); }
                set { this.Put(MessageDictionary.Fields.QuoteTransType, value); }
            }

            public string QuoteStatus
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteStatus)); }
                set { this.Put(MessageDictionary.Fields.QuoteStatus, value); }
            }

            public string FirmFlag
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.FirmFlag)); }
                set { this.Put(MessageDictionary.Fields.FirmFlag, value); }
            }

            public string MDEntryType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntryType)); }
                set { this.Put(MessageDictionary.Fields.MDEntryType, value); }
            }

            /// <summary>
            /// The level is a string, so ordering entries by it needs parsing first: compared as
            /// text, "10" sorts before "2".
            /// </summary>
            public string MDPriceLevel
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDPriceLevel)); }
                set { this.Put(MessageDictionary.Fields.MDPriceLevel, value); }
            }

            public string MDEntryID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntryID)); }
                set { this.Put(MessageDictionary.Fields.MDEntryID, value); }
            }

            public string MDReqID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDReqID)); }
                set { this.Put(MessageDictionary.Fields.MDReqID, value); }
            }

            public string QuantID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuantID)); }
                set { this.Put(MessageDictionary.Fields.QuantID, value); }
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
            /// Date and time of an entry are kept under separate keys; combining them into one
            /// timestamp is left to callers.
            /// </summary>
            public string MDEntryDate
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntryDate)); }
                set { this.Put(MessageDictionary.Fields.MDEntryDate, value); }
            }

            public string MDEntryTime
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntryTime)); }
                set { this.Put(MessageDictionary.Fields.MDEntryTime, value); }
            }

            public string ValidUntilTime
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ValidUntilTime)); }
                set { this.Put(MessageDictionary.Fields.ValidUntilTime, value); }
            }

            /// <summary>
            /// NetPrice, MDEntryPx, Yield and DirtyPrice are all strings with no numeric
            /// conversion, so a value such as "100.25" comes back in whatever form
            /// DataTypeConverter.ToString gives, and any arithmetic requires parsing by the caller.
            /// </summary>
            public string NetPrice
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.NetPrice)); }
                set { this.Put(MessageDictionary.Fields.NetPrice, value); }
            }

            public string MDEntryPx
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntryPx)); }
                set { this.Put(MessageDictionary.Fields.MDEntryPx, value); }
            }

            public string Yield
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Yield)); }
                set { this.Put(MessageDictionary.Fields.Yield, value); }
            }

            public string DirtyPrice
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DirtyPrice)); }
                set { this.Put(MessageDictionary.Fields.DirtyPrice, value); }
            }

            /// <summary>
            /// Quantities are strings too; nothing here keeps UnMatchQty, MDEntrySize and
            /// TradeVolume consistent with one another.
            /// </summary>
            public string UnMatchQty
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UnMatchQty)); }
                set { this.Put(MessageDictionary.Fields.UnMatchQty, value); }
            }

            //可成交量
            public string MDEntrySize
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDEntrySize)); }
                set { this.Put(MessageDictionary.Fields.MDEntrySize, value); }
            }

            public string TradeVolume
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TradeVolume)); }
                set { this.Put(MessageDictionary.Fields.TradeVolume, value); }
            }

            public string SettlType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SettlType)); }
                set { this.Put(MessageDictionary.Fields.SettlType, value); }
            }

            /// <summary>
            /// OrigSettlType has its own key next to SettlType, so setting one never changes the
            /// other.
            /// </summary>
            public string OrigSettlType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrigSettlType)); }
                set { this.Put(MessageDictionary.Fields.OrigSettlType, value); }
            }

            public string ClearingMethod
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClearingMethod)); }
                set { this.Put(MessageDictionary.Fields.ClearingMethod, value); }
            }

            public string DeliveryType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DeliveryType)); }
                set { this.Put(MessageDictionary.Fields.DeliveryType, value); }
            }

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
            /// The flag properties (InternalFlag, BargainFlag, OCOFlag, WholeFlag and FirmFlag) are
            /// strings rather than bools, so reading any of them as true or false is up to callers.
            /// </summary>
            public string InternalFlag
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InternalFlag)); }
                set { this.Put(MessageDictionary.Fields.InternalFlag, value); }
            }

            //是否含有自成交
            public string BargainFlag
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BargainFlag)); }
                set { this.Put(MessageDictionary.Fields.BargainFlag, value); }
            }

            public string OCOFlag
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OCOFlag)); }
                set { this.Put(MessageDictionary.Fields.OCOFlag, value); }
            }

            public string Text
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Text)); }
                set { this.Put(MessageDictionary.Fields.Text, value); }
            }

            public string UserID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UserID)); }
                set { this.Put(MessageDictionary.Fields.UserID, value); }
            }

            public string UserName
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UserName)); }
                set { this.Put(MessageDictionary.Fields.UserName, value); }
            }

            public string BizType
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BizType)); }
                set { this.Put(MessageDictionary.Fields.BizType, value); }
            }

            public string WholeFlag
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.WholeFlag)); }
                set { this.Put(MessageDictionary.Fields.WholeFlag, value); }
            }

            public string InstitutionID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InstitutionID)); }
                set { this.Put(MessageDictionary.Fields.InstitutionID, value); }
            }

            public string InstitutionName
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InstitutionName)); }
                set { this.Put(MessageDictionary.Fields.InstitutionName, value); }
            }

            /// <summary>
            /// Trader, institution, user and role each come as separate ID and name keys, with no
            /// link enforced between an ID and its name.
            /// </summary>
            public string TraderID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TraderID)); }
                set { this.Put(MessageDictionary.Fields.TraderID, value); }
            }

            public string TraderName
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TraderName)); }
                set { this.Put(MessageDictionary.Fields.TraderName, value); }
            }

            public string ShowTrader
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ShowTrader)); }
                set { this.Put(MessageDictionary.Fields.ShowTrader, value); }
            }

            public string RoleName
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RoleName)); }
                set { this.Put(MessageDictionary.Fields.RoleName, value); }
            }

            public string RoleID
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RoleID)); }
                set { this.Put(MessageDictionary.Fields.RoleID, value); }
            }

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
            /// BestPrice is the last property, and Clone copies it last; a property added to this
            /// class must also be added to Clone, or copies will lack it.
            /// </summary>
            public string BestPrice
            {
                get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BestPrice)); }
                set { this.Put(MessageDictionary.Fields.BestPrice, value); }
            }

			/// <summary>
			/// Copies the entry property by property into a new GNoMDEntries through getter and
			/// setter. Each value passes through DataTypeConverter.ToString, and every listed key
			/// is assigned even when unset on the source. Entries have no header or trailer copied
			/// here, and values under keys that no property exposes are left behind.
			/// </summary>
			public GNoMDEntries Clone()
			{
				return new GNoMDEntries
				{
					QuoteTransType = QuoteTransType,
					QuoteStatus = QuoteStatus,
					FirmFlag = FirmFlag,
					MDEntryType = MDEntryType,
					MDPriceLevel = MDPriceLevel,
					MDEntryID = MDEntryID,
					MDReqID = MDReqID,
					QuantID = QuantID,
					VenueTypeGW = VenueTypeGW,
					Venues = Venues,
					MDEntryDate = MDEntryDate,
					MDEntryTime = MDEntryTime,
					ValidUntilTime = ValidUntilTime,
					NetPrice = NetPrice,
					MDEntryPx = MDEntryPx,
					Yield = Yield,
					DirtyPrice = DirtyPrice,
					UnMatchQty = UnMatchQty,
					MDEntrySize = MDEntrySize,
					TradeVolume = TradeVolume,
					SettlType = SettlType,
					OrigSettlType = OrigSettlType,
					ClearingMethod = ClearingMethod,
					DeliveryType = DeliveryType,
					PartyID = PartyID,
					PartyName = PartyName,
					PartySubID = PartySubID,
					PartySubName = PartySubName,
					CounterPartyID = CounterPartyID,
					CounterPartyName = CounterPartyName,
					CounterPartySubID = CounterPartySubID,
					CounterPartySubName = CounterPartySubName,
					InternalFlag = InternalFlag,
					BargainFlag = BargainFlag,
					OCOFlag = OCOFlag,
					Text = Text,
					UserID = UserID,
					UserName = UserName,
					BizType = BizType,
					WholeFlag = WholeFlag,
					InstitutionID = InstitutionID,
					InstitutionName = InstitutionName,
					TraderID = TraderID,
					TraderName = TraderName,
					ShowTrader = ShowTrader,
					RoleName = RoleName,
					RoleID = RoleID,
					Info1 = Info1,
					Info2 = Info2,
					Info3 = Info3,
					Info4 = Info4,
					Info5 = Info5,
					BestPrice = BestPrice,
				};
			}
		}

		/// <summary>
		/// Scalars are copied by value through their properties, and the entry list is rebuilt, so
		/// the copy owns a new list of new entry objects.
		/// </summary>
		public MarketDataSnapshotFullRefresh Clone()
		{
			MarketDataSnapshotFullRefresh o = new MarketDataSnapshotFullRefresh();
			// The copy gets its own header and trailer, copied from the source's, and the
			// constructor's message type is overwritten by the source's.
			o.StandardHeader = this.StandardHeader.Clone();
			o.StandardTrailer = this.StandardTrailer.Clone();
			// Each scalar is read through its getter and written through its setter, so it reaches
			// the copy in its DataTypeConverter.ToString form, and each is assigned even if unset
			// on the source.
			o.VenueTypeGW = this.VenueTypeGW;
			o.Venues = this.Venues;
			o.MDBookType = this.MDBookType;
			o.MDReqID = this.MDReqID;
			o.ClOrdID = this.ClOrdID;
			o.MarketIndicator = this.MarketIndicator;
			o.SecurityID = this.SecurityID;
			o.Symbol = this.Symbol;
			o.CCDCValuation = this.CCDCValuation;
			o.SendingTime = this.SendingTime;
			o.LocalTime = this.LocalTime;

			// The copy always gets a list, even when the source has none: a source whose
			// NoMDEntries is null yields a copy with an empty list, so source and copy differ in
			// that case.
			o.NoMDEntries = new List<GNoMDEntries>();
			// The getter re-reads the stored object on each access; this check keeps the foreach
			// from throwing when the source has no list.
			if (this.NoMDEntries != null)
			{
				// Entries are cloned in list order, so a source holding A, B, C yields a copy
				// holding clones of A, B, C at the same positions; a null element in the source
				// list makes g.Clone() throw a NullReferenceException.
				foreach (GNoMDEntries g in this.NoMDEntries)
				{
					GNoMDEntries c = g.Clone();
					// The Add goes through the NoMDEntries getter, so it relies on the getter
					// returning the list stored just before the loop.
					o.NoMDEntries.Add(c);
				}
			}
			// The list and entry objects of the result are new; scalar strings may be the same
			// instances, but strings are immutable, so an edit to one message cannot show up in
			// the other through them.
			return o;
		}
	}
}

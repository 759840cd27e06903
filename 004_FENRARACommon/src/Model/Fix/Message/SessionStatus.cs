/*
 * Typed view of a session-status message that reads and writes its entries through the inherited
 * Get and Put, keyed by MessageDictionary.Fields. The constructor stamps the header's MsgType.
 * Callers then set session identity, network and trading-session status, the four session times
 * and free text. Clone rebuilds the message from these properties plus copies of the header and
 * trailer. Every value is carried as a string.
 */
namespace FENRARA.Common.Model.Fix.Message
{
    public class SessionStatus : FixMessage
    {
        #region SessionStatus fields

        /// <summary>
        /// Like every property here, the getter converts the stored entry with
        /// DataTypeConverter.ToString and the setter passes the string to Put; this class does no
        /// validation.
        /// </summary>
        public string TargetSessionId
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TargetSessionId)); }
            set { Put(MessageDictionary.Fields.TargetSessionId, value); }
        }

        public string NetStatus
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.NetStatus)); }
            set { Put(MessageDictionary.Fields.NetStatus, value); }
        }

        public string MarketIndicator
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MarketIndicator)); }
            set { Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        public string TradSesStatus
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TradSesStatus)); }
            set { Put(MessageDictionary.Fields.TradSesStatus, value); }
        }

        /// <summary>
        /// The four TradSes time properties are plain strings with no parsing, so neither their
        /// format nor their order relative to one another is checked here.
        /// </summary>
        public string TradSesStartTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TradSesStartTime)); }
            set { Put(MessageDictionary.Fields.TradSesStartTime, value); }
        }

        public string TradSesCloseTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TradSesCloseTime)); }
            set { Put(MessageDictionary.Fields.TradSesCloseTime, value); }
        }

        public string TradSesOpenTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TradSesOpenTime)); }
            set { Put(MessageDictionary.Fields.TradSesOpenTime, value); }
        }

        public string TradSesEndTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TradSesEndTime)); }
            set { Put(MessageDictionary.Fields.TradSesEndTime, value); }
        }

        public string VenueTypeGW
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        public string Text
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Text)); }
            set { Put(MessageDictionary.Fields.Text, value); }
        }
        #endregion

        // ctors
        public SessionStatus()
        {
            // This runs after the base constructor, so the inherited header is ready to write;
            // Clone's initializer then swaps in a copy of the source header, so a clone keeps the
            // source's MsgType.
            this.StandardHeader.MsgType = "IC4";
        }

        /// <summary>
        /// Copies the header, the trailer and every session field into a new instance; the header
        /// and trailer are copies of their own, not shared. A new field
        /// must be added here too, or clones will drop it.
        /// </summary>
        public SessionStatus Clone()
        {
            // Values pass through each getter and setter, so the clone holds the string form each
            // getter returns.
            SessionStatus clone = new SessionStatus()
            {
                StandardHeader = this.StandardHeader.Clone(),
                StandardTrailer = this.StandardTrailer.Clone(),
                TargetSessionId = this.TargetSessionId,
                NetStatus = this.NetStatus,
                MarketIndicator = this.MarketIndicator,
                TradSesStatus = this.TradSesStatus,
                TradSesStartTime = this.TradSesStartTime,
                TradSesCloseTime = this.TradSesCloseTime,
                TradSesOpenTime = this.TradSesOpenTime,
                TradSesEndTime = this.TradSesEndTime,
                VenueTypeGW = this.VenueTypeGW,
                Text = this.Text
            };
            return clone;
        }
    }
}

namespace FENRARA.Common.Model.Fix.Message
{
    /// <summary>
    /// Acknowledgement message for an execution. It exposes five of the Fields keys as string
    /// properties over the underlying Get and Put store.
    /// </summary>
    public class ExecutionAcknowledgement : FixMessage
    {
        public ExecutionAcknowledgement()
        {
            // The message type code for this message is set on every new instance. Clone later
            // replaces the whole header with a copy of the source's, so a clone's message type
            // comes from the source header.
            this.StandardHeader.MsgType = "BN";
        }
        public string VenueTypeGW
        {
            // Each getter reads the key through DataTypeConverter.ToString. Each setter stores the
            // value under the same Fields key, so a property and a direct Put on that key refer to
            // the same value.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { this.Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }
        public string Venues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Venues)); }
            set { this.Put(MessageDictionary.Fields.Venues, value); }
        }
        public string ClOrdID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClOrdID)); }
            set { this.Put(MessageDictionary.Fields.ClOrdID, value); }
        }
        public string ExecAckStatus
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecAckStatus)); }
            set { this.Put(MessageDictionary.Fields.ExecAckStatus, value); }
        }
        public string ExecID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecID)); }
            set { this.Put(MessageDictionary.Fields.ExecID, value); }
        }

        /// <summary>
        /// 克隆 BN 消息
        /// </summary>
        public ExecutionAcknowledgement Clone()
        {
            ExecutionAcknowledgement clone = new ExecutionAcknowledgement();
            // This replaces the header the constructor set up, including the message type set
            // there, with copies of the source's header and trailer, so a change to the clone's
            // header leaves the source as it is.
            clone.StandardHeader = this.StandardHeader.Clone();
            clone.StandardTrailer = this.StandardTrailer.Clone();
            // Values are copied through the five properties only. Any other key put on the source
            // message does not reach the clone.
            clone.VenueTypeGW = this.VenueTypeGW;
            clone.Venues = this.Venues;
            clone.ClOrdID = this.ClOrdID;
            clone.ExecAckStatus = this.ExecAckStatus;
            clone.ExecID = this.ExecID;
            return clone;
        }
    }
}

using System;
using Ats.Foundation;

namespace FENRARA.Common.Model.Fix.Message
{
    public class OrderCancelReject : FixMessage
    {
        public OrderCancelReject()
        {
            // "9" is the FIX MsgType for Order Cancel Reject. As in NewOrderSingle, StandardHeader
            // must be non-null by the time this body runs.
            StandardHeader.MsgType = "9";  
        }

        public String VenueTypeGW
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        public String Venues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Venues)); }
            set { Put(MessageDictionary.Fields.Venues, value); }
        }

        public String MarketIndicator
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MarketIndicator)); }
            set { Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        /// <summary>
        /// ClOrdID and OrderID are separate keys. ClOrdID shares its key with
        /// NewOrderSingle.ClOrdID, and OrderID is not declared in NewOrderSingle.
        /// </summary>
        public String ClOrdID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ClOrdID)); }
            set { Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        public String OrderID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderID)); }
            set { Put(MessageDictionary.Fields.OrderID, value); }
        }

        /// <summary>
        /// CxlRejReason and RejectText are plain strings, with no check that the reason is a
        /// defined code.
        /// </summary>
        public String CxlRejReason
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CxlRejReason)); }
            set { Put(MessageDictionary.Fields.CxlRejReason, value); }
        }

        public String RejectText
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.RejectText)); }
            set { Put(MessageDictionary.Fields.RejectText, value); }
        }

        public String TransactTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TransactTime)); }
            set { Put(MessageDictionary.Fields.TransactTime, value); }
        }

        public String Info1
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info1)); }
            set { Put(MessageDictionary.Fields.Info1, value); }
        }

        public String Info2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info2)); }
            set { Put(MessageDictionary.Fields.Info2, value); }
        }

        public String Info3
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info3)); }
            set { Put(MessageDictionary.Fields.Info3, value); }
        }

        public String Info4
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info4)); }
            set { Put(MessageDictionary.Fields.Info4, value); }
        }

        public String Info5
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Info5)); }
            set { Put(MessageDictionary.Fields.Info5, value); }
        }

        /// <summary>
        /// A new property added above must also be listed here, or copies will drop it.
        /// </summary>
        public OrderCancelReject Clone()
        {
            // As in NewOrderSingle.Clone, the initializer runs after the constructor. Assigning
            // StandardHeader replaces the "9" header with a copy of this instance's header. Only the fields
            // listed are carried into the copy.
            return new OrderCancelReject
            {
                StandardHeader = StandardHeader.Clone(),
                StandardTrailer = StandardTrailer.Clone(),
                VenueTypeGW = VenueTypeGW,
                Venues = Venues,
                MarketIndicator = MarketIndicator,
                ClOrdID = ClOrdID,
                OrderID = OrderID,
                CxlRejReason = CxlRejReason,
                RejectText = RejectText,
                TransactTime = TransactTime,
                Info1 = Info1,
                Info2 = Info2,
                Info3 = Info3,
                Info4 = Info4,
                Info5 = Info5
            };
        }

    }
}

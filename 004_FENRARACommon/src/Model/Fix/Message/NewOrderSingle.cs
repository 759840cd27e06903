using System;
using Ats.Foundation;

namespace FENRARA.Common.Model.Fix.Message
{
    public class NewOrderSingle : FixMessage
    {
        /// <summary>
        /// The base constructor runs before this body, so StandardHeader must already be non-null
        /// when the body runs; otherwise setting MsgType throws a NullReferenceException.
        /// </summary>
        public NewOrderSingle()
        {
            // "D" is the MsgType the FIX standard assigns to New Order Single. Every instance
            // created with new carries it before any field is set.
            StandardHeader.MsgType = "D";  
        }

        /// <summary>
        /// Each property follows the same rule: getter and setter name the same Fields key. If a
        /// key were changed in only one of the two, a value written through the setter would not be
        /// the one the getter returns. Values are never parsed or checked here, so whatever text a
        /// caller puts is what gets stored.
        /// </summary>
        public String VenueTypeGW
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenueTypeGW)); }
            set { Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        /// <summary>
        /// Venues, StrategyOrderVenues, SelfSelectVenues, CrossVenues and IocVenues each use a
        /// separate key. Setting one leaves the others untouched, and Clone copies each of them on
        /// its own.
        /// </summary>
        public String Venues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Venues)); }
            set { Put(MessageDictionary.Fields.Venues, value); }
        }

        public String StrategyOrderVenues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.StrategyOrderVenues)); }
            set { Put(MessageDictionary.Fields.StrategyOrderVenues, value); }
        }

        /// <summary>
        /// The property is spelled "Id" rather than "ID", matching its Fields key. Code searching
        /// for the "ID" spelling will not find it.
        /// </summary>
        public String StrategyOrderId
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.StrategyOrderId)); }
            set { Put(MessageDictionary.Fields.StrategyOrderId, value); }
        }

        public String MarketIndicator
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MarketIndicator)); }
            set { Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        public String QuoteID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuoteID)); }
            set { Put(MessageDictionary.Fields.QuoteID, value); }
        }

        public String MDReqID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MDReqID)); }
            set { Put(MessageDictionary.Fields.MDReqID, value); }
        }

        public String QuantID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuantID)); }
            set { Put(MessageDictionary.Fields.QuantID, value); }
        }

        public String Terminal
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Terminal)); }
            set { Put(MessageDictionary.Fields.Terminal, value); }
        }

        /// <summary>
        /// ValidUntilTime, FirmToNonTime and TransactTime are plain strings. This class imposes no
        /// date or time format, so writers and readers of these keys must agree on the text layout
        /// between themselves.
        /// </summary>
        public String ValidUntilTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ValidUntilTime)); }
            set { Put(MessageDictionary.Fields.ValidUntilTime, value); }
        }

        public String FirmToNonTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.FirmToNonTime)); }
            set { Put(MessageDictionary.Fields.FirmToNonTime, value); }
        }

        public String TransactTime
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TransactTime)); }
            set { Put(MessageDictionary.Fields.TransactTime, value); }
        }

        /// <summary>
        /// OrdType, QuoteType, QuoteTransType, OrdStatus and TimeInForce carry code values as free
        /// text. Nothing here restricts them to the codes the FIX standard defines for those
        /// fields.
        /// </summary>
        public String OrdType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrdType)); }
            set { Put(MessageDictionary.Fields.OrdType, value); }
        }

        public String QuoteType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuoteType)); }
            set { Put(MessageDictionary.Fields.QuoteType, value); }
        }

        public String QuoteTransType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.QuoteTransType)); }
            set { Put(MessageDictionary.Fields.QuoteTransType, value); }
        }

        public String OrdStatus
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrdStatus)); }
            set { Put(MessageDictionary.Fields.OrdStatus, value); }
        }

        public String TimeInForce
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TimeInForce)); }
            set { Put(MessageDictionary.Fields.TimeInForce, value); }
        }

        /// <summary>
        /// OrderCancelReject reads and writes the same MessageDictionary.Fields.ClOrdID key, so
        /// both message classes expose this identifier under one field key.
        /// </summary>
        public String ClOrdID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ClOrdID)); }
            set { Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        public String SecurityID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SecurityID)); }
            set { Put(MessageDictionary.Fields.SecurityID, value); }
        }

        public String Symbol
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Symbol)); }
            set { Put(MessageDictionary.Fields.Symbol, value); }
        }

        public String SecurityType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SecurityType)); }
            set { Put(MessageDictionary.Fields.SecurityType, value); }
        }

        public String Side
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Side)); }
            set { Put(MessageDictionary.Fields.Side, value); }
        }

        /// <summary>
        /// Prices are passed as text, for example "101.25", and are not converted to a number in
        /// this class. Price, Price2, NetPrice, NetPrice2, Yield and Yield2 are six independent
        /// keys.
        /// </summary>
        public String Price
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Price)); }
            set { Put(MessageDictionary.Fields.Price, value); }
        }

        public String Price2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Price2)); }
            set { Put(MessageDictionary.Fields.Price2, value); }
        }

        public String NetPrice
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.NetPrice)); }
            set { Put(MessageDictionary.Fields.NetPrice, value); }
        }

        public String NetPrice2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.NetPrice2)); }
            set { Put(MessageDictionary.Fields.NetPrice2, value); }
        }

        public String Yield
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Yield)); }
            set { Put(MessageDictionary.Fields.Yield, value); }
        }

        public String Yield2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.Yield2)); }
            set { Put(MessageDictionary.Fields.Yield2, value); }
        }

        /// <summary>
        /// OrderQty and OrderQty2 are separate keys holding quantities as strings, and no numeric
        /// range check happens here. A value such as "0" or "-5" is stored as given.
        /// </summary>
        public String OrderQty
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderQty)); }
            set { Put(MessageDictionary.Fields.OrderQty, value); }
        }

        public String OrderQty2
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrderQty2)); }
            set { Put(MessageDictionary.Fields.OrderQty2, value); }
        }

        public String ClearingMethod
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ClearingMethod)); }
            set { Put(MessageDictionary.Fields.ClearingMethod, value); }
        }

        public String SettlType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SettlType)); }
            set { Put(MessageDictionary.Fields.SettlType, value); }
        }

        public String DeliveryType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.DeliveryType)); }
            set { Put(MessageDictionary.Fields.DeliveryType, value); }
        }

        public String AlgoName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.AlgoName)); }
            set { Put(MessageDictionary.Fields.AlgoName, value); }
        }

        /// <summary>
        /// PartyID, PartyName, PartySubID and PartySubName form one group of four keys.
        /// CounterPartyID through CounterPartySubName below mirror it with their own four keys, so
        /// the two sides never share a stored value.
        /// </summary>
        public String PartyID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartyID)); }
            set { Put(MessageDictionary.Fields.PartyID, value); }
        }

        public String PartyName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartyName)); }
            set { Put(MessageDictionary.Fields.PartyName, value); }
        }

        public String PartySubID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartySubID)); }
            set { Put(MessageDictionary.Fields.PartySubID, value); }
        }

        public String PartySubName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartySubName)); }
            set { Put(MessageDictionary.Fields.PartySubName, value); }
        }

        public String CounterPartyID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CounterPartyID)); }
            set { Put(MessageDictionary.Fields.CounterPartyID, value); }
        }

        public String CounterPartyName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CounterPartyName)); }
            set { Put(MessageDictionary.Fields.CounterPartyName, value); }
        }

        public String CounterPartySubID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CounterPartySubID)); }
            set { Put(MessageDictionary.Fields.CounterPartySubID, value); }
        }

        public String CounterPartySubName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CounterPartySubName)); }
            set { Put(MessageDictionary.Fields.CounterPartySubName, value); }
        }

        /// <summary>
        /// UserID and UserName are independent keys, so setting one does not fill in the other.
        /// </summary>
        public String UserID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.UserID)); }
            set { Put(MessageDictionary.Fields.UserID, value); }
        }

        public String UserName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.UserName)); }
            set { Put(MessageDictionary.Fields.UserName, value); }
        }

        public String BizType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.BizType)); }
            set { Put(MessageDictionary.Fields.BizType, value); }
        }

        public String BizTypeID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.BizTypeID)); }
            set { Put(MessageDictionary.Fields.BizTypeID, value); }
        }

        /// <summary>
        /// VenuesSelectF, VenuesRdmNum and SelfSelectVenues are held as strings even where a name
        /// suggests a number or a choice. A count such as VenuesRdmNum is not parsed here.
        /// </summary>
        public String VenuesSelectF
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenuesSelectF)); }
            set { Put(MessageDictionary.Fields.VenuesSelectF, value); }
        }

        public String VenuesRdmNum
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.VenuesRdmNum)); }
            set { Put(MessageDictionary.Fields.VenuesRdmNum, value); }
        }

        public String SelfSelectVenues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SelfSelectVenues)); }
            set { Put(MessageDictionary.Fields.SelfSelectVenues, value); }
        }

        public String BlockNum
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.BlockNum)); }
            set { Put(MessageDictionary.Fields.BlockNum, value); }
        }

        /// <summary>
        /// FirmFlag, WholeFlag, RiskManualCk, OCOFlag and ShowTrader are strings, not booleans.
        /// Whatever text convention callers use for true and false is stored unchanged.
        /// </summary>
        public String FirmFlag
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.FirmFlag)); }
            set { Put(MessageDictionary.Fields.FirmFlag, value); }
        }

        public String WholeFlag
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.WholeFlag)); }
            set { Put(MessageDictionary.Fields.WholeFlag, value); }
        }

        public String CrossVenues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CrossVenues)); }
            set { Put(MessageDictionary.Fields.CrossVenues, value); }
        }

        public String RiskManualCk
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.RiskManualCk)); }
            set { Put(MessageDictionary.Fields.RiskManualCk, value); }
        }

        public String OCOFlag
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OCOFlag)); }
            set { Put(MessageDictionary.Fields.OCOFlag, value); }
        }

        public String InstitutionID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.InstitutionID)); }
            set { Put(MessageDictionary.Fields.InstitutionID, value); }
        }

        public String InstitutionName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.InstitutionName)); }
            set { Put(MessageDictionary.Fields.InstitutionName, value); }
        }

        public String TraderID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TraderID)); }
            set { Put(MessageDictionary.Fields.TraderID, value); }
        }

        public String TraderName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.TraderName)); }
            set { Put(MessageDictionary.Fields.TraderName, value); }
        }

        public String RoleName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.RoleName)); }
            set { Put(MessageDictionary.Fields.RoleName, value); }
        }

        public String RoleID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.RoleID)); }
            set { Put(MessageDictionary.Fields.RoleID, value); }
        }

        public String ShowTrader
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.ShowTrader)); }
            set { Put(MessageDictionary.Fields.ShowTrader, value); }
        }

        public String SalesAgentFlag
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SalesAgentFlag)); }
            set { Put(MessageDictionary.Fields.SalesAgentFlag, value); }
        }

        /// <summary>
        /// The spelling is "Counterparty", with a lowercase p, unlike the CounterParty group above.
        /// Searches for either spelling alone will miss the other.
        /// </summary>
        public String CounterpartySalesAgentFlag
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.CounterpartySalesAgentFlag)); }
            set { Put(MessageDictionary.Fields.CounterpartySalesAgentFlag, value); }
        }

        public String OrigOrdPrice
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.OrigOrdPrice)); }
            set { Put(MessageDictionary.Fields.OrigOrdPrice, value); }
        }

        /// <summary>
        /// MacID, PublishIP, InsideIP and HardDiskID are stored as given, with no address or
        /// identifier format check in this class.
        /// </summary>
        public String MacID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MacID)); }
            set { Put(MessageDictionary.Fields.MacID, value); }
        }

        public String PublishIP
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PublishIP)); }
            set { Put(MessageDictionary.Fields.PublishIP, value); }
        }

        public String InsideIP
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.InsideIP)); }
            set { Put(MessageDictionary.Fields.InsideIP, value); }
        }

        public String HardDiskID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.HardDiskID)); }
            set { Put(MessageDictionary.Fields.HardDiskID, value); }
        }

        /// <summary>
        /// IocTimeOut, IocPrice, IocVenueTypeGW and IocVenues use keys of their own. They are kept
        /// apart from VenueTypeGW, Venues and Price, and each is cloned separately.
        /// </summary>
        public String IocTimeOut
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.IocTimeOut)); }
            set { Put(MessageDictionary.Fields.IocTimeOut, value); }
        }

        public String IocPrice
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.IocPrice)); }
            set { Put(MessageDictionary.Fields.IocPrice, value); }
        }

        public String IocVenueTypeGW
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.IocVenueTypeGW)); }
            set { Put(MessageDictionary.Fields.IocVenueTypeGW, value); }
        }

        public String IocVenues
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.IocVenues)); }
            set { Put(MessageDictionary.Fields.IocVenues, value); }
        }

        public String HandlInst
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.HandlInst)); }
            set { Put(MessageDictionary.Fields.HandlInst, value); }
        }

        /// <summary>
        /// Info1 to Info5 are five independent keys. OrderCancelReject declares the same five
        /// properties over the same Fields keys.
        /// </summary>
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

        public String SalesID
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SalesID)); }
            set { Put(MessageDictionary.Fields.SalesID, value); }
        }

        public String SalesName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.SalesName)); }
            set { Put(MessageDictionary.Fields.SalesName, value); }
        }

        public String FolderName
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.FolderName)); }
            set { Put(MessageDictionary.Fields.FolderName, value); }
        }

        /// <summary>
        /// Any property added to this class must also be added to the initializer in Clone;
        /// otherwise copies silently lose that field.
        /// </summary>
        public String PartyOrderSource
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.PartyOrderSource)); }
            set { Put(MessageDictionary.Fields.PartyOrderSource, value); }
        }

        /// <summary>
        /// Every property declared in this class appears once in the initializer below. Values the
        /// base store holds under keys this class does not expose are not carried into the copy by
        /// this method. The copy is built in one expression, so the caller gets a fully populated
        /// instance.
        /// </summary>
        public NewOrderSingle Clone()
        {
            // The object initializer runs after the constructor. The "D" set by the constructor is
            // therefore replaced by the assignment of StandardHeader, and the copy's header is a
            // copy of this instance's StandardHeader (its MsgType). The values copied are the
            // strings produced by the getters, so each field in the copy holds the text form
            // returned by DataTypeConverter.ToString.
            return new NewOrderSingle
            {
                StandardHeader = StandardHeader.Clone(),
                StandardTrailer = StandardTrailer.Clone(),
                VenueTypeGW = VenueTypeGW,
                Venues = Venues,
                StrategyOrderVenues = StrategyOrderVenues,
                StrategyOrderId = StrategyOrderId,
                MarketIndicator = MarketIndicator,
                QuoteID = QuoteID,
                MDReqID = MDReqID,
                QuantID = QuantID,
                Terminal = Terminal,
                ValidUntilTime = ValidUntilTime,
                FirmToNonTime = FirmToNonTime,
                TransactTime = TransactTime,
                OrdType = OrdType,
                QuoteType = QuoteType,
                QuoteTransType=QuoteTransType,
                OrdStatus = OrdStatus,
                TimeInForce = TimeInForce,
                ClOrdID = ClOrdID,
                SecurityID = SecurityID,
                Symbol = Symbol,
                SecurityType = SecurityType,
                Side = Side,
                Price = Price,
                Price2 = Price2,
                NetPrice = NetPrice,
                NetPrice2 = NetPrice2,
                Yield = Yield,
                Yield2 = Yield2,
                OrderQty = OrderQty,
                OrderQty2 = OrderQty2,
                ClearingMethod = ClearingMethod,
                SettlType = SettlType,
                DeliveryType = DeliveryType,
                AlgoName = AlgoName,
                PartyID = PartyID,
                PartyName = PartyName,
                PartySubID = PartySubID,
                PartySubName = PartySubName,
                CounterPartyID = CounterPartyID,
                CounterPartyName = CounterPartyName,
                CounterPartySubID = CounterPartySubID,
                CounterPartySubName = CounterPartySubName,
                UserID = UserID,
                UserName = UserName,
                BizType = BizType,
                BizTypeID = BizTypeID,
                VenuesSelectF = VenuesSelectF,
                VenuesRdmNum = VenuesRdmNum,
                SelfSelectVenues = SelfSelectVenues,
                BlockNum = BlockNum,
                FirmFlag = FirmFlag,
                WholeFlag = WholeFlag,
                CrossVenues = CrossVenues,
                RiskManualCk = RiskManualCk,
                OCOFlag = OCOFlag,
                InstitutionID = InstitutionID,
                InstitutionName = InstitutionName,
                TraderID = TraderID,
                TraderName = TraderName,
                RoleName = RoleName,
                RoleID = RoleID,
                ShowTrader = ShowTrader,
                SalesAgentFlag = SalesAgentFlag,
                CounterpartySalesAgentFlag = CounterpartySalesAgentFlag,
                OrigOrdPrice = OrigOrdPrice,
                MacID = MacID,
                PublishIP = PublishIP,
                InsideIP = InsideIP,
                HardDiskID = HardDiskID,
                IocTimeOut = IocTimeOut,
                IocPrice = IocPrice,
                IocVenueTypeGW = IocVenueTypeGW,
                IocVenues = IocVenues,
                HandlInst = HandlInst,
                Info1 = Info1,
                Info2 = Info2,
                Info3 = Info3,
                Info4 = Info4,
                Info5 = Info5,
                SalesID = SalesID,
                SalesName = SalesName,
                FolderName = FolderName,
                PartyOrderSource = PartyOrderSource

            };
        }

    }
}

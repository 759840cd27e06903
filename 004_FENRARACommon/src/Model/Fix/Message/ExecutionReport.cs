
namespace FENRARA.Common.Model.Fix.Message
{
    /// <summary>
    /// ExecutionReport(8)
    /// </summary>
    public class ExecutionReport : FixMessage
    {
        public ExecutionReport()
        {
            // In FIX, MsgType 8 marks an execution report. The value is the string "8", not a char
            // or a number, so code that branches on StandardHeader.MsgType has to compare against
            // that text. It is set before any body field, so a new report is already tagged even
            // if the caller fills nothing else.
            this.StandardHeader.MsgType = "8";
        }

        /// <summary>
        /// 交易平台类型
        /// </summary>
        public string VenueTypeGW
        {
            // Every getter in the class has this shape. Get looks up the value by its Fields key,
            // and DataTypeConverter.ToString turns the result into the string the property
            // exposes. Nothing is cached, so each read goes to the base store and sees the latest
            // Put, including one made through another reference to the same message.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.VenueTypeGW)); }
            // Every setter in the class has this shape. It stores the value exactly as passed,
            // with no trimming, parsing or validation. A note in a summary that marks a field as
            // required is therefore a contract for callers; no setter checks it.
            set { this.Put(MessageDictionary.Fields.VenueTypeGW, value); }
        }

        /// <summary>
        /// 所选通道。可选项。
        /// </summary>
        public string Venues
        {
            // Venues and VenueTypeGW use separate keys. Setting one never changes the other, so a
            // caller that changes the venue has to write each field it wants updated.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Venues)); }
            set { this.Put(MessageDictionary.Fields.Venues, value); }
        }

        /// <summary>
        /// 算法名称。可选项。
        /// </summary>
        public string AlgoName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.AlgoName)); }
            set { this.Put(MessageDictionary.Fields.AlgoName, value); }
        }       

        /// <summary>
        /// 母单。可选项。
        /// </summary>
        public string StrategyOrderId
        {
            // Stored as plain text, like ClOrdID and OrderID. This class never links a report to
            // another order through this id; any lookup by it happens in code that reads the
            // property.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.StrategyOrderId)); }
            set { this.Put(MessageDictionary.Fields.StrategyOrderId, value); }
        }
        

        /// <summary>
        /// 母单通道。可选项。
        /// </summary>
        public string StrategyOrderVenues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.StrategyOrderVenues)); }
            set { this.Put(MessageDictionary.Fields.StrategyOrderVenues, value); }
        }

        /// <summary>
        /// 市场指示符。可选项。
        /// </summary>
        public string MarketIndicator
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MarketIndicator)); }
            set { this.Put(MessageDictionary.Fields.MarketIndicator, value); }
        }

        /// <summary>
        /// 终端。可选项。
        /// </summary>
        public string Terminal
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Terminal)); }
            set { this.Put(MessageDictionary.Fields.Terminal, value); }
        }
       
        /// <summary>
        /// 订单状态。必选项。
        /// </summary>
        public string OrdStatus
        {
            // Marked required, but nothing here sets a default. If no value was ever Put, the
            // getter returns whatever DataTypeConverter.ToString makes of Get's result for that
            // key. A caller that needs the field present should check the returned string rather
            // than assume it was set.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrdStatus)); }
            set { this.Put(MessageDictionary.Fields.OrdStatus, value); }
        }

        /// <summary>
        /// 订单号。唯一。必选项。
        /// </summary>
        public string ClOrdID
        {
            // Uniqueness is not checked in this class; two reports can hold the same ClOrdID.
            // Clone copies it as well, so a clone shares its source's ClOrdID until the caller
            // assigns a new one.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClOrdID)); }
            set { this.Put(MessageDictionary.Fields.ClOrdID, value); }
        }

        /// <summary>
        /// 系统订单号。必选项。
        /// </summary>
        public string OrderID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrderID)); }
            set { this.Put(MessageDictionary.Fields.OrderID, value); }
        }

        /// <summary>
        /// 报价号。QuoteID为-1时标识源端撤销的单量。可选项。
        /// </summary>
        public string QuoteID
        {
            // The -1 marker in the summary is compared as text, because the property returns a
            // string. A check therefore has to be against "-1"; the stored text is exactly what
            // the sender passed.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteID)); }
            set { this.Put(MessageDictionary.Fields.QuoteID, value); }
        }

        /// <summary>
        /// 。可选项。
        /// </summary>
        public string QuantID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuantID)); }
            set { this.Put(MessageDictionary.Fields.QuantID, value); }
        }

        /// <summary>
        /// 成交回报ID。MsgType = 8 且 ExecType = F 的情况下该字段必填。
        /// </summary>
        public string DcsexecID
        {
            // Depends on ExecType, which uses a separate key. The setters write independently, so
            // ExecType "F" and DcsexecID can be set in either order. Nothing here rejects a report
            // that has ExecType "F" and no DcsexecID.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DcsexecID)); }
            set { this.Put(MessageDictionary.Fields.DcsexecID, value); }
        }

        /// <summary>
        /// 报价类型。可选项。
        /// </summary>
        public string QuoteType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteType)); }
            set { this.Put(MessageDictionary.Fields.QuoteType, value); }
        }

        /// <summary>
        /// 行情请求ID。当QuoteID为-1时必填。
        /// </summary>
        public string MDReqID
        {
            // Tied to QuoteID by the summary's rule. Neither setter reads or fills the other, so
            // when QuoteID is "-1" the caller must also set MDReqID.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MDReqID)); }
            set { this.Put(MessageDictionary.Fields.MDReqID, value); }
        }

        /// <summary> 
        /// 报价交易类型。（改单撤单也通过新建。）MsgType = S 时必填。
        /// </summary>
        public string QuoteTransType
        {
            // The summary requires this only for MsgType S. The constructor sets MsgType "8", so
            // on a report built there the field stays optional. When present it is still stored
            // and copied by Clone.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteTransType)); }
            set { this.Put(MessageDictionary.Fields.QuoteTransType, value); }
        }

        /// <summary>
        /// 开放报价相关返回信息。可选项。
        /// </summary>
        public string QuoteStatusDesc
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.QuoteStatusDesc)); }
            set { this.Put(MessageDictionary.Fields.QuoteStatusDesc, value); }
        }

        /// <summary>
        /// 订单状态查询请求标识。MsgType = I 时必填。
        /// </summary>
        public string OrdStatusReqID
        {
            // This property never reads StandardHeader.MsgType. It can be set on any report,
            // whatever the message type, and Clone copies it either way.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrdStatusReqID)); }
            set { this.Put(MessageDictionary.Fields.OrdStatusReqID, value); }
        }

        /// <summary>
        /// 执行状态。MsgType = 8 或 W 时必填。
        /// </summary>
        public string ExecAckStatus
        {
            // The summary requires this for MsgType 8, which covers every report created by this
            // class's constructor. It is still only a string in the store and stays unset until a
            // caller assigns it.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecAckStatus)); }
            set { this.Put(MessageDictionary.Fields.ExecAckStatus, value); }
        }
       
        /// <summary>
        /// 订单被拒绝原因。可选项。
        /// </summary>
        public string OrdRejReason
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrdRejReason)); }
            set { this.Put(MessageDictionary.Fields.OrdRejReason, value); }
        }

        /// <summary>
        /// 备注。自由文本。可选项。
        /// </summary>
        public string RejectText
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RejectText)); }
            set { this.Put(MessageDictionary.Fields.RejectText, value); }
        }

        /// <summary>
        /// 下单时间。格式 YYYYMMDD-HH:MM:SS.sss。必选项。
        /// </summary>
        public string TransactTime
        {
            // Kept as formatted text, not as a DateTime. A value in the summary's
            // YYYYMMDD-HH:MM:SS.sss form goes in and comes out unchanged. Nothing here parses it,
            // so a malformed value surfaces only when some reader treats it as a time.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TransactTime)); }
            set { this.Put(MessageDictionary.Fields.TransactTime, value); }
        }

        /// <summary>
        /// 券号。必选项。
        /// </summary>
        public string SecurityID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SecurityID)); }
            set { this.Put(MessageDictionary.Fields.SecurityID, value); }
        }

        /// <summary>
        /// 品种。必选项。
        /// </summary>
        public string SecurityType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SecurityType)); }
            set { this.Put(MessageDictionary.Fields.SecurityType, value); }
        }

        /// <summary>
        /// 标的。必选项。
        /// </summary>
        public string Symbol
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Symbol)); }
            set { this.Put(MessageDictionary.Fields.Symbol, value); }
        }

        /// <summary>
        /// 订单存续时间。可选项。
        /// </summary>
        public string ValidUntilTime
        {
            // ValidUntilTime and FirmToNonTime are also plain text. This class never compares them
            // with TransactTime or the clock, so it does not expire a report on its own.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ValidUntilTime)); }
            set { this.Put(MessageDictionary.Fields.ValidUntilTime, value); }
        }

        /// <summary>
        /// 通断时间。可选项。
        /// </summary>
        public string FirmToNonTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.FirmToNonTime)); }
            set { this.Put(MessageDictionary.Fields.FirmToNonTime, value); }
        }

        /// <summary>
        /// 订单类型。1-市价，2-限价，D-机器报价，L-RFQ，W-线上点击成交，P-线下交易，K-IOI，8-IOQ。可选项。
        /// </summary>
        public string OrdType
        {
            // The codes in the summary mix digits and letters, so "2" and "D" are distinct values
            // of the same string field. The setter does not check the value against that list, so
            // an unlisted code is stored as is.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrdType)); }
            set { this.Put(MessageDictionary.Fields.OrdType, value); }
        }

        /// <summary>
        /// 订单存续类型。可选项。
        /// </summary>
        public string TimeInForce
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TimeInForce)); }
            set { this.Put(MessageDictionary.Fields.TimeInForce, value); }
        }

        /// <summary>
        /// 买卖方向。1-买入，2-卖出。必选项
        /// </summary>
        public string Side
        {
            // Side is "1" or "2" as text, not an enum. Other fields described relative to Side
            // (Price, OrderQty, LeavesQty and their second forms) never read it here, so keeping
            // them consistent with Side is up to the caller.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Side)); }
            set { this.Put(MessageDictionary.Fields.Side, value); }
        }

        /// <summary>
        /// Side方向应价格。若存在Price2（一价），则Price有值；反之Price为空。
        /// 净价模式filed=NetPrice
        /// 收益率模式filed=Yield
        /// </summary>
        public string Price
        {
            // The summary names NetPrice or Yield as the source of Price, depending on the quote
            // mode. This setter writes only the Price key, so copying a value from NetPrice or
            // Yield into Price is the caller's job, and nothing records which mode was used.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Price)); }
            set { this.Put(MessageDictionary.Fields.Price, value); }
        }

        /// <summary>
        /// 同上。
        /// 净价模式filed=NetPrice2
        /// 收益率模式filed=Yield2
        /// </summary>
        public string Price2
        {
            // The summary ties Price to Price2, but the two setters are independent. Setting
            // Price2 alone leaves Price unset, and Clone reproduces exactly that state.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Price2)); }
            set { this.Put(MessageDictionary.Fields.Price2, value); }
        }
      
        /// <summary>
        /// 净价。
        /// 可选项（目前主要为可转债系统）。
        /// </summary>
        public string NetPrice
        {
            // NetPrice, NetPrice2, Yield and Yield2 each have their own key, so a report can hold
            // both a net price and a yield at once. None of them is derived from another in this
            // class.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.NetPrice)); }
            set { this.Put(MessageDictionary.Fields.NetPrice, value); }
        }

        /// <summary>
        /// 同上。
        /// 可选项（目前主要为可转债系统）。
        /// </summary>
        public string NetPrice2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.NetPrice2)); }
            set { this.Put(MessageDictionary.Fields.NetPrice2, value); }
        }

        /// <summary>
        /// 收益率。
        /// 可选项（目前主要为可转债系统）。
        /// </summary>
        public string Yield
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Yield)); }
            set { this.Put(MessageDictionary.Fields.Yield, value); }
        }

        /// <summary>
        /// 同上。
        /// 可选项（目前主要为可转债系统）。
        /// </summary>
        public string Yield2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Yield2)); }
            set { this.Put(MessageDictionary.Fields.Yield2, value); }
        }

        /// <summary>
        /// Side方向数量（买方数量或卖方数量）。
        /// </summary>
        public string OrderQty
        {
            // OrderQty follows the Side direction and OrderQty2 the opposite one. With Side "1",
            // OrderQty is the buy quantity and OrderQty2 the sell quantity; with Side "2" the
            // roles swap. The class never reads Side to decide this.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrderQty)); }
            set { this.Put(MessageDictionary.Fields.OrderQty, value); }
        }

        /// <summary>
        /// Side方向数量（另一方，买方数量或卖方数量）。
        /// 可选项（100%返点暂无此字段）。
        /// </summary>
        public string OrderQty2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrderQty2)); }
            set { this.Put(MessageDictionary.Fields.OrderQty2, value); }
        }

        /// <summary>
        /// 剩余数量。
        /// 可选项。
        /// </summary>
        public string LeavesQty
        {
            // In FIX usage LeavesQty is the quantity still open, which is OrderQty minus CumQty.
            // For OrderQty "100" and CumQty "40" that gives "60". Nothing here computes it, so all
            // three values come from the caller and can disagree if only one is updated.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.LeavesQty)); }
            set { this.Put(MessageDictionary.Fields.LeavesQty, value); }
        }

        /// <summary>
        /// 剩余数量（另一方）。
        /// 可选项（100%返点暂无此字段）。
        /// </summary>
        public string LeavesQty2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.LeavesQty2)); }
            set { this.Put(MessageDictionary.Fields.LeavesQty2, value); }
        }

        /// <summary>
        /// 累计交易数量。
        /// 可选项。
        /// </summary>
        public string CumQty
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CumQty)); }
            set { this.Put(MessageDictionary.Fields.CumQty, value); }
        }

        /// <summary>
        /// 交易日。YYYYMMDD。可选项。
        /// </summary>
        public string TradeDate
        {
            // TradeDate is YYYYMMDD text, and TradeTime uses a separate key. The two are never
            // combined here, and TransactTime is stored apart from both.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TradeDate)); }
            set { this.Put(MessageDictionary.Fields.TradeDate, value); }
        }

        /// <summary>
        /// 交易时间。可选项。
        /// </summary>
        public string TradeTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TradeTime)); }
            set { this.Put(MessageDictionary.Fields.TradeTime, value); }
        }

        /// <summary>
        /// 清算日期。可选项。
        /// </summary>
        public string SettlDate
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SettlDate)); }
            // SettlDate, SettlType, ClearingMethod and DeliveryType are independent keys. Nothing
            // here derives a settlement date from TradeDate and SettlType, so each value is kept
            // exactly as supplied.
            set { this.Put(MessageDictionary.Fields.SettlDate, value); }
        }

        /// <summary>
        /// 清算类型。可选项。
        /// </summary>
        public string SettlType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SettlType)); }
            set { this.Put(MessageDictionary.Fields.SettlType, value); }
        }

        /// <summary>
        /// 清算方式。可选项。
        /// </summary>
        public string ClearingMethod
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ClearingMethod)); }
            set { this.Put(MessageDictionary.Fields.ClearingMethod, value); }
        }

        /// <summary>
        /// 交收方式。可选项。
        /// </summary>
        public string DeliveryType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DeliveryType)); }
            set { this.Put(MessageDictionary.Fields.DeliveryType, value); }
        }

        /// <summary>
        /// 成交回报ID。必选项。
        /// </summary>
        public string ExecID
        {
            // ExecID, DcsexecID and BrokerExecID use three separate keys, and setting one never
            // fills the others. A report that needs an id in more than one of them has to have
            // each one set.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecID)); }
            set { this.Put(MessageDictionary.Fields.ExecID, value); }
        }

        /// <summary>
        /// 回报类型（目前支持，N-CECL的ORDER_ACK，ExecType=N必须有BrokerExecID）平台对ExecType不进行校验/判断，仅作为记录。必选项。
        /// </summary>
        public string ExecType
        {
            // Stored without validation, which matches the summary's note that the value is only
            // recorded. The same note says ExecType "N" needs BrokerExecID. That rule is not
            // enforced here, like every cross-field rule in this class.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecType)); }
            set { this.Put(MessageDictionary.Fields.ExecType, value); }
        }

        /// <summary>
        /// 最新成交价格。价格按照债券面值100的百分比，6位小数数值类型。可选项。
        /// </summary>
        public string LastPx
        {
            // LastPx uses the summary's decimal form, a percent of face value 100 with six places,
            // such as "100.123456". DirtyPrice instead uses an integer scaled by 10000. Both are
            // plain strings here, so nothing converts between the two conventions.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.LastPx)); }
            set { this.Put(MessageDictionary.Fields.LastPx, value); }
        }

        /// <summary>
        /// 最新成交数量。可选项。
        /// </summary>
        public string LastQty
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.LastQty)); }
            set { this.Put(MessageDictionary.Fields.LastQty, value); }
        }

        /// <summary>
        /// 用户ID。必选项。
        /// 
        /// </summary>
        public string PartyID
        {
            // PartyID and UserID use separate keys, even though both summaries describe a user id.
            // Neither setter fills the other, and Clone copies each one on its own.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyID)); }
            set { this.Put(MessageDictionary.Fields.PartyID, value); }
        }

        /// <summary>
        /// 用户名称。可选项。
        /// </summary>
        public string PartyName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyName)); }
            set { this.Put(MessageDictionary.Fields.PartyName, value); }
        }

        /// <summary>
        /// （目前未启用）。可选项。
        /// </summary>
        public string PartySubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartySubID)); }
            set { this.Put(MessageDictionary.Fields.PartySubID, value); }
        }

        /// <summary>
        /// （目前未启用）。可选项。
        /// </summary>
        public string PartySubName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartySubName)); }
            set { this.Put(MessageDictionary.Fields.PartySubName, value); }
        }

        /// <summary>
        /// 对家ID。可选项，对家为可点击成交报价时不能为空。当BridgecounterPartyFullName不为空时必填。
        /// 
        /// </summary>
        public string CounterPartyID
        {
            // The summary makes this required when BridgecounterPartyFullName is non-empty. The
            // two setters are independent, so a report can carry the bridge name without a
            // CounterPartyID, and nothing here reports it.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyID)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyID, value); }
        }

        /// <summary>
        /// 对家名称。可选项。
        /// 
        /// </summary>
        public string CounterPartyName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyName)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyName, value); }
        }

        /// <summary>
        /// 传递对手方全名。可选项。
        /// 
        /// </summary>
        public string CounterPartyFullName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyFullName)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyFullName, value); }
        }

        /// <summary>
        /// 对家子ID（目前未启用）。可选项。
        /// </summary>
        public string CounterPartySubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartySubID)); }
            set { this.Put(MessageDictionary.Fields.CounterPartySubID, value); }
        }

        /// <summary>
        /// 对家子名称（目前未启用）。可选项。
        /// </summary>
        public string CounterPartySubName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartySubName)); }
            set { this.Put(MessageDictionary.Fields.CounterPartySubName, value); }
        }

        /// <summary>
        /// 对家订单号（目前未启用）。可选项。
        /// </summary>
        public string CounterPartyOrdID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyOrdID)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyOrdID, value); }
        }

        /// <summary>
        /// 全价。必选项。价格按照债券面值100%比例*10000的整数。
        /// </summary>
        public string DirtyPrice
        {
            // Under the summary's scaling, a dirty price of 101.25 percent of face value is
            // "1012500" (101.25 × 10000). The setter stores the string as given, so a caller that
            // passes "101.25" stores that text unscaled and raises no error.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DirtyPrice)); }
            set { this.Put(MessageDictionary.Fields.DirtyPrice, value); }
        }

        /// <summary>
        /// 剩余数量。交易系统展示字段。可选项。
        /// </summary>
        public string OpenQty
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OpenQty)); }
            set { this.Put(MessageDictionary.Fields.OpenQty, value); }
        }

        /// <summary>
        /// 用户ID。可选项。
        /// </summary>
        public string UserID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UserID)); }
            set { this.Put(MessageDictionary.Fields.UserID, value); }
        }

        /// <summary>
        /// 用户名。可选项。
        /// </summary>
        public string UserName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UserName)); }
            set { this.Put(MessageDictionary.Fields.UserName, value); }
        }

        /// <summary>
        /// 业务类型。可选项。
        /// </summary>
        public string BizType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BizType)); }
            set { this.Put(MessageDictionary.Fields.BizType, value); }
        }

        /// <summary>
        /// 交易系统订单唯一标识。可选项。
        /// </summary>
        public string BizTypeID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BizTypeID)); }
            set { this.Put(MessageDictionary.Fields.BizTypeID, value); }
        }

        /// <summary>
        /// 成交均价。交易系统展示字段。可选项。
        /// </summary>
        public string AvgPx
        {
            // AvgPx, like OpenQty and OrigOrdPrice, is described as a display field. It is not
            // computed from LastPx and LastQty here; it holds whatever value the sender supplied.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.AvgPx)); }
            set { this.Put(MessageDictionary.Fields.AvgPx, value); }
        }

        /// <summary>
        /// 成交回报对应的原始订单唯一识别码。每一笔交易都有且唯一的原始订单号。可选项。
        /// </summary>
        public string RefOrderID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RefOrderID)); }
            set { this.Put(MessageDictionary.Fields.RefOrderID, value); }
        }

        /// <summary>
        /// 成交标识。IDEB、ISCP系统中“市场行情”里用于区分点击成交的成交方式。可选项。
        /// 参见枚举
        /// </summary>
        public string FirmFlag
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.FirmFlag)); }
            set { this.Put(MessageDictionary.Fields.FirmFlag, value); }
        }
      

        /// <summary>
        /// 成交标识。X-T日X快速全成，F-交割成交。可选项。
        /// </summary>
        public string WholeFlag
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.WholeFlag)); }
            set { this.Put(MessageDictionary.Fields.WholeFlag, value); }
        }

        /// <summary>
        /// 是否需要自动选择通道。该字段为“N”时，并且记录文件中VenuesRdmNum字段为1，Repo-Api根据下单时触发交易中心下拉列表最后选择的交易中心通道进行交易。
        /// N-是，1是，才是自动选择通道,其余情况均为非自动选择通道。可选项。
        /// </summary>
        public string VenuesSelectF
        {
            // The summary makes this flag take effect together with VenuesRdmNum, but the two
            // setters are independent. The stored text keeps its case, so "N" and "n" remain
            // different values.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.VenuesSelectF)); }
            set { this.Put(MessageDictionary.Fields.VenuesSelectF, value); }
        }


        /// <summary>
        /// 即交易中心列表，String类型，如“1001|1003”，标识机构的交易中心列表。必要时，运营商会指导在数据库配置一个机构去进行这项工作。可选项。
        /// 数据格式为VENUE_TYPE_GW|Venues（必填）@…（选填）
        /// 如：10159_10000001_Venues|counterpartyfullname|quantityvariable|venuesselectflag
        /// 适用债券类型vettype：企业债、公开债、混合债、2011次级债
        /// 适用报价类型quotetype：X、8（集中报价）
        /// 适用报价成交方式fixingtransactionmethod：1（点击成交）
        /// 数量弹性quantityvariable：字符串类型，尾端必须带‘@’。者“@”之前表示多选1类型的报价区间设置，“@”之后的‘1’开头表示强约束设置，“0”开头表示弱约束设置；
        /// 报价区间交易中心选择是否需要自动选择通道：y或n，y，若VENUE_TYPE_GW字段有选择两个或以上的交易中心，则交易中心无优先权（即出队下方框框内交易中心的前后顺序无实质性影响），由服务器进行自动判断，不自动询价。该字段非必选项。n，即交易中心一个或两个均可，交易中心有优先权，且不自动询价。该字段非必选项。
        /// </summary>
        public string VenuesRdmNum
        {
            // The compound value, with the '|' and '@' separated parts the summary describes, is
            // stored as one opaque string. Nothing here splits or reorders it or checks the
            // trailing '@'. The whole text is built by the writer and parsed by the reader.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.VenuesRdmNum)); }
            set { this.Put(MessageDictionary.Fields.VenuesRdmNum, value); }
        }

        /// <summary>
        /// 企业债/公开债/混合债/2011次级债类优质企业债弹性报价自选渠道价格区间列表。
        /// </summary>
        public string SelfSelectVenues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SelfSelectVenues)); }
            set { this.Put(MessageDictionary.Fields.SelfSelectVenues, value); }
        }

        /// <summary>
        /// PDT交易使用场合
        /// </summary>
        public string BlockNum
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BlockNum)); }
            set { this.Put(MessageDictionary.Fields.BlockNum, value); }
        }

        /// <summary>
        /// 成交类型。可选项。
        /// </summary>
        public string DealType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.DealType)); }
            set { this.Put(MessageDictionary.Fields.DealType, value); }
        }
       

        /// <summary>
        /// 亲友达相关。可选项。
        /// </summary>
        public string CrossVenues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CrossVenues)); }
            set { this.Put(MessageDictionary.Fields.CrossVenues, value); }
        }

        /// <summary>
        /// 配对成交ID。
        /// </summary>
        public string AllocID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.AllocID)); }
            set { this.Put(MessageDictionary.Fields.AllocID, value); }
        }

        /// <summary>
        /// 更新时间。
        /// </summary>
        public string UpdateTime
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UpdateTime)); }
            set { this.Put(MessageDictionary.Fields.UpdateTime, value); }
        }

        /// <summary>
        /// 更新人。
        /// </summary>
        public string UpdateUser
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UpdateUser)); }
            set { this.Put(MessageDictionary.Fields.UpdateUser, value); }
        }

        /// <summary>
        /// 自动成交报价标识。
        /// </summary>
        public string SynchFlag
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SynchFlag)); }
            set { this.Put(MessageDictionary.Fields.SynchFlag, value); }
        }

        public string OCOFlag
        {
            // Has no summary but follows the same shape as the other properties. It reads and
            // writes the Fields.OCOFlag key, and Clone copies it.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OCOFlag)); }
            set { this.Put(MessageDictionary.Fields.OCOFlag, value); }
        }
        

        /// <summary>
        /// 机构ID。可选项。
        /// </summary>
        public string InstitutionID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InstitutionID)); }
            set { this.Put(MessageDictionary.Fields.InstitutionID, value); }
        }

        /// <summary>
        /// 机构名称。可选项。
        /// </summary>
        public string InstitutionName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InstitutionName)); }
            set { this.Put(MessageDictionary.Fields.InstitutionName, value); }
        }

        /// <summary>
        /// 交易员ID。可选项。
        /// </summary>
        public string TraderID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TraderID)); }
            set { this.Put(MessageDictionary.Fields.TraderID, value); }
        }

        /// <summary>
        /// 交易员名称。可选项。
        /// </summary>
        public string TraderName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TraderName)); }
            set { this.Put(MessageDictionary.Fields.TraderName, value); }
        }

        /// <summary>
        /// 交易员显示ID。供用户自定义“交易员/销售员”显示字段使用。可选项。
        /// </summary>
        public string ShowTrader
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ShowTrader)); }
            set { this.Put(MessageDictionary.Fields.ShowTrader, value); }
        }

        /// <summary>
        /// 角色名称（目前未启用）。可选项。
        /// </summary>
        public string RoleName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RoleName)); }
            set { this.Put(MessageDictionary.Fields.RoleName, value); }
        }

        /// <summary>
        /// 角色ID（目前未启用）。可选项。
        /// </summary>
        public string RoleID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RoleID)); }
            set { this.Put(MessageDictionary.Fields.RoleID, value); }
        }

        /// <summary>
        /// 交易员/销售员是否为同一个人。可选项。
        /// 该字段生效逻辑：若SalesAgentFlag=1 && SalesID不为空 && SalesName不为空，则界面显示优先采用SalesID、SalesName，若无false则采用InstitutionID、InstitutionName。
        /// 若SalesAgentFlag≠1，则交易员和销售员为同一人，此时，SalesID和SalesName无论填写任何值或者不填写均无效，
        /// 系统对SalesID和SalesName屏蔽处理：无论SalesID和SalesName上送什么值，交易系统均舍弃，
        /// 恒取InstitutionID和InstitutionName作为SalesID和SalesName的值（即以InstitutionID和InstitutionName直接显示在交易系统界面上），
        /// 且存入数据库库、以及响应给下一个请求方IDEB或AMS2.0API的值均只记InstitutionID和InstitutionName。
        /// </summary>
        public string SalesAgentFlag
        {
            // The display rule in the summary is not applied here. That rule uses SalesID and
            // SalesName only when this flag is "1" and both are non-empty, and otherwise falls
            // back to the institution fields. All three properties store what they are given, and
            // Clone copies them unchanged.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SalesAgentFlag)); }
            set { this.Put(MessageDictionary.Fields.SalesAgentFlag, value); }
        }

        /// <summary>
        /// 对家交易员。销售模式是否为同一个人。可选项。
        /// </summary>
        public string CounterpartySalesAgentFlag
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterpartySalesAgentFlag)); }
            set { this.Put(MessageDictionary.Fields.CounterpartySalesAgentFlag, value); }
        }

        /// <summary>
        /// 原始订单价格。交易系统展示字段。可选项。
        /// </summary>
        public string OrigOrdPrice
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.OrigOrdPrice)); }
            set { this.Put(MessageDictionary.Fields.OrigOrdPrice, value); }
        }

        /// <summary>
        /// 终端操作员确认机构电脑的唯一ID。可选项。
        /// </summary>
        public string MacID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.MacID)); }
            set { this.Put(MessageDictionary.Fields.MacID, value); }
        }

        /// <summary>
        /// 登录IEDB交易处理器的机构坐席的终端机的外网出口IP地址。可选项。
        /// </summary>
        public string PublishIP
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PublishIP)); }
            set { this.Put(MessageDictionary.Fields.PublishIP, value); }
        }

        /// <summary>
        /// 登录IEDB交易处理器的机构坐席的终端机的内网访问IP地址。可选项。
        /// </summary>
        public string InsideIP
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InsideIP)); }
            set { this.Put(MessageDictionary.Fields.InsideIP, value); }
        }

        /// <summary>
        /// 终端操作员确认机构的硬盘唯一分区ID。
        /// </summary>
        public string HardDiskID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.HardDiskID)); }
            set { this.Put(MessageDictionary.Fields.HardDiskID, value); }
        }

        /// <summary>
        /// 获取券商方成交报告ID。MsgType = 8 且 ExecType = F 的情况下该字段必填。
        /// 券商方成交ID。
        /// 券商系统返回字段。可选项。
        /// </summary>
        public string BrokerExecID
        {
            // Distinct from ExecID and DcsexecID and kept under its own key. The summary ties it
            // to ExecType "F" and also to ExecType "N", but this setter does not look at ExecType.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BrokerExecID)); }
            set { this.Put(MessageDictionary.Fields.BrokerExecID, value); }
        }


        /// <summary>
        /// 注意:表示发起人被指定方ID，对家ID。基于下游系统区别原则会固化字段CounterpartySalesAgentFlag =1且CounterPartyID， CounterPartyName字段设置为InitiatorID
        /// </summary>
        public string AppointedID
        {
            // The summary describes CounterpartySalesAgentFlag and the counterparty fields being
            // filled from InitiatorID. This setter writes only the AppointedID key, so this class
            // does not do that copying.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.AppointedID)); }
            set { this.Put(MessageDictionary.Fields.AppointedID, value); }
        }

        /// <summary>
        /// 发起人Id用于下游系统接口ApiBy订单状态查询
        /// </summary>
        public string InitiatorID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InitiatorID)); }
            set { this.Put(MessageDictionary.Fields.InitiatorID, value); }
        }

        /// <summary>
        /// 发起子Id
        /// </summary>
        public string InitiatorSubID
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.InitiatorSubID)); }
            set { this.Put(MessageDictionary.Fields.InitiatorSubID, value); }
        }

        /// <summary>
        /// 由UNIFIED平台反馈的桥接对家全名。可选项。
        /// 注意：当BridgecounterPartyFullName不为空时，对家ID（CounterPartyID）、对家名称（CounterPartyName）和传递对手方全名（CounterPartyFullName）必填。
        /// </summary>
        public string BridgecounterPartyFullName 
        {
            // When this is non-empty, the summary requires CounterPartyID, CounterPartyName and
            // CounterPartyFullName. Each of those has its own setter, and none of them is set or
            // checked here.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.BridgecounterPartyFullName)); }
            set { this.Put(MessageDictionary.Fields.BridgecounterPartyFullName, value); }
        }

        /// <summary>
        /// 只有对权限或买卖方向的更改。可选项。
        /// </summary>
        public string UpdateFiled
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.UpdateFiled)); }
            set { this.Put(MessageDictionary.Fields.UpdateFiled, value); }
        }

        /// <summary>
        /// 交易系统专用字段。可选项。
        /// </summary>
        public string TransType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TransType)); }
            set { this.Put(MessageDictionary.Fields.TransType, value); }
        }

        /// <summary>
        /// 角色类型（目前未启用）。可选项。
        /// </summary>
        public string RoleType
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RoleType)); }
            set { this.Put(MessageDictionary.Fields.RoleType, value); }
        }

        /// <summary>
        /// 用户订单来源平台（目前未启用）。可选项。
        /// </summary>
        public string PartyOrderSource
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.PartyOrderSource)); }
            set { this.Put(MessageDictionary.Fields.PartyOrderSource, value); }
        }

        /// <summary>
        /// 对家订单来源平台（目前未启用）。可选项。
        /// </summary>
        public string CounterPartyOrderSource
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyOrderSource)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyOrderSource, value); }
        }

        /// <summary>
        /// 数据记录号。
        /// </summary>
        public string RecordNum
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.RecordNum)); }
            set { this.Put(MessageDictionary.Fields.RecordNum, value); }
        }

        /// <summary>
        /// 警告：系统留存字段，请勿使用。
        /// 交易平台-源端-发送时间。系统预留字段。
        /// </summary>
        public string SendingTime
        {
            // Stored through Get and Put under its own Fields key, not through StandardHeader.
            // Clone copies it as a body field, separate from whatever the header clone carries.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SendingTime)); }
            set { this.Put(MessageDictionary.Fields.SendingTime, value); }
        }

        /// <summary>
        /// IOC订单的响应超时时间。可选项。
        /// </summary>
        public string IocTimeOut
        {
            // IocTimeOut, IocPrice, IocVenueTypeGW and IocVenues are plain strings like the rest.
            // The timeout is never parsed, so no timer or expiry in this class depends on it.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.IocTimeOut)); }
            set { this.Put(MessageDictionary.Fields.IocTimeOut, value); }
        }

        /// <summary>
        /// IOC订单指定的价格。可选项。
        /// </summary>
        public string IocPrice
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.IocPrice)); }
            set { this.Put(MessageDictionary.Fields.IocPrice, value); }
        }

        /// <summary>
        /// 交易载体。可选项。
        /// </summary>
        public string HandlInst
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.HandlInst)); }
            set { this.Put(MessageDictionary.Fields.HandlInst, value); }
        }

        /// <summary>
        /// IOC订单路由的交易平台。可选项。
        /// </summary>
        public string IocVenueTypeGW
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.IocVenueTypeGW)); }
            set { this.Put(MessageDictionary.Fields.IocVenueTypeGW, value); }
        }

        /// <summary>
        /// IOC订单路由的交易平台。可选项。
        /// </summary>
        public string IocVenues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.IocVenues)); }
            set { this.Put(MessageDictionary.Fields.IocVenues, value); }
        }

        /// <summary>
        /// 对家交易平台。可选项。
        /// </summary>
        public string CounterPartyVenues
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.CounterPartyVenues)); }
            set { this.Put(MessageDictionary.Fields.CounterPartyVenues, value); }
        }

        /// <summary>
        /// 父子单报价标识。可选项。
        /// </summary>
        public string ParentFlag
        {
            // ParentFlagQty is described as the total quantity of the child orders, but no summing
            // happens here. For child orders of "30" and "70", the sender must set "100" itself.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ParentFlag)); }
            set { this.Put(MessageDictionary.Fields.ParentFlag, value); }
        }

        /// <summary>
        /// 子单的总量。可选项。
        /// </summary>
        public string ParentFlagQty
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ParentFlagQty)); }
            set { this.Put(MessageDictionary.Fields.ParentFlagQty, value); }
        }

        /// <summary>
        /// 操作标识。可选项。
        /// 撤并非终态订单。可撤销的订单也包含PendingCancel、PendingReplace 状态的单。CUSTOMER_D-“撤销已提交非终态订单”  AUTOMATIC_E​-“自动化处理订单 ”  RECONSILIATION_G-“对帐撤销订单  ”  OTHER_H-“其他撤销操作 ”
        /// 34000089_2_CumQty_2595956_1605669549202
        /// </summary>
        public string ActionFlag
        {
            // The summary lists codes such as CUSTOMER_D and OTHER_H. The property accepts any
            // string, so the code is stored as passed, and only its reader decides whether it is
            // one of those codes.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ActionFlag)); }
            set { this.Put(MessageDictionary.Fields.ActionFlag, value); }
        }

        /// <summary>
        /// 操作状态/原因。可选项。
        /// 操作状态其中包含系统异常触发的原因码或者是账户登录后被踢下线的原因码。
        /// 例如：STATITEM_RESULT_FAILD
        /// </summary>
        public string ExecTypeReason
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.ExecTypeReason)); }
            set { this.Put(MessageDictionary.Fields.ExecTypeReason, value); }
        }

        /// <summary>
        /// 交易方式。可选项。
        /// </summary>
        public string TradeMethod
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.TradeMethod)); }
            set { this.Put(MessageDictionary.Fields.TradeMethod, value); }
        }

        /// <summary>
        /// 卖方全价。可选项。
        /// </summary>
        public string A1
        {
            // The short-named properties from here through Vs each map to the Fields key with the
            // same name, and Clone copies them one by one. A new property also needs a line in
            // Clone; otherwise its value is lost when a report is copied.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.A1)); }
            set { this.Put(MessageDictionary.Fields.A1, value); }
        }

        /// <summary>
        /// 买方全价。可选项。
        /// </summary>
        public string B1
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.B1)); }
            set { this.Put(MessageDictionary.Fields.B1, value); }
        }

        /// <summary>
        /// 卖净到全价的校正系数。可选项。
        /// </summary>
        public string A0
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.A0)); }
            set { this.Put(MessageDictionary.Fields.A0, value); }
        }

        /// <summary>
        /// 买净到全价的校正系数。可选项。
        /// </summary>
        public string B2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.B2)); }
            set { this.Put(MessageDictionary.Fields.B2, value); }
        }

        /// <summary>
        /// 买方券面总额（5字段）基础标的（非价格参与系统略用，仅统计量）。可选项。
        /// </summary>
        public string M5b1
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.M5b1)); }
            set { this.Put(MessageDictionary.Fields.M5b1, value); }
        }

        /// <summary>
        /// 卖方券面总额（5字段）基础标的（非价格参与系统略用，仅统计量）。可选项。
        /// </summary>
        public string M5a1
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.M5a1)); }
            set { this.Put(MessageDictionary.Fields.M5a1, value); }
        }

        /// <summary>
        /// 卖方净价。可选项。
        /// </summary>
        public string A2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.A2)); }
            set { this.Put(MessageDictionary.Fields.A2, value); }
        }

        /// <summary>
        /// 买方净价。可选项。
        /// </summary>
        public string B0
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.B0)); }
            set { this.Put(MessageDictionary.Fields.B0, value); }
        }

        /// <summary>
        /// 绩效约束相关字段，保护价，对家价格±某数值。可选项。
        /// </summary>
        public string Vs
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Vs)); }
            set { this.Put(MessageDictionary.Fields.Vs, value); }
        }

        /// <summary>
        /// 通用信息1。绩效约束相关字段。默认“IEDB”。可选项。
        /// </summary>
        public string Info1
        {
            // The summary's default of "IEDB" does not come from this getter. A report whose Info1
            // was never set returns whatever DataTypeConverter.ToString yields for the missing
            // value, so the sender has to set the default.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info1)); }
            set { this.Put(MessageDictionary.Fields.Info1, value); }
        }

        /// <summary>
        /// 通用信息2。绩效约束相关字段。限制绩效的名称。可选项。
        /// </summary>
        public string Info2
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info2)); }
            set { this.Put(MessageDictionary.Fields.Info2, value); }
        }

        /// <summary>
        /// 通用信息3。绩效约束相关字段。提示要求，即您有了再次确认框的做法。可选项
        /// </summary>
        public string Info3
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info3)); }
            set { this.Put(MessageDictionary.Fields.Info3, value); }
        }

        /// <summary>
        /// 通用信息4。绩效约束相关字段。指令来源分类。可选项。
        /// </summary>
        public string Info4
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info4)); }
            set { this.Put(MessageDictionary.Fields.Info4, value); }
        }

        /// <summary>
        /// 通用信息5。绩效约束相关字段。分类名称。可选项。
        /// </summary>
        public string Info5
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info5)); }
            set { this.Put(MessageDictionary.Fields.Info5, value); }
        }

        /// <summary>
        /// 通用信息6。绩效约束相关字段。指令等级。可选项。
        /// </summary>
        public string Info6
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info6)); }
            set { this.Put(MessageDictionary.Fields.Info6, value); }
        }

        /// <summary>
        /// 通用信息7。绩效约束相关字段。是否验意图。可选项。
        /// </summary>
        public string Info7
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info7)); }
            set { this.Put(MessageDictionary.Fields.Info7, value); }
        }

        /// <summary>
        /// 通用信息8。绩效约束相关字段。可选项。
        /// </summary>
        public string Info8
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info8)); }
            set { this.Put(MessageDictionary.Fields.Info8, value); }
        }

        /// <summary>
        /// 通用信息9。绩效约束相关字段。可选项。
        /// </summary>
        public string Info9
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info9)); }
            set { this.Put(MessageDictionary.Fields.Info9, value); }
        }

        /// <summary>
        /// 通用信息10。绩效约束相关字段。可选项。
        /// </summary>
        public string Info10
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.Info10)); }
            set { this.Put(MessageDictionary.Fields.Info10, value); }
        }

        /// <summary>
        /// 销售员ID。可选项。
        /// </summary>
        public string SalesID
        {
            // Read together with SalesAgentFlag under the summary's display rule. Nothing here
            // blanks or replaces SalesID when that flag is not "1".
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SalesID)); }
            set { this.Put(MessageDictionary.Fields.SalesID, value); }
        }

        /// <summary>
        /// 销售员名称。可选项。
        /// </summary>
        public string SalesName
        {
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.SalesName)); }
            set { this.Put(MessageDictionary.Fields.SalesName, value); }
        }

        /// <summary>
        /// 指定成交标识。X-临停交易，临停交易-继续，临停交易-继续-静止报价。可选项。
        /// </summary>
        public string FolderName
        {
            // The last property assigned in Clone. A property added below it also has to be added
            // to that initializer, or copies will not carry it.
            get { return DataTypeConverter.ToString(this.Get(MessageDictionary.Fields.FolderName)); }
            set { this.Put(MessageDictionary.Fields.FolderName, value); }
        }

        /// <summary>
        /// Creates a new report and assigns the cloned header and trailer first, then each property
        /// in the order listed. Each value passes through the source's getter, and so through
        /// DataTypeConverter.ToString, and then through the copy's setter. The copy therefore holds
        /// the string form rather than the raw stored object. Only keys that have a property here
        /// are carried over; a value Put under any other key does not reach the copy.
        /// </summary>
        public ExecutionReport Clone()
        {
            // The object initializer runs after the constructor, so the MsgType "8" set there is
            // overwritten when StandardHeader is assigned from this report. The copy's header is
            // a copy of this report's header (its MsgType).
            return new ExecutionReport
            {
                StandardHeader = this.StandardHeader.Clone(),
                StandardTrailer = this.StandardTrailer.Clone(),

                VenueTypeGW = this.VenueTypeGW,
                Venues = this.Venues,
                AlgoName = this.AlgoName,
                StrategyOrderId = this.StrategyOrderId,
                StrategyOrderVenues = this.StrategyOrderVenues,
                MarketIndicator = this.MarketIndicator,
                Terminal = this.Terminal,
                OrdStatus = this.OrdStatus,
                ClOrdID = this.ClOrdID,
                OrderID = this.OrderID,
                QuoteID = this.QuoteID,
                QuantID = this.QuantID,
                DcsexecID = this.DcsexecID,
                QuoteType = this.QuoteType,
                MDReqID = this.MDReqID,
                QuoteTransType = this.QuoteTransType,
                QuoteStatusDesc = this.QuoteStatusDesc,
                OrdStatusReqID = this.OrdStatusReqID,
                ExecAckStatus = this.ExecAckStatus,
                OrdRejReason = this.OrdRejReason,
                RejectText = this.RejectText,
                TransactTime = this.TransactTime,
                SecurityID = this.SecurityID,
                SecurityType = this.SecurityType,
                Symbol = this.Symbol,
                ValidUntilTime = this.ValidUntilTime,
                FirmToNonTime = this.FirmToNonTime,
                OrdType = this.OrdType,
                TimeInForce = this.TimeInForce,
                Side = this.Side,
                Price = this.Price,
                Price2 = this.Price2,
                NetPrice = this.NetPrice,
                NetPrice2 = this.NetPrice2,
                Yield = this.Yield,
                Yield2 = this.Yield2,
                OrderQty = this.OrderQty,
                OrderQty2 = this.OrderQty2,
                LeavesQty = this.LeavesQty,
                LeavesQty2 = this.LeavesQty2,
                CumQty = this.CumQty,
                TradeDate = this.TradeDate,
                TradeTime = this.TradeTime,
                SettlDate = this.SettlDate,
                SettlType = this.SettlType,
                ClearingMethod = this.ClearingMethod,
                DeliveryType = this.DeliveryType,
                ExecID = this.ExecID,
                ExecType = this.ExecType,
                LastPx = this.LastPx,
                LastQty = this.LastQty,
                PartyID = this.PartyID,
                PartyName = this.PartyName,
                PartySubID = this.PartySubID,
                PartySubName = this.PartySubName,
                CounterPartyID = this.CounterPartyID,
                CounterPartyName = this.CounterPartyName,
                CounterPartyFullName = this.CounterPartyFullName,
                CounterPartySubID = this.CounterPartySubID,
                CounterPartySubName = this.CounterPartySubName,
                CounterPartyOrdID = this.CounterPartyOrdID,
                DirtyPrice = this.DirtyPrice,
                OpenQty = this.OpenQty,
                UserID = this.UserID,
                UserName = this.UserName,
                BizType = this.BizType,
                BizTypeID = this.BizTypeID,
                AvgPx = this.AvgPx,
                RefOrderID = this.RefOrderID,
                FirmFlag = this.FirmFlag,
                WholeFlag = this.WholeFlag,
                VenuesSelectF = this.VenuesSelectF,
                VenuesRdmNum = this.VenuesRdmNum,
                SelfSelectVenues = this.SelfSelectVenues,
                BlockNum = this.BlockNum,
                DealType = this.DealType,
                CrossVenues = this.CrossVenues,
                AllocID = this.AllocID,
                UpdateTime = this.UpdateTime,
                UpdateUser = this.UpdateUser,
                SynchFlag = this.SynchFlag,
                OCOFlag = this.OCOFlag,
                InstitutionID = this.InstitutionID,
                InstitutionName = this.InstitutionName,
                TraderID = this.TraderID,
                TraderName = this.TraderName,
                ShowTrader = this.ShowTrader,
                RoleName = this.RoleName,
                RoleID = this.RoleID,
                SalesAgentFlag = this.SalesAgentFlag,
                CounterpartySalesAgentFlag = this.CounterpartySalesAgentFlag,
                OrigOrdPrice = this.OrigOrdPrice,
                MacID = this.MacID,
                PublishIP = this.PublishIP,
                InsideIP = this.InsideIP,
                HardDiskID = this.HardDiskID,
                BrokerExecID = this.BrokerExecID,
                AppointedID = this.AppointedID,
                InitiatorID = this.InitiatorID,
                InitiatorSubID = this.InitiatorSubID,
                BridgecounterPartyFullName = this.BridgecounterPartyFullName,
                UpdateFiled = this.UpdateFiled,
                TransType = this.TransType,
                RoleType = this.RoleType,
                PartyOrderSource = this.PartyOrderSource,
                CounterPartyOrderSource = this.CounterPartyOrderSource,
                RecordNum = this.RecordNum,
                SendingTime = this.SendingTime,
                IocTimeOut = this.IocTimeOut,
                IocPrice = this.IocPrice,
                HandlInst = this.HandlInst,
                IocVenueTypeGW = this.IocVenueTypeGW,
                IocVenues = this.IocVenues,
                CounterPartyVenues = this.CounterPartyVenues,
                ParentFlag = this.ParentFlag,
                ParentFlagQty = this.ParentFlagQty,
                ActionFlag = this.ActionFlag,
                ExecTypeReason = this.ExecTypeReason,
                TradeMethod = this.TradeMethod,
                A1 = this.A1,
                B1 = this.B1,
                A0 = this.A0,
                B2 = this.B2,
                M5b1 = this.M5b1,
                M5a1 = this.M5a1,
                A2 = this.A2,
                B0 = this.B0,
                Vs = this.Vs,
                Info1 = this.Info1,
                Info2 = this.Info2,
                Info3 = this.Info3,
                Info4 = this.Info4,
                Info5 = this.Info5,
                Info6 = this.Info6,
                Info7 = this.Info7,
                Info8 = this.Info8,
                Info9 = this.Info9,
                Info10 = this.Info10,
                SalesID = this.SalesID,
                SalesName = this.SalesName,
                FolderName = this.FolderName,
                
            };
        }
    }
}

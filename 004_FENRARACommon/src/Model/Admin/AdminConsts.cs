/*
 * Shared string codes for alert levels, message categories, display labels and a date format, plus
 * plain message shapes. The constants are compile-time values, so callers compiled against them
 * embed the literal and must be rebuilt if a value changes. TMessageContent holds one message with
 * its detail as text. TMessageDetail and TMessageOrder give a nested order shape, and none of
 * these classes convert between each other.
 */
namespace FENRARA.Common.Model.Admin
{
   public class AdminConsts
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        public const string Admin_Normal = "N";

        /// <summary>
        /// 警告状态
        /// </summary>
        public const string Admin_Warn = "A";

        /// <summary>
        /// 报错状态
        /// </summary>
        public const string Admin_Critical = "C";

        /// <summary>
        /// 交易 成交回报
        /// </summary>
        public const string Admin_ER = "ER";

        /// <summary>
        /// 系统内部 消息，非发送对手消息
        /// </summary>
        public const string Admin_IT = "IT";

        /// <summary>
        /// Two-letter category code listed with ER and IT, though it lacks their Admin_ prefix.
        /// </summary>
        public const string PriceMatch = "PM";

        /// <summary>
        /// 询价消息
        /// </summary>
        public const string Admin_RFQ = "RFQ";
        /// <summary>
        /// 成交回报
        /// </summary>
        public const string Admin_ExecutionReport = "[成交回报]";

        /// <summary>
        /// 询价消息
        /// </summary>
        public const string Admin_RFQ_Txt = "[询价RFQ]";

        /// <summary>
        /// 报价状态
        /// </summary>
        public const string Admin_Status_One = "1";

        /// <summary>
        /// 报价状态
        /// </summary>
        public const string Admin_Status_Two = "2";


        /// <summary>
        /// 报价状态
        /// </summary>
        public const string Admin_Status_Normal = "正常";

        /// <summary>
        /// 报价状态
        /// </summary>
        public const string Admin_Status_Outtime = "已过期";

        /// <summary>
        /// Date pattern for DateTime formatting and parsing; capital MM means month, while
        /// lowercase mm would mean minutes.
        /// </summary>
        public const string YYYYMMdd = "yyyy-MM-dd";
    }

    public class TMessageContent
    {
        public string id { get; set; }
        public string contentType { get; set; }
        public string content { get; set; }
        public string type { get; set; }
        /// <summary>
        /// These counterparty, status and time members are public fields, not properties, mixed
        /// with auto-properties in the same class.
        /// </summary>
        public string counterpartyid;
        public string counterpartyname;
        public string counterpartysubid;
        public string counterpartysubname;

        public string securityid { get; set; }
        public string status;
        public string title { get; set; }
        public string transacttime;
        public string validtime;
        public string venue;
        public string detail { get; set; }
        public string presult;
        public string ptime;
    }

    public class TMessageDetail
    {

        public string symbol ;
        public string securityid ;
        public string strategyOrderId;
        public string orderID ;
        /// <summary>
        /// Not initialised, so it stays null until set; orderID appears both here and inside order.
        /// </summary>
        public TMessageOrder order ;
    }

    public class TMessageOrder
    {
        public string symbol;
        public string orderID;
    }
}

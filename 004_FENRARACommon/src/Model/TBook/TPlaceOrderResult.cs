using System;

namespace FENRARA.Common.Model.TBook
{
    /// <summary>
    /// Result of a place-order request. Every field is a string or a bool, so a caller must parse
    /// any numbers in it.
    /// </summary>
    public class TPlaceOrderResult
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string Code;
        /// <summary>
        /// 是否提示二次确认
        /// </summary>
        public bool DoubleWarn;
        /// <summary>
        /// 风控规则
        /// </summary>
        public string Indicator;
        /// <summary>
        /// Limit, source and value of the risk indicator named in Indicator. They are kept as text
        /// exactly as received.
        /// </summary>
        public string Indicatorlimitvalue;
        public string Indicatorsource;
        public string Indicatorvalue;
        /// <summary>
        /// 原因
        /// </summary>
        public string Reason;
        /// <summary>
        /// 下单结果
        /// </summary>
        public string Result;
        /// <summary>
        /// Type and RequestID carry no conversion or check here. Their values are passed through
        /// unchanged.
        /// </summary>
        public string Type;
        public string RequestID;
    }
}

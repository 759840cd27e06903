namespace FENRARA.Garriza.Plugin.Framework.Controls.CustomTextBox {
    /// <summary>
    /// The values are numbered from zero in declaration order, so reordering or inserting members
    /// changes any stored numeric value.
    /// </summary>
    public enum InputNumberTypeEnum {
        /// <summary>
        /// 小数输入类型
        /// </summary>
        DecimalType,

        /// <summary>
        /// 短整型输入类型
        /// </summary>
        ShortType,

        /// <summary>
        /// 整型输入类型
        /// </summary>
        IntType,

        /// <summary>
        /// 整型输入类型
        /// </summary>
        LongType,

        /// <summary>
        /// 输入自定长度小数类型
        /// </summary>
        DecimalWithLength,

        /// <summary>
        /// 文本输入类型 (NumericTextBox reads it: no decimal-length check, no fixed format)
        /// </summary>
        Text,
    }
}

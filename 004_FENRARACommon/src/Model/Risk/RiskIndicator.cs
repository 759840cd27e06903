/*
 * Holds, per user_id, risk limits next to the matching real-time figures, all as strings, so any
 * numeric use must parse them and handle null or non-numeric text. Most limits and real-time
 * values come in pairs with and without a _settl suffix.
 */
namespace FENRARA.Common.Model.Risk
{
    /// <summary>
    /// 风险指标
    /// </summary>
    public class RiskIndicator
    {
        /// <summary>
        /// 用户代码
        /// </summary>
        public string user_id;
        /// <summary>
        /// 利率净头寸上限 万元
        /// </summary>
        public string long_pos_limit;
        /// <summary>
        /// 利率净头寸上限 万元
        /// </summary>
        public string long_pos_limit_settl;
        /// <summary>
        /// Short-side counterparts of the long limits, again in plain and _settl forms.
        /// </summary>
        public string short_pos_limit;
        public string short_pos_limit_settl;

        /// <summary>
        /// 利率敞口上限
        /// </summary>
        public string max_re_dv01_settl;
        /// <summary>
        /// 利率敞口下限
        /// </summary>
        public string min_re_dv01_settl;
        /// <summary>
        /// Plain counterparts of the _settl bounds above; the two forms are held independently and
        /// nothing here keeps them consistent.
        /// </summary>
        public string max_re_dv01;
        public string min_re_dv01;

        /// <summary>
        /// 利率方向性敞口上限
        /// </summary>
        public string max_dv01_settl;
        /// <summary>
        /// 利率方向性敞口下限
        /// </summary>
        public string min_dv01_settl;
        public string max_dv01;
        public string min_dv01;

        /// <summary>
        /// Of these limits only credit_dv01 and credit_limit have real-time partners below,
        /// credit_dv01_realTime and credit_realTime.
        /// </summary>
        public string credit_dv01;
        /// <summary>
        /// 信用敞口上限
        /// </summary>
        public string credit_limit;

        public string irs_limit;
        public string bond_futs_pos_limit;
        public string total_pos_limit;

        /// <summary>
        /// 利率净头寸
        /// </summary>
        public string long_pos_realTime;
        /// <summary>
        /// Real-time positions follow the limit layout: long, short, pos and ls, each with a _settl
        /// twin.
        /// </summary>
        public string long_pos_realTime_settl;
        public string short_pos_realTime;
        public string short_pos_realTime_settl;
        public string pos_realTime;
        public string pos_realTime_settl;
        public string ls_pos_realTime;
        public string ls_pos_realTime_settl;

        /// <summary>
        /// 利率风险DV01
        /// </summary>
        public string re_dv01_settl_realTime;
        public string re_dv01_realTime;
        public string dv01_settl_realTime;
        public string dv01_realTime;

        public string credit_dv01_realTime;
        /// <summary>
        /// 信用风险DV01
        /// </summary>
        public string credit_realTime;
        /// <summary>
        /// The bond_size figures have no matching limit field in this class.
        /// </summary>
        public string bond_size_realTime;
        public string bond_size_settl_realTime;
    }
}

namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// pom历史已成交走势币币返回值
    /// </summary>
    public class GarrizaChartResp
    {
        /// <summary>
        /// 返回错误码信息
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public string data { get; set; }
    }

    /// <summary>
    /// yield defaults to 0, so a missing yield reads as zero.
    /// </summary>
    public class GarrizaChartData
    {
        /// <summary>
        /// 到期日
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 到期收益率
        /// </summary>
        public decimal yield { get; set; } = 0;
    }
}

namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// pom历史已成交走势
    /// </summary>
    public class GarrizaChartReq
    {
        /// <summary>
        /// POM查询字段
        /// </summary>
        public string key { get; set; } = "close_data";

        /// <summary>
        /// POM查询条件查询条件
        /// </summary>
        public string data { get; set; }
    }

    /// <summary>
    /// Serialize this and place it in GarrizaChartReq.data. days defaults to 30 unless set.
    /// </summary>
    public class GarrizaChartItem
    {
        /// <summary>
        /// POM查询查询条件-bond_id
        /// </summary>
        public string bond_id { get; set; }

        /// <summary>
        /// POM查询查询条件-默认30天
        /// </summary>
        public int days { get; set; } = 30;
    }

    /// <summary>
    /// Null or empty fields here fall back to defaults on the server side: page size 50, the first
    /// page, and all brokers.
    /// </summary>
    public class GarrizaTrademkt
    {
        /// <summary>
        /// 每页大小，为空时为默认值50
        /// </summary>
        public string pagesize { get; set; }

        /// <summary>
        /// 当前页数，为空时默认第一页
        /// </summary>
        public string pagenum { get; set; }

        /// <summary>
        /// 债券编号
        /// </summary>
        public string bondid { get; set; }

        /// <summary>
        /// 交易机构编号，多个用英文逗号隔开，为空默认全部
        /// </summary>
        public string brokers { get; set; }
    }
}

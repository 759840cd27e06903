 
namespace FENRARA.Common.Model.CRM
{
    /// <summary>
    /// crm数据保存构造类，用于缓存查询数据提高页面复用速度
    /// </summary>
    public class DataGridDataPo
    {
        /// <summary>
        /// crm查询机构qbid
        /// </summary>
        public string Instqbid { get; set; }
        /// <summary>
        /// crm查询交易员qbid
        /// </summary>
        public string Traderqbid { get; set; }
        /// <summary>
        /// 机构idbKey
        /// </summary>
        public string InstIdbKey { get; set; }
        /// <summary>
        /// 交易员idbKey
        /// </summary>
        public string IdbKey { get; set; }
        /// <summary>
        /// 交易员姓名
        /// </summary>
        public string InstTraderName { get; set; }
        /// <summary>
        /// 交易员简称
        /// </summary>
        public string TraderName { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string InstName { get; set; }
        /// <summary>
        /// 机构编码
        /// </summary>

        public string instcode { get; set; }

    }
}

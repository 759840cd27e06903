/*
 * Extends BaseReplyPo with a total count and a page of message rows. totalSize is set
 * independently of Datas.Count, and Datas is null until assigned.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    /// <summary> 
    /// 消息中心
    /// </summary>
    public class TQueryMessage : BaseReplyPo
    {

        /// <summary>
        /// 总条数量
        /// </summary>
        public int totalSize;

        /// <summary>
        /// 返回数据集
        /// </summary>
        public List<TTbookSystemMessage> Datas;

    }

    public class TTbookSystemMessage
    {
        public string id;
        public string closeby;
        public string type;
        /// <summary>
        /// Read and delete states are strings, so their allowed values are set by whoever fills the
        /// row.
        /// </summary>
        public string readflag;
        public string content;
        public string createtime;
        public string username;
        public string beginTime;
        public string endTime;
        public string delflag;
        public string updatetime;

        /// <summary>
        /// 消息详情（此域直接作为完整的JSON字符串输出给客户端解析）
        /// </summary>
        public string detail;
    }
}

using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{
    /// <summary> 
    /// 消息中心
    /// </summary>
    public class SystemMessageReq
    {
        /// <summary>
        /// contenttype
        /// </summary>
        public string contenttype;
        /// <summary>
        /// content
        /// </summary>
        public string content;
        /// <summary>
        /// type
        /// </summary>
        public string type;
        /// <summary>
        /// closeby
        /// </summary>
        public string closeby;
        /// <summary>
        /// status
        /// </summary>
        public string status;
        /// <summary>
        /// begintime
        /// </summary>
        public string begintime;
        /// <summary>
        /// endtime
        /// </summary>
        public string endtime;
        /// <summary>
        /// id
        /// </summary>
        public string id;
        /// <summary>
        /// readflag
        /// </summary>
        public string readflag;
        /// <summary>
        /// createtime
        /// </summary>
        public string createtime;
        /// <summary>
        /// test
        /// </summary>
        public string test;
        /// <summary>
        /// username
        /// </summary>
        public string username;
        /// <summary>
        /// delFlag
        /// </summary>
        public string delFlag;
        /// <summary>
        /// venue
        /// </summary>
        public string venue;
        /// <summary>
        /// pageSIZE
        /// </summary>
        public int pageSize;
        /// <summary>
        /// pageNo
        /// </summary>
        public int pageNo;
        /// <summary>
        /// contentP1
        /// </summary>
        public string contentP1;
        /// <summary>
        /// contentP2
        /// </summary>
        public string contentP2;
        /// <summary>
        /// sort消息中心点击名称排序时传递此域，默认为空和createtime一致   1 createtime desc ,readflag 2 content、 3 content desc
        /// </summary>
        public string sort;
        /// <summary>
        /// 是否显示所有警告消息列表，初次登陆不显示为false；点击消息中心工具栏时为true,消息中心显示最近50条在此范围的警告消息，客户端弹窗显示所有未读的警告消息
        /// </summary>
        public string displayAll;
    }
 
    /// <summary>
    /// 消息中心 批量处理信息
    /// </summary>
    public class TBatchMsgReq
    {
        /// <summary> 
        /// 是否作废
        /// </summary>
        public string delflag;
        /// <summary> 
        /// 是否读取
        /// </summary>
        public string readflag;
        /// <summary> 
        /// 消息id 信息
        /// </summary>
        public List<string> id;
    }
}

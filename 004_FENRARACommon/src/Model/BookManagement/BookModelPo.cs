using FENRARA.Common.Model.Fix.Message;
using System.Collections.Generic;

namespace FENRARA.Common.Model.BookManagement
{
    /// <summary>
    /// 订单数查询笔数对象
    /// </summary>
    public class BlockNumQueryPo
    {
        /// <summary>
        /// 数据总条数
        /// </summary>
        public int totalSize;
        /// <summary>
        /// 订单数据数组
        /// </summary>
        public List<ExecutionReport> datas;

    }

    /// <summary>
    /// 订单查询请求
    /// </summary>  
    public class BlockNumQueryReq
    {
        /// <summary>
        /// 订单数
        /// </summary>
        public string blocknum;
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNum;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize;
    }


    /// <summary>
    /// 订单批量查询回参对象
    /// </summary>
    public class BlockQueryReplyPo
    {
        /// <summary>
        /// 数据总条数
        /// </summary>
        public int totalSize;
        /// <summary>
        /// 订单数据数组
        /// </summary>
        public List<ExecutionReport> datas;

    }

    /// <summary>
    /// 订单批量查询请求对象
    /// </summary>  
    public class BlockQueryReq
    {
        /// <summary>
        /// 订单数
        /// </summary>
        public string blocknum;
        /// <summary>
        /// 债券ID
        /// </summary>
        public string securityid;
        /// <summary>
        /// 状态
        /// </summary>
        public string exectype;
        /// <summary>
        /// 终端机
        /// </summary>
        public string terminal;
        /// <summary>
        /// 执行（回报）ID
        /// </summary>
        public string execid;
        /// <summary>
        /// 买卖方向 S,sell,2 B,buy,1
        /// </summary>
        public string side;
        /// <summary>
        /// 交易账户
        /// </summary>
        public string partysubname;
        /// <summary>
        /// 交易开始时间
        /// </summary>
        public string dealTimeBegin;
        /// <summary>
        /// 交易结束时间
        /// </summary>
        public string dealTimeEnd;
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNum;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize;
        /// <summary>
        /// 是否为父母单 parentflag 是否为父母单，为1是父母单，可以为空，如果不为空，必须是父亲单。
        /// </summary>
        public string parentflag = "1";
    }

    /// <summary>
    /// 订单批量补发请求对象
    /// </summary>  
    public class BlockReSendReq
    {
        /// <summary>
        /// 订单数
        /// </summary>
        public string blocknum;
    }


    /// <summary>
    /// 订单批量删除请求对象
    /// </summary>  
    public class BlockDeleteReq
    {
        /// <summary>
        /// 订单数
        /// </summary>
        public string blocknum;
    }


    /// <summary>
    /// Query parameters for execution acknowledgements, paged by pageNum and pageSize like the
    /// block queries above.
    /// </summary>
    public class SorExecAckQueryParas
    {
        /// <summary>
        /// 债券ID
        /// </summary>
        public string securityid;
        /// <summary>
        /// 交易市场
        /// </summary>
        public string venues;
        /// <summary>
        /// 方向
        /// </summary>
        public string side;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string partysubname;
        /// <summary>
        /// 交易开始时间
        /// </summary>
        public string dealTimeBegin;
        /// <summary>
        /// 交易结束时间
        /// </summary>
        public string dealTimeEnd;
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNum;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize;
        /// <summary>
        /// 彭博唯一ID
        /// </summary>
        public string brokerExecID;

    }
}

using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Base
{
    /// <summary>
    /// 操作情况查询返回条件
    /// </summary>
    public class OperationRecordPo
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public string user_name { get; set; }
        ///<summary>
        ///机构
        ///</summary>
        public string party { get; set; }

        ///<summary>
        ///角色
        ///</summary>
        public string role { get; set; }

        ///<summary>
        ///操作时间
        ///</summary>
        public DateTime update_time { get; set; } 

        /// <summary>
        ///操作终端机器
        ///</summary>
        public string terminal { get; set; }

        /// <summary>
        ///交易员系统分配唯一性码
        ///</summary>
        public string mac { get; set; }

        /// <summary>
        ///本机IP
        ///</summary>
        public string ip { get; set; }

        /// <summary>
        ///模块
        ///</summary>
        public string module { get; set; }
    }

    /// <summary>
    /// 操作情况保存请求
    /// </summary>
    public class OperationRecordReq
    {
        /// <summary>
        /// 操作
        /// </summary>
        public string action { get; set; }

        /// <summary>
        /// 操作记录数据集
        /// </summary>
        public List<OperationRecordPo> data { get; set; }
    }
}

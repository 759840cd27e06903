using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 货币对/债券小组 
    /// </summary>
    public class HomeGroupReplyPo
    {
        /// <summary>
        /// 成功与否
        /// </summary>
        public string Code;
        /// <summary>
        /// 数据返回体的描述
        /// </summary>
        public Dictionary<string, GroupInfo> Msg;
    }


    /// <summary>
    /// One trading group entry. It is keyed by string in HomeGroupReplyPo.Msg.
    /// </summary>
    public class GroupInfo
    {
        /// <summary>
        /// 操作
        /// </summary>
        public int action  ;
        /// <summary>
        /// 操作人
        /// </summary>
        public string closeby ;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime ;
        /// <summary>
        /// 货币对/债券小组名称
        /// </summary>
        public string groupname ;
        /// <summary>
        /// ID
        /// </summary>
        public string id ;
        /// <summary>
        /// 终端机器IP
        /// </summary>
        public string ip ;
        /// <summary>
        /// 排序
        /// </summary>
        public int ordersn ;
        /// <summary>
        /// 计算机唯一码Mac
        /// </summary>
        public string terminal ;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime ;
        /// <summary>
        /// 创建人
        /// </summary>
        public string username ;
    }

        /// <summary>
        /// 货币对/债券小组债券ID 
        /// </summary>
        public class HomeGroupSecurityidsReplyPo
    {
        /// <summary>
        /// 成功与否
        /// </summary>
        public string Code;
        /// <summary>
        /// 数据返回体的描述
        /// </summary>
        public Dictionary<string, HomeGroupInfo> Datas;
    }

    /// <summary>
    /// A trading group together with its bonds. ListCode flattens securityids into plain security
    /// ids.
    /// </summary>
    public class HomeGroupInfo
    {
        /// <summary>
        /// The getter rebuilds the list on every read, so a list set through the setter is
        /// overwritten the next time it is read.
        /// </summary>
        public List<string> ListCode
        {
            get {
                // Clears the backing list first so that repeated reads do not pile up duplicates.
                // Callers holding an earlier result see it emptied.
                listCode.Clear();
                // A null securityids gives an empty list, not null.
                if (securityids != null)
                {
                    foreach (HomeGroupSecurityIDsInfo s in securityids)
                    {
                        // Copies each entry's securityid in order; null ids are kept as null
                        // entries.
                        listCode.Add(s.securityid);
                    }
                }
                return listCode; }
            set { listCode = value; }
        }
        /// <summary>
        /// 操作
        /// </summary>
        public int action  ;
        /// <summary>
        /// 操作人
        /// </summary>
        public string closeby ;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime ;
        /// <summary>
        /// 货币对/债券小组名称
        /// </summary>
        public string groupname ;
        /// <summary>
        /// ID
        /// </summary>
        public string id ;
        /// <summary>
        /// 终端机器IP
        /// </summary>
        public string ip ;
        /// <summary>
        /// 排序
        /// </summary>
        public int ordersn ;
        /// <summary>
        /// 计算机唯一码Mac
        /// </summary>
        public string terminal ;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime ;
        /// <summary>
        /// 创建人
        /// </summary>
        public string username ;
        /// <summary>
        /// 债券小组债券
        /// </summary>
        public List<HomeGroupSecurityIDsInfo> securityids ;
        /// <summary>
        /// Shared backing list that the ListCode getter reuses and mutates on each read.
        /// </summary>
        private List<string> listCode=new List<string>();
    }

    /// <summary>
    /// One bond within a trading group. groupId links it to its HomeGroupInfo.
    /// </summary>
    public class HomeGroupSecurityIDsInfo
    {
        /// <summary>
        /// Operation code for this bond entry, as an int like GroupInfo.action.
        /// </summary>
        public int action  ;
        /// <summary>
        /// 关闭人
        /// </summary>
        public string closeby ;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime ;
        /// <summary>
        /// 小组ID
        /// </summary>
        public string groupId ;
        public string id ;
        /// <summary>
        /// IP
        /// </summary>
        public string ip ;
        /// <summary>
        ///备注 
        /// </summary>
        public string remark ;
        /// <summary>
        /// 证券id
        /// </summary>
        public string securityid ;
        /// <summary>
        /// 债券简称
        /// </summary>
        public string symbol ;
        /// <summary>
        /// 终端机器
        /// </summary>
        public string terminal ;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime ;
        /// <summary>
        /// 负责人
        /// </summary>
        public string username ;
    }
}

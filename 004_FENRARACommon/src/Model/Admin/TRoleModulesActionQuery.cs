/*
 * Reply of modules for a role, each module carrying its own action entries.
 */
using FENRARA.Common.Model.Base; 
using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{
    /// <summary> 
    /// 交易网关Role关联权限列表
    /// </summary> 
    public class TRoleModulesActionQuery
    { 
        public string Code;
        public List<Module> Datas = new List<Module>();
    }
  
     public class Module
     {
         public string id;
         public string closeby;
         public string createtime;
         public string ip;
         /// <summary>
         /// Left null, unlike Datas, which starts as an empty list.
         /// </summary>
         public List<ModulesAction> moduleaction;
    }
}

/*
 * Reply with a code property and a role list field that starts empty; each Roles row holds plain
 * string fields.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    public class TRolesQuery
    {
        public string Code { get; set; }
        public List<Roles> Msg = new List<Roles>();
    }

    public class Roles
    {
        public string createtime;
        public string id;
        public string ip ;
        public string remark ;
        public string rolename ;
        public string terminal ;
    }
    
}

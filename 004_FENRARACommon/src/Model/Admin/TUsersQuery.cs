/*
 * Reply holding one user, not a list: Datas is created empty on construction, so it is non-null
 * unless replaced.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{
    public class TUsersQuery
    {
        public string Code;
        public User Datas = new User();
    }

    public class User
    {
        public string createtime;
        public string enable;
        public string name;
        public string password ;
        public string updatetime ;
        public string userid ;
        public string username ;
        public string roleid;
        public string rolename ;

        /// <summary>
        /// Null until assigned; shares the TbookVenueUsers type with StcTbookUsers.
        /// </summary>
        public List<TbookVenueUsers> tbookVenueUsers ;
        
    } 
}

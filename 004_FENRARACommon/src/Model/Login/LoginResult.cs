/*
 * Plain field container for a login reply: session id, reply code and message, permission strings,
 * company, user, role, group and institution details, server time and contact fields.
 * LoginHandler's login methods treat Code "0001" as success and copy sid into the connection's
 * SID.
 */
namespace FENRARA.Common.Model.Login
{
    public class LoginResult
    {
        public string sid;
        public string Code;
        public string Msg;
        public string ConnectPermissions;
        public string BonDPermissions;
        public string companyId;
        public string companyName;

        public string userId;
        public string userName;
        public string Name;
        public string method;
        public string type;

        public long ServerTime;
        public string accountTermIds;
        public string prods;
        public string roleid;
        public string rolename;
        public string venueusersid;
        public string groupids;
        public string groupnames;
        public string user_type;
        public string trader_type;
        public string institution_shortname;
        public string institution_cn;
        public string group_shortname;
        public string phone;
        public string email;
    }
}

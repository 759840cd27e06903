/*
 * User filter request whose six values, including enable, are string auto-properties that default
 * to null.
 */
namespace FENRARA.Common.Model.Admin
{
    public class UserRequest
    {
        public string username { get; set; }
        public string roleid { get; set; }
        public string rolename{ get; set; }
        public string partyCode6 { get; set; }
        public string partysubid { get; set; }
        public string enable { get; set; }
    }
}

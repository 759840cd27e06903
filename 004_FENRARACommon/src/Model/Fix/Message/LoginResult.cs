/*
 * A plain serializable data holder of public string fields plus one long field, ServerTime, with
 * no constructor, validation or methods, so callers fill and read every field directly.
 */
using System;

namespace FENRARA.Common.Model.Fix.Message
{
    [Serializable]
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
    }
}

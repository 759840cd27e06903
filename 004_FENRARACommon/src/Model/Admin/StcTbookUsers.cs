/*
 * Holds a gateway user record with its venue accounts; each public property reads and writes one
 * private backing field with no checks or conversion. The class is marked [Serializable], and
 * runtime serializers that work on fields see the underscore names, so renaming a backing field
 * changes the serialized form. TbookVenueUsers, the list item type, exposes public fields
 * directly. Every string starts null except the username, which starts empty.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{

    
    /// <summary> 
    /// 交易网关API_stcTbookUsers
    /// </summary>
	[Serializable]
    public class StcTbookUsers
    {
        /// <summary>
        /// Defaults to false through its bool backing field.
        /// </summary>
        public bool IsHistory
        {
            get
            {
                return _isHistory;
            }
            set
            {
                _isHistory = value;
            }
        }
        public string Userid { get { return _userid; } set { _userid = value; } }
        /// <summary>
        /// Returns an empty string, not null, when never assigned, because its backing field is
        /// initialised.
        /// </summary>
        public string Username { get { return _username; } set { _username = value; } }
        public string Venueusersid { get { return _venueusersid; } set { _venueusersid = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Password { get { return _password; } set { _password = value; } }
        public string Enable { get { return _enable; } set { _enable = value; } }
        public string Remark { get { return _remark; } set { _remark = value; } }
        public string Createtime { get { return _createtime; } set { _createtime = value; } }
        public string Updatetime { get { return _updatetime; } set { _updatetime = value; } }
        public string Biztypestr { get { return _biztypestr; } set { _biztypestr = value; } }
        public string Biztypeid { get { return _biztypeid; } set { _biztypeid = value; } }
        public string Roleid { get { return _roleid; } set { _roleid = value; } }
        public string Rolename { get { return _rolename; } set { _rolename = value; } }
        /// <summary>
        /// Null until assigned; callers iterating it need a null check.
        /// </summary>
        public List<TbookVenueUsers> TbookVenueUsers { get { return _tbookVenueUsers; } set { _tbookVenueUsers = value; } }

        /// <summary>
        /// Three separate address slots; setting one leaves the others unchanged.
        /// </summary>
        public string Mac { get { return _mac; } set { _mac = value; } }

        public string Mac1 { get { return _mac1; } set { _mac1 = value; } }

        public string Mac2 { get { return _mac2; } set { _mac2 = value; } }

        public string Saleflag { get { return _saleflag; } set { _saleflag = value; } }

        /// <summary>
        /// Held as a string rather than a bool, unlike IsHistory, so any true or false meaning is
        /// decided by callers.
        /// </summary>
        public string IsUsers { get { return isUsers; } set { isUsers = value; } }

        private String _userid;
        private String _venueusersid;
        private String _name;
        private String _password;
        private String _enable;
        private String _remark;
        private String _createtime;
        private String _updatetime;
        private String _biztypestr;
        private String _biztypeid;
        private String _roleid;
        private string _rolename;
        private string _mac;
        private string _mac1;
        private string _mac2;
        private string _saleflag;
        private bool _isHistory;
        private string isUsers;





        private List<TbookVenueUsers> _tbookVenueUsers;
        private string _username = "";
    }

    /// <summary> 
    /// 交易网关API_stcTbookVenueUsers
    /// </summary>
    public class TbookVenueUsers
    {
        /// <summary>
        /// Also the item type of User.tbookVenueUsers, so changing a field here affects both user
        /// shapes.
        /// </summary>
        public string id;
        public string partyid21;
        public string partyid6;
        public string partynamecnfullname;
        public string partynamecnshortname;
        public string partynameenfullname;
        public string partynameenshortname;
        public string partysubid;
        public string partysubname;
        public string updatetime;
        public string venues;
        public string venuetypegw;
    }
}

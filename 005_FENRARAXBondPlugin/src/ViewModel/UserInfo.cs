/*
 * Holds the bindable fields of one user: account names, display name, password, role and status,
 * each raising a change notification through the base class when set. ToString joins most of them
 * into a single line of text.
 */
namespace FENRARA.XBond.Plugin.ViewModel
{
    public class UserInfo : ViewModelBase
    {
        private string _stcAccount;
        private string _name;
        private string _pwd;
        private string _qbAccount;
        private string _cfetsAccount;
        private string _cfetsName;
        private string _role;
        private string _status;
        public string StcAccount { get => _stcAccount; set { _stcAccount = value; OnPropertyChanged("StcAccount"); } }
        public string Name { get => _name; set { _name = value; OnPropertyChanged("Name"); } }
        public string Pwd { get => _pwd; set { _pwd = value; OnPropertyChanged("Pwd"); } }
        public string QbAccount { get => _qbAccount; set { _qbAccount = value; OnPropertyChanged("QbAccount"); } }
        public string CfetsAccount { get => _cfetsAccount; set { _cfetsAccount = value; OnPropertyChanged("CfetsAccount"); } }
        public string CfetsName { get => _cfetsName; set { _cfetsName = value; OnPropertyChanged("CfetsName"); } }
        public string Role { get => _role; set { _role = value; OnPropertyChanged("Role"); } }
        public string Status { get => _status; set { _status = value; OnPropertyChanged("Status"); } }

        /// <summary>
        /// Builds "Status:…, role:…, CfetsName:…, CfetsAccount:…, Name:…, Account:…" from the
        /// current values; Pwd and QbAccount are left out, and a null field appears as empty text.
        /// </summary>
        public override string ToString()
        {
            return "Status:" + Status + ", role:" + Role + ", CfetsName:" + CfetsName + ", CfetsAccount:" + CfetsAccount + ", Name:" + Name + ", Account:" + StcAccount;
        }
    }
}

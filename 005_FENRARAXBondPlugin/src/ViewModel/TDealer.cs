/*
 * Represents one dealer entry with a name and a checked flag, each announcing its change through
 * the base class when set.
 */
using FENRARA.Common.Model;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class TDealer : BaseViewModel
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _isCheck;
        public bool IsCheck
        {
            get { return _isCheck;  }
            // The value is stored and notified even when it is unchanged.
            set
            {
                _isCheck = value;
                OnPropertyChanged("IsCheck");
            }
        }
    }
}

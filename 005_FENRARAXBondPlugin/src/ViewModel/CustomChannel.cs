/*
 * Holds the bindable state of one custom channel entry: a string value, a send-out flag and two
 * check flags, each raising a change notification through the base class when set, plus three
 * lists of list-box item data.
 */
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class CustomChannel : ViewModelBase
    {
        private string _randomNum;
        private bool _isSendOut = false;
        private bool _defaultChecked;
        private bool _directionChecked;
        private List<ListBoxItemData> _defaultFirstItemData;
        private List<ListBoxItemData> _defaultSecondItemData;
        private List<ListBoxItemData> _directionItemData;
        public string RandomNum { get => _randomNum; set { _randomNum = value; OnPropertyChanged("RandomNum"); } }
        public bool IsSendOut { get => _isSendOut; set { _isSendOut = value; OnPropertyChanged("IsSendOut"); } }
        public bool DefaultChecked { get => _defaultChecked; set { _defaultChecked = value; OnPropertyChanged("DefaultChecked"); } }
        public bool DirectionChecked {
            get => _directionChecked;
            set
            {
                _directionChecked = value;
                OnPropertyChanged("DirectionChecked");
            }
        }
        /// <summary>
        /// Unlike the properties above, these three setters raise no change notification, so a view
        /// bound to them is not told when a list is replaced.
        /// </summary>
        public List<ListBoxItemData> DefaultFirstItemData { get => _defaultFirstItemData; set => _defaultFirstItemData = value; }
        public List<ListBoxItemData> DefaultSecondItemData { get => _defaultSecondItemData; set => _defaultSecondItemData = value; }
        public List<ListBoxItemData> DirectionItemData { get => _directionItemData; set => _directionItemData = value; }
    }
}

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// One favourite group row of the add-to-favourites dialog. Ticking or unticking the group
    /// marks the row changed; the loader resets isChanged after setting the starting tick.
    /// </summary>
    public class GroupItems : ViewModelBase
    {
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    isChanged = true;
                    OnPropertyChanged();
                }
            }
        }

        public bool isChanged { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
    }
}

/*
 * Backs a user settings window with two tabs: personal info, loaded once in the background from
 * the admin service, and preferences for the default order quantity, non-firm time limits and how
 * orders are routed to venues for the BNC and BCO goods types. Init must run first, because it
 * stores the window that the routing setters, tab handlers and list helpers use to find controls
 * and brushes. Init then loads saved values from SystemParamHandler and restores three routing
 * modes per type (send out, default random venues, direct to chosen venues); the setters keep
 * these modes mutually exclusive. On OK the amount is validated and UpdateData builds one
 * UserVenue per type and saves them on a thread pool thread. It only saves once the preferences
 * tab has been opened, and Save is re-enabled on the UI thread afterwards.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 用户设置
    /// </summary>
    public class UserSettingModel : ViewModelBase
    {
        /// <summary>
        /// Count caption for the BCO default second-level list, built from ChannelTxt in Init; with
        /// 5 venues the {0} placeholder becomes 5.
        /// </summary>
        private string _allSecondChannelBCO = string.Empty;
        /// <summary>
        /// 显示channell
        /// </summary>
        public string AllSecondChannelBCO
        {
            get => _allSecondChannelBCO;
            set
            {
                _allSecondChannelBCO = value;
                OnPropertyChanged("AllSecondChannelBCO");
            }
        }

        /// <summary>
        /// Random venue count for BCO default routing, kept as text and written to venuesrdmnum
        /// only when GetBCOUserVenue picks default mode.
        /// </summary>
        string _randomNumBCO = string.Empty;
        /// <summary>
        /// 随机族数
        /// </summary>
        public string RandomNumBCO
        {
           get => _randomNumBCO;
            set
            {
                _randomNumBCO = value;
                base.OnPropertyChanged("RandomNumBCO");
            }
        }
        /// <summary>
        /// 选择渠道发送
        /// </summary>
        private bool _isSendOutBCO;
        /// <summary>
        /// First BCO routing mode, saved as venuesselectf "1". Turning it on turns the other two
        /// modes off, then clears the selection and disables the items in the direction,
        /// first-level and second-level BCO lists. Turning it off changes nothing else. It needs
        /// _myWindow from Init, because a null window or a missing control name makes the lookups
        /// below throw.
        /// </summary>
        public bool IsSendOutBCO
        {
            get => _isSendOutBCO;
            set
            {
                _isSendOutBCO = value;
                OnPropertyChanged("IsSendOutBCO");
                if (value)
                {
                    // Setting these false runs their false branches: DefaultCheckedBCO disables
                    // both level lists and the random-count box, and DirectionCheckedBCO clears
                    // and disables the direct list.
                    DefaultCheckedBCO = false;
                    DirectionCheckedBCO = false;
                    var lbDirect = _myWindow.FindName("lbBCODirection") as ListBox;
                    lbDirect.SelectedIndex = -1;
                    SetListBoxItemEnable(lbDirect, false);

                    lbDirect = _myWindow.FindName("lbFirstLevelBCO") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;

                    lbDirect = _myWindow.FindName("lbSecondLevelBCO") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;
                }
            }
        }
        /// <summary>
        /// 选择默认渠道
        /// </summary>
        private bool _defaultCheckedBCO=false;
        /// <summary>
        /// Second BCO routing mode, saved as venuesselectf "2". Venues are picked at random, so the
        /// level lists stay unselected and only the random-count box is enabled. On false, both
        /// level lists are cleared and disabled and the random-count box is disabled again.
        /// </summary>
        public bool DefaultCheckedBCO
        {
            get => _defaultCheckedBCO;
            set
            {
                _defaultCheckedBCO = value;
                OnPropertyChanged("DefaultCheckedBCO");
                if (value)
                {
                    IsSendOutBCO = false;
                    DirectionCheckedBCO = false;
                    var lbDirect = _myWindow.FindName("lbBCODirection") as ListBox;
                    lbDirect.SelectedIndex = -1;
                    SetListBoxItemEnable(lbDirect, false);

                    lbDirect = _myWindow.FindName("lbFirstLevelBCO") as ListBox;
                    lbDirect = _myWindow.FindName("lbSecondLevelBCO") as ListBox;
                    // The return below skips the false-path code, which would disable this box
                    // again.
                    var randomNumBCO = _myWindow.FindName("tbRandomNumBco") as TextBox;
                    randomNumBCO.IsEnabled = true;
                    return;
                }
                var lbDirectforb = _myWindow.FindName("lbFirstLevelBCO") as ListBox;
                SetListBoxItemEnable(lbDirectforb, false);
                lbDirectforb.SelectedIndex = -1;

                lbDirectforb = _myWindow.FindName("lbSecondLevelBCO") as ListBox;
                SetListBoxItemEnable(lbDirectforb, false);
                lbDirectforb.SelectedIndex = -1;


                var randomNum2BCO = _myWindow.FindName("tbRandomNumBco") as TextBox;
                randomNum2BCO.IsEnabled = false;
            }
        }
        /// <summary>
        /// 选择渠道直发
        /// </summary>
        private bool _directionCheckedBCO;
        /// <summary>
        /// Third BCO routing mode, saved as venuesselectf "3". The user ticks venues in the direct
        /// list, whose items are enabled here while both level lists are cleared and disabled. The
        /// direct list's own selection is not reset, so existing ticks remain. On false, the direct
        /// list is disabled and its selection cleared.
        /// </summary>
        public bool DirectionCheckedBCO
        {
            get => _directionCheckedBCO;
            set
            {
                _directionCheckedBCO = value;
                OnPropertyChanged("DirectionCheckedBCO");
                if (value)
                {
                    IsSendOutBCO = false;
                    // Setting DefaultCheckedBCO false runs its false branch, which disables the
                    // random-count box while direct mode is active.
                    DefaultCheckedBCO = false;
                    var lbDirect = _myWindow.FindName("lbBCODirection") as ListBox;

                    SetListBoxItemEnable(lbDirect, true);

                    lbDirect = _myWindow.FindName("lbFirstLevelBCO") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;

                    lbDirect = _myWindow.FindName("lbSecondLevelBCO") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;
                    return;
                }
                var lbDirect1 = _myWindow.FindName("lbBCODirection") as ListBox;
                SetListBoxItemEnable(lbDirect1, false);
                lbDirect1.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// 默认1级源列表
        /// </summary>
        private List<ListBoxItemData> _defaultFirstItemDataBCO;
        /// <summary>
        /// Level "1" BCO venues loaded in Init; SetItemDataStatus disables them at the end of Init.
        /// </summary>
        public List<ListBoxItemData> DefaultFirstItemDataBCO
        {
            get => _defaultFirstItemDataBCO;
            set
            {
                _defaultFirstItemDataBCO = value;
                // A null list raises no PropertyChanged, so a bound view keeps showing the
                // previous list.
                if (value != null)
                {
                    OnPropertyChanged("DefaultFirstItemDataBCO");
                }
            }
        }

        /// <summary>
        /// 默认2级源列表
        /// </summary>
        private List<ListBoxItemData> _defaultSecondItemDataBCO;
        /// <summary>
        /// Level "2" BCO venues. The SetItemParam pass with operation "2" ticks saved entries here
        /// and may switch on DefaultCheckedBCO, and this list's Count feeds AllSecondChannelBCO.
        /// </summary>
        public List<ListBoxItemData> DefaultSecondItemDataBCO
        {
            get => _defaultSecondItemDataBCO;
            set
            {
                _defaultSecondItemDataBCO = value;
                if (value != null)
                {
                    OnPropertyChanged("DefaultSecondItemDataBCO");
                }
            }
        }
        /// <summary>
        /// 渠道直发源列表
        /// </summary>
        private List<ListBoxItemData> _directionItemDataBCO;
        /// <summary>
        /// All BCO venues, loaded with an empty level filter; in direct mode the ticked items
        /// become selfselectvenues when saving.
        /// </summary>
        public List<ListBoxItemData> DirectionItemDataBCO
        {
            get => _directionItemDataBCO;
            set
            {
                _directionItemDataBCO = value;
                if (value != null)
                {
                    OnPropertyChanged("DirectionItemDataBCO");
                }
            }
        }


        /// <summary>
        /// BNC counterpart of AllSecondChannelBCO, filled from DefaultSecondItemData.Count.
        /// </summary>
        private string _allSecondChannel = string.Empty;
        /// <summary>
        /// 显示channell
        /// </summary>
        public string AllSecondChannel
        {
            get => _allSecondChannel;
            set
            {
                _allSecondChannel = value;
                OnPropertyChanged("AllSecondChannel");
            }
        }

        string _randomNum = string.Empty;
        /// <summary>
        /// 随机族数
        /// </summary>
        public string RandomNum
        {
            get => _randomNum;
            set
            {
                _randomNum = value;
                OnPropertyChanged("RandomNum");
            }
        }
        /// <summary>
        /// 选择渠道发送
        /// </summary>
        private bool _isSendOut;
        /// <summary>
        /// BNC twin of IsSendOutBCO, working on lbDirect, lbFirstLevel and lbSecondLevel instead of
        /// the BCO lists.
        /// </summary>
        public bool IsSendOut
        {
            get => _isSendOut;
            set
            {
                _isSendOut = value;
                OnPropertyChanged("IsSendOut");
                if (value)
                {
                    DefaultChecked = false;
                    DirectionChecked = false;
                    var lbDirect = _myWindow.FindName("lbDirect") as ListBox;
                    lbDirect.SelectedIndex = -1;
                    SetListBoxItemEnable(lbDirect, false);

                    lbDirect = _myWindow.FindName("lbFirstLevel") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;

                    lbDirect = _myWindow.FindName("lbSecondLevel") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;
                }
            }
        }
        /// <summary>
        /// 选择默认渠道
        /// </summary>
        private bool _defaultChecked;
        /// <summary>
        /// BNC twin of DefaultCheckedBCO; tbRandomNum is the box enabled only while this mode is
        /// on.
        /// </summary>
        public bool DefaultChecked
        {
            get => _defaultChecked;
            set
            {
                _defaultChecked = value;
                OnPropertyChanged("DefaultChecked");
                if (value)
                {
                    IsSendOut = false;
                    DirectionChecked = false;
                    var lbDirect = _myWindow.FindName("lbDirect") as ListBox;
                    lbDirect.SelectedIndex = -1;
                    SetListBoxItemEnable(lbDirect, false);

                    lbDirect = _myWindow.FindName("lbFirstLevel") as ListBox;
                    lbDirect = _myWindow.FindName("lbSecondLevel") as ListBox;

                    var randomNum = _myWindow.FindName("tbRandomNum") as TextBox;

                    randomNum.IsEnabled = true;
                    return;
                }
                var lbDirectforb = _myWindow.FindName("lbFirstLevel") as ListBox;
                SetListBoxItemEnable(lbDirectforb, false);
                lbDirectforb.SelectedIndex = -1;

                lbDirectforb = _myWindow.FindName("lbSecondLevel") as ListBox;
                SetListBoxItemEnable(lbDirectforb, false);
                lbDirectforb.SelectedIndex = -1;

                var randomNum2 = _myWindow.FindName("tbRandomNum") as TextBox;

                randomNum2.IsEnabled = false;
            }
        }
        /// <summary>
        /// 选择渠道直发
        /// </summary>
        private bool _directionChecked;
        /// <summary>
        /// BNC twin of DirectionCheckedBCO; on false it clears the lbDirect selection before
        /// disabling its items.
        /// </summary>
        public bool DirectionChecked
        {
            get => _directionChecked;
            set
            {
                _directionChecked = value;
                OnPropertyChanged("DirectionChecked");
                if (value)
                {
                    IsSendOut = false;
                    DefaultChecked = false;
                    var lbDirect = _myWindow.FindName("lbDirect") as ListBox;
                    SetListBoxItemEnable(lbDirect, true);

                    lbDirect = _myWindow.FindName("lbFirstLevel") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;

                    lbDirect = _myWindow.FindName("lbSecondLevel") as ListBox;
                    SetListBoxItemEnable(lbDirect, false);
                    lbDirect.SelectedIndex = -1;
                    return;
                }
                var lbDirect1 = _myWindow.FindName("lbDirect") as ListBox;
                lbDirect1.SelectedIndex = -1;
                SetListBoxItemEnable(lbDirect1, false);
            }
        }

        /// <summary>
        /// 默认1级源列表
        /// </summary>
        private List<ListBoxItemData> _defaultFirstItemData;
        /// <summary>
        /// Level "1" BNC venues; like the BCO list, a null value is stored but not announced.
        /// </summary>
        public List<ListBoxItemData> DefaultFirstItemData
        {
            get => _defaultFirstItemData;
            set
            {
                _defaultFirstItemData = value;
                if (value != null)
                {
                    OnPropertyChanged("DefaultFirstItemData");
                }
            }
        }

        /// <summary>
        /// 默认2级源列表
        /// </summary>
        private List<ListBoxItemData> _defaultSecondItemData;
        /// <summary>
        /// Level "2" BNC venues, also scanned by SetItemParam with operation "2" to restore default
        /// mode and RandomNum.
        /// </summary>
        public List<ListBoxItemData> DefaultSecondItemData
        {
            get => _defaultSecondItemData;
            set
            {
                _defaultSecondItemData = value;
                if (value != null)
                {
                    OnPropertyChanged("DefaultSecondItemData");
                }
            }
        }
        /// <summary>
        /// 渠道直发源列表
        /// </summary>
        private List<ListBoxItemData> _directionItemData;
        /// <summary>
        /// All BNC venues; GetBNCUserVenue joins the codes of ticked items when direct mode is
        /// saved.
        /// </summary>
        public List<ListBoxItemData> DirectionItemData
        {
            get => _directionItemData;
            set
            {
                _directionItemData = value;
                if (value != null)
                {
                    OnPropertyChanged("DirectionItemData");
                }
            }
        }

        /// <summary>
        /// 获取个人信息
        /// </summary>
        private Brush _individualForgound;
        /// <summary>
        /// Tab header brushes, swapped by OnUserInfoClick and OnFavoriteClick so the active tab
        /// gets the Black8 background and Green17 text.
        /// </summary>
        public Brush IndividualForgound
        {
            get { return _individualForgound; }
            set
            {
                _individualForgound = value;
                OnPropertyChanged("IndividualForgound");
            }
        }

        private Brush _individualBackgound;
        public Brush IndividualBackgound
        {
            get { return _individualBackgound; }
            set { _individualBackgound = value; OnPropertyChanged("IndividualBackgound"); }
        }

        /// <summary>
        /// 获取个性设置
        /// </summary>
        private Brush _favoriteForgound;
        public Brush FavoriteForgound
        {
            get { return _favoriteForgound; }
            set
            {
                _favoriteForgound = value;
                OnPropertyChanged("FavoriteForgound");
            }
        }

        private Brush _favoriteBackgound;
        public Brush FavoriteBackgound
        {
            get { return _favoriteBackgound; }
            set { _favoriteBackgound = value; OnPropertyChanged("FavoriteBackgound"); }
        }

        /// <summary>
        /// 控制保存按钮的使能
        /// </summary>
        private bool _saveIsEnable = true;
        /// <summary>
        /// Set false by OnOKClick when a save starts. It is set true again by UpdateData when
        /// nothing is sent, or by GetSettingParam once the send finishes.
        /// </summary>
        public bool SaveIsEnable
        {
            get { return _saveIsEnable; }
            set { _saveIsEnable = value; }
        }

        /// <summary>
        /// 确认设置
        /// </summary>
        public System.Windows.Input.ICommand OkCommand => new RelayCommand(OnOKClick);

        /// <summary>
        /// _isShowWarn stays true while a warning box is open, so repeated failing OK clicks do not
        /// open more boxes. _warnBox holds that box until WarnBox_Closed clears it.
        /// </summary>
        private bool _isShowWarn;
        private MessageBoxGUI _warnBox;

        /// <summary>
        /// Validates the amount, then either warns or starts the save. For example, DefaultAmount
        /// "3050" fails CheckParam and the warning quotes 3050, while "3000" passes, disables Save
        /// and calls UpdateData.
        /// </summary>
        private void OnOKClick()
        {
            //保存数据
            if (!CheckParam())
            {
                //显示错误信息
                if (_isShowWarn == false)
                {
                    if (_warnBox == null)
                    {
                        _warnBox = new MessageBoxGUI();
                    }
                    else
                    {
                        _warnBox.Activate();
                    }

                    _warnBox.setWarnMsg($"缺省报量必须是100的整数倍，当前输入值：{DefaultAmount}");
                    // The handler resets both guard fields and detaches itself when the box
                    // closes, so the next failing OK builds a new box.
                    _warnBox.Closed += WarnBox_Closed;
                    // ShowDialog blocks until the box closes, and the Closed handler runs before
                    // the next line. So _isShowWarn is set to true before the box is shown.
                    _isShowWarn = true;
                    _warnBox.ShowDialog();
                }
                return;
            }
            // Marks a save in progress before UpdateData decides whether anything is sent.
            SaveIsEnable = false;
            UpdateData();
            return;
        }

        /// <summary>
        /// Detaching the handler and nulling _warnBox lets the next failure create a fresh box, and
        /// clearing _isShowWarn allows the warning to be shown again.
        /// </summary>
        private void WarnBox_Closed(object sender, EventArgs e)
        {
            (sender as MessageBoxGUI).Closed -= WarnBox_Closed;
            _warnBox = null;
            _isShowWarn = false;
        }

        /// <summary>
        /// Only an amount that parses and leaves a positive remainder modulo 100 fails: "3000"
        /// passes, and "3050" leaves 50 and fails. Text that does not parse, including empty text,
        /// passes. A negative value such as "-150" leaves -50, which is not above zero, so it
        /// passes too.
        /// </summary>
        private bool CheckParam()
        {
            bool value = true;

            decimal defaultQty;
            defaultQty = 0m;
            if (decimal.TryParse(DefaultAmount, out defaultQty) && defaultQty % 100m > 0m)
            {
                value = false;
            }
            return value;
        }

        /// <summary>
        /// 通用方法 根据是否
        /// 控件允许按 控件ListboxItem全选
        /// </summary>
        private void SetListBoxItemEnable(ListBox listBox, bool isEnable)
        {
            // Works on the data objects behind the list rather than the item containers: each
            // ListBoxItemData gets the flag, any other item type is skipped, and a null listBox
            // throws.
            foreach (var item in listBox.Items)
            {
                var listBoxItem = item as ListBoxItemData;
                if (listBoxItem != null)
                {
                    listBoxItem.ItemEnable = isEnable;
                }
            }
        }


        /// <summary>
        /// 用户信息数据
        /// </summary>
        private ObservableCollection<UserInfo> _userInfos;
        /// <summary>
        /// Created lazily on first read; GetUserInfo adds to it on the dispatcher thread.
        /// </summary>
        public ObservableCollection<UserInfo> UserInfos
        {
            get
            {
                if (_userInfos == null)
                {
                    _userInfos = new ObservableCollection<UserInfo>();
                    this.OnPropertyChanged("UserInfos");
                }

                return _userInfos;
            }
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        private void GetUserInfo()
        {
            // The admin query runs off the UI thread; a null reply returns early and leaves the
            // list empty.
            ThreadPoolHelper.InvokeThreadPool(o =>
            {
                var queryInfo = FENRARA.Common.Handler.Admin.AdminHandler.Instance.usersQuery();
                if (queryInfo == null)
                {
                    return;
                }

                // The row is built and added through the dispatcher, because WPF views bound to an
                // ObservableCollection expect changes on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var item = new UserInfo();
                    item.Role = queryInfo.Datas.rolename;
                    item.Name = FENRARA.Frame.Utils.LocalEnv.UserInfo.FullName;
                    item.StcAccount = FENRARA.Frame.Utils.LocalEnv.UserInfo.UserName;
                    item.Pwd = FENRARA.Frame.Utils.LocalEnv.UserInfo.Password;
                    item.Status = "有效";

                    // Venue accounts are chosen by gateway type, compared case-insensitively
                    // through ToUpper: ODM supplies CfetsAccount and CfetsName, and SOR supplies
                    // QbAccount. If several users share a type, the last one seen wins.
                    if (queryInfo.Datas.tbookVenueUsers != null && queryInfo.Datas.tbookVenueUsers.Count > 0)
                    {
                        foreach (var user in queryInfo.Datas.tbookVenueUsers)
                        {
                            if (user.venuetypegw.ToUpper().Equals("ODM"))
                            {
                                item.CfetsAccount = user.partysubid;
                                item.CfetsName = user.partysubname;
                            }
                            if (user.venuetypegw.ToUpper().Equals("SOR"))
                            {
                                item.QbAccount = user.partysubid;
                            }
                        }
                    }

                    UserInfos.Add(item);
                    OnPropertyChanged("UserInfos");
                });
            });
        }

        /// <summary>
        /// 是否限制非风险承受者交易
        /// </summary>
        private string _nonfirmTime;
        public string NonfirmTime
        {
            get { return _nonfirmTime; }
            set { _ = _nonfirmTime; _nonfirmTime = value; OnPropertyChanged("NonfirmTime"); }
        }


        /// <summary>
        /// The "3000" start value does not survive Init, because GetCommonData writes this field
        /// through its out parameter and leaves it empty when there is no user setting.
        /// </summary>
        private string _defaultAmount = "3000";
        /// <summary>
        /// 缺省报量万
        /// </summary>
        public string DefaultAmount
        {
            get { return _defaultAmount; }
            set
            {
                _defaultAmount = value;
                OnPropertyChanged("DefaultAmount");
            }
        }

        /// <summary>
        /// 是否限制非风险承受者交易
        /// </summary>
        private bool _nonFirmCheck;
        /// <summary>
        /// This setter also sets NonfirmTimeEnable, so the time input follows the check box.
        /// GetBNCUserVenue and GetBCOUserVenue write NonfirmTime only while this is true.
        /// </summary>
        public bool NonFirmCheck
        {
            get { return _nonFirmCheck; }
            set
            {
                _nonFirmCheck = value;
                NonfirmTimeEnable = value;
                OnPropertyChanged("NonFirmCheck");
            }
        }

        /// <summary>
        /// 限制非风险承受者交易时间使能
        /// </summary>
        private bool _nonfirmTimeEnable;
        public bool NonfirmTimeEnable
        {
            get { return _nonfirmTimeEnable; }
            set
            {
                _nonfirmTimeEnable = value;
                OnPropertyChanged("NonfirmTimeEnable");
            }
        }

        /// <summary>
        /// 是否限制非风险承受者交易
        /// </summary>
        private string _locTimeOut;
        /// <summary>
        /// Timeout for the non-firm IOC limit. UpdateData saves it only while LocTimeEnable is true
        /// and saves empty otherwise. After an empty value is saved, Init falls back to "30" and
        /// leaves the limit disabled.
        /// </summary>
        public string LocTimeOut
        {
            get { return _locTimeOut; }
            set
            {
                _locTimeOut = value;
                OnPropertyChanged("LocTimeOut");
            }
        }

        /// <summary>
        /// 限制非风险承受者交易时间使能
        /// </summary>
        private bool _locTimeEnable;
        public bool LocTimeEnable
        {
            get { return _locTimeEnable; }
            set
            {
                _locTimeEnable = value;
                OnPropertyChanged("LocTimeEnable");
            }
        }

        /// <summary>
        /// 个人信息控件显示
        /// </summary>
        private Visibility _userGridVisibility;
        public Visibility UserGridVisibility
        {
            get { return _userGridVisibility; }
            set { _userGridVisibility = value; OnPropertyChanged("UserGridVisibility"); }
        }

        /// <summary>
        /// 是否已经加载过
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// 个性设置控件显示
        /// </summary>
        private Visibility _favoriteGridVisibility = Visibility.Collapsed;
        public Visibility FavoriteGridVisibility
        {
            get { return _favoriteGridVisibility; }
            set { _favoriteGridVisibility = value; OnPropertyChanged("FavoriteGridVisibility"); }
        }

        /// <summary>
        /// Each command property builds a new RelayCommand on every read, wired to the matching
        /// handler below.
        /// </summary>
        public System.Windows.Input.ICommand UserInfoCommand => new RelayCommand(OnUserInfoClick);

        public System.Windows.Input.ICommand FavoriteCommand => new RelayCommand(OnFavoriteClick);

        public System.Windows.Input.ICommand CloseCommand => new RelayCommand(OnCloseClick);

        public System.Windows.Input.ICommand AddCommand => new RelayCommand(OnAddClick);

        public System.Windows.Input.ICommand DownCommand => new RelayCommand(OnDownClick);

        /// <summary>
        /// Steps the amount up by 1000: empty becomes "1000", "3000" becomes "4000", and text that
        /// does not parse is left unchanged.
        /// </summary>
        private void OnAddClick()
        {
            decimal curValue = 0m;
            if (string.IsNullOrEmpty(_defaultAmount))
            {
                DefaultAmount = "1000";
                return;
            }

            if (decimal.TryParse(_defaultAmount, out curValue))
            {
                DefaultAmount = (curValue + 1000m).ToString();
            }
        }

        /// <summary>
        /// Steps down by 1000 only while the result stays above zero: "3000" becomes "2000" and
        /// "1500" becomes "500". "1000" and "500" stay as they are, and empty or unparsable text is
        /// ignored.
        /// </summary>
        private void OnDownClick()
        {
            decimal curValue = 0m;
            if (decimal.TryParse(_defaultAmount, out curValue) && curValue - 1000m > 0m)
            {
                DefaultAmount = (curValue - 1000m).ToString();
            }
        }

        /// <summary>
        /// Shows the personal-info tab by swapping brushes and grid visibility. The user list is
        /// cleared and fetched only on the first call, which Init makes, so later tab switches
        /// reuse it.
        /// </summary>
        private void OnUserInfoClick()
        {
            IndividualBackgound = _myWindow.FindResource("ColorBrush.Black8") as Brush;
            IndividualForgound = _myWindow.FindResource("ColorBrush.Green17") as Brush;
            FavoriteForgound = _myWindow.FindResource("ColorBrush.While") as Brush;
            FavoriteBackgound = _myWindow.FindResource("ColorBrush.Gray13") as Brush;
            UserGridVisibility = Visibility.Visible;
            FavoriteGridVisibility = Visibility.Collapsed;
            if (isLoad == false)
            {
                UserInfos.Clear();
                OnPropertyChanged("UserInfos");
                GetUserInfo();
                isLoad = true;
            }
        }

        /// <summary>
        /// Stays true until the preferences tab is opened; while it is true, UpdateData saves
        /// nothing and only re-enables Save.
        /// </summary>
        private bool isInit = true;

        /// <summary>
        /// Shows the preferences tab with the brush pair reversed and clears isInit, which allows
        /// UpdateData to send the settings.
        /// </summary>
        private void OnFavoriteClick()
        {
            FavoriteBackgound = _myWindow.FindResource("ColorBrush.Black8") as Brush;
            FavoriteForgound = _myWindow.FindResource("ColorBrush.Green17") as Brush;
            IndividualForgound = _myWindow.FindResource("ColorBrush.While") as Brush;
            IndividualBackgound = _myWindow.FindResource("ColorBrush.Gray13") as Brush;
            UserGridVisibility = Visibility.Collapsed;
            FavoriteGridVisibility = Visibility.Visible;
            isInit = false;
        }

        /// <summary>
        /// Closes the window without saving anything.
        /// </summary>
        private void OnCloseClick()
        {
            _myWindow.Close();
        }

        /// <summary>
        /// Reads the stored non-firm time, and reads userQty when a user setting exists; otherwise
        /// defaultAmount stays empty.
        /// </summary>
        private void GetCommonData(out string nonfirmTime, out string defaultAmount)
        {
            defaultAmount = string.Empty;
            nonfirmTime = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetFirmtonontime();
            if(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserSetting()!=null) defaultAmount=FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserSetting().userQty;
        }

        /// <summary>
        /// Window passed to Init. The routing setters, tab handlers, SetItemCheckColor and
        /// OnCloseClick all go through it, so none of them may run before Init.
        /// </summary>
        private Window _myWindow;
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void Init(Window parentUI)
        {
            // Order matters here: _myWindow must be set first, because OnUserInfoClick, the
            // routing setters and SetItemCheckColor use it. Any exception is logged, and the steps
            // after it are skipped, so later lists may stay unloaded.
            try
            {
                _myWindow = parentUI;
                OnUserInfoClick();
                // This call writes straight into the backing fields without notifications; the
                // setter calls below then publish the values.
                GetCommonData(out _nonfirmTime, out _defaultAmount);
                NonfirmTime = _nonfirmTime;
                // Both branches turn the non-firm check on; an empty stored time falls back to
                // "20".
                if (string.IsNullOrEmpty(NonfirmTime) == false)
                {
                    NonFirmCheck = true;
                }
                else {
                    NonFirmCheck = true;
                    NonfirmTime = "20";
                }
                // If GetUserSetting returns null, the timeout falls back to the default below.
                if (!string.IsNullOrEmpty(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserSetting()?.userNofirmIOCTimeOut))
                {
                    LocTimeOut= FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserSetting().userNofirmIOCTimeOut;
                    LocTimeEnable = true;
                }
                else {
                    LocTimeOut = "30";
                }
                DefaultAmount = _defaultAmount;
                // For each goods type, levels "1" and "2" fill the default lists and an empty
                // level fills the direct list, and every item is tinted with Green17.
                DefaultFirstItemData = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BNC, "1"));
                SetItemCheckColor(DefaultFirstItemData);

                DefaultSecondItemData = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BNC, "2"));
                SetItemCheckColor(DefaultSecondItemData);

                DirectionItemData = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BNC, string.Empty));
                // Direct ("3") is restored before the second-level ("2") pass. If the "2" pass
                // finds a saved default-mode record, it sets DefaultChecked last, and that setter
                // turns DirectionChecked off.
                SetItemParam(DirectionItemData, BNC, "3");
                SetItemParam(DefaultSecondItemData, BNC, "2");
                SetItemCheckColor(DirectionItemData);


                DefaultFirstItemDataBCO = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BCO, "1"));
                SetItemCheckColor(DefaultFirstItemDataBCO);

                DefaultSecondItemDataBCO = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BCO, "2"));
                SetItemCheckColor(DefaultSecondItemDataBCO);

                DirectionItemDataBCO = VenueToListBoxItemData(FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetListVenueByCondition(BCO, string.Empty));
                SetItemParam(DirectionItemDataBCO, BCO, "3");
                SetItemParam(DefaultSecondItemDataBCO, BCO, "2");
                SetItemCheckColor(DirectionItemDataBCO);

                // Send-out mode is looked up only when neither other mode was restored. It is on
                // when a saved record for operation "1" has venuesselectf "1".
                if (!DefaultChecked && !DirectionChecked)
                {
                    //需要额外设置选择渠道发送
                    var userVenue = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserVenueByCondition(BNC, "1");
                    IsSendOut = GetUserVenue(userVenue, "1");
                }

                if (!DefaultCheckedBCO && !DirectionCheckedBCO)
                {
                    //需要额外设置选择渠道发送
                    var userVenueBCO = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserVenueByCondition(BCO, "1");
                    IsSendOutBCO = GetUserVenue(userVenueBCO, "1");

                }

                // Caption shows the second-level count; a null list leaves the caption empty.
                if (DefaultSecondItemData != null)
                {
                    AllSecondChannel = string.Format(ChannelTxt, DefaultSecondItemData.Count);
                }
                if (DefaultSecondItemDataBCO != null)
                {
                    AllSecondChannelBCO = string.Format(ChannelTxt, DefaultSecondItemDataBCO.Count);
                }


                // Runs last, so the default level lists end up disabled even if SetItemParam
                // enabled them; only the direct lists keep their enabled state.
                SetItemDataStatus(DefaultFirstItemData, false);
                SetItemDataStatus(DefaultSecondItemData, false);
                SetItemDataStatus(DefaultFirstItemDataBCO, false);
                SetItemDataStatus(DefaultSecondItemDataBCO, false);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Returns true as soon as one record's venuesselectf equals the given code; null or empty
        /// input gives false.
        /// </summary>
        private bool GetUserVenue(List<UserVenue> userVenues, string selfselectvenues)
        {
            bool value = false;
            if (userVenues != null && userVenues.Count > 0)
            {
                foreach (var item in userVenues)
                {
                    if (!string.IsNullOrEmpty(item.venuesselectf) && item.venuesselectf.Equals(selfselectvenues))
                    {
                        value = true;
                        break;
                    }
                }
            }
            return value;
        }


        /// <summary>
        /// Null lists are ignored; ItemEnable is set on the data objects themselves.
        /// </summary>
        private void SetItemDataStatus(List<ListBoxItemData> itemDatas, bool status)
        {
            if (itemDatas == null)
            {
                return;
            }
            foreach (var item in itemDatas)
            {
                item.ItemEnable = status;
            }
        }

        /// <summary>
        /// Gives every item the window's Green17 brush as its background; a null or empty list is
        /// skipped.
        /// </summary>
        private void SetItemCheckColor(List<ListBoxItemData> itemDatas)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach (var item in itemDatas)
                {
                    item.BgColor = _myWindow.FindResource("ColorBrush.Green17") as Brush;
                }
            }
        }

        /// <summary>
        /// Restores saved selections for one list from the user's venue records for goodsType and
        /// operationType. For operation "3", any saved record at all turns on direct mode for that
        /// type.
        /// </summary>
        private void SetItemParam(List<ListBoxItemData> itemDatas, string goodsType, string operationType)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                var selectedVenues = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.GetUserVenueByCondition(goodsType, operationType);
                if (operationType.Equals("3") && selectedVenues != null && selectedVenues.Count > 0)
                {
                    //失败后渠道直发
                    if (goodsType.Equals(BNC))
                    {
                        DirectionChecked = true;
                    }
                    else
                    {
                        DirectionCheckedBCO = true;
                    }
                }
                foreach (var itemData in itemDatas)
                {
                    if (selectedVenues != null && selectedVenues.Count > 0)
                    {
                        foreach (var item in selectedVenues)
                        {
                            // Matching is by substring of the comma-joined codes, so code "B" also
                            // matches "AB,CD". A match ticks the item, turns on direct mode and
                            // stops scanning records for that item.
                            if (!string.IsNullOrEmpty(item.selfselectvenues) && item.selfselectvenues.Contains(itemData.Code))
                            {
                                itemData.Checked = true;
                                if (goodsType.Equals(BNC))
                                {
                                    DirectionChecked = true;
                                }
                                else if (goodsType.Equals(BCO))
                                {
                                    DirectionCheckedBCO = true;
                                }
                                break;
                            }
                            else
                            {
                                // A non-matching record whose venuesselectf is "2" restores
                                // default mode and its random count; when several such records are
                                // seen, the last one sets the count.
                                if (goodsType.Equals(BNC) && !string.IsNullOrEmpty(item.venuesselectf) && item.venuesselectf.Equals("2"))
                                {
                                    DefaultChecked = true;
                                    RandomNum = item.venuesrdmnum;
                                }
                                else if(goodsType.Equals(BCO) && !string.IsNullOrEmpty(item.venuesselectf) && item.venuesselectf.Equals("2"))
                                {
                                    DefaultCheckedBCO = true;
                                    RandomNumBCO = item.venuesrdmnum;
                                }
                            }
                        }
                    }
                }
                //直发 相关item应当可选
                if (DirectionChecked == true)
                {
                    foreach (var itemData in itemDatas)
                    {
                        itemData.ItemEnable = true;
                    }
                }

                // Both direct flags are tested whatever goodsType is, so a BCO direct mode also
                // enables the items of a BNC list passed here, and the reverse.
                if (DirectionCheckedBCO == true)
                {
                    foreach (var itemData in itemDatas)
                    {
                        itemData.ItemEnable = true;
                    }
                }
            }
        }

        private List<ListBoxItemData> GetVenueByCondition(string goodsType, string level)
        {
            return null;
        }

        /// <summary>
        /// Maps venue to Code, name to Name, sn to Seq and level to Level, then sorts the items
        /// with ListBoxItemSort. Null or empty input returns null instead of an empty list.
        /// </summary>
        private List<ListBoxItemData> VenueToListBoxItemData(List<Venue> venues)
        {
            List<ListBoxItemData> _listBoxItemDatas = null;
            if (venues != null && venues.Count > 0)
            {
                _listBoxItemDatas = new List<ListBoxItemData>();
                foreach (var item in venues)
                {
                    var itemData = new ListBoxItemData()
                    {
                        Code = item.venue,
                        Name = item.name,
                        Seq = item.sn,
                        Level = item.level
                    };
                    _listBoxItemDatas.Add(itemData);
                }
                _listBoxItemDatas.Sort(new ListBoxItemSort());
            }
            return _listBoxItemDatas;
        }

        /// <summary>
        /// Saves the preferences tab. SaveIsEnable must come back on every path: here when nothing
        /// is sent, or in GetSettingParam after the send.
        /// </summary>
        public void UpdateData()
        {
            if (isInit)
            {
                SaveIsEnable = true;
                return;
            }
            // The setting from CopyUserSetting is edited here: systemVenue is dropped, and
            // userVenue is rebuilt with two records, BNC first and BCO second.
            var systemParas = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.CopyUserSetting();
            if (systemParas != null)
            {
                systemParas.systemVenue = null;
                systemParas.userVenue.Clear();
                var userBNCVenue = GetBNCUserVenue();
                var userBCOVenue = GetBCOUserVenue();

                //缺省报量
                systemParas.userQty = DefaultAmount;
                //非风险承受者交易时限
                systemParas.userNofirmIOCTimeOut = LocTimeEnable ? LocTimeOut : string.Empty;
                systemParas.userVenue.Add(userBNCVenue);
                systemParas.userVenue.Add(userBCOVenue);
                isSendUpdate = true;
                // The update call runs on a pool thread, with the edited setting passed as the
                // state object.
                ThreadPoolHelper.InvokeThreadPool(new System.Threading.WaitCallback(GetSettingParam), systemParas);
                return;
            }
            SaveIsEnable = true;
        }

        /// <summary>
        /// The first true flag decides venuesselectf: IsSendOut gives "1", DefaultChecked gives "2"
        /// plus RandomNum, and DirectionChecked gives "3" plus the ticked direct codes. With no
        /// flag set, venuesselectf stays unset.
        /// </summary>
        private UserVenue GetBNCUserVenue()
        {
            var userVenue = new UserVenue();
            userVenue.firmtonontime = NonFirmCheck ? NonfirmTime : string.Empty;
            userVenue.type = BNC;
            if (IsSendOut)
            {
                userVenue.venuesselectf = "1";
            }
            else if (DefaultChecked)
            {
                if (DefaultChecked)
                {
                    userVenue.venuesrdmnum = RandomNum;
                    userVenue.venuesselectf = "2";
                }
            }
            else if (DirectionChecked)
            {
                userVenue.venuesselectf = "3";
                StringBuilder tempStr = new StringBuilder();
                foreach (var item in DirectionItemData)
                {
                    if (item.Checked)
                    {
                        tempStr.Append(item.Code);
                        tempStr.Append(",");
                    }
                }
                var tempString = tempStr.ToString();
                // Drops the trailing comma: ticked codes A and B build "A,B," and are saved as
                // "A,B"; with none ticked, the value is an empty string.
                userVenue.selfselectvenues = !string.IsNullOrEmpty(tempString) ? tempString.Substring(0, tempString.Length - 1) : string.Empty;
            }
            return userVenue;
        }

        /// <summary>
        /// Same rules as GetBNCUserVenue, applied to the BCO flags and list, except that
        /// selfselectvenues is left unset when no venue is ticked.
        /// </summary>
        private UserVenue GetBCOUserVenue()
        {
            var userVenue = new UserVenue();
            userVenue.firmtonontime = NonFirmCheck ? NonfirmTime : string.Empty;
            userVenue.type = BCO;
            if (IsSendOutBCO)
            {
                userVenue.venuesselectf = "1";
            }
            else if (DefaultCheckedBCO)
            {
                if (DefaultCheckedBCO)
                {
                    userVenue.venuesrdmnum = RandomNumBCO;
                    userVenue.venuesselectf = "2";
                }
            }
            else if (DirectionCheckedBCO==true)
            {
                userVenue.venuesselectf = "3";
                StringBuilder tempStr = new StringBuilder();
                foreach (var item in DirectionItemDataBCO)
                {
                    if (item.Checked)
                    {
                        tempStr.Append(item.Code);
                        tempStr.Append(",");
                    }
                }
                var tempString = tempStr.ToString();
                if (!string.IsNullOrEmpty(tempString))
                {
                    userVenue.selfselectvenues = tempString.Substring(0, tempString.Length - 1);
                }
            }
            return userVenue;
        }

        private bool isSendUpdate;
        /// <summary>
        /// Runs on a pool thread and sends the setting. On success it stores the setting locally
        /// with CopyParam and shows a success box on the UI thread. The finally block re-enables
        /// Save through the dispatcher after success, a failed reply or an exception.
        /// </summary>
        private void GetSettingParam(object obj)
        {
            try
            {
                var systemParas = obj as UserSetting;
                //更新
                var replyPo = FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.UpdatesystemParas(systemParas);
                // A failed reply shows no message; the finally block still restores Save.
                if (replyPo.IsSuccess())
                {
                    FENRARA.Common.Handler.SystemParam.SystemParamHandler.Instance.CopyParam(systemParas);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        MessageBoxGUI messageBoxGUI = new MessageBoxGUI();
                        messageBoxGUI.setWarnMsg("保存成功", true);
                        messageBoxGUI.ShowDialog();
                    }));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                isSendUpdate = false;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    SaveIsEnable = true;
                }));
            }
        }

        /// <summary>
        /// Goods type codes, passed to SystemParamHandler queries and written to UserVenue.type.
        /// </summary>
        private readonly string BNC = "BNC";
        private readonly string BCO = "BCO";
        /// <summary>
        /// Format for the second-level captions; {0} takes the list count.
        /// </summary>
        private string ChannelTxt = "家渠道 (共{0}家)";
    }

}

/*
 * Holds the state of a channel picker and turns it into a ChannelCheckParam, which it writes into
 * the owning ChannelCheckUI. Init stores the control and loads venue lists into three item lists.
 * SetPermission then applies the user's scope permissions, ChangeUI reconciles the XBond option,
 * and only then is isInit cleared and the first value published. After that, each option setter
 * clears the options that exclude it, adjusts item enabling, backgrounds and checks, and pushes a
 * fresh GetCheckValue result to the control. Several methods write backing fields and raise
 * notifications directly, so the setters' cascades do not run.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using FENRARA.XBond.Plugin.ViewModel;

namespace FENRARA.XBond.Plugin.View.Component
{
    public class ChannelCheckModel : BaseViewModel
    {
        #region 变量

        /// <summary>
        /// Flag passed to Init. ChangeUI compares it with "0" and "1" and treats any other value as
        /// a third case; it must be non-null once ChangeUI runs, because Equals is called on it.
        /// </summary>
        private string _isFirm = string.Empty;

        /// <summary>
        /// Set by Init. GetCheckValue results are written to its CheckValue, and its list boxes are
        /// looked up by name with FindName, so the model cannot be used before Init.
        /// </summary>
        private ChannelCheckUI _ownControl;

        /// <summary>
        /// True until Init finishes. While it is set, setters do not push CheckValue, and
        /// DefaultCheck and DirectionCheck skip their list and enabling side effects, so values
        /// loaded during Init only record the flags.
        /// </summary>
        private bool isInit = true;

        /// <summary>
        /// Compared against upper-cased item names to find the XBond venue in the direction list.
        /// </summary>
        private readonly string XBOND = "XBOND";
        /// <summary>
        /// Format for RandomTxt; {0} is filled with the number of second-level default venues
        /// counted in InitUI.
        /// </summary>
        private const string RANDOMTXT = "家渠道 (共{0}家)";

        private Visibility _allowanceChannelVisibility;//渠道轮询可见性
        private Visibility _innerDefaultVisibility;//默认渠道可见性
        private Visibility _checkAllVisibility;//全部可见性
        private Visibility _checkInnerVisibility;//区内可见性
        private Visibility _checkXBondVisibility;//XBond可见性

        private bool _checkAll;//全部
        private bool _checkInner;//区内
        private bool _checkXBond;//XBond
        /// <summary>
        /// CheckNotOut, DefaultCheck and DirectionCheck act as one radio group: setting any of them
        /// to true clears the other two through their setters.
        /// </summary>
        private bool _checkNotOut;//不出
        private bool defaultCheck;//默认渠道
        private bool directionItemEnable;//方向渠道可用性
        private bool defaultItemEnable;//默认渠道可用性
        private bool randomEnable;//轮询可用性
        private bool directionCheck;//方向渠道
        private string randomNum;
        private string _randomTxt;//可以轮询的数量提示
        /// <summary>
        /// Upper bound for the polling count that the text box input filter in ChannelCheckUI
        /// enforces.
        /// </summary>
        private int _randomMax;

        /// <summary>
        /// Each venue list is null when its source list was null or empty, so every loop over them
        /// checks for null first.
        /// </summary>
        private List<ListBoxItemData> defaultFirstItems;
        private List<ListBoxItemData> defaultSecondItems;
        private List<ListBoxItemData> directionItems;

        /// <summary>
        /// Background colour passed to Init; items get it when loaded and again when their mode is
        /// turned off.
        /// </summary>
        private Brush _currentBgColor;
        #endregion

        #region 属性
        public Visibility AllowanceChannelVisibility
        {
            get { return _allowanceChannelVisibility; }
            set
            {
                _allowanceChannelVisibility = value;
                OnPropertyChanged("AllowanceChannelVisibility");
            }
        }

        public Visibility InnerDefaultVisibility
        {
            get { return _innerDefaultVisibility; }
            set
            {
                _innerDefaultVisibility = value;
                OnPropertyChanged("InnerDefaultVisibility");
            }
        }


        public Visibility CheckAllVisibility
        {
            get { return _checkAllVisibility; }
            set
            {
                _checkAllVisibility = value;
                OnPropertyChanged("CheckAllVisibility");
            }
        }
        public Visibility CheckInnerVisibility
        {
            get { return _checkInnerVisibility; }
            set
            {
                _checkInnerVisibility = value;
                OnPropertyChanged("CheckInnerVisibility");
            }
        }
        public Visibility CheckXBondVisibility
        {
            get { return _checkXBondVisibility; }
            set
            {
                _checkXBondVisibility = value;
                OnPropertyChanged("CheckXBondVisibility");
            }
        }
        /// <summary>
        /// Selecting All clears inner and XBond and hides the XBond option. Clearing All changes
        /// nothing else. The CheckInner assignment also runs ChangeUI.
        /// </summary>
        public bool CheckAll
        {
            get { return _checkAll; }
            set
            {
                this._checkAll = value;
                if (value)
                {
                    CheckInner = false;
                    CheckXBond = false;
                    CheckXBondVisibility = Visibility.Collapsed;
                }
                if (!this.isInit)
                {
                    _ownControl.CheckValue = this.GetCheckValue();
                }
                OnPropertyChanged("CheckAll");
            }
        }

        /// <summary>
        /// Every assignment, true or false, reruns ChangeUI, so XBond visibility and the direction
        /// list are derived again whenever the inner option changes. Example: setting it true while
        /// the XBond option is visible selects XBond and leaves only the XBond venue in the
        /// direction list.
        /// </summary>
        public bool CheckInner
        {
            get { return _checkInner; }
            set
            {
                this._checkInner = value;
                if (value)
                {
                    CheckAll = false;
                }
                ChangeUI();
                if (!this.isInit)
                {
                    _ownControl.CheckValue = this.GetCheckValue();
                }
                OnPropertyChanged("CheckInner");
            }
        }

        public bool CheckXBond
        {
            get { return _checkXBond; }
            set
            {
                this._checkXBond = value;
                // XBond drives direction mode only when the default section is hidden and the
                // XBond option is shown. Clearing it leaves direction mode; setting it enters
                // direction mode and leaves only the XBond venue visible and checked.
                if (this.InnerDefaultVisibility == Visibility.Collapsed && (this.CheckXBondVisibility == Visibility.Visible))
                {
                    if (!this._checkXBond)
                    {
                        DirectionCheck = false;
                    } else
                    {
                        DirectionCheck = true;
                        if (DirectionItems != null)
                        {
                            foreach (ListBoxItemData item in this.DirectionItems)
                            {
                                if (!item.Name.ToUpper().Equals(this.XBOND))
                                {
                                    item.Checked = false;
                                    item.ItemVisibility = System.Windows.Visibility.Collapsed;
                                } else
                                {
                                    item.Checked = true;
                                }
                            }
                        }
                    }
                }
                if (!this.isInit)
                {
                    _ownControl.CheckValue = this.GetCheckValue();
                }
                OnPropertyChanged("CheckXBond");
            }
        }

        public bool CheckNotOut
        {
            get { return _checkNotOut; }
            set
            {
                this._checkNotOut = value;
                // Not-out excludes default and direction modes; clearing it leaves them as they
                // are.
                if (value)
                {
                    DefaultCheck = DirectionCheck = false;
                }
                if (!this.isInit)
                {
                    _ownControl.CheckValue = this.GetCheckValue();
                }
                OnPropertyChanged("CheckNotOut");
            }
        }

        public bool DefaultCheck
        {
            get { return defaultCheck; }
            set {
                this.defaultCheck = value;
                if (!this.isInit)
                {
                    // Each change after Init first clears the selection of all three list boxes.
                    ResetListBoxSelected();
                    if (this.defaultCheck)
                    {
                        // Entering default mode enables the polling count and the default lists
                        // and disables the direction list.
                        RandomEnable = true;
                        CheckNotOut = DirectionCheck = false;
                        DefaultItemEnable = true;
                        DirectionItemEnable = false;
                    }
                    else
                    {
                        // Leaving default mode disables polling, restores the Init background on
                        // both default lists and unchecks every item in them.
                        RandomEnable = false;
                        DefaultItemEnable = false;
                        ChangeBoxItemBG(DefaultFirstItems);
                        ChangeBoxItemBG(DefaultSecondItems);
                        ChangeBoxItemCheck(DefaultFirstItems, false);
                        ChangeBoxItemCheck(DefaultSecondItems, false);
                    }
                    if (!this.isInit)
                    {
                        _ownControl.CheckValue = this.GetCheckValue();
                    }
                }
                OnPropertyChanged("DefaultCheck");
            }
        }

        public bool DirectionItemEnable
        {
            get { return this.directionItemEnable; }
            set {
                this.directionItemEnable = value;
                OnPropertyChanged("DirectionItemEnable");
            }
        }

        public bool DefaultItemEnable
        {
            get { return this.defaultItemEnable; }
            set
            {
                this.defaultItemEnable = value;
                OnPropertyChanged("DefaultItemEnable");
            }
        }

        public bool RandomEnable
        {
            get { return this.randomEnable; }
            set
            {
                this.randomEnable = value;
                OnPropertyChanged("RandomEnable");
            }
        }

        public bool DirectionCheck
        {
            get { return directionCheck; }
            set
            {
                this.directionCheck = value;
                if (!this.isInit)
                {
                    ResetListBoxSelected();
                    // Entering direction mode clears not-out and default and enables the direction
                    // list. Leaving it disables that list, restores backgrounds and unchecks every
                    // direction item.
                    if (this.directionCheck)
                    {
                        CheckNotOut = DefaultCheck = false;
                        DirectionItemEnable = true;
                    }
                    else
                    {
                        DirectionItemEnable = false;
                        ChangeBoxItemBG(DirectionItems);
                        ChangeBoxItemCheck(DirectionItems, false);
                    }
                    if (!this.isInit)
                    {
                        _ownControl.CheckValue = this.GetCheckValue();
                    }
                }
                OnPropertyChanged("DirectionCheck");
            }
        }

        public string RandomNum
        {
            get { return randomNum; }
            set
            {
                // A null assignment is ignored: the previous value is kept and no notification is
                // raised.
                if(value != null)
                {
                    randomNum = value;
                    if (!this.isInit)
                    {
                        _ownControl.CheckValue = this.GetCheckValue();
                    }
                    OnPropertyChanged("RandomNum");
                }
            }
        }

        /// <summary>
        /// 第二级渠道轮询可用数量提示
        /// </summary>
        public string RandomTxt
        {
            get { return _randomTxt; }
            set
            {
                _randomTxt = value;
                OnPropertyChanged("RandomTxt");
            }
        }

        /// <summary>
        /// 第二级渠道轮询最大数量
        /// </summary>
        public int RandomMax
        {
            get { return _randomMax; }
            // Raises no change notification.
            set {
                _randomMax = value;
            }
        }

        public List<ListBoxItemData> DefaultFirstItems
        {
            get { return this.defaultFirstItems; }
            set
            {
                this.defaultFirstItems = value;
                OnPropertyChanged("DefaultFirstItems");
            }
        }

        public List<ListBoxItemData> DefaultSecondItems
        {
            get { return this.defaultSecondItems; }
            set
            {
                this.defaultSecondItems = value;
                OnPropertyChanged("DefaultSecondItems");
            }
        }

        public List<ListBoxItemData> DirectionItems
        {
            get { return this.directionItems; }
            set
            {
                this.directionItems = value;
                OnPropertyChanged("DirectionItems");
            }
        }

        #endregion

        /// <summary>
        /// Builds a new ChannelCheckParam from the current flags each time it is called.
        /// </summary>
        public ChannelCheckParam GetCheckValue()
        {
            ChannelCheckParam channelCheckValue = new ChannelCheckParam();
            // CrossVenues is 1 for All, 2 for inner, otherwise empty. A selected and visible XBond
            // then overrides it: 3 when All or inner is also set, else 4. Example: inner plus
            // XBond gives 3; XBond alone gives 4.
            channelCheckValue.CrossVenues = this.CheckAll ? "1" : (this.CheckInner ? "2" : string.Empty);
            if (this.CheckXBond && this.CheckXBondVisibility == Visibility.Visible)
            {
                channelCheckValue.CrossVenues = !this.CheckAll && !this.CheckInner ? "4" : "3";
            }
            // The polling count is reported as "0" whenever polling is disabled, whatever
            // RandomNum holds.
            channelCheckValue.VenuesRdmNum = this.RandomEnable ? this.RandomNum : "0";
            // Mode flags are tested in the order not-out, default, direction, so the first set one
            // wins; none set gives an empty code.
            channelCheckValue.VenuesSelectF = this.CheckNotOut ? "1" : (this.DefaultCheck ? "2" : (this.DirectionCheck ? "3" : string.Empty));
            // SelfSelectVenues is empty in default mode and holds the lbDirect selection in
            // direction mode; otherwise it stays null.
            if (this.DefaultCheck)
            {
                channelCheckValue.SelfSelectVenues = string.Empty;
            } else if (this.DirectionCheck)
            {
                channelCheckValue.SelfSelectVenues = this.GetSelectItem(_ownControl.FindName("lbDirect") as ListBox);
            }
            return channelCheckValue;
        }

        /// <summary>
        /// Joins each selected item as Venuetypegw-Code, separated by commas, and drops the final
        /// comma; null entries are skipped. Example: items (T1, A) and (T2, B) give "T1-A,T2-B",
        /// and no selection gives an empty string. The list box must be non-null.
        /// </summary>
        public string GetSelectItem(ListBox listBox)
        {
            string result = string.Empty;
            foreach (ListBoxItemData data in listBox.SelectedItems)
            {
                if (data != null)
                {
                    result += string.Format("{0}-{1},", data.Venuetypegw, data.Code);
                }
            }
            if (!string.IsNullOrEmpty(result))
            {
                return result.Substring(0, result.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// Deselects both default list boxes and the direction list box. All three names must exist
        /// in the control, since the cast results are used without a null check.
        /// </summary>
        private void ResetListBoxSelected()
        {
            (_ownControl.FindName("lbSecondLevel") as ListBox).SelectedIndex = -1;
            (_ownControl.FindName("lbFirstLevel") as ListBox).SelectedIndex = -1;
            (_ownControl.FindName("lbDirect") as ListBox).SelectedIndex = -1;
        }

        /// <summary>
        /// Resets every item's background to the Init colour; null or empty lists are ignored.
        /// </summary>
        private void ChangeBoxItemBG(List<ListBoxItemData> itemDatas)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach(ListBoxItemData item in itemDatas)
                {
                    item.BgColor = this._currentBgColor;
                }
            }
        }

        /// <summary>
        /// Sets Checked on every item; null or empty lists are ignored.
        /// </summary>
        private void ChangeBoxItemCheck(List<ListBoxItemData> itemDatas, bool checkStatus)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach (ListBoxItemData item in itemDatas)
                {
                    item.Checked = checkStatus;
                }
            }
        }

        /// <summary>
        /// Loads venues for the given goods type: condition "1" gives first-level defaults, "2"
        /// gives second-level defaults, and an empty condition gives direction venues.
        /// </summary>
        private void InitUI(string goodsType)
        {
            // Selecting All first runs the CheckAll and CheckInner setters, which call ChangeUI
            // before any list exists. Because isInit is still true, nothing is pushed to the
            // control.
            this.CheckAll = true;
            SystemParamHandler.Instance.GetUserVenueByCondition(goodsType, "1");
            this.DefaultFirstItems = this.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, "1"));
            this.DefaultSecondItems = this.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, "2"));
            this.DirectionItems = this.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, string.Empty));
            // Pre-checks direction items from the user's saved direction venues. This can set
            // DirectionCheck, which only records the flag while isInit is true.
            this.SetItemParam(this.DirectionItems, goodsType, "2");
            if (DefaultFirstItems != null)
            {
                foreach (ListBoxItemData data in DefaultFirstItems)
                {
                    data.ItemEnable = false;
                }
            }
            if (DefaultSecondItems != null)
            {
                foreach (ListBoxItemData data in DefaultSecondItems)
                {
                    data.ItemEnable = false;
                }
            }
            // The polling limit equals the number of second-level default venues, or 0 when that
            // list is null. Example: 5 second-level venues give RandomMax 5 and a hint showing 5.
            int randomCount = 0;
            if (DefaultSecondItems != null)
            {
                randomCount += DefaultSecondItems.Count;
            }
            RandomMax = randomCount;
            RandomTxt = string.Format(RANDOMTXT, randomCount);
        }

        /// <summary>
        /// Order matters. The control and flag must be stored before InitUI, because its setters
        /// and ChangeUI use them. SetPermission then overrides the selection InitUI made, and
        /// ChangeUI reconciles XBond with the final permissions. Only after isInit is cleared does
        /// the first value reach the control.
        /// </summary>
        public void Init(ChannelCheckUI ownControl, string security, Brush bgColor, string isFirm)
        {
            this._ownControl = ownControl;
            this._isFirm = isFirm;
            this._currentBgColor = bgColor;
            this.InitUI(security);
            this.SetPermission();
            this.ChangeUI();
            this.isInit = false;
            _ownControl.CheckValue = this.GetCheckValue();
        }

        /// <summary>
        /// Applies the first matching permission tier. With check-all, the All, inner and XBond
        /// options are shown and only All is selected. Otherwise All is hidden and cleared:
        /// inner-only shows and selects inner and hides XBond; inner-with-XBond shows and selects
        /// both; with none of these, inner and XBond are hidden and nothing is selected.
        /// </summary>
        private void SetPermission()
        {
            bool hasCheckAllPermission = AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_ALL_ACTIONID);
            if (hasCheckAllPermission)
            {
                // Backing fields are written with direct notifications, so the setters' cascades
                // (ChangeUI, mutual clearing, pushing CheckValue) do not run here.
                this._checkInnerVisibility = Visibility.Visible;
                OnPropertyChanged("CheckInnerVisibility");
                this._checkXBondVisibility = Visibility.Visible;
                OnPropertyChanged("CheckXBondVisibility");
                this._checkAllVisibility = Visibility.Visible;
                OnPropertyChanged("CheckAllVisibility");
                this._checkAll = true;
                OnPropertyChanged("CheckAll");
                this._checkAll = true;
                this._checkInner = false;
                this._checkXBond = false;
                OnPropertyChanged("CheckAll");
                OnPropertyChanged("CheckInner");
                OnPropertyChanged("CheckXBond");
                return;
            }
            this._checkAll = false;
            OnPropertyChanged("CheckAll");
            this._checkAllVisibility = Visibility.Collapsed;
            OnPropertyChanged("CheckAllVisibility");

            bool hasCheckOnlyInner = AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_ACTIONID);
            if (hasCheckOnlyInner)
            {
                this._checkInnerVisibility = Visibility.Visible;
                OnPropertyChanged("CheckInnerVisibility");
                this._checkInner = true;
                OnPropertyChanged("CheckInner");

                this._checkXBondVisibility = Visibility.Collapsed;
                OnPropertyChanged("CheckXBondVisibility");
                return;
            }
           
            bool hasCheckXBond = AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_XBOND_ACTIONID);
            if (hasCheckXBond)
            {
                _checkXBondVisibility = Visibility.Visible;
            }
            else
            {
                _checkXBondVisibility = Visibility.Collapsed;
            }
            OnPropertyChanged("CheckXBondVisibility");
            _checkInnerVisibility = hasCheckXBond ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("CheckInnerVisibility");
            if (hasCheckXBond)
            {
                _checkInner = true;
                OnPropertyChanged("CheckInner");
                // XBond is set through its setter. The default section is still visible from the
                // ChangeUI run inside InitUI, so the setter's direction-mode branch is skipped.
                this.CheckXBond = true;
            }
        }

        /// <summary>
        /// True with the check-all or the inner-with-XBond permission; ChangeUI uses it to decide
        /// whether XBond can be offered.
        /// </summary>
        private bool HasXBondPermission()
        {
            return AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_ALL_ACTIONID) ||
                AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_XBOND_ACTIONID);
        }


        /// <summary>
        /// True with any of the three scope permissions.
        /// </summary>
        private bool HasInnerPermission()
        {
            return AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_ALL_ACTIONID) ||
                AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_XBOND_ACTIONID) ||
                AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_ACTIONID);
        }

        private bool OnlyInnerPermission()
        {
            return AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_INNER_ACTIONID);
        }

        private bool HasAllPermission()
        {
            return AdminHandler.Instance.CheckPermission(PermissionConsts.MODULEID, PermissionConsts.CHECK_ALL_ACTIONID);
        }

        /// <summary>
        /// 根据是否境内交易和账户权限设置 切换UI
        /// </summary>
        private void ChangeUI()
        {
            // With flag "0", XBond is shown and selected exactly when XBond is permitted and All
            // is not selected; otherwise it is hidden and cleared.
            if (this._isFirm.Equals("0"))
            {
                if (HasXBondPermission() && !CheckAll)
                {
                    _checkXBondVisibility = Visibility.Visible;
                    _checkXBond = true;
                }
                else
                {
                    _checkXBondVisibility = Visibility.Collapsed;
                    _checkXBond = false;
                }
                OnPropertyChanged("CheckXBondVisibility");
                OnPropertyChanged("CheckXBond");
            } else if (this._isFirm.Equals("1"))
            {
                // With flag "1", XBond is always hidden and cleared, whatever the permissions.
                this._checkXBondVisibility = Visibility.Collapsed;
                this._checkXBond = false;
                OnPropertyChanged("CheckXBond");
                OnPropertyChanged("CheckXBondVisibility");
            } else
            {
                // With any other flag, XBond changes only when it is permitted, following All as
                // above; without permission the current XBond state is kept.
                if (HasXBondPermission())
                {
                    if (CheckAll)
                    {
                        _checkXBondVisibility = Visibility.Collapsed;
                        _checkXBond = false;
                    }
                    else
                    {
                        _checkXBondVisibility = Visibility.Visible;
                        _checkXBond = true;
                    }
                    OnPropertyChanged("CheckXBond");
                    OnPropertyChanged("CheckXBondVisibility");
                }
            }

            // Inner scope hides the polling section. If XBond is shown, it is selected and
            // OnlyShowXBond makes the section visible again with only the XBond direction venue.
            // Example: inner selected, XBond permitted, All clear: the default section hides and
            // direction mode is forced.
            if (_checkInner)
            {
                this.AllowanceChannelVisibility = Visibility.Collapsed;
                CheckAll = false;
                if (this.CheckXBondVisibility == Visibility.Visible)
                {
                    this.CheckXBond = true;
                    this.OnlyShowXBond();
                }
                
            } else
            {
                // Without inner scope, the default section and every direction venue are shown and
                // enabled again, which undoes OnlyShowXBond.
                this.AllowanceChannelVisibility = Visibility.Visible;
                this._innerDefaultVisibility = System.Windows.Visibility.Visible;
                OnPropertyChanged("InnerDefaultVisibility");
                if (DirectionItems != null)
                {
                    foreach (ListBoxItemData item in this.DirectionItems)
                    {
                        item.ItemVisibility = System.Windows.Visibility.Visible;
                        item.ItemEnable = true;
                    }
                }
            }
        }

        private void OnlyShowXBond()
        {
            this._innerDefaultVisibility = System.Windows.Visibility.Collapsed;
            OnPropertyChanged("InnerDefaultVisibility");
            this.AllowanceChannelVisibility = Visibility.Visible;
            // Direction mode is forced through backing fields when inner and XBond are both
            // selected and shown. This skips the setters, so list selections and enabling are not
            // reset and no CheckValue is pushed.
            if (CheckInner && CheckInnerVisibility == Visibility.Visible && CheckXBond && CheckXBondVisibility == Visibility.Visible)
            {
                this._checkNotOut = false;
                OnPropertyChanged("CheckNotOut");
                this.defaultCheck = false;
                OnPropertyChanged("DefaultCheck");
                this.directionCheck = true;
                OnPropertyChanged("DirectionCheck");
            }
            if (DirectionItems != null)
            {
                foreach (ListBoxItemData item in this.DirectionItems)
                {
                    // Matches the name case-insensitively against XBOND. XBond is checked but not
                    // re-shown, and other venues are hidden and unchecked.
                    if (!item.Name.ToUpper().Equals(this.XBOND))
                    {
                        item.Checked = false;
                        item.ItemVisibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        item.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gives each item the Init background, then looks for a saved user venue whose
        /// selfselectvenues text contains the item's code as a substring. The first match checks
        /// the item and sets DirectionCheck for operation type "2", otherwise DefaultCheck. Items
        /// with no match are unchecked.
        /// </summary>
        private void SetItemParam(List<ListBoxItemData> itemDatas, string goodsType, string operationType)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach (ListBoxItemData item in itemDatas)
                {
                    item.BgColor = this._currentBgColor;
                    bool isCheck = false;
                    // The user venue list is fetched again for every item.
                    List<UserVenue> userVenues = SystemParamHandler.Instance.GetUserVenueByCondition(goodsType, operationType);
                    if (userVenues != null && userVenues.Count > 0)
                    {
                        foreach (UserVenue use in userVenues)
                        {
                            if (!string.IsNullOrEmpty(use.selfselectvenues) && use.selfselectvenues.Contains(item.Code))
                            {
                                item.Checked = true;
                                isCheck = true;
                                if (operationType.Equals("2"))
                                {
                                    this.DirectionCheck = true;
                                }
                                else
                                {
                                    this.DefaultCheck = true;
                                }
                                break;
                            }
                            // RandomNum takes venuesrdmnum from each user venue examined before a
                            // match; the break skips the matching venue's own value.
                            this.RandomNum = use.venuesrdmnum;
                        }
                    }
                    if (!isCheck)
                    {
                        item.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps venues to list items and sorts them with ListBoxItemSort. A null or empty input
        /// gives null rather than an empty list.
        /// </summary>
        private List<ListBoxItemData> VenueToListBoxItemData(List<Venue> venues)
        {
            List<ListBoxItemData> result = null;
            if(venues != null && venues.Count > 0)
            {
                result = new List<ListBoxItemData>();
                foreach(Venue venue in venues)
                {
                    ListBoxItemData itemData = new ListBoxItemData();
                    itemData.Code = venue.venue;
                    itemData.Name = venue.name;
                    itemData.Seq = venue.sn;
                    itemData.Level = venue.level;
                    itemData.Venuetypegw = venue.venuetypegw;
                    result.Add(itemData);
                }
                result.Sort(new ListBoxItemSort());
            }
            return result;
        }

        /// <summary>
        /// Expands each user venue's comma-separated selfselectvenues into items, looking each code
        /// up by the venue's type; codes with no matching venue are dropped. A non-empty level
        /// keeps only items whose Level text equals it. Null or empty input gives null.
        /// </summary>
        private List<ListBoxItemData> UserVenueToListBoxItemData(List<UserVenue> userVenues, string level)
        {
            List<ListBoxItemData> result = null;
            if (userVenues != null && userVenues.Count > 0)
            {
                result = new List<ListBoxItemData>();
                foreach (UserVenue userVenue in userVenues)
                {
                    string[] subStrArray = userVenue.selfselectvenues.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string code in subStrArray)
                    {
                        ListBoxItemData itemData = new ListBoxItemData();
                        itemData.Code = code;
                        Venue venue = SystemParamHandler.Instance.GetVenueByCondition(userVenue.type, code);
                        if (venue != null)
                        {
                            itemData.Name = venue.name;
                            itemData.Seq = venue.sn;
                            itemData.Level = venue.level;
                            itemData.Venuetypegw = venue.venuetypegw;
                            if (!string.IsNullOrEmpty(level))
                            {
                                if (string.IsNullOrEmpty(level))
                                {
                                    continue;
                                }
                                if (!itemData.Level.ToString().Equals(level))
                                {
                                    continue;
                                }
                            }
                            result.Add(itemData);
                        }
                    }
                }
                result.Sort(new ListBoxItemSort());
            }
            return result;
        }
    }
}

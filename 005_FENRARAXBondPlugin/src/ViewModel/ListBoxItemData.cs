/*
 * Holds the bindable state of one selectable list entry: its display name, its code, level and
 * sort order, a user venue, an attached SendPriceItem, and its check, enable, visibility and
 * background. Most setters raise OnPropertyChanged, so WPF bindings refresh when a value changes.
 * Venuetypegw and SendPriceItem raise no notification. ListBoxItemSort orders entries by Seq in
 * ascending order.
 */
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class ListBoxItemData : ViewModelBase
    {
        private string _venuetypegw;
        /// <summary>
        /// This setter raises no change notification, so a bound control only sees the value that
        /// was current when the binding read it.
        /// </summary>
        public string Venuetypegw { get => _venuetypegw; set => _venuetypegw = value; }

        private string _name;
        /// <summary>
        /// 展示名称
        /// </summary>
        public string Name { get => _name; set { _name = value; OnPropertyChanged("Name"); } }
        private string _code;
        /// <summary>
        /// 交易中心
        /// </summary>
        public string Code { get => _code; set { _code = value; OnPropertyChanged("Code"); } }

        private int _level;
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get => _level; set { _level = value; OnPropertyChanged("Level"); } }

        private int _seq;
        /// <summary>
        /// 排序
        /// </summary>
        public int Seq { get => _seq; set { _seq = value; OnPropertyChanged("Seq"); } }
        private string _userVenue;

        public string UserVenue { get => _userVenue; set { _userVenue = value; OnPropertyChanged("UserVenue"); } }
        /// <summary>
        /// Auto-property with no notification; replacing the item later does not refresh bindings.
        /// </summary>
        public SendPriceItem SendPriceItem { get; set; }

        private bool _checked;
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool Checked { get => _checked; set { _checked = value; OnPropertyChanged("Checked"); } }
        private System.Windows.Media.Brush _bgColor;
        /// <summary>
        /// 背景色
        /// </summary>
        public System.Windows.Media.Brush BgColor { get => _bgColor; set { _bgColor = value; OnPropertyChanged("BgColor"); } }

        private bool _itemEnable;
        /// <summary>
        /// 启用
        /// </summary>
        public bool ItemEnable { get => _itemEnable; set { _itemEnable = value; OnPropertyChanged("ItemEnable"); } }
        private System.Windows.Visibility itemVisibility;
        /// <summary>
        /// 是否显示
        /// </summary>
        public System.Windows.Visibility ItemVisibility { get => itemVisibility; set { itemVisibility = value;OnPropertyChanged("ItemVisibility"); } }
    }

    /// <summary>
    /// Orders entries by Seq in ascending order, for example for List.Sort. Entries with equal Seq
    /// compare as 0, and List.Sort does not keep their original relative order.
    /// </summary>
    public class ListBoxItemSort : IComparer<ListBoxItemData>
    {
        public int Compare(ListBoxItemData x, ListBoxItemData y)
        {
            // Both arguments are dereferenced, so a null entry in the list throws
            // NullReferenceException.
            return x.Seq.CompareTo(y.Seq);
        }
    }
}

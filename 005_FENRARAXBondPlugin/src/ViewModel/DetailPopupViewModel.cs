/*
 * Backs a popup that lists trade details for one quote. The scalar properties (title, price, side,
 * security, venue source, settle types) raise change notifications only when their value actually
 * changes. DetailDv is a view over the shared DetailDT table of the EmsOrderProcesser singleton;
 * it is built lazily under that processer's DetailDvLockObj and registered with WPF under the same
 * lock. Callers set the properties and then call FilterData, which turns them into a RowFilter.
 * IsShowExpander follows whether any rows pass the filter, both after filtering and whenever rows
 * are added or removed. Dispose releases the view under the lock.
 */
using FENRARA.XBond.Plugin.Utils;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 成交明细popup窗口viewmodel
    /// </summary>
    public class DetailPopupViewModel : ViewModelBase
    {
        private string _Title;
        private decimal _Px;
        private string _Side;
        private string _SecurtityID;
        private string _Source;
        private string _venuesTypeGW;
        private string _TotalQty;
        private string _AllSettleType;
        private string _SettleType;
        /// <summary>
        /// Starts at Visibility's default value, Visible, until FilterData runs or the first add or
        /// delete event arrives.
        /// </summary>
        private Visibility _isShowExpander;
        private DataView _DetailDv;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Px
        {
            get
            {
                return _Px;
            }
            set
            {
                if (_Px != value)
                {
                    _Px = value;
                    OnPropertyChanged("Px");
                }
            }
        }

        /// <summary>
        /// 方向
        /// </summary>
        public string Side
        {
            get
            {
                return _Side;
            }
            set
            {
                if (_Side != value)
                {
                    _Side = value;
                    OnPropertyChanged("Side");
                }
            }
        }

        /// <summary>
        /// 债券代码
        /// </summary>
        public string SecurtityID
        {
            get
            {
                return _SecurtityID;
            }
            set
            {
                if (_SecurtityID != value)
                {
                    _SecurtityID = value;
                    OnPropertyChanged("SecurtityID");
                }
            }
        }

        /// <summary>
        /// 来源
        /// </summary>
        public string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                if (_Source != value)
                {
                    _Source = value;
                    OnPropertyChanged("Source");
                }
            }
        }

        public string VenuesTypeGW
        {
            get
            {
                return _venuesTypeGW;
            }
            set
            {
                if (_venuesTypeGW != value)
                {
                    _venuesTypeGW = value;
                    OnPropertyChanged("VenuesTypeGW");
                }
            }
        }

        /// <summary>
        /// 成交总量
        /// </summary>
        public string TotalQty
        {
            get
            {
                return _TotalQty;
            }
            set
            {
                if (_TotalQty != value)
                {
                    _TotalQty = value;
                    OnPropertyChanged("TotalQty");
                }
            }
        }

        public string AllSettleType
        {
            get
            {
                return _AllSettleType;
            }
            set
            {
                if (_AllSettleType != value)
                {
                    _AllSettleType = value;
                    OnPropertyChanged("AllSettleType");
                }
            }
        }

        public string SettleType
        {
            get
            {
                return _SettleType;
            }
            set
            {
                if (_SettleType != value)
                {
                    _SettleType = value;
                    OnPropertyChanged("SettleType");
                }
            }
        }

        /// <summary>
        /// 是否显示成交明细信息
        /// </summary>
        public Visibility IsShowExpander
        {
            get
            {
                return _isShowExpander;
            }
            set
            {
                if (_isShowExpander != value)
                {
                    _isShowExpander = value;
                    OnPropertyChanged("IsShowExpander");
                }
            }
        }

        /// <summary>
        /// 成交明细数据
        /// </summary>
        public DataView DetailDv
        {
            get
            {
                // The view is created once under the processer lock. The ListChanged handler is
                // attached before Sort is set; the Reset raised by sorting is ignored by that
                // handler. Sorting on Key descending puts the highest Key first.
                lock (XBond.Plugin.Utils.DataProcesser.EmsOrderProcesser.Processer.DetailDvLockObj)
                {
                    if (_DetailDv == null)
                    {
                        _DetailDv = new DataView(XBond.Plugin.Utils.DataProcesser.EmsOrderProcesser.Processer.DetailDT);
                        _DetailDv.ListChanged += _DetailDv_ListChanged;
                        _DetailDv.Sort = "Key desc";
                        OnPropertyChanged("DetailDv");
                    }
                }

                return _DetailDv;
            }
        }



        /// <summary>
        /// 监听当前DetailDV的数据ListChanged事件，判断是否需要显示成交明细
        /// </summary>
        private void _DetailDv_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only adds and deletes are handled here. Reset events, such as those raised by
            // assigning RowFilter or Sort, fall through, which is why FilterData recomputes
            // visibility itself.
            if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted)
            {
                IsShowExpander = (_DetailDv.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public DetailPopupViewModel()
        {
            try
            {
                // Reading DetailDv here creates the view that FilterData later uses through the
                // field. If creation throws, the error is only logged and construction still
                // completes.
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(DetailDv, XBond.Plugin.Utils.DataProcesser.EmsOrderProcesser.Processer.DetailDvLockObj);

            }
            catch (Exception ex)
            {
                Common.Utils.LogHelper.Error(ex);
            }

        }

        ~DetailPopupViewModel()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Disposal takes the same lock as view creation, so a concurrent getter never sees the
            // field halfway through being cleared.
            lock (XBond.Plugin.Utils.DataProcesser.EmsOrderProcesser.Processer.DetailDvLockObj)
            {
                if (_DetailDv != null)
                {
                    _DetailDv.Dispose();
                    _DetailDv = null;
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// 过滤
        /// </summary>
        public void FilterData()
        {
            lock (XBond.Plugin.Utils.DataProcesser.EmsOrderProcesser.Processer.DetailDvLockObj)
            {
                // A Side of "0" filters for Side = '1'; any other value, including null, filters
                // for Side = '2'.
                string side = Side == "0" ? "1" : "2";
                // With Source XB, Side "0", SecurtityID ABC and Px 100.5, this builds Venues =
                // 'XB' and Side = '1' and SecurityID = 'ABC' and Px = 100.5. Single quotes in the
                // string values are doubled, while Px is inserted as an unquoted number.
                string strFilter = string.Format(" {0} = '{1}' and {2} = '{3}' and {4} =  '{5}' and {6} = {7} ",
                    "Venues",
                    (Source ?? string.Empty).Replace("'", "''"),
                    "Side",
                    side,
                    "SecurityID",
                    (SecurtityID ?? string.Empty).Replace("'", "''"),
                    "Px",
                    Px
                    );
                // SettleType is placed as given inside an IN list, so it must already be a
                // comma-separated list of filter literals such as '1','2'. A null or empty value
                // adds no settle type condition.
                if (!string.IsNullOrEmpty(SettleType))
                {
                    strFilter += " and SettleType in (" + SettleType + ")";
                }
                _DetailDv.RowFilter = strFilter;
                // Assigning RowFilter raises a Reset that the ListChanged handler skips, so
                // visibility is recomputed here from the filtered row count.
                IsShowExpander = (_DetailDv.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

            }
        }
    }
}

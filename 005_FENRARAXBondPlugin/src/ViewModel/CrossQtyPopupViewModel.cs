/*
 * Backs a popup that shows cross order details for one strategy order. Its scalar properties
 * (security, symbol, quantities, settle type, side) raise PropertyChanged on every assignment.
 * CrossDv is a sorted view over the shared CrossDt table of the CrossOrdersProcesser singleton.
 * The view is built lazily under that processer's DetailDvLockObj, and the constructor registers
 * the same lock with WPF so bindings can read the table across threads. GenCrossDv narrows the
 * view to the rows of STCCode, CalBond forwards a bond calculation to CalHandler and returns one
 * decimal of the result, and Dispose releases the view under the same lock.
 */
using FENRARA.Common.Handler.Cal;
using FENRARA.Common.Model.Cal;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Data;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// cross详情popup窗口viewmodel
    /// </summary>
    public class CrossQtyPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// These backing fields are set without an equality check, so assigning the same value
        /// again still raises PropertyChanged for that property.
        /// </summary>
        private string _SecurtityID;
        private string _Symbol;
        private string _STCCode;
        private long _ExeQty;
        private long _TotalQty;
        private string _SettlType;
        private string _Side;
        private DataView _CrossDv;

        public string SecurtityID
        {
            get
            {
                return _SecurtityID;
            }
            set
            {
                _SecurtityID = value;
                OnPropertyChanged("SecurtityID");
            }
        }

        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                _Symbol = value;
                OnPropertyChanged("Symbol");
            }
        }

        public string STCCode
        {
            get
            {
                return _STCCode;
            }
            set
            {
                _STCCode = value;
                OnPropertyChanged("STCCode");
            }
        }

        public long ExeQty
        {
            get
            {
                return _ExeQty;
            }
            set
            {
                _ExeQty = value;
                OnPropertyChanged("ExeQty");
            }
        }

        public long TotalQty
        {
            get
            {
                return _TotalQty;
            }
            set
            {
                _TotalQty = value;
                OnPropertyChanged("TotalQty");
            }
        }

        public string SettleType
        {
            get
            {
                return _SettlType;
            }
            set
            {
                _SettlType = value;
                OnPropertyChanged("SettleType");
            }
        }

        public string Side
        {
            get
            {
                return _Side;
            }
            set
            {
                _Side = value;
                OnPropertyChanged("Side");
            }
        }


        public DataView CrossDv
        {
            get
            {
                // The view is created inside the shared lock so it is built only once and never
                // while Dispose is clearing the field. The first read raises the CrossDv
                // notification from inside the getter. The sort puts the highest blocknum first
                // and, within a blocknum, the latest TransactTime first.
                lock (XBond.Plugin.Utils.DataProcesser.CrossOrdersProcesser.Processer.DetailDvLockObj)
                {
                    if (_CrossDv == null)
                    {
                        _CrossDv = new DataView(XBond.Plugin.Utils.DataProcesser.CrossOrdersProcesser.Processer.CrossDt);
                        _CrossDv.Sort = "blocknum desc,TransactTime desc";

                        OnPropertyChanged("CrossDv");
                    }
                }
                return _CrossDv;
            }
        }

        public CrossQtyPopupViewModel()
        {
            // Reading CrossDv here creates the view. Registering it with DetailDvLockObj makes WPF
            // take the same lock that the getter and Dispose use whenever it touches the
            // collection.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(CrossDv, XBond.Plugin.Utils.DataProcesser.CrossOrdersProcesser.Processer.DetailDvLockObj);
        }

        ~CrossQtyPopupViewModel()
        {
            Dispose();

        }


        public void Dispose()
        {
            lock (XBond.Plugin.Utils.DataProcesser.CrossOrdersProcesser.Processer.DetailDvLockObj)
            {
                if (_CrossDv != null)
                {
                    _CrossDv.Dispose();
                    _CrossDv = null;
                }
            }
            base.Dispose();
        }

        /// <summary>
        /// 根据O单号过滤成交明细
        /// </summary>
        public void GenCrossDv()
        {
            // Single quotes in STCCode are doubled so the RowFilter literal stays well formed; for
            // example O'1 becomes 'O''1'. A null STCCode filters for an empty StrategyOrderId.
            CrossDv.RowFilter = string.Format("StrategyOrderId = '{0}'", (STCCode ?? string.Empty).Replace("'", "''"));
        }


        /// <summary>
        /// Builds a CalReq from SecurtityID plus the given calculation type, settle type and value.
        /// Returns CleanPrice when calType is "4" and Yield when it is "2". Returns 0 for any other
        /// type, when the result has no Data, or when the call throws, in which case the exception
        /// is only logged.
        /// </summary>
        public decimal CalBond(string calType, string settleType, string val)
        {
            try
            {
                CalReq req = new CalReq();
                req.SecurityID = SecurtityID;
                req.CalType = calType;
                req.SettlType = settleType;
                req.Value = val;
                CalResult r = CalHandler.Instance.CalBond(req);
                if (req != null && r.Data != null)
                {
                    if (calType.Equals("4"))
                    {
                        return r.Data.CleanPrice;
                    }
                    if (calType.Equals("2"))
                    {
                        return r.Data.Yield;
                    }
                }
            }
            catch (Exception ex)
            {

                Common.Utils.LogHelper.Error(ex);
            }
            return 0;
        }
    }
}

/*
 * Groups one risk view's header state with two RiskLimitDetailViewModel instances, one for settle
 * risk and one for net position risk. The header properties notify through the base class when
 * set, while the two detail references are plain auto-properties.
 */
using FENRARA.Common.Model;
using System.Windows;

namespace FENRARA.XBond.Plugin.ViewModel.Risk
{
    public class RiskLimitViewModel : BaseViewModel
    {
        /// <summary>
        /// Typed as object, so any value can be stored here; nothing in this class reads it.
        /// </summary>
        private object _riskTag;
        public object RiskTag
        {
            get { return _riskTag; }
            set
            {
                _riskTag = value;
                OnPropertyChanged("RiskTag");
            }
        }

        private string _headTitle;
        public string HeadTitle
        {
            get { return _headTitle; }
            set
            {
                _headTitle = value;
                OnPropertyChanged("HeadTitle");
            }
        }

        private Visibility _bncVisibility;
        public Visibility BncVisibility
        {
            get { return _bncVisibility; }
            set
            {
                _bncVisibility = value;
                OnPropertyChanged("BncVisibility");
            }
        }

        private Visibility _bcoVisibility;
        public Visibility BcoVisibility
        {
            get { return _bcoVisibility; }
            set
            {
                _bcoVisibility = value;
                OnPropertyChanged("BcoVisibility");
            }
        }

        private string _bcoColWidth;
        public string BcoColWidth
        {
            get { return _bcoColWidth;  }
            set
            {
                _bcoColWidth = value;
                OnPropertyChanged("BcoColWidth");
            }
        }


        /// <summary>
        /// Unlike the properties above, reassigning SettleRisk or NetPositionRisk raises no change
        /// notification. Both start null until a caller sets them.
        /// </summary>
        public RiskLimitDetailViewModel SettleRisk { get; set; }
        public RiskLimitDetailViewModel NetPositionRisk { get; set; }
    }

}

/*
 * Holds the display state for one risk-limit panel: text values, brushes, a margin, visibility
 * flags and a height that a WPF view binds to. Each property pairs a backing field with a setter
 * that stores the value and calls the base OnPropertyChanged with the property's name as a literal
 * string. No property is derived from another, so callers can assign them in any order and must
 * supply already formatted text and chosen brushes.
 */
using FENRARA.Common.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.ViewModel.Risk
{
    public class RiskLimitDetailViewModel : BaseViewModel
    {
        #region Settle
        /// <summary>
        /// This field starts as an empty string rather than null, as do _realtimeVal and
        /// _processVal; every other string field here stays null until a caller assigns it.
        /// </summary>
        private string _riskTitle = string.Empty;
        public string RiskTitle
        {
            get { return _riskTitle; }
            // The setter does not compare the new value with the old one, so every assignment
            // notifies, even one with an identical value. The literal name passed must be kept in
            // step by hand if the property is renamed.
            set
            {
                _riskTitle = value;
                OnPropertyChanged("RiskTitle");
            }
        }
   
        /// <summary>
        /// The real-time value is held as text, so the number is formatted by whoever sets it; its
        /// colour is set separately through RealtimeValBrush.
        /// </summary>
        private string _realtimeVal = string.Empty;
        public string RealtimeVal
        {
            get { return _realtimeVal; }
            set
            {
                _realtimeVal = value;
                OnPropertyChanged("RealtimeVal");
            }
        }

        /// <summary>
        /// Holds the brush paired with RealtimeVal, and stays null until a caller assigns one.
        /// </summary>
        private Brush _realtimeValBrush;
        public Brush RealtimeValBrush
        {
            get { return _realtimeValBrush; }
            set
            {
                _realtimeValBrush = value;
                OnPropertyChanged("RealtimeValBrush");
            }
        }

        /// <summary>
        /// LimitOne, LimitTwo and Limit are three independent strings; setting one never updates
        /// the others.
        /// </summary>
        private string _limitOne;
        public string LimitOne
        {
            get { return _limitOne; }
            set
            {
                _limitOne = value;
                OnPropertyChanged("LimitOne");
            }
        }

        private string _limitTwo;
        public string LimitTwo
        {
            get { return _limitTwo; }
            set
            {
                _limitTwo = value;
                OnPropertyChanged("LimitTwo");
            }
        }

        private string _limit;
        public string Limit
        {
            get { return _limit; }
            set
            {
                _limit = value;
                OnPropertyChanged("Limit");
            }
        }

        private string _source;
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }
        #endregion

        #region Limit
        private Brush _processBrush;
        public Brush ProcessBrush
        {
            get { return _processBrush; }
            set
            {
                _processBrush = value;
                OnPropertyChanged("ProcessBrush");
            }
        }

        /// <summary>
        /// Thickness is a struct, so LimitMargin starts at zero on all four sides rather than null.
        /// To move the element, a caller assigns a whole new Thickness.
        /// </summary>
        private Thickness _limitMargin;
        public Thickness LimitMargin
        {
            get { return _limitMargin; }
            set
            {
                _limitMargin = value;
                OnPropertyChanged("LimitMargin");
            }
        }
        #endregion

        #region Protrol/BreakOut
        private Brush _processBgBrush;
        public Brush ProcessBgBrush
        {
            get { return _processBgBrush; }
            set
            {
                _processBgBrush = value;
                OnPropertyChanged("ProcessBgBrush");
            }
        }

        private Brush _cursorBrush;
        public Brush CursorBrush
        {
            get { return _cursorBrush; }
            set
            {
                _cursorBrush = value;
                OnPropertyChanged("CursorBrush");
            }
        }

        /// <summary>
        /// ProcessVal is text that is independent of ProcessBrush and ProcessBgBrush; each must be
        /// set on its own.
        /// </summary>
        private string _processVal = string.Empty;
        public string ProcessVal
        {
            get { return _processVal; }
            set
            {
                _processVal = value;
                OnPropertyChanged("ProcessVal");
            }
        }

        #endregion

        #region Num
        private string _bottomTitle;
        public string BottomTitle
        {
            get { return _bottomTitle; }
            set
            {
                _bottomTitle = value;
                OnPropertyChanged("BottomTitle");
            }
        }

        /// <summary>
        /// Num and Total are stored as separate strings, and no relation between them is enforced
        /// here.
        /// </summary>
        private string _num;
        public string Num
        {
            get { return _num; }
            set
            {
                _num = value;
                OnPropertyChanged("Num");
            }
        }

        private Brush _numBrush;
        public Brush NumBrush
        {
            get { return _numBrush; }
            set
            {
                _numBrush = value;
                OnPropertyChanged("NumBrush");
            }
        }

        private string _total;
        public string Total
        {
            get { return _total; }
            set
            {
                _total = value;
                OnPropertyChanged("Total");
            }
        }
        #endregion

        /// <summary>
        /// The default Visibility value is Visible, so both ProcessVisibility and LimitVisibility
        /// start visible until a caller sets Hidden or Collapsed.
        /// </summary>
        private Visibility _processVisibility;
        public Visibility ProcessVisibility
        {
            get { return _processVisibility; }
            set
            {
                _processVisibility = value;
                OnPropertyChanged("ProcessVisibility");
            }
        }

        private Visibility _limitVisibility;
        public Visibility LimitVisibility
        {
            get { return _limitVisibility; }
            set
            {
                _limitVisibility = value;
                OnPropertyChanged("LimitVisibility");
            }
        }

        /// <summary>
        /// The top, middle and bottom background brushes are set independently and all start null.
        /// </summary>
        private Brush _topLimitBgBrush;
        public Brush TopLimitBgBrush
        {
            get { return _topLimitBgBrush; }
            set
            {
                _topLimitBgBrush = value;
                OnPropertyChanged("TopLimitBgBrush");
            }
        }

        private Brush _limitBgBrush;
        public Brush LimitBgBrush
        {
            get { return _limitBgBrush; }
            set
            {
                _limitBgBrush = value;
                OnPropertyChanged("LimitBgBrush");
            }
        }

        private Brush _bottomLimitBgBrush;
        public Brush BottomLimitBgBrush
        {
            get { return _bottomLimitBgBrush; }
            set
            {
                _bottomLimitBgBrush = value;
                OnPropertyChanged("BottomLimitBgBrush");
            }
        }

        /// <summary>
        /// The height is kept as a string, not a number, so whatever consumes it has to accept its
        /// text form.
        /// </summary>
        private string _limitHeight;
        public string LimitHeight
        {
            get { return _limitHeight; }
            set
            {
                _limitHeight = value;
                OnPropertyChanged("LimitHeight");
            }
        }
    }
}

/*
 * A dialog window that fills a detail-list view model from its constructor arguments and binds it
 * as the data context. Its buttons decide when the model finishes and is disposed, and checkbox
 * events keep the model's selected count in step with the checked rows.
 */
using System.Windows;
using FENRARA.Common.Model.Admin;
using FENRARA.XBond.Plugin.ViewModel;
using System.Data;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// IDBDetailListView.xaml 的交互逻辑
    /// </summary>
    public partial class IDBDetailListView : WindowBase
    {
        /// <summary>
        /// The model is created with the window; the constructor fills every property before
        /// setting DataContext last.
        /// </summary>
        IDBDetailListViewModel _IDBDetailListViewModel = new IDBDetailListViewModel();

        public IDBDetailListView( DataTable targetDatas, BookEditViewModel bookEditViewModel, bool isSelf, StcTbookUsers subID)
        {
            InitializeComponent();
            _IDBDetailListViewModel.TargetDatas = targetDatas;
            _IDBDetailListViewModel.bookEditViewModel = bookEditViewModel;
            _IDBDetailListViewModel.IsSelf = isSelf;
            _IDBDetailListViewModel.SecurityID = bookEditViewModel.SecurityID;
            if (isSelf)
            {
                _IDBDetailListViewModel.Side = bookEditViewModel.Side;
            }
            else
            {
                // For the other party the side is flipped: "2" becomes "1", and any other value
                // becomes "2".
                _IDBDetailListViewModel.Side = bookEditViewModel.Side == "2" ? "1" : "2";
            }
            _IDBDetailListViewModel.PartySubID = subID;
            this.DataContext = _IDBDetailListViewModel;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (_IDBDetailListViewModel != null)
            {
                _IDBDetailListViewModel.Dispose();
            }
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_IDBDetailListViewModel != null)
            {
                // The window closes only when Finish returns true; on false it stays open with the
                // same model.
                if (_IDBDetailListViewModel.Finish())
                {
                    _IDBDetailListViewModel.Dispose();
                    this.Close();
                }
            }
        }

        private void Selected_Chk_Checked(object sender, RoutedEventArgs e)
        {
            // Each check adds one and each uncheck removes one, so the count stays right only
            // while these events pair up.
            _IDBDetailListViewModel.SelectedQty++;
        }

        private void Selected_Chk_Unchecked(object sender, RoutedEventArgs e)
        {
            _IDBDetailListViewModel.SelectedQty--;
        }

        private void WindowBase_Closed(object sender, System.EventArgs e)
        {
            // Closed runs for every way the window closes, including right after the buttons' own
            // Dispose calls.
            _IDBDetailListViewModel.Dispose();
        }
    }
}

/*
 * Routes every grid, filter and paging event of the two panels to the view model behind that
 * panel, so the today and history halves keep separate state. The constructor creates both models
 * and binds each panel to its own model, and only then calls Init on them. Filter handlers pass
 * the filter control's FilterDic straight through, and selection handlers tell that panel's model
 * to act on the new selection. The paging buttons only move PageNum within the range the model's
 * TotalCount allows.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BookManagementView.xaml 的交互逻辑: today's books (BookListViewModel) and the history
    /// (HistoryBookListViewModel), each with its filters, its fills and the row actions.
    /// </summary>
    public partial class BookManagementView : UserControl
    {
        /// <summary>
        /// Each model is created with the view and lasts as long as it, so every handler below
        /// reaches the same model that its panel is bound to.
        /// </summary>
        private BookListViewModel _bookListViewModel = new BookListViewModel();
        private HistoryBookListViewModel _historyBookListViewModel = new HistoryBookListViewModel();

        public BookManagementView()
        {
            InitializeComponent();
            TodayPanel.DataContext = _bookListViewModel;
            HistoryPanel.DataContext = _historyBookListViewModel;
            _bookListViewModel.Init();
            _historyBookListViewModel.Init();
        }

        private void TodayTerminalFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            _bookListViewModel.ProcessTerminalFilterConditon(TodayTerminalFilter.FilterDic);
        }

        private void HistoryTerminalFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            _historyBookListViewModel.ProcessTerminalFilterConditon(HistoryTerminalFilter.FilterDic);
        }

        private void TodaySubDealTypeFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            _bookListViewModel.ProcessSubDealTypeFilterCondition(TodaySubDealTypeFilter.FilterDic);
        }

        private void HistorySubDealTypeFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            _historyBookListViewModel.ProcessSubDealTypeFilterCondition(HistorySubDealTypeFilter.FilterDic);
        }

        private void TodayMainGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _bookListViewModel.selectBlockBySTCExecID();
        }

        private void HistoryMainGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _historyBookListViewModel.selectBlockBySTCExecID();
        }

        private void TodayPrevPage_Click(object sender, RoutedEventArgs e)
        {
            // Stops at page 0, so this button never makes PageNum negative.
            if (_bookListViewModel.PageNum > 0) _bookListViewModel.PageNum--;
        }

        private void TodayNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Pages hold 200 rows. With TotalCount 450, page 0 moves to 1 (200 < 450) and page 1
            // moves to 2 (400 < 450), but page 2 stays because 600 is not below 450.
            if ((_bookListViewModel.PageNum + 1) * 200 < _bookListViewModel.TotalCount) _bookListViewModel.PageNum++;
        }

        private void HistoryPrevPage_Click(object sender, RoutedEventArgs e)
        {
            if (_historyBookListViewModel.PageNum > 0) _historyBookListViewModel.PageNum--;
        }

        private void HistoryNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same 200-row bound as the today panel, checked against the history model's
            // own TotalCount.
            if ((_historyBookListViewModel.PageNum + 1) * 200 < _historyBookListViewModel.TotalCount) _historyBookListViewModel.PageNum++;
        }
    }
}

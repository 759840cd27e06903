using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// Pager under the history grids. Page counts from 1; RecordCount is the server's total and
    /// the pages hold PageSize rows (the history queries ask for 1000 a page). Setting Page from
    /// code only moves the display; PageChanged is raised by the buttons.
    /// </summary>
    public partial class PageControl : UserControl
    {
        private const int PageSize = 1000;

        public event EventHandler<PageChangedEventArgs> PageChanged;

        private int _page = 1;
        private int _recordCount;

        public PageControl()
        {
            InitializeComponent();
            Refresh();
        }

        public int Page
        {
            get { return _page; }
            set { _page = value; Refresh(); }
        }

        public int RecordCount
        {
            get { return _recordCount; }
            set { _recordCount = value; Refresh(); }
        }

        private int PageCount
        {
            get { return Math.Max(1, (_recordCount + PageSize - 1) / PageSize); }
        }

        private void Refresh()
        {
            recordText.Text = string.Format("共{0}条", _recordCount);
            pageText.Text = string.Format("{0}/{1}", _page, PageCount);
            prevBtn.IsEnabled = _page > 1;
            nextBtn.IsEnabled = _page < PageCount;
        }

        private void GoTo(int page)
        {
            Page = page;
            PageChanged?.Invoke(this, new PageChangedEventArgs(page));
        }

        private void prevBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_page > 1) GoTo(_page - 1);
        }

        private void nextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_page < PageCount) GoTo(_page + 1);
        }
    }
}

/*
 * A pager bar that asks its owner for one page of data and keeps the page buttons and labels in
 * step with the total. The button handlers move PageNo and call GotoPage. GotoPage raises
 * GetDataEventHandler with the page number and size, then recomputes the page count and button
 * states in EnableControls from the stored totalCount. The owner reports the row count through
 * SetTotalCount, and choosing a page size raises EventChangedPageSize. The page size options are
 * filled once, on first load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FENRARA.Garriza.Plugin.Framework.Controls.PageControl
{
    /// <summary>
    /// Interaction logic for PagingView.xaml
    /// </summary>
    public partial class PagingView : UserControl
    {
        public PagingView()
        {
            InitializeComponent();
            // Starts on page 1 with 30 rows per page, which is the first size option listed on
            // load, and with the back button off.
            this.PageNo = 1;
            this.uiPageNo.Text = "1";
            this.pageSize = 30;
            this.IsBackEnable = false;
            this.btnBackPage.IsEnabled = this.IsBackEnable;

            this.Loaded += PagingView_Loaded;
        }

        private bool isLoad = false;
        private void PagingView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, so the flag keeps
            // the options from being rebuilt.
            if (isLoad)
                return;
            isLoad = true;
            List<int> ints = new List<int>();
            ints.Add(30);
            ints.Add(50);
            ints.Add(100);

            uiPerPageCount.DataContext = ints;

            // Selecting the first option sets the size to 30 through
            // uiPerPageCount_SelectionChanged, but only if EventChangedPageSize already has a
            // subscriber.
            uiPerPageCount.SelectedIndex = 0;
        }


        public event GetDataDelegate GetDataEventHandler;


        private int pageSize;//1页数据量
        private int totalPage;//总页数
        private int totalCount;//总数据量
        private int pageNo;//当前页码

        private bool isBackEnable;
        private bool isNextEnable;

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public int TotalPage
        {
            get { return totalPage; }
            set { totalPage = value; }
        }

        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        public int PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }

        public bool IsBackEnable
        {
            get { return isBackEnable; }
            set { isBackEnable = value; }
        }

        public bool IsNextEnable
        {
            get { return isNextEnable; }
            set { isNextEnable = value; }
        }

        public void SetPageNo(int _pageNo)
        {
            this.PageNo = _pageNo;
            this.uiPageNo.Text = _pageNo.ToString();
        }

        public void SetPageSize(int _pageSize)
        {
            // Zero or negative sizes are ignored, which keeps the divisor used for page counts
            // nonzero.
            if (_pageSize > 0)
            {
                pageSize = _pageSize;
            }
        }

        public void SetTotalCount(int _totalCount)
        {
            if (_totalCount >= 0)
            {
                // Negative counts are ignored; any accepted total moves the view back to page 1.
                EnableControls(1, _totalCount);
            }
        }

        private void GotoPage(int pageNo)
        {
            // Page numbers at or below 1 are pinned to page 1; higher numbers are used as the
            // caller already stored them in PageNo.
            if (pageNo <= 1)
            {
                PageNo = 1;
                uiPageNo.Text = "1";
            }


            if (GetDataEventHandler != null)
            {
                GetDataEventHandler(PageNo, pageSize);
                // Runs after the handler returns, so a total set while the data loads is used for
                // the button states.
                EnableControls(PageNo, totalCount);
            }
        }

        public void EnableControls(int pageNo, int totalCount)
        {
            TotalCount = totalCount;
            // Rounds up to whole pages. For example, 95 rows at 30 per page gives 95 % 30 = 5, so
            // the result is 95 / 30 + 1 = 4 pages; 0 rows gives 0 pages and turns both buttons
            // off.
            TotalPage = totalCount % pageSize == 0 ? totalCount / pageSize : totalCount / pageSize + 1;

            uiTotalPage.Text = TotalPage.ToString();

            IsNextEnable = pageNo < totalPage;
            IsBackEnable = pageNo > 1;

            btnNextPage.IsEnabled = IsNextEnable;
            btnBackPage.IsEnabled = IsBackEnable;
            PageNo = pageNo;
            uiPageNo.Text = PageNo.ToString();
        }


        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            int tempPageNo = PageNo;
            // Text that is not a number leaves the current page unchanged.
            if (int.TryParse(uiPageNo.Text, out tempPageNo))
            {
                PageNo = tempPageNo;
            }
            GotoPage(PageNo);
        }

        private void btnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            GotoPage(1);
        }

        private void btnBackPage_Click(object sender, RoutedEventArgs e)
        {
            PageNo--;
            uiPageNo.Text = PageNo.ToString();
            GotoPage(PageNo);
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            PageNo++;
            uiPageNo.Text = PageNo.ToString();
            GotoPage(PageNo);
        }

        private void btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            PageNo = totalPage;
            uiPageNo.Text = PageNo.ToString();
            GotoPage(totalPage);
        }

        public event Action<int> EventChangedPageSize;

        public delegate void GetDataDelegate(int pageNo, int pageSize);

        private void uiPerPageCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EventChangedPageSize != null)
            {
                pageSize = (int)uiPerPageCount.SelectedValue;
                // Recomputes the page count from the stored total but leaves the page number and
                // buttons as they are; the subscriber receives the new size and reloads.
                TotalPage = totalCount % pageSize == 0 ? totalCount / pageSize : totalCount / pageSize + 1;

                uiTotalPage.Text = TotalPage.ToString();

                EventChangedPageSize(pageSize);
            }
        }
    }
}

/*
 * A tab control whose tabs are bond groups: each tab is a HomePageTabItemWithClose carrying a
 * HomeGroupInfo in Tag. Outside fill mode, the header strip sits in a scroll viewer that is as
 * wide as the smaller of the free grid width and tab count times TabItemWidth. Left and right
 * buttons scroll that viewer by one tab width. An AddGroup notification from HomePageDataHandler
 * appends the last group from RequestGroups(false) as the selected tab. Renames, reorders and
 * deletions come back through delegates set on each tab and are sent to the server, where reply
 * code "0000" counts as success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FENRARA.Common.Model.Admin;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using static FENRARA.XBond.Plugin.Utils.HomePageDataHandler;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    [TemplatePart(Name = "PART_HeaderPanel", Type = typeof(HomePageTabPanel))]
    [TemplatePart(Name = "PART_OverflowScrollviewer", Type = typeof(CustomScrollViewer))]
    [TemplatePart(Name = "PART_ScrollButtonLeft", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_ScrollButtonRight", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_HeaderBorder", Type = typeof(Border))]
    public partial class HomePageTabControl : TabControl
    {
        public static readonly DependencyProperty IsAnimationEnabledProperty = DependencyProperty.Register("IsAnimationEnabled", typeof(bool), typeof(HomePageTabControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDraggableProperty = DependencyProperty.Register("IsDraggable", typeof(bool), typeof(HomePageTabControl), new PropertyMetadata(false));

        /// <summary>
        /// Registered as attached and inherited, so a value set on the control flows down to the
        /// tab items beneath it.
        /// </summary>
        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.RegisterAttached("ShowCloseButton", typeof(bool), typeof(HomePageTabControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IsTabFillEnabledProperty = DependencyProperty.Register("IsTabFillEnabled", typeof(bool), typeof(HomePageTabControl), new PropertyMetadata(false));

        /// <summary>
        /// Serves both as the scroll step of the arrow buttons and as the per-tab width in
        /// CalculateScrollViewerWidth.
        /// </summary>
        public static readonly DependencyProperty TabItemWidthProperty = DependencyProperty.Register("TabItemWidth", typeof(double), typeof(HomePageTabControl), new PropertyMetadata(100.0));

        public static readonly DependencyProperty TabItemHeightProperty = DependencyProperty.Register("TabItemHeight", typeof(double), typeof(HomePageTabControl), new PropertyMetadata(24.0));

        public static readonly DependencyProperty IsScrollableProperty = DependencyProperty.Register("IsScrollable", typeof(bool), typeof(HomePageTabControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowScrollButtonProperty = DependencyProperty.Register("ShowScrollButton", typeof(bool), typeof(HomePageTabControl), new PropertyMetadata(false));

        /// <summary>
        /// Template grid whose ActualWidth bounds the scroll viewer's width.
        /// </summary>
        private const string MainGridKey = "mainGrid";

        private const string HeaderPanelKey = "PART_HeaderPanel";

        private const string OverflowScrollviewer = "PART_OverflowScrollviewer";

        private const string ScrollButtonLeft = "PART_ScrollButtonLeft";

        private const string ScrollButtonRight = "PART_ScrollButtonRight";

        private const string HeaderBorder = "PART_HeaderBorder";

        internal System.Windows.Controls.Grid _MainGrid;

        public double mainGridWidth = 0;

        private CustomScrollViewer _scrollViewerOverflow;

        private ButtonBase _buttonScrollLeft;

        private ButtonBase _buttonScrollRight;

        private Border _headerBorder;
        private int _itemShowCount;

        /// <summary>
        /// When true, the next OnItemsChanged only resizes and returns; that method resets it to
        /// false on each path that reaches the check.
        /// </summary>
        internal bool IsInternalAction;

        public HomePageTabControl()
        {
            this.InitializeComponent();

            this.Unloaded += HomePageTabControl_Unloaded;
            // Static event, so every instance reacts to group notifications.
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;
        }

        /// <summary>
        /// Null until OnApplyTemplate finds the panel; OnItemsChanged then skips container setup.
        /// </summary>
        internal HomePageTabPanel HeaderPanel { get; private set; }

        public bool IsAnimationEnabled
        {
            get
            {
                return (bool)GetValue(IsAnimationEnabledProperty);
            }
            set
            {
                SetValue(IsAnimationEnabledProperty, value);
            }
        }

        public bool IsDraggable
        {
            get
            {
                return (bool)GetValue(IsDraggableProperty);
            }
            set
            {
                SetValue(IsDraggableProperty, value);
            }
        }

        public static void SetShowCloseButton(DependencyObject element, bool value)
        {
            element.SetValue(ShowCloseButtonProperty, value);
        }

        public static bool GetShowCloseButton(DependencyObject element)
        {
            return (bool)element.GetValue(ShowCloseButtonProperty);
        }

        public bool ShowCloseButton
        {
            get
            {
                return (bool)GetValue(ShowCloseButtonProperty);
            }
            set
            {
                SetValue(ShowCloseButtonProperty, value);
            }
        }

        public bool IsTabFillEnabled
        {
            get
            {
                return (bool)GetValue(IsTabFillEnabledProperty);
            }
            set
            {
                SetValue(IsTabFillEnabledProperty, value);
            }
        }

        public double TabItemWidth
        {
            get
            {
                return (double)GetValue(TabItemWidthProperty);
            }
            set
            {
                SetValue(TabItemWidthProperty, value);
            }
        }

        public double TabItemHeight
        {
            get
            {
                return (double)GetValue(TabItemHeightProperty);
            }
            set
            {
                SetValue(TabItemHeightProperty, value);
            }
        }

        public bool IsScrollable
        {
            get
            {
                return (bool)GetValue(IsScrollableProperty);
            }
            set
            {
                SetValue(IsScrollableProperty, value);
            }
        }

        public bool ShowScrollButton
        {
            get
            {
                return (bool)GetValue(ShowScrollButtonProperty);
            }
            set
            {
                SetValue(ShowScrollButtonProperty, value);
            }
        }

        /// <summary>
        /// The scroll viewer width is recomputed for every change. On Add, each container is
        /// measured and linked to HeaderPanel. The loop returns at the first index whose container
        /// is not yet a HomePageTabItemWithClose, leaving later tabs unlinked and the border
        /// unmeasured.
        /// </summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            CalculateScrollViewerWidth();

            if (HeaderPanel == null)
            {
                IsInternalAction = false;
                return;
            }
            if (IsInternalAction)
            {
                IsInternalAction = false;
                return;
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                for (int index = 0; index < this.Items.Count; index++)
                {
                    if (!(this.ItemContainerGenerator.ContainerFromIndex(index) is HomePageTabItemWithClose tabItem))
                    {
                        return;
                    }
                    // Measuring with no size limit gives the tab a DesiredSize taken from its
                    // content alone.
                    tabItem.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                    tabItem.TabPanel = this.HeaderPanel;
                }
            }

            // Remeasuring the header border lets the strip pick up the new tab sizes.
            _headerBorder?.InvalidateMeasure();
            IsInternalAction = false;
        }

        /// <summary>
        /// Click handlers come off the old buttons first, so applying a template again does not
        /// leave double subscriptions.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_buttonScrollLeft != null)
            {
                _buttonScrollLeft.Click -= ButtonScrollLeft_Click;
            }
            if (_buttonScrollRight != null)
            {
                _buttonScrollRight.Click -= ButtonScrollRight_Click;
            }

            base.OnApplyTemplate();

            HeaderPanel = this.GetTemplateChild(HeaderPanelKey) as HomePageTabPanel;

            _MainGrid = this.GetTemplateChild(MainGridKey) as Grid;

            // In fill mode the scroll parts are not looked up. On a first apply they stay null, so
            // the arrow buttons are not wired and the width, offset and scroll helpers do nothing.
            if (IsTabFillEnabled)
            {
                return;
            }
            _scrollViewerOverflow = this.GetTemplateChild(OverflowScrollviewer) as CustomScrollViewer;
            _buttonScrollLeft = this.GetTemplateChild(ScrollButtonLeft) as ButtonBase;
            _buttonScrollRight = this.GetTemplateChild(ScrollButtonRight) as ButtonBase;
            _headerBorder = this.GetTemplateChild(HeaderBorder) as Border;

            if (_buttonScrollLeft != null)
            {
                _buttonScrollLeft.Click += ButtonScrollLeft_Click;
            }
            if (_buttonScrollRight != null)
            {
                _buttonScrollRight.Click += ButtonScrollRight_Click;
            }
        }

        private void ButtonScrollRight_Click(object sender, RoutedEventArgs e)
        {
            // Clamped to the end, e.g. offset 250, width 100 and ScrollableWidth 300 give min(350,
            // 300) = 300.
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Min(_scrollViewerOverflow.CurrentHorizontalOffset + TabItemWidth, _scrollViewerOverflow.ScrollableWidth), 500);
        }

        private void ButtonScrollLeft_Click(object sender, RoutedEventArgs e)
        {
            // Clamped to the start, e.g. offset 50 and width 100 give max(-50, 0) = 0.
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Max(_scrollViewerOverflow.CurrentHorizontalOffset - TabItemWidth, 0.0), 500);
        }

        internal double GetHorizontalOffset()
        {
            if (_scrollViewerOverflow == null)
            {
                return 0.0;
            }

            return _scrollViewerOverflow.CurrentHorizontalOffset;
        }

        /// <summary>
        /// Raises a mouse-wheel event with delta 0 on the scroll viewer, so its wheel handling runs
        /// without moving by any wheel amount; it does nothing before the part exists.
        /// </summary>
        internal void UpdateScroll()
        {
            _scrollViewerOverflow?.RaiseEvent(new System.Windows.Input.MouseWheelEventArgs(Mouse.PrimaryDevice, Environment.TickCount, 0)
            {
                RoutedEvent = MouseWheelEvent
            });
        }

        /// <summary>
        /// Prefers ItemsSource. If that is set but is not an IList, the cast yields null, which
        /// UpdateGroups checks for.
        /// </summary>
        internal IList GetActualList()
        {
            IList list;
            if (this.ItemsSource != null)
            {
                list = (this.ItemsSource as IList);
            }
            else
            {
                list = this.Items;
            }
            return list;
        }

        /// <summary>
        /// Tabs added as HomePageTabItemWithClose are used as their own containers; any other item
        /// gets a new one from the override below. Either way OnItemsChanged finds this type.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is HomePageTabItemWithClose;
        }

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new HomePageTabItemWithClose();
        }

        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            AddGroupWindow win = new AddGroupWindow();
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();

            // AddGroup is called only when the dialog reports Result true.
            if (win.Result)
            {
                HomePageDataHandler.AddGroup(win.GroupName);
            }
        }

        private void importBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void HomePageTabControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only AddGroup notifications are handled. The freshly requested groups are assumed to end
        /// with the new one, which is added and selected.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(FavoriteTypeEnum favoriteTypeEnum, string groupID, string securtityID)
        {
            if (favoriteTypeEnum == FavoriteTypeEnum.AddGroup)
            {
                var dataModel = Utils.HomePageDataHandler.RequestGroups(false);

                if (dataModel != null)
                {
                    var group = dataModel.Last();
                    AddGroupTabItem(group.Value, true);
                }
            }
        }

        /// <summary>
        /// On the UI thread the tab is added at once. From another thread it is queued on the
        /// application dispatcher at Render priority, so this call returns before the tab exists.
        /// </summary>
        public void AddGroupTabItem(HomeGroupInfo gi, bool isSelected)
        {
            if (this.CheckAccess())
            {
                Sub_AddGroupTabItem(gi, isSelected);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    Sub_AddGroupTabItem(gi, isSelected);
                }));
            }
        }

        /// <summary>
        /// Wires the close, reorder and header-edit callbacks; each of them reads the HomeGroupInfo
        /// back from Tag.
        /// </summary>
        private void Sub_AddGroupTabItem(HomeGroupInfo gi, bool isSelected)
        {
            HomePageTabItemWithClose tabItem = new HomePageTabItemWithClose();
            tabItem.TabItemClosedFunc = TabItem_TabItemClosed;
            tabItem.TabItemUpdateAct = UpdateGroups;
            tabItem.TabItemOnHeaderChangeAct = OnHeaderChanged;

            tabItem.Tag = gi;
            tabItem.Header = gi.groupname;

            this.Items.Add(tabItem);

            if (isSelected)
            {
                // Selection is set after the tab is in Items.
                tabItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Started without awaiting from OnHeaderChanged. An unchanged name sends nothing;
        /// otherwise an action "2" request carries the new name and the current ordersn. On "0000"
        /// the local group takes the new name, while any other reply, null included, puts the old
        /// name back in the header.
        /// </summary>
        private async void UpdateGroupName(HomePageTabItemWithClose currentTabItem, string newGroupName)
        {
            if (currentTabItem != null && currentTabItem.Tag != null && currentTabItem.Tag is HomeGroupInfo)
            {
                var gi = currentTabItem.Tag as HomeGroupInfo;

                if (gi.groupname == newGroupName)
                {
                    return;
                }

                var reply = await Utils.HomePageDataHandler.AsyncUpdateGroups(new HomeGroupUpdateReq { id = gi.id, groupname = newGroupName, action = "2", ordersn = gi.ordersn.ToString() });

                if (reply != null && reply.Code == "0000")
                {
                    gi.action = 2;
                    gi.groupname = newGroupName;
                }
                else
                {
                    currentTabItem.Header = gi.groupname;
                }
            }
        }

        /// <summary>
        /// Sends each group's position in the current tab order as ordersn, one awaited request at
        /// a time; e.g. tabs B, A, C send "0", "1", "2". The foreach casts every item, so the list
        /// must hold only HomePageTabItemWithClose.
        /// </summary>
        private async void UpdateGroups()
        {
            List<HomeGroupInfo> gis = new List<HomeGroupInfo>();

            IList list = GetActualList();

            if (list != null)
            {
                foreach (HomePageTabItemWithClose tab in list)
                {
                    HomeGroupInfo gi = tab.Tag as HomeGroupInfo;
                    gis.Add(gi);
                }
            }

            try
            {
                if (gis != null)
                {
                    int i = 0;
                    foreach (var gi in gis)
                    {
                        var reply = await Utils.HomePageDataHandler.AsyncUpdateGroups(new HomeGroupUpdateReq { id = gi.id, groupname = gi.groupname, action = "2", ordersn = i.ToString() });

                        // A failed reply leaves that group's old ordersn locally, but the counter
                        // still advances, so later groups keep their positions.
                        if (reply != null && reply.Code == "0000")
                        {
                            gi.action = 2;
                            gi.ordersn = i;
                        }
                        i += 1;
                    }
                }
            }
            catch (Exception err)
            {
                LogHandler.Error(err);
            }
        }

        private void OnHeaderChanged(HomePageTabItemWithClose sender, object newHeader)
        {
            // Null senders or headers are ignored; the header is turned into text with ToString.
            if (sender != null && newHeader != null)
            {
                UpdateGroupName(sender, newHeader.ToString());
            }
        }

        /// <summary>
        /// Returns true only after a successful delete. A declined question, a failed reply or a
        /// tab without a HomeGroupInfo all return false.
        /// </summary>
        private bool TabItem_TabItemClosed(HomePageTabItemWithClose sender)
        {
            if (sender != null && sender.Tag != null && sender.Tag is HomeGroupInfo)
            {
                var gi = sender.Tag as HomeGroupInfo;

                var homeGI = HomePageDataHandler.GetHomeGroupInfo(HomePageDataHandler.RequestGroups(false), gi.id);

                string title = "删除分组";
                var message = $"确定要删除标签页{gi.groupname}吗?";

                // The warning wording is used when the group from RequestGroups(false) still lists
                // security IDs.
                if (homeGI != null && homeGI.securityids.Count > 0)
                {
                    message = "该分组下有债券信息, 如果删除该分组\r\n将同步删除已维护债券信息, \r\n请问是否继续?";
                }

                if (!CustomMessageBox.Question(message, title, null))
                {
                    return false;
                }

                // Action "3" is sent synchronously, unlike the rename and reorder requests.
                var reply = HomePageDataHandler.UpdateGroups(new HomeGroupUpdateReq { id = gi.id, action = "3" });

                if (reply != null && reply.Code == "0000")
                {
                    // The group list is refreshed with RequestGroups(true) before the DelGroup
                    // notification goes out.
                    Utils.HomePageDataHandler.RequestGroups(true);
                    HomePageDataHandler.Notify(FavoriteTypeEnum.DelGroup, gi.id, string.Empty);
                    return true;
                }
            }

            return false;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateScrollViewerWidth();
        }

        private void CalculateScrollViewerWidth()
        {
            if (this._MainGrid != null && this._scrollViewerOverflow != null)
            {
                // 100 pixels in all are taken off the grid width before sizing. E.g. a grid of 800
                // with 5 tabs of 100 gives min(700, 500) = 500, with 10 tabs it gives 700, and a
                // grid of 80 clamps to 0.
                var width = this._MainGrid.ActualWidth - 32 - 68;

                var itemWidth = this.Items.Count * this.TabItemWidth;
                this._scrollViewerOverflow.Width = Math.Max(0.0, Math.Min(width, itemWidth));
            }
        }
    }
}

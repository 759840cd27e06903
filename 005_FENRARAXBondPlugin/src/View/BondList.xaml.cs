/*
 * Code-behind for a bond list view. It binds a BondListViewModel to the view and passes user
 * actions on to it. The bulk pause/start, stop and start buttons first show a confirmation dialog,
 * and they reach the view model only from that dialog's MOK callback. A click on the first grid
 * column is handled in two steps: a mouse-down on the switch or the trade-book button sets a flag,
 * then the grid's SelectionChanged or MouseLeftButtonDown handler reads that flag and clears it.
 * Four filter list boxes share one selection rule before they pass their selected items to the
 * view model.
 */
using FENRARA;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// BondList.xaml 的交互逻辑
    /// </summary>
    public partial class BondList : UserControl, IContentInterface
    {
        /// <summary>
        /// UserControl_Initialized binds and initializes this instance. Clear disposes it but does
        /// not set the field to null, so the null checks elsewhere guard only against reassignment.
        /// </summary>
        private BondListViewModel _bondListViewModel = new BondListViewModel();

        /// <summary>
        /// Set by a press on the switch and cleared by the next grid selection change or grid
        /// mouse-down. A click elsewhere in column 0 therefore does not toggle a bond.
        /// </summary>
        private volatile Boolean isCheckSwitch = false;

        /// <summary>
        /// Compared with each ListBoxItem's Content in ItemsSelectionChanged. That handler also
        /// treats Items[0] as this option, so every filter list must put it first.
        /// </summary>
        private static readonly String ALL = "全部";//过滤器option框的全部

        /// <summary>
        /// Same two-step pattern as isCheckSwitch, set by the trade-book button and consumed by the
        /// grid handlers.
        /// </summary>
        private volatile Boolean isPopupTBook = false;//是否弹出交易盘口

        public BondList()
        {
            this.InitializeComponent();
            // Passing true for handledEventsToo makes this handler run even after the grid or a
            // cell has marked the press as handled. A click on a row that is already selected
            // raises no SelectionChanged, so without this the flags would not be acted on.
            this.XBondDataGrid.AddHandler(DataGrid.MouseLeftButtonDownEvent , new MouseButtonEventHandler(this.XBondDataGrid_MouseLeftButtonDown) , true);
        }

        private void UserControl_Initialized(object sender , EventArgs e) 
        {           
            // The view model is set as DataContext first and initialized second.
            this.DataContext = this._bondListViewModel;
            this._bondListViewModel.Init();
        }

        /// <summary>
        /// 弹出行情窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupTBook_Click(object sender , RoutedEventArgs e) 
        {
            // Each click opens another non-modal gray window with a new filter panel stacked above
            // a new quotation list.
            Window window = new Window() { Background = new SolidColorBrush(Colors.Gray) };
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            panel.Children.Add(new QuotationFilterPanel());
            panel.Children.Add(new QuotationList());
            window.Content = panel;
            window.Show();
        }

        //暂停全部债券工具
        private void PauseAllBtn_Click(object sender , RoutedEventArgs e) 
        {
            Image pauseImage = (Image)this.FindResource("pauseImage");
            Image playIamge = (Image)this.FindResource("playIamge");         

            // The button's current icon picks the action. While it shows the pause image, the
            // prompt asks to pause; otherwise it asks to start.
            Boolean isShowPauseIamge = PauseAllBtn.Content == pauseImage;//是否显示暂停图标
            
            String msg = string.Format("确认要{0}所有债券?" , isShowPauseIamge ? "暂停" : "启动");

            FENRARA.Frame.UI.MessageBoxGUI msgBoxGUI = new FENRARA.Frame.UI.MessageBoxGUI();
            msgBoxGUI.setWarnMsg(msg);
            // The work runs only in the MOK callback, so cancelling the dialog leaves both the
            // icon and the bonds unchanged.
            msgBoxGUI.MOK += new Action(PauseAll_MessageBoxGUI_MOK);
            msgBoxGUI.Owner = System.Windows.Application.Current.MainWindow;
            msgBoxGUI.ShowDialog();
        }

        //暂停全部债券工具的弹出框确认按钮事件
        private void PauseAll_MessageBoxGUI_MOK() 
        {
            Image pauseImage = (Image)this.FindResource("pauseImage");
            Image playIamge = (Image)this.FindResource("playIamge");
                        
            // This is the same test as in the click handler, and it still holds here because only
            // this method swaps the icon.
            Boolean isShowPauseIamge = PauseAllBtn.Content == pauseImage;//是否显示暂停图标

            // The icon is swapped so the next click offers the opposite action. The view model
            // then receives the same flag that chose the "pause" wording in the prompt.
            if (isShowPauseIamge)
            {
                PauseAllBtn.Content = playIamge;
            }
            else
            {
                PauseAllBtn.Content = pauseImage;
            }
            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.PauseAndPlayBonds(isShowPauseIamge);
            }
        }      

        //停止全部债券工具
        private void StopAllBtn_Click(object sender , RoutedEventArgs e) 
        {
            FENRARA.Frame.UI.MessageBoxGUI msgBoxGUI = new FENRARA.Frame.UI.MessageBoxGUI();
            msgBoxGUI.setWarnMsg("确认停止所有债券?");
            // As with pause, StopAll runs only after the user confirms in the dialog.
            msgBoxGUI.MOK += new Action(StopAll_MessageBoxGUI_MOK);
            msgBoxGUI.Owner = System.Windows.Application.Current.MainWindow;
            msgBoxGUI.ShowDialog();
        }

        //停止全部债券工具的弹出框确认按钮事件
        private void StopAll_MessageBoxGUI_MOK() 
        {
            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.StopAll();
            }
        }
        
        //启动全部债券工具
        private void StartAllBtn_Click(object sender , RoutedEventArgs e) 
        {
            FENRARA.Frame.UI.MessageBoxGUI msgBoxGUI = new FENRARA.Frame.UI.MessageBoxGUI();
            msgBoxGUI.setWarnMsg("确认启动所有债券?");
            // StartAll likewise runs only from the dialog's confirm callback.
            msgBoxGUI.MOK += new Action(StartAll_MessageBoxGUI_MOK);
            msgBoxGUI.Owner = System.Windows.Application.Current.MainWindow;
            msgBoxGUI.ShowDialog();
        }

        //启动全部债券工具的弹出框确认按钮事件
        private void StartAll_MessageBoxGUI_MOK() 
        {
            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.StartAll();
            }
        }
        
        //开关按钮(开启或关闭债券工具的交易窗口)-1
        private void Switch_MouseLeftButtonDown(object sender , MouseButtonEventArgs e) 
        {
            // This only records that the press landed on the switch. The bond is toggled later in
            // a grid handler, once the switch's cell has become current.
            isCheckSwitch = true;           
        }

        private void XBondDataGrid_CurrentCellChanged(object sender , EventArgs e)
        {
          
        }

        private void XBondDataGrid_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            var current = XBondDataGrid.CurrentCell;
            if (XBondDataGrid.CurrentCell.Column != null)
            {
                // The check uses the column shown first, so reordering columns changes which
                // column counts as the switch.
                if (XBondDataGrid.CurrentCell.Column.DisplayIndex == 0) //开关列
                {
                    if (this.isCheckSwitch && this._bondListViewModel != null)
                    {
                        this._bondListViewModel.OpenCloseBond();
                    }

                    if(this.isPopupTBook && this._bondListViewModel != null)
                    {
                        this._bondListViewModel.OpenTradeBook();
                    }
                }
            }

            // Both flags are cleared on every selection change, including ones outside column 0,
            // so a stale press cannot fire on a later click.
            this.isCheckSwitch = false;
            this.isPopupTBook = false; 
        }

        /// <summary>
        /// This mirrors SelectionChanged, and both can run for one click. Whichever runs first
        /// consumes and resets the flags, so one press causes at most one OpenCloseBond and one
        /// OpenTradeBook call.
        /// </summary>
        private void XBondDataGrid_MouseLeftButtonDown(object sender , MouseButtonEventArgs e)
        {           
            var current = XBondDataGrid.CurrentCell;
            if (XBondDataGrid.CurrentCell.Column != null)
            {
                if (XBondDataGrid.CurrentCell.Column.DisplayIndex == 0) //开关列
                {
                    if (this.isCheckSwitch && this._bondListViewModel != null)
                    {
                        this._bondListViewModel.OpenCloseBond();
                    }

                    if(this.isPopupTBook && this._bondListViewModel != null)
                    {
                        this._bondListViewModel.OpenTradeBook();
                    }
                }               
            }

            this.isCheckSwitch = false;
            this.isPopupTBook = false;        
        }
       
        private void SearchBtn_Click(object sender , RoutedEventArgs e) 
        {   
            FilterPopup.IsOpen = true;
        }

        /// <summary>
        /// Keeps "all" exclusive and keeps at least one item selected. For example, with [all, A,
        /// B] and "all" selected, picking A deselects "all"; picking "all" again deselects A;
        /// deselecting A while it is the only selection puts A back.
        /// </summary>
        private void ItemsSelectionChanged(object sender , SelectionChangedEventArgs e) 
        {
            if (sender != null && sender is ListBox)
            {
                ListBox listBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (Object obj in e.AddedItems)
                    {
                        ListBoxItem item = obj as ListBoxItem;
                        if (item != null)
                        {
                            //如果选中 "全部"
                            if (ALL.Equals(item.Content))
                            {
                                foreach (ListBoxItem i in listBox.Items)
                                {
                                    //如果当前元素被选中 并且 当前元素不是全部这项
                                    if (i.IsSelected && !ALL.Equals(i.Content))
                                    {
                                        i.IsSelected = false;
                                    }
                                }
                            }
                            //不是点击 "全部"
                            else
                            {
                                // This assumes the "all" option is the first item, matching ALL.
                                ListBoxItem first = (ListBoxItem)listBox.Items[0];
                                if (first.IsSelected)
                                {
                                    first.IsSelected = false;
                                }
                            }
                        }
                    }
                }
                if (e.RemovedItems.Count > 0)                
                {
                    foreach (Object obj in e.RemovedItems)
                    {
                        // If the removal left nothing selected, the removed item is reselected, so
                        // the filter never receives an empty selection.
                        if (listBox.SelectedItems.Count == 0)
                        {
                            listBox.SelectedItem = obj;
                        }                        
                    }
                }
            }
        }
         
        //筛选债券类型
        private void bondTypeFilterListBox_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            // The selection is normalized before SelectedItems is read, so the view model filters
            // on the corrected selection.
            ItemsSelectionChanged(sender , e);

            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.FilterBondType(this.bondTypeFilterListBox.SelectedItems);
            }            
        }

        //筛选剩余期限
        private void RemaingingTimeFilterListBox_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender , e);

            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.FilterRemainingTime(this.RemaingingTimeFilterListBox.SelectedItems);
            }
        }

        //筛选债项评级
        private void Rating_CurrentFilterListBox_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender , e);

            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.FilterRating(this.Rating_CurrentFilterListBox.SelectedItems);
            }
        }

        //筛选结算类型
        private void SettlTypeFilterListBox_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender , e);

            if (this._bondListViewModel != null)
            {
                this._bondListViewModel.FilterSettlType(this.SettlTypeFilterListBox.SelectedItems);
            }
        }

        //关闭过滤面板
        private void CloseFilterButton_Click(object sender , RoutedEventArgs e) 
        {
            this.FilterPopup.IsOpen = false;
        }

        //隐藏过滤器的债券类型的线条
        private void bondTypeFilterListBox_Loaded(object sender , RoutedEventArgs e)
        {
            // Index 8 is treated as the last item, and its template part named "Sep" is hidden.
            // The fixed index has to match the number of items declared in the XAML.
            Object obj = bondTypeFilterListBox.Items[8];
             
            if (obj != null && obj is ListBoxItem) 
            {
                ListBoxItem item = obj as ListBoxItem;
                Object source = item.Template.FindName("Sep" , item);

                if (source != null && source is Rectangle)
                {
                    Rectangle rectangle = source as Rectangle;
                    rectangle.Visibility = Visibility.Hidden;
                }
            }           
        }

        //隐藏过滤器的债项评级的线条
        private void Rating_CurrentFilterListBox_Loaded(object sender , RoutedEventArgs e)
        {
            // Same as the bond type list, but the last item here is at index 10.
            Object obj = Rating_CurrentFilterListBox.Items[10];

            if (obj != null && obj is ListBoxItem)
            {
                ListBoxItem item = obj as ListBoxItem;
                Object source = item.Template.FindName("Sep" , item);

                if (source != null && source is Rectangle)
                {
                    Rectangle rectangle = source as Rectangle;
                    rectangle.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 清理当前债券工具的资源
        /// </summary>
        public void Clear() 
        {
            if (this._bondListViewModel != null) 
            {
                //防止子线程打开交易盘口
                this._bondListViewModel.Clear();
                //释放当前债券工具的资源
                this._bondListViewModel.Dispose();
                //清理交互绑定ViewModel
                this.DataContext = null;
            }
        }

        /// <summary>
        /// Sets the trade-book flag that the grid handlers read on the following selection change
        /// or mouse-down.
        /// </summary>
        private void popupTBook_Btn_MouseLeftButtonDown(object sender , MouseButtonEventArgs e) 
        {
            isPopupTBook = true;
        }
       
    }
}

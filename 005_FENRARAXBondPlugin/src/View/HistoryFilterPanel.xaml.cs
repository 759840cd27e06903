/*
 * Holds the main history filter, made of two date pickers, an order-status combo box and two
 * multi-select list boxes. Each control writes its current choice into FilterDic under
 * "TransactDate", "OrderStatus", "FirmFlag" or "Venues", then raises the bubbling FilterDicChanged
 * event. The event carries no data, so listeners read FilterDic. Each list box treats its first
 * item as exclusive of the specific choices and does not accept an empty selection. Each handler
 * ends by setting IsClick to true. setPro, queued on the dispatcher, clears IsClick before each
 * programmatic change as it pushes a saved date range back into the pickers and resets the other
 * controls to their first entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryFilterPanel : UserControl
    {


        /// <summary>
        /// The metadata default is one dictionary shared by every panel of this type, so the
        /// constructor replaces it per instance.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty =
            DependencyProperty.Register("FilterDic", typeof(Dictionary<string, IList>), typeof(HistoryFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));
        public Dictionary<string, IList> FilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(FilterDicProperty); }
            set { SetValue(FilterDicProperty, value); }
        }
        public static readonly RoutedEvent FilterDicChangedEvent =
                EventManager.RegisterRoutedEvent("FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryFilterPanel));

        public event RoutedEventHandler FilterDicChanged
        {
            add { AddHandler(FilterDicChangedEvent, value); }
            remove { RemoveHandler(FilterDicChangedEvent, value); }
        }

        /// <summary>
        /// Starts true. The handlers set it back to true and setPro sets it false before each
        /// programmatic change; nothing in this class reads it.
        /// </summary>
        bool isClick = true;

        public bool IsClick
        {
            get { return isClick; }
            set { isClick = value; }
        }

        public HistoryFilterPanel()
        {
            // This goes through SetValue, so the new per-instance dictionary becomes a local value
            // of the property.
            FilterDic = new Dictionary<string, IList>();
            InitializeComponent();
            // From starts on yesterday and To on today, so the default range covers exactly the
            // current day and the one before it.
            dpFrom.Text = DateTime.Now.AddDays(-1).ToShortDateString();
            dpTo.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Pulls To forward when From passes it, so the stored range is never reversed. For
        /// example, moving From two days past To leaves both on that later day. Changing To here
        /// can re-enter dpTo_SelectedDateChanged before this handler stores its own list.
        /// </summary>
        private void dpFrom_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate.HasValue)
            {
                if (dpTo.SelectedDate.HasValue)
                {
                    if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                    {
                        dpTo.SelectedDate = dpFrom.SelectedDate.Value;
                    }
                }
            }
            // Dates are stored as "yyyy-MM-dd" strings with the time dropped. A missing From falls
            // back to To, or to today; a missing To becomes today.
            IList tList = new ArrayList();
            if (dpFrom.SelectedDate.HasValue)
            {
                tList.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                tList.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (dpTo.SelectedDate.HasValue)
            {
                tList.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                tList.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            FilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            // Listeners run inside RaiseEvent, before this line, so while the event is handled
            // IsClick still holds whatever setPro left.
            IsClick = true;
        }

        /// <summary>
        /// Mirrors the From handler: if To moves before From, From is pulled back to To. The
        /// dictionary entry and the flag are then handled the same way.
        /// </summary>
        private void dpTo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate.HasValue)
            {
                if (dpTo.SelectedDate.HasValue)
                {
                    if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                    {
                        dpFrom.SelectedDate = dpTo.SelectedDate.Value;
                    }
                }
            }
            // Same two-entry range and fallbacks as the From handler.
            IList tList = new ArrayList();
            if (dpFrom.SelectedDate.HasValue)
            {
                tList.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                tList.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (dpTo.SelectedDate.HasValue)
            {
                tList.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                tList.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            FilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            IsClick = true;
        }

        /// <summary>
        /// Records the combo box choice under "OrderStatus", then raises the change event.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ComboBox)
            {
                ComboBox tCombox = sender as ComboBox;
                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (tCombox.Items.Count == 0)
                        {
                            tCombox.SelectedItem = item;
                        }

                    }
                }
                // A one-entry list holding the selected item, which is null when nothing is
                // selected.
                IList tList = new ArrayList();
                tList.Add(tCombox.SelectedItem);
                FilterDic["OrderStatus"] = tList;
            }

            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            IsClick = true;
        }

        /// <summary>
        /// Keeps "全部" exclusive of "firm" and "nonfirm", then stores the selection under
        /// "FirmFlag". Item 0 must be a ListBoxItem, since the code casts it and reads IsSelected.
        /// Deselecting items inside the handler re-raises SelectionChanged.
        /// </summary>
        private void FirmFlagListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox tListBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ListBoxItem tListBoxItem = item as ListBoxItem;
                        if (tListBoxItem != null)
                        {
                            if ("全部".Equals(tListBoxItem.Content))
                            {
                                foreach (ListBoxItem tItem in tListBox.Items)
                                {
                                    if (tItem.IsSelected)
                                    {
                                        if ("firm".Equals(tItem.Content) || "nonfirm".Equals(tItem.Content))
                                        {
                                            tItem.IsSelected = false;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if ("firm".Equals(tListBoxItem.Content) || "nonfirm".Equals(tListBoxItem.Content))
                                {
                                    ListBoxItem tAll = (tListBox.Items[0] as ListBoxItem);
                                    if (tAll.IsSelected)
                                    {
                                        tAll.IsSelected = false;
                                    }
                                    IsClick = true;
                                }
                            }
                        }
                    }
                }
                // If the change left the list empty, the removed item is re-selected. For example,
                // unselecting the only selected "nonfirm" restores it.
                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (tListBox.SelectedItems.Count == 0)
                        {
                            tListBox.SelectedItem = item;
                        }

                    }
                }
                // Stores the SelectedItems collection itself, not a copy of its items.
                FilterDic["FirmFlag"] = tListBox.SelectedItems;
            }
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            IsClick = true;
        }

        /// <summary>
        /// Applies the same exclusivity and non-empty rules to the venue list and stores the result
        /// under "Venues". Item 0 must be a ListBoxItem, since the code casts it and reads
        /// IsSelected.
        /// </summary>
        private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox tListBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ListBoxItem tListBoxItem = item as ListBoxItem;
                        if (tListBoxItem != null)
                        {
                            if ("全部".Equals(tListBoxItem.Content))
                            {
                                foreach (ListBoxItem tItem in tListBox.Items)
                                {
                                    if (tItem.IsSelected)
                                    {
                                        // Only "人工", "销售工作台" and "量化" are cleared; items with any
                                        // other content stay selected alongside "全部".
                                        if ("人工".Equals(tItem.Content) || "销售工作台".Equals(tItem.Content) || "量化".Equals(tItem.Content))
                                        {
                                            tItem.IsSelected = false;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if ("人工".Equals(tListBoxItem.Content) || "销售工作台".Equals(tListBoxItem.Content) || "量化".Equals(tListBoxItem.Content))
                                {
                                    ListBoxItem tAll = (tListBox.Items[0] as ListBoxItem);
                                    if (tAll.IsSelected)
                                    {
                                        tAll.IsSelected = false;
                                    }
                                    IsClick = true;
                                }
                            }
                        }
                    }
                }
                // Re-selects the removed item when nothing else is left selected, so the entry
                // never holds an empty selection.
                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (tListBox.SelectedItems.Count == 0)
                        {
                            tListBox.SelectedItem = item;
                        }

                    }
                }
                FilterDic["Venues"] = tListBox.SelectedItems;
            }
            // Raised even when the sender is not a ListBox; the dictionary is then unchanged.
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            IsClick = true;
        }
        /// <summary>
        /// 根据本地缓存设置触发机制
        /// </summary>
        public void setPro()
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so the controls
            // change after setPro has returned.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsClick = false;
                if (FilterDic.ContainsKey("TransactDate"))
                {
                    // The list needs at least two strings, From then To; with fewer, the indexer
                    // throws inside the queued action. Writing Text makes each picker parse the
                    // string, which runs its date handler if attached. That handler rebuilds the
                    // "TransactDate" entry and sets IsClick to true again.
                    IList tList = FilterDic["TransactDate"];
                    IsClick = false;
                    dpFrom.Text = tList[0].ToString();
                    IsClick = false;
                    dpTo.Text = tList[1].ToString();
                }
                IsClick = false;
                if (FilterDic.ContainsKey("OrderStatus"))
                {
                    // Selects the first entry whenever the key exists; the stored "OrderStatus"
                    // value is not read.
                    orderStatusComBox.SelectedIndex = 0;
                }
                IsClick = false;
                if (FilterDic.ContainsKey("FirmFlag"))
                {
                    // Resets the list to its first item when "FirmFlag" is present, without
                    // reading the stored selection.
                    FirmFlagListBox.SelectedIndex = 0;
                }
               IsClick = false;
                if (FilterDic.ContainsKey("Venues"))
                {
                    // Same reset for the venue list when "Venues" is present.
                    VenuesListBox.SelectedIndex = 0;
                }
            }));
        }
    }
}

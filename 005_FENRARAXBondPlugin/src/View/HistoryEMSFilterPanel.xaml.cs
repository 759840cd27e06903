/*
 * Filter panel for history orders. It collects the chosen date range, order status, firm flag and
 * venues into FilterDic under the keys TransactDate, OrderStatus, FirmFlag and Venues, and raises
 * the bubbling FilterDicChanged event after each change. The date pickers keep From no later than
 * To. The two list boxes treat their first item as a catch-all that excludes the specific entries.
 * setPro resets the controls from code and sets IsClick to false before each change it makes, and
 * the handlers set IsClick back to true after raising the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// order筛选器
    /// </summary>
    public partial class HistoryEMSFilterPanel : UserControl
    {
        /// <summary>
        /// This default dictionary is created once in the metadata; each panel gives itself its own
        /// instance in the constructor, so panels that never set FilterDic do not share one.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty =
            DependencyProperty.Register("FilterDic", typeof(Dictionary<string, IList>), typeof(HistoryEMSFilterPanel),
            new PropertyMetadata(new Dictionary<string, IList>()));

        /// <summary>
        /// Bubbling event raised at the end of every selection handler here, even when the sender
        /// check fails, so a parent can re-read FilterDic.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("FilterDicChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryEMSFilterPanel));

        /// <summary>
        /// Starts true; each handler sets it true after raising FilterDicChanged, and setPro sets
        /// it false just before each change it makes.
        /// </summary>
        private bool isClick = true;

        public HistoryEMSFilterPanel()
        {
            // Gives this panel its own dictionary before InitializeComponent, so any selection
            // events raised while the XAML loads already write into this instance's dictionary.
            SetCurrentValue(FilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
            // Setting the pickers' text runs their SelectedDateChanged handlers, so TransactDate
            // is filled from yesterday to today and FilterDicChanged is raised before any user
            // action.
            this.dpFrom.Text = DateTime.Now.AddDays(-1).ToShortDateString();
            this.dpTo.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Handlers write into whatever dictionary this property holds at that moment, so assigning
        /// a new one redirects all later changes to it.
        /// </summary>
        public Dictionary<string, IList> FilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(FilterDicProperty); }
            set { this.SetValue(FilterDicProperty, value); }
        }


        public event RoutedEventHandler FilterDicChanged
        {
            add { this.AddHandler(FilterDicChangedEvent, value); }

            remove { this.RemoveHandler(FilterDicChangedEvent, value); }
        }


        private void dpFrom_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

            // If From moves past To, To is pulled forward to equal From. That assignment runs
            // dpTo_SelectedDateChanged too, so one user change can raise FilterDicChanged twice.
            if (this.dpFrom.SelectedDate.HasValue && this.dpTo.SelectedDate.HasValue)
            {
                if (this.dpTo.SelectedDate.Value < this.dpFrom.SelectedDate.Value)
                {
                    this.dpTo.SelectedDate = this.dpFrom.SelectedDate.Value;
                }
            }
            // TransactDate always holds [from, to]; an empty From is replaced by To or today's
            // date, and an empty To by today's date.
            IList dealedDateList = new ArrayList();
            if (this.dpFrom.SelectedDate.HasValue)
            {
                dealedDateList.Add(this.dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                dealedDateList.Add((this.dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (this.dpTo.SelectedDate.HasValue)
            {
                dealedDateList.Add(this.dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                dealedDateList.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            // Replaces the TransactDate entry with a new two-element list rather than editing the
            // old one.
            this.FilterDic["TransactDate"] = dealedDateList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            // IsClick is set back to true only after listeners have handled the event.
            this.IsClick = true;
        }

        private void dpTo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.dpFrom.SelectedDate.HasValue && this.dpTo.SelectedDate.HasValue)
            {
                // Mirror of the From handler: a To date earlier than From pulls From back to it,
                // which also runs dpFrom_SelectedDateChanged.
                if (this.dpTo.SelectedDate.Value < this.dpFrom.SelectedDate.Value)
                {
                    this.dpFrom.SelectedDate = this.dpTo.SelectedDate.Value;
                }
            }
            IList dealedDateList = new ArrayList();
            // If From is empty, To is used for both ends; if both are empty today's date is used.
            if (this.dpFrom.SelectedDate.HasValue)
            {
                dealedDateList.Add(this.dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else if (this.dpTo.SelectedDate.HasValue)
            {
                dealedDateList.Add(this.dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                dealedDateList.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            if (this.dpTo.SelectedDate.HasValue)
            {
                dealedDateList.Add(this.dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                dealedDateList.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }

            this.FilterDic["TransactDate"] = dealedDateList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            this.IsClick = true;
        }

        public bool IsClick
        {
            get { return this.isClick; }
            set { this.isClick = value; }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;

                if (e.RemovedItems.Count > 0)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        if (cb.Items.Count == 0)
                        {
                            cb.SelectedItem = item;
                        }
                    }
                }
                // OrderStatus gets a new one-element list holding the combo box's current
                // SelectedItem.
                IList selectedList = new ArrayList();
                selectedList.Add(cb.SelectedItem);
                this.FilterDic["OrderStatus"] = selectedList;
            }

            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            this.IsClick = true;
        }

        private void FirmFlagListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox lb = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ListBoxItem lbi = item as ListBoxItem;
                        if (lbi != null)
                        {
                            // The "全部" item and the firm/nonfirm items exclude each other. Picking
                            // "全部" deselects any selected firm or nonfirm item, and picking one of
                            // those deselects item 0, which the code expects to be "全部". Each
                            // deselection runs this handler again with that item removed.
                            if ("全部".Equals(lbi.Content))
                            {
                                // Every item is cast to ListBoxItem, so the list box must hold
                                // ListBoxItem elements.
                                foreach (ListBoxItem o in lb.Items)
                                {
                                    if (o.IsSelected)
                                    {
                                        if ("firm".Equals(o.Content) || "nonfirm".Equals(o.Content))
                                        {
                                            o.IsSelected = false;
                                        }
                                    }
                                }
                            }
                            else if ("firm".Equals(lbi.Content) || "nonfirm".Equals(lbi.Content))
                            {
                                ListBoxItem firstItem = (ListBoxItem)lb.Items[0];
                                if (firstItem.IsSelected)
                                {
                                    firstItem.IsSelected = false;
                                }
                                this.IsClick = true;
                            }
                        }
                    }
                }
                if (e.RemovedItems.Count > 0)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        // Keeps at least one entry selected: when the change leaves nothing
                        // selected, the removed item is selected again, so unticking the only
                        // ticked entry restores it.
                        if (lb.SelectedItems.Count == 0)
                        {
                            lb.SelectedItem = item;
                        }
                    }
                }

                // Stores the list box's own SelectedItems collection, not a copy, so the entry
                // follows later selection changes without being reassigned.
                this.FilterDic["FirmFlag"] = lb.SelectedItems;
            }

            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            this.IsClick = true;
        }

        private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox lb = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ListBoxItem lbi = item as ListBoxItem;
                        if (lbi != null)
                        {
                            // Same exclusive rule as the firm flag list, applied between "全部" and
                            // the three named venue items.
                            if ("全部".Equals(lbi.Content))
                            {
                                foreach (ListBoxItem o in lb.Items)
                                {
                                    if (o.IsSelected)
                                    {
                                        if ("人工".Equals(o.Content) || "销售工作台".Equals(o.Content) || "量化".Equals(o.Content))
                                        {
                                            o.IsSelected = false;
                                        }
                                    }
                                }
                            }
                            else if ("人工".Equals(lbi.Content) || "销售工作台".Equals(lbi.Content) || "量化".Equals(lbi.Content))
                            {
                                ListBoxItem firstItem = (ListBoxItem)lb.Items[0];
                                if (firstItem.IsSelected)
                                {
                                    firstItem.IsSelected = false;
                                }
                                this.IsClick = true;
                            }
                        }
                    }
                }
                if (e.RemovedItems.Count > 0)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        if (lb.SelectedItems.Count == 0)
                        {
                            lb.SelectedItem = item;
                        }
                    }
                }

                // As with FirmFlag, the live SelectedItems collection is stored.
                this.FilterDic["Venues"] = lb.SelectedItems;
            }

            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
            this.IsClick = true;
        }


        public void setPro()
        {
            // Queued on the application dispatcher, so the reset runs later on the UI thread and
            // setPro returns before it happens.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Returns the status combo box and both list boxes to their first item. IsClick is
                // cleared only when an index actually changes, so a control already at index 0 is
                // left alone and raises nothing.
                if (this.orderStatusComBox.SelectedIndex != 0)
                {
                    this.IsClick = false;
                    this.orderStatusComBox.SelectedIndex = 0;
                }
                if (this.FirmFlagListBox.SelectedIndex != 0)
                {
                    this.IsClick = false;
                    this.FirmFlagListBox.SelectedIndex = 0;
                }
                if (this.VenuesListBox.SelectedIndex != 0)
                {
                    this.IsClick = false;
                    this.VenuesListBox.SelectedIndex = 0;
                }
                // Setting a picker's Text runs its date handler, which rewrites TransactDate from
                // the pickers and may move the other picker if the pair is out of order.
                if (this.FilterDic.ContainsKey("TransactDate") && this.FilterDic["TransactDate"].Count > 1)
                {
                    var dateFilter = this.FilterDic["TransactDate"];
                    // Dates are restored only when TransactDate holds two entries; an empty picker
                    // is always set. Entries are compared as "yyyy-MM-dd" strings.
                    if (!this.dpFrom.SelectedDate.HasValue || this.dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd") != dateFilter[0].ToString())
                    {
                        this.IsClick = false;
                        this.dpFrom.Text = dateFilter[0].ToString();
                    }

                    if (!this.dpTo.SelectedDate.HasValue || this.dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd") != dateFilter[1].ToString())
                    {
                        this.IsClick = false;
                        this.dpTo.Text = dateFilter[1].ToString();
                    }
                }
            }));


        }
    }
}

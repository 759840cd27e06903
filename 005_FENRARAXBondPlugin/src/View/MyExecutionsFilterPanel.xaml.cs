/*
 * Keeps a dictionary of the selected items of a venues list and a sync-status list. After each
 * selection change it raises the bubbling FilterDicChanged routed event so an ancestor can react.
 * Both handlers treat item 0 as an "all" entry, selecting or clearing it from how many other items
 * are selected. When the venues list has nine or more items, it also keeps item 3 as a group entry
 * for five dealer items matched by their content. Each handler stores the list's SelectedItems
 * under its own key, "Venues" or "SyncStatus".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// MyExecutionsFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MyExecutionsFilterPanel : UserControl
    {
        /// <summary>
        /// Each panel starts with its own dictionary unless FilterDic is set from outside.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register(
            "FilterDic",
            typeof(Dictionary<string, System.Collections.IList>),
            typeof(MyExecutionsFilterPanel),
            new PropertyMetadata(new Dictionary<string, System.Collections.IList>()));

        /// <summary>
        /// Bubble routing lets a handler on any ancestor element receive the event.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyExecutionsFilterPanel));

        public event RoutedEventHandler FilterDicChanged
        {
            add { AddHandler(FilterDicChangedEvent, value); }
            remove { RemoveHandler(FilterDicChangedEvent, value); }
        }

        public Dictionary<string, System.Collections.IList> FilterDic
        {
            get { return (Dictionary<string, System.Collections.IList>)GetValue(FilterDicProperty); }
            set { SetValue(FilterDicProperty, value); }
        }

        public MyExecutionsFilterPanel()
        {
            // Without this every panel would share the single dictionary held in the metadata
            // default; SetCurrentValue gives this panel a fresh one without overriding a FilterDic
            // later set by markup or binding.
            SetCurrentValue(FilterDicProperty, new Dictionary<string, System.Collections.IList>());
            InitializeComponent();
        }

        private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                var box = sender as ListBox;

                // Lists with fewer than nine items skip the "all" and group logic and are stored
                // as selected.
                if (box.Items.Count < 9)
                {
                    FilterDic["Venues"] = box.SelectedItems;
                    this.RaiseEvent(new System.Windows.RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
                    return;
                }
                else
                {
                    int selectCount = 0;

                    // The cast in each foreach requires every item to be declared as a
                    // ListBoxItem.
                    foreach(ListBoxItem item in box.Items)
                    {
                        if("国际".Equals(item.Content)
                            || "国利".Equals(item.Content)
                            || "信唐".Equals(item.Content)
                            || "平安".Equals(item.Content)
                            || "中诚".Equals(item.Content))
                        {
                            if (item.IsSelected)
                            {
                                selectCount++;
                            }
                        }
                    }

                    var allDealerItem = (ListBoxItem)box.Items[3];

                    // All five dealers selected selects the group entry at index 3; one to four
                    // clears it; none leaves it as it is.
                    if (selectCount == 5)
                    {
                        allDealerItem.IsSelected = true;
                    } 
                    else if (selectCount > 0 && selectCount < 5)
                    {
                        allDealerItem.IsSelected = false;
                    }

                    int selectedExceptAllCount = 0;
                    int index = 0;
                    // Counts selected items after index 0; with exactly nine items, 8 means every
                    // entry except the "all" one.
                    foreach (ListBoxItem item in box.Items)
                    {
                        if (index != 0 && item.IsSelected)
                        {
                            selectedExceptAllCount++;
                        }
                        index++;
                    }

                    var allItem = (ListBoxItem)box.Items[0];

                    // Example: items 1, 2 and 3 selected with nothing else gives a count of 3,
                    // which is neither 0 nor 8, but the third condition still selects the "all"
                    // entry; only item 5 selected clears it.
                    if (selectedExceptAllCount == 0
                        || selectedExceptAllCount == 8
                        || (((ListBoxItem)box.Items[1]).IsSelected
                        && ((ListBoxItem)box.Items[2]).IsSelected
                        && ((ListBoxItem)box.Items[3]).IsSelected))
                    {
                        allItem.IsSelected = true;
                    }
                    else
                    {
                        allItem.IsSelected = false;
                    }

                    FilterDic["Venues"] = box.SelectedItems;
                }
            }

            // Raised even when sender is not a ListBox; the short-list branch already raised it
            // and returned, so it fires once per call.
            this.RaiseEvent(new System.Windows.RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
        }

        private void SyncStatusBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                var box = sender as ListBox;

                int selectCount = 0;

                foreach (ListBoxItem item in box.Items)
                {
                    if (box.Items.IndexOf(item) != 0 && item.IsSelected)
                    {
                        selectCount++;
                    }
                }

                var allItem = (ListBoxItem)box.Items[0];

                // Zero or two selected after the first entry select the "all" entry: with items
                // all, A and B, choosing only A clears it, while choosing both or neither sets it.
                if (selectCount == 0 || selectCount == 2)
                {
                    allItem.IsSelected = true;
                }
                else
                {
                    allItem.IsSelected = false;
                }

                FilterDic["SyncStatus"] = box.SelectedItems;
            }

            this.RaiseEvent(new System.Windows.RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
        }
    }
}

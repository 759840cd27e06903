/*
 * Filter panel whose list boxes each write their current selection into FilterDic under a fixed
 * key (Venues, Status, IsOCO or MyOperation). Each then raises the bubbling FilterDicChanged
 * routed event so a parent can apply the filter. The stored values are the list boxes' live
 * SelectedItems collections. The venue, status and operation handlers select or clear the first
 * list item depending on how many named choices are picked, while the IsOCO handler only ever
 * clears it. A separate plain event, OnCopyClick, forwards a button click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View { 
	// VenuesExecutionFilter.xaml 的交互逻辑
	public partial class VenuesExecutionFilter : UserControl {

		/// <summary>
		/// Handlers add keys to the dictionary in place instead of assigning a new one, so no
		/// property-change notification fires and listeners must rely on FilterDicChanged.
		/// </summary>
		public Dictionary<string,IList> FilterDic {
			get => (Dictionary<string, IList>)GetValue(FilterDicProperty);
            set => SetValue(FilterDicProperty, value);
        }

		/// <summary>
		/// The default dictionary is created once at registration; each instance replaces it with
		/// its own dictionary in the constructor unless FilterDic is set.
		/// </summary>
		public static readonly DependencyProperty FilterDicProperty =
			DependencyProperty.Register(
				"FilterDic", typeof(Dictionary<string,IList>), typeof(VenuesExecutionFilter),
				new PropertyMetadata(new Dictionary<string, IList>()));

		/// <summary>
		/// The event bubbles up from this control, so an ancestor can handle it without a direct
		/// reference to the filter.
		/// </summary>
		public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VenuesExecutionFilter));
		public event RoutedEventHandler FilterDicChanged { add => AddHandler(FilterDicChangedEvent, value); remove => RemoveHandler(FilterDicChangedEvent, value); }


		
		public VenuesExecutionFilter() {
			// SetCurrentValue gives this instance its own dictionary without creating a local
			// value, so a binding or assignment applied later still takes effect.
			SetCurrentValue(FilterDicProperty, new Dictionary<string, IList>());
			InitializeComponent();
		}

		private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (sender != null && sender is ListBox) {
				ListBox lbTemp = sender as ListBox;
                int selectedCount = 0;
                // The foreach casts every entry to ListBoxItem, so the list must hold ListBoxItem
                // elements. Only the five named venues are counted.
                foreach (ListBoxItem item in lbTemp.Items) {
                    if ("国际".Equals(item.Content) || "国利".Equals(item.Content) ||
                        "信唐".Equals(item.Content) || "平安".Equals(item.Content) ||
                        "中诚".Equals(item.Content))
                    {
                        if (item.IsSelected)
                            selectedCount++;
                    }
                }
                ListBoxItem firstItem = lbTemp.Items[0] as ListBoxItem;
                // With three of the five venues picked, selectedCount is 3 and the first item is
                // cleared; with none or all five picked, it is selected. Changing the first item
                // can raise SelectionChanged again, and the nested pass sets the same value, so no
                // further change follows.
                if (selectedCount == 0 || selectedCount == 5) {
					firstItem.IsSelected = true;
				}
                else {
					firstItem.IsSelected = false;
				}
				// Storing SelectedItems itself means the entry keeps tracking later selection
				// changes, and it includes the first item whenever that item is selected.
				FilterDic["Venues"] = lbTemp.SelectedItems;
            }
            // The event is raised even when the sender is not a ListBox, so listeners hear about
            // every call.
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = VenuesExecutionFilter.FilterDicChangedEvent;
            RaiseEvent(newEventArgs);
        }

        
		/// <summary>
		/// Counts eight named statuses; the first item is selected when none or all eight are
		/// picked, and cleared otherwise.
		/// </summary>
		private void StatusListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (sender != null && sender is ListBox) {
				ListBox lbTemp = sender as ListBox;
                int selectedCount = 0;

                // If three statuses are picked, selectedCount is 3, so the first item is cleared
                // and the Status entry holds just those three.
                foreach (ListBoxItem item in lbTemp.Items) {
                    if ("待处理".Equals(item.Content) ||  "处理中".Equals(item.Content) ||
                        "已成交".Equals(item.Content) || "已撤销".Equals(item.Content) ||
                        "撤销中".Equals(item.Content) || "待撤销".Equals(item.Content) ||
                        "部分成交".Equals(item.Content) || "异常".Equals(item.Content))
                    {
                        if (item.IsSelected)
                            selectedCount++;
                    }
                }
                ListBoxItem firstItem = lbTemp.Items[0] as ListBoxItem;
                if (selectedCount == 0 || selectedCount == 8) {
					firstItem.IsSelected = true;
				}
                else {
					firstItem.IsSelected = false;
				}
				FilterDic["Status"] = lbTemp.SelectedItems;
            }
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = VenuesExecutionFilter.FilterDicChangedEvent;
            RaiseEvent(newEventArgs);
        }

        private void IsOCOListBox_SelectionChanged(object sender, SelectionChangedEventArgs e){
			if (sender != null && sender is ListBox) {
				ListBox lbTemp = sender as ListBox;
                int selectedCount = 0;
                foreach (ListBoxItem item in lbTemp.Items) {
                    // With one entry of this content the count is 0 or 1, so in practice the check
                    // below clears the first item on every change and never selects it again.
                    if ("非独家Firm".Equals(item.Content) && item.IsSelected)
                    {
                            selectedCount++;
                    }
                }
                ListBoxItem firstItem = lbTemp.Items[0] as ListBoxItem;
                if (selectedCount == 0 || selectedCount == 1) {
                    firstItem.IsSelected = false;

                }
                FilterDic["IsOCO"] = lbTemp.SelectedItems;
            }
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = VenuesExecutionFilter.FilterDicChangedEvent;
            RaiseEvent(newEventArgs);
        }

		/// <summary>
		/// Plain CLR event that does not route like FilterDicChanged; the null-conditional call
		/// lets the panel run with no subscriber.
		/// </summary>
		public event Action OnCopyClick;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
			OnCopyClick?.Invoke();
        }

        private void LbMyOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox lbTemp = sender as ListBox;
                int selectedCount = 0;
                foreach (ListBoxItem item in lbTemp.Items)
                {
                    if ("我的".Equals(item.Content) || "未指定".Equals(item.Content))
                    {
                        if (item.IsSelected)
                            selectedCount++;
                    }
                }
                ListBoxItem firstItem = lbTemp.Items[0] as ListBoxItem;
                // Only zero picks select the first item again; picking both named entries still
                // clears it, unlike the venue and status lists.
                if (selectedCount == 0)
                {
                    firstItem.IsSelected = true;
                }
                else
                {
                    firstItem.IsSelected = false;
                }
                FilterDic["MyOperation"] = lbTemp.SelectedItems;
            }
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = VenuesExecutionFilter.FilterDicChangedEvent;
            RaiseEvent(newEventArgs);
        }
    }
}

/*
 * Code-behind for a deal-type filter panel that keeps an "all" entry at the top of its list box in
 * step with the other entries. It then publishes the list box's selected items in a dictionary
 * under the key "dealtype". It raises a bubbling routed event so a parent element can re-read
 * FilterDic after each selection change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// SubDealTypeFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SubDealTypeFilterPanel : UserControl
    {
        /// <summary>
        /// The default dictionary is created once in the metadata; each panel gives itself its own
        /// instance in the constructor, so panels that never set FilterDic do not share one.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty =
               DependencyProperty.Register(
                       "FilterDic",
                       typeof(Dictionary<string, System.Collections.IList>),
                       typeof(SubDealTypeFilterPanel),
                       new PropertyMetadata(new Dictionary<string, System.Collections.IList>()));
        /// <summary>
        /// CLR wrapper over the dependency property; reading it returns this panel's own dictionary
        /// unless a caller or binding has replaced it.
        /// </summary>
        public Dictionary<string, System.Collections.IList> FilterDic
        {
            get { return (Dictionary<string, System.Collections.IList>)GetValue(FilterDicProperty); }
            set { SetValue(FilterDicProperty, value); }
        }

        public event RoutedEventHandler FilterDicChanged
        {
            add
            {
                this.AddHandler(FilterDicChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(FilterDicChangedEvent, value);
            }
        }
        /// <summary>
        /// The event bubbles, so a handler on any ancestor element receives it without holding a
        /// reference to this panel.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent =
          EventManager.RegisterRoutedEvent("FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SubDealTypeFilterPanel));

        public SubDealTypeFilterPanel()
        {
            // SetCurrentValue gives this panel its own dictionary without changing the value
            // source, so a binding or style applied later can still replace it; it runs before
            // InitializeComponent so the dictionary exists before any XAML-wired handler can fire.
            SetCurrentValue(FilterDicProperty, new Dictionary<string, System.Collections.IList>());
            InitializeComponent();
        }

        /// <summary>
        /// Expects the list box to hold ListBoxItem elements with the "all" entry at index 0; the
        /// cast in the loop and the read of index 0 assume that layout.
        /// </summary>
        private void SubBookTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox box = sender as ListBox;


                // Counts selected entries other than the first; for example, if the entries at
                // indexes 1 and 2 are both selected the count is 2 and the "all" entry is turned
                // on.
                int selectCount = 0;
                foreach (ListBoxItem item in box.Items)
                {
                    int index = box.Items.IndexOf(item);
                    if (index != 0 && item.IsSelected)
                    {
                        selectCount++;
                    }
                }
                ListBoxItem allItem = (ListBoxItem)box.Items[0];

                // Changing the first entry's selection raises SelectionChanged again; the recount
                // ignores that entry, so the second pass reaches the same decision and the
                // selection settles.
                if (selectCount == 0 || selectCount == 2)
                {
                    allItem.IsSelected = true;
                }
                else
                {
                    allItem.IsSelected = false;
                }
                // Stores the list box's own SelectedItems collection, so it includes the "all"
                // entry whenever that entry is selected.
                FilterDic["dealtype"] = box.SelectedItems;
            }
            // Raised even when the sender is not a ListBox, in which case FilterDic is left as it
            // was.
            this.RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
        }
    }
}

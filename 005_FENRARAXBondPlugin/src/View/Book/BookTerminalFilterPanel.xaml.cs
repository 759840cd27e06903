/*
 * Code-behind for a terminal filter panel. Its list box keeps a head item at index 0 in step with
 * the other items and stores the selection under the key "terminal" in FilterDic. After each
 * selection change it raises the bubbling FilterDicChanged event so that a parent can reread the
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FENRARA.XBond.Plugin.ViewModel;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BookTerminalFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BookTerminalFilterPanel : UserControl
    {
        /// <summary>
        /// The default dictionary is created once in the metadata; each panel gives itself its own
        /// instance in the constructor, so panels that never set FilterDic do not share one.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register(
            "FilterDic", typeof(Dictionary<string, IList>), typeof(BookTerminalFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));

        /// <summary>
        /// Bubbles up from the panel and is raised at the end of every list selection change.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("FilterDicChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BookTerminalFilterPanel));


        public Dictionary<string, IList> FilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(FilterDicProperty); }
            set { SetValue(FilterDicProperty, value); }
        }

        public event RoutedEventHandler FilterDicChanged
        {
            add { AddHandler(FilterDicChangedEvent, value); }
            remove { RemoveHandler(FilterDicChangedEvent, value); }
        }


        public BookTerminalFilterPanel()
        {
            // SetCurrentValue keeps the value source unchanged, so a binding or local value set on
            // the panel afterwards replaces this instance.
            SetCurrentValue(FilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
        }

        private void BookExeTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox lstBox = sender as ListBox;
                int selectedNum = 0;
                foreach (ListBoxItem item in lstBox.Items)
                {
                    // Index 0 is the head item and is left out of the count.
                    if (lstBox.Items.IndexOf(item) != 0 && item.IsSelected)
                    {
                        selectedNum++;
                    }
                }
                ListBoxItem headItem = lstBox.Items[0] as ListBoxItem;
                // The head is selected when none, or exactly three, of the other items are
                // selected; e.g. two selected clears it.
                if (selectedNum == 0 || selectedNum == 3)
                {
                    // Changing the head's selection raises this handler again; since the count
                    // skips index 0, that second pass reaches the same state and stops.
                    headItem.IsSelected = true;
                }
                else
                {
                    headItem.IsSelected = false;
                }
                // The entry holds the list box's SelectedItems, which includes the head item when
                // it is selected.
                FilterDic["terminal"] = lstBox.SelectedItems;
            }
            // Raised even when the sender was not a list box.
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = FilterDicChangedEvent });
        }
    }
}

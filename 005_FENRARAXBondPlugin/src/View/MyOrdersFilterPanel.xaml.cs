/*
 * A WPF filter panel that turns the selections in two list boxes into entries of a per-panel
 * filter dictionary and announces each change through a bubbling routed event. Each selection
 * handler counts the selected items after the first, which acts as an "all" entry. It selects that
 * entry when none, or a fixed count (three for venues, two for firm flags), of the others are
 * selected. It then stores the list box's SelectedItems under "Venues" or "FirmFlag" and raises
 * FilterDicChanged. Two visibility dependency properties copy their values onto a cancel-all
 * element and a resend button through change callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// MyOrdersFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MyOrdersFilterPanel : UserControl
    {

        /// <summary>
        /// Keys are filter names and values are SelectedItems collections taken from the list
        /// boxes, so when the "all" entry is selected it is part of the stored list.
        /// </summary>
        public Dictionary<String, IList> FilterDic
        {
            get {
                return (Dictionary<String, IList>)GetValue(FilterDicProperty);
            }
            set {
                SetValue(FilterDicProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Collapsed; the change callback copies each new value onto CancelAll_CBC, so
        /// the element keeps its XAML visibility until this property actually changes.
        /// </summary>
        public Visibility Visibility4CancelAllBtn
        {
            get
            {
                return (Visibility)GetValue(Visibility4CancelAllBtnPropertyProperty);
            }
            set
            {
                SetValue(Visibility4CancelAllBtnPropertyProperty, value);
            }
        }

        public Visibility Visibility4ResendBtn
        {
            get
            {
                return (Visibility)GetValue(Visibility4ResendBtnPropertyProperty);
            }
            set
            {
                SetValue(Visibility4ResendBtnPropertyProperty, value);
            }
        }

        /// <summary>
        /// This default dictionary is created once; each panel replaces it with its own instance
        /// in the constructor.
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register("FilterDic", typeof(Dictionary<String, IList>), typeof(MyOrdersFilterPanel), new PropertyMetadata(new Dictionary<String, IList>()));
        public static readonly DependencyProperty Visibility4CancelAllBtnPropertyProperty = DependencyProperty.Register("Visibility4CancelAllBtn", typeof(Visibility), typeof(MyOrdersFilterPanel), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(onVisibility4CancelAllBtn)));
        public static readonly DependencyProperty Visibility4ResendBtnPropertyProperty = DependencyProperty.Register("Visibility4ResendBtn", typeof(Visibility), typeof(MyOrdersFilterPanel), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(onVisibility4ResendBtn)));


        #region Properties
        /// <summary>
        /// Bubble routing lets any ancestor element handle the change without holding a reference
        /// to this panel.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyOrdersFilterPanel));

        public event RoutedEventHandler FilterDicChanged
        {
            add { AddHandler(FilterDicChangedEvent, value); }
            remove { RemoveHandler(FilterDicChangedEvent, value); }
        }
        #endregion


        public MyOrdersFilterPanel()
        {
            // Gives each panel its own dictionary instead of the single default from the metadata.
            // It is set before InitializeComponent so that any selection handler running while the
            // XAML loads writes into this instance's dictionary.
            SetCurrentValue(FilterDicProperty, new Dictionary<String, IList>());
            InitializeComponent();
        }






        private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (sender is ListBox)
                {
                    ListBox listBox = sender as ListBox;
                    int selectedCount = 0;
                    // Index 0 is skipped because it is the "all" entry, so only specific venues
                    // are counted.
                    foreach (ListBoxItem item in listBox.Items)
                    {
                        if (listBox.Items.IndexOf(item) != 0)
                        {
                            if (item.IsSelected)
                            {
                                selectedCount++;
                            }
                        }
                    }

                    // The cast requires the first entry to be declared as a ListBoxItem.
                    ListBoxItem all = (ListBoxItem)listBox.Items[0];

                    // Choosing "all" while one or two specific venues are selected clears the
                    // whole selection. For example, with one venue selected, clicking "all" gives
                    // a count of 1, so everything is unselected and the count is reset to 0.
                    if (e != null && e.AddedItems.Contains(all) && selectedCount != 0 && selectedCount != 3)
                    {
                        listBox.UnselectAll();
                        selectedCount = 0;
                    }

                    // A count of 0 or 3 selects "all"; one or two specific venues deselect it.
                    if (selectedCount == 0 || selectedCount == 3)
                        all.IsSelected = true;
                    else
                        all.IsSelected = false;

                    FilterDic["Venues"] = listBox.SelectedItems;
                }
            }
            // The event is raised even when the sender is not a ListBox, in which case the
            // dictionary is unchanged.
            this.RaiseEvent(new RoutedEventArgs
            {
                RoutedEvent = FilterDicChangedEvent,
            });
        }

        private void FirmFlagListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (sender is ListBox)
                {
                    ListBox listBox = sender as ListBox;
                    int selectedCount = 0;
                    foreach (ListBoxItem item in listBox.Items)
                    {
                        if (listBox.Items.IndexOf(item) != 0)
                        {
                            if (item.IsSelected)
                            {
                                selectedCount++;
                            }
                        }
                    }

                    // Unlike the venue handler, this has no reset step. With one flag selected,
                    // clicking "all" gives a count of 1, so "all" is deselected again and the flag
                    // stays.
                    ListBoxItem all = (ListBoxItem)listBox.Items[0];

                    // A count of 0 or 2 selects "all"; exactly one flag deselects it.
                    if (selectedCount == 0 || selectedCount == 2)
                        all.IsSelected = true;
                    else
                        all.IsSelected = false;

                    FilterDic["FirmFlag"] = listBox.SelectedItems;
                }
            }
            this.RaiseEvent(new RoutedEventArgs
            {
                RoutedEvent = FilterDicChangedEvent,
            });
        }



        /// <summary>
        /// Runs only when the value changes, and pushes the new Visibility onto the CancelAll_CBC
        /// element of the panel that owns the property.
        /// </summary>
        private static void onVisibility4CancelAllBtn(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }
            ((MyOrdersFilterPanel)sender).CancelAll_CBC.Visibility = ((Visibility)args.NewValue);
        }

        /// <summary>
        /// Works the same way as the cancel-all callback, targeting ResendBtn.
        /// </summary>
        private static void onVisibility4ResendBtn(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }
            ((MyOrdersFilterPanel)sender).ResendBtn.Visibility = ((Visibility)args.NewValue);
        }

    }
}

/*
 * Filter panel for deal history that keeps its choices in DealsFilterDic under the keys
 * TransactDate, Venues and Status. Each date picker change, venue selection change and checkbox
 * click rewrites one key. It then raises the bubbling DealsFilterDicChanged event so a containing
 * view can re-read the dictionary. The two date pickers start at yesterday and today and are kept
 * in order, and the venue list keeps the option at index 0 exclusive of the named venues.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryDealFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryDealFilterPanel : UserControl
    {
        public Dictionary<string, IList> DealsFilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(FilterDicProperty); }
            set { SetValue(FilterDicProperty, value); }
        }
        public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register("DealsFilterDic",
            typeof(Dictionary<string, IList>), typeof(HistoryDealFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));

        public event RoutedEventHandler DealsFilterDicChanged
        {
            add { AddHandler(FilterDicChangedEvent, value); }
            remove { RemoveHandler(FilterDicChangedEvent, value); }
        }
        /// <summary>
        /// Bubble routing lets a parent element handle the event without a direct reference to the
        /// panel.
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("DealsFilterDicChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryDealFilterPanel));

        public HistoryDealFilterPanel()
        {
            // Gives each panel its own dictionary; without it, all panels would write into the
            // single default instance held by the property metadata.
            SetValue(FilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
            // Starts the range at the previous and current day, formatted with the current
            // culture's short date pattern.
            dpFrom.Text = DateTime.Now.AddDays(-1).ToShortDateString();
            dpTo.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Keeps From &lt;= To by moving To forward. TransactDate always ends with two entries
        /// [from, to], for example ["2024-01-02","2024-01-03"]. A missing From falls back to To,
        /// or to today; a missing To becomes today.
        /// </summary>
        private void dpFrom_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue)
            {
                if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                {
                    dpTo.SelectedDate = dpFrom.SelectedDate.Value;
                }
            }

            IList transactDate = new ArrayList();
            if (dpFrom.SelectedDate.HasValue)
            {
                transactDate.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                transactDate.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (dpTo.SelectedDate.HasValue)
            {
                transactDate.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                transactDate.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            this.DealsFilterDic["TransactDate"] = transactDate;
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = FilterDicChangedEvent;
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Mirror of the From handler: when To moves before From, From is pulled back to match, so
        /// From on day 5 and To set to day 3 makes both day 3. That assignment raises dpFrom's
        /// handler too, so the dictionary is written and the event raised once there and again
        /// here.
        /// </summary>
        private void dpTo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue)
            {
                if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                {
                    dpFrom.SelectedDate = dpTo.SelectedDate.Value;
                }
            }

            IList transactDate = new ArrayList();
            if (dpFrom.SelectedDate.HasValue)
            {
                transactDate.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                transactDate.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (dpTo.SelectedDate.HasValue)
            {
                transactDate.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                transactDate.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
            this.DealsFilterDic["TransactDate"] = transactDate;
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = FilterDicChangedEvent;
            this.RaiseEvent(arg);
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox lb = sender as ListBox;

                // Selecting the item whose content is 全部 clears every selected named venue.
                // Selecting a named venue clears lb.Items[0], which this code treats as the 全部
                // item, so the two kinds never stay selected together.
                if (e.AddedItems.Count > 0)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ListBoxItem lbItem = item as ListBoxItem;
                        if (lbItem != null)
                        {
                            if ("全部".Equals(lbItem.Content))
                            {
                                // The foreach casts every entry to ListBoxItem, so the list must
                                // hold ListBoxItem elements directly.
                                foreach (ListBoxItem tempItem in lb.Items)
                                {
                                    if (tempItem.IsSelected)
                                    {
                                        if ("Tradebook".Equals(tempItem.Content) || "XBOND".Equals(tempItem.Content) || "国利".Equals(tempItem.Content) ||
                                            "信唐".Equals(tempItem.Content) || "平安".Equals(tempItem.Content) || "国际".Equals(tempItem.Content) || 
                                            "中诚".Equals(tempItem.Content))
                                        {
                                            // Each deselection raises SelectionChanged again,
                                            // re-entering this handler with that item in
                                            // RemovedItems.
                                            tempItem.IsSelected = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if ("Tradebook".Equals(lbItem.Content) || "XBOND".Equals(lbItem.Content) || "国利".Equals(lbItem.Content) ||
                                    "信唐".Equals(lbItem.Content) || "平安".Equals(lbItem.Content) || "国际".Equals(lbItem.Content) ||
                                    "中诚".Equals(lbItem.Content))
                                {
                                    ListBoxItem lbItemAll = (ListBoxItem)(lb.Items[0]);
                                    if (lbItemAll.IsSelected)
                                    {
                                        lbItemAll.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }

                // If a removal leaves nothing selected, the removed item is selected again, so the
                // list is not left without a selection.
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

                // Stores the ListBox's own SelectedItems collection rather than a copy, so the
                // entry follows later selection changes.
                this.DealsFilterDic["Venues"] = lb.SelectedItems;
            }
            // Raised even when the sender is not a ListBox and the dictionary is unchanged.
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = FilterDicChangedEvent;
            this.RaiseEvent(arg);
        }
        
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                // Status holds the clicked CheckBox control itself, not its checked state, and
                // replaces the previous entry, so only the last clicked box is recorded; a
                // consumer must read IsChecked from it.
                IList dealsType = new ArrayList();
                dealsType.Add(checkBox);
                this.DealsFilterDic["Status"] = dealsType;
            }
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = FilterDicChangedEvent;
            this.RaiseEvent(arg);
        }
    }
}

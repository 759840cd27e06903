/*
 * Keeps a per-panel message filter dictionary in step with two date pickers and a multi-select
 * content-type list box. After each update it raises the bubbling MsgFilterDicChanged event. The
 * date handlers store a "yyyy-MM-dd" From/To pair under "TransactDate" and pull the other picker
 * so the range never runs backwards. The list box handler keeps its first item exclusive of the
 * eight named content types, never lets the selection go empty, and stores the selection under
 * "ContentType". Listeners get no data from the event and must read MsgFilterDic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryMsgFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryMsgFilterPanel : UserControl
    {


        /// <summary>
        /// The default dictionary in the metadata is shared across panels; the constructor swaps in
        /// one per instance.
        /// </summary>
        public static readonly DependencyProperty MsgFilterDicProperty =
            DependencyProperty.Register("MsgFilterDic", typeof(Dictionary<string, IList>), typeof(HistoryMsgFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));
        public Dictionary<string, IList> MsgFilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(MsgFilterDicProperty); }
            set { SetValue(MsgFilterDicProperty, value); }
        }
        public static readonly RoutedEvent MsgFilterDicChangedEvent =
                EventManager.RegisterRoutedEvent("MsgFilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryMsgFilterPanel));

        public event RoutedEventHandler MsgFilterDicChanged
        {
            add { AddHandler(MsgFilterDicChangedEvent, value); }
            remove { RemoveHandler(MsgFilterDicChangedEvent, value); }
        }

        public HistoryMsgFilterPanel()
        {
            // SetCurrentValue gives each panel its own dictionary without setting a local value.
            SetCurrentValue(MsgFilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
            // Both pickers open on today, using the current culture's short date text, which the
            // picker parses.
            dpFrom.Text = DateTime.Now.ToShortDateString();
            dpTo.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// If To is earlier than From, To is moved up to From. For example, moving From four days
        /// past To makes both that day. The assignment can run dpTo_SelectedDateChanged first, and
        /// this handler then stores its own list last.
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
            // Missing dates fall back as in the other date handlers: From to To or today, and To
            // to today.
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
            // A fresh list replaces the entry rather than editing the old one.
            MsgFilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = MsgFilterDicChangedEvent });
        }

        /// <summary>
        /// Mirror image of the From handler: when To is moved before From, From follows To down.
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
            // Builds the same two-string range with the same fallbacks.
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
            MsgFilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = MsgFilterDicChangedEvent });
        }

        /// <summary>
        /// Adding "全部" clears the eight named types, and adding any of them clears item 0. An empty
        /// selection is refused. Deselecting here raises SelectionChanged again with those items in
        /// RemovedItems.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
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
                                        // Only these eight contents are cleared; any other item
                                        // stays selected alongside "全部".
                                        if ("市场倒挂".Equals(tItem.Content) || "异动新闻".Equals(tItem.Content) || "供求意向".Equals(tItem.Content) || "相对价值".Equals(tItem.Content)
                                            || "日内策略".Equals(tItem.Content) || "利差监控".Equals(tItem.Content) || "配对策略".Equals(tItem.Content) || "国债期货".Equals(tItem.Content))
                                        {
                                            tItem.IsSelected = false;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if ("市场倒挂".Equals(tListBoxItem.Content) || "异动新闻".Equals(tListBoxItem.Content) || "供求意向".Equals(tListBoxItem.Content) || "相对价值".Equals(tListBoxItem.Content)
                                     || "日内策略".Equals(tListBoxItem.Content) || "利差监控".Equals(tListBoxItem.Content) || "配对策略".Equals(tListBoxItem.Content) || "国债期货".Equals(tListBoxItem.Content))
                                {
                                    // Item 0 must be a ListBoxItem, the "全部" entry; otherwise tAll
                                    // is null and the next line throws.
                                    ListBoxItem tAll = (tListBox.Items[0] as ListBoxItem);
                                    if (tAll.IsSelected)
                                    {
                                        tAll.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // When the change empties the selection, the removed item is selected again. For
                // example, unselecting the only selected "国债期货" restores it at once.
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
                // Stores the list box's SelectedItems collection itself under "ContentType", not a
                // snapshot of it.
                MsgFilterDic["ContentType"] = tListBox.SelectedItems;
            }
            // Raised even when the sender is not a ListBox, leaving the dictionary unchanged.
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = MsgFilterDicChangedEvent });
        }
    }
}

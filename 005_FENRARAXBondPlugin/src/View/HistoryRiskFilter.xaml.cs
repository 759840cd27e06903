/*
 * Filter panel for historic risk records that keeps the user's choices in the RiskFilterDic
 * dependency property and raises the bubbling RiskFilterDicChanged event after each change. Two
 * date pickers write a [from, to] pair under "TransactDate". Three multi-select list boxes write
 * their selected items under "Types", "Venues" and "Firmflag", and a check box is stored under
 * "Status". Each list box keeps its first entry, the "全部" item, apart from the specific entries,
 * and does not let its selection become empty. The dictionary is changed in place, so listeners
 * such as HistoryRiskView read it from the control when the event arrives rather than from the
 * event arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryRiskFilter.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryRiskFilter : UserControl
    {
        /// <summary>
        /// 筛选条件
        /// </summary>
        public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register("RiskFilterDic", typeof(Dictionary<string, IList>), typeof(HistoryRiskFilter), new PropertyMetadata(new Dictionary<string, IList>()));

        /// <summary>
        /// 筛选条件改变
        /// </summary>
        public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent("RiskFilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryRiskFilter));
        /// <summary>
        /// Wraps the routed event with AddHandler/RemoveHandler so XAML can attach handlers. The
        /// event is raised with no payload, so handlers must read RiskFilterDic themselves.
        /// </summary>
        public event RoutedEventHandler RiskFilterDicChanged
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
        /// Each HistoryRiskFilter starts with its own dictionary, set in the constructor, until
        /// RiskFilterDic is assigned.
        /// </summary>
        public Dictionary<string, IList> RiskFilterDic
        {
            get { return (Dictionary<string, IList>)this.GetValue(FilterDicProperty); }
            set
            {
                this.SetValue(FilterDicProperty, value);
            }
        }
        public HistoryRiskFilter()
        {
            // The PropertyMetadata default is one dictionary shared by every HistoryRiskFilter, so
            // a fresh one is set here; SetCurrentValue rather than SetValue leaves any binding
            // placed on the property in place.
            this.SetCurrentValue(FilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
            // Defaults are applied later on the dispatcher, after the XAML has loaded: the range
            // is yesterday to today and the status check box is ticked. DatePicker parses the
            // assigned Text into SelectedDate, which can run the date handlers below and store
            // "TransactDate".
            Application.Current.Dispatcher.BeginInvoke(new Action(()=> {
                dpFrom.Text = DateTime.Now.AddDays(-1).ToShortDateString();
                dpTo.Text = DateTime.Now.ToShortDateString();
                this.checkBox.IsChecked = true;
                // "Status" holds the CheckBox control itself, not a bool, the same shape
                // CheckBox_Click stores, so a reader gets the control and its IsChecked. Setting
                // IsChecked in code does not raise Click, so no filter event is raised for this
                // default.
                IList list = new ArrayList();
                list.Add(this.checkBox);
                RiskFilterDic["Status"] = list;
            }));
            
        }

        /// <summary>
        /// Keeps the range ordered by moving dpTo up to dpFrom, then rebuilds "TransactDate" and
        /// notifies listeners.
        /// </summary>
        private void dpFrom_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate != null)
            {
                if(dpTo.SelectedDate != null)
                {
                    if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                    {
                       // Example: from 5 Mar with to 3 Mar sets to 5 Mar. This assignment runs
                       // dpTo_SelectedDateChanged, which stores ["…-03-05", "…-03-05"] and raises
                       // the event before this handler stores the same pair and raises it again.
                       dpTo.SelectedDate = dpFrom.SelectedDate.Value;
                    }
                }
            }

            // "TransactDate" holds [from, to] as "yyyy-MM-dd" strings, with to defaulting to
            // today. When dpFrom is cleared, from falls back to the to date or today.
            IList list = new ArrayList();
            if (dpFrom.SelectedDate != null)
            {
                list.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                list.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
           
            if (dpTo.SelectedDate != null)
            {
                list.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                list.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }

            // A new list replaces the entry each time, so a list a listener read earlier is not
            // altered afterwards.
            RiskFilterDic["TransactDate"] = list;
            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);

        }

        /// <summary>
        /// Mirror of the dpFrom handler: when the to date falls before the from date, dpFrom is
        /// pulled back to it, e.g. to 1 Mar with from 4 Mar gives from 1 Mar.
        /// </summary>
        private void dpTo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFrom.SelectedDate != null)
            {
                if (dpTo.SelectedDate != null)
                {
                    if (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value)
                    {
                        // This assignment runs dpFrom_SelectedDateChanged, which also stores the
                        // pair and raises the event.
                        dpFrom.SelectedDate = dpTo.SelectedDate.Value;
                    }
                }
            }


            // Like the dpFrom handler, this always stores two dates. A missing from date falls
            // back to the to date or today, e.g. to = 2 Mar and from cleared gives ["…-03-02",
            // "…-03-02"].
            IList list = new ArrayList();
            if (dpFrom.SelectedDate != null)
            {
                list.Add(dpFrom.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                list.Add((dpTo.SelectedDate ?? DateTime.Now).Date.ToString("yyyy-MM-dd"));
            }
            if (dpTo.SelectedDate != null)
            {
                list.Add(dpTo.SelectedDate.Value.Date.ToString("yyyy-MM-dd"));
            }
            else
            {
                list.Add(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            }
           
            RiskFilterDic["TransactDate"] = list;


            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Handles the risk type list. "全部" is kept apart from the specific types "提醒", "2次提醒" and
        /// "禁止", and the resulting selection is stored under "Types".
        /// </summary>
        private void RiskListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox listBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ListBoxItem listBoxItem = item as ListBoxItem;
                        if (listBoxItem != null)
                        {
                            // Choosing "全部" clears the three specific entries, then moves on to
                            // the next added item.
                            if ("全部".Equals(listBoxItem.Content))
                            {
                                foreach (ListBoxItem i in listBox.Items)
                                {
                                    if ("提醒".Equals(i.Content) || "2次提醒".Equals(i.Content) || "禁止".Equals(i.Content))
                                    {
                                        i.IsSelected = false;
                                    }
                                }
                                continue;
                            }
                            if ("提醒".Equals(listBoxItem.Content) || "2次提醒".Equals(listBoxItem.Content) || "禁止".Equals(listBoxItem.Content))
                            {
                                // The first list item is taken as the "全部" entry and is cleared
                                // when a specific type is chosen. The cast assumes the items are
                                // ListBoxItems.
                                ListBoxItem firstItem = (ListBoxItem)listBox.Items[0];
                                if (firstItem.IsSelected)
                                {
                                    firstItem.IsSelected = false;
                                }
                            }

                        }
                    }
                }

                // If a deselection leaves nothing selected, the removed item is selected again so
                // the selection does not stay empty. For example, unticking the only selected "禁止"
                // selects it again.
                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (listBox.SelectedItems.Count == 0)
                        {
                            listBox.SelectedItem = item;
                        }
                    }
                }
                // Stores the ListBox's SelectedItems collection itself rather than a copy, so this
                // entry follows later selection changes.
                RiskFilterDic["Types"] = listBox.SelectedItems;

            }
            // The event is raised even when sender is not a ListBox, in which case the dictionary
            // is unchanged.
            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Same pattern as the risk type list, for the "Venues" key, with "人工", "销售工作台" and "量化" as
        /// the specific entries.
        /// </summary>
        private void StyleListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox listBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ListBoxItem listBoxItem = item as ListBoxItem;
                        if (listBoxItem != null)
                        {
                            if ("全部".Equals(listBoxItem.Content))
                            {
                                foreach (ListBoxItem i in listBox.Items)
                                {
                                    if ("人工".Equals(i.Content) || "销售工作台".Equals(i.Content) || "量化".Equals(i.Content))
                                    {
                                        i.IsSelected = false;
                                    }
                                }
                                continue;
                            }
                            if ("人工".Equals(listBoxItem.Content) || "销售工作台".Equals(listBoxItem.Content) || "量化".Equals(listBoxItem.Content))
                            {
                                // As in the risk type list, Items[0] is treated as the "全部" entry.
                                ListBoxItem firstItem = (ListBoxItem)listBox.Items[0];
                                if (firstItem.IsSelected)
                                {
                                    firstItem.IsSelected = false;
                                }
                            }

                        }
                    }
                }

                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (listBox.SelectedItems.Count == 0)
                        {
                            listBox.SelectedItem = item;
                        }
                    }
                }
                // The live SelectedItems collection is stored, as for "Types".
                RiskFilterDic["Venues"] = listBox.SelectedItems;

            }
            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Same pattern again for "Firmflag", where "firm" and "nonfirm" are kept apart from the
        /// "全部" entry.
        /// </summary>
        private void QuoteTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                ListBox listBox = sender as ListBox;
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ListBoxItem listBoxItem = item as ListBoxItem;
                        if (listBoxItem != null)
                        {
                            if ("全部".Equals(listBoxItem.Content))
                            {
                                foreach (ListBoxItem i in listBox.Items)
                                {
                                    if ("firm".Equals(i.Content) || "nonfirm".Equals(i.Content))
                                    {
                                        i.IsSelected = false;
                                    }
                                }
                                continue;
                            }
                            if ("firm".Equals(listBoxItem.Content) || "nonfirm".Equals(listBoxItem.Content))
                            {
                                ListBoxItem firstItem = (ListBoxItem)listBox.Items[0];
                                if (firstItem.IsSelected)
                                {
                                    firstItem.IsSelected = false;
                                }
                            }

                        }
                    }
                }

                if (e.RemovedItems.Count > 0)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (listBox.SelectedItems.Count == 0)
                        {
                            listBox.SelectedItem = item;
                        }
                    }
                }
                RiskFilterDic["Firmflag"] = listBox.SelectedItems;

            }
            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Replaces "Status" with a one-item list holding the clicked CheckBox, the shape the
        /// constructor also stores.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                IList list = new ArrayList();
                list.Add(checkBox);
                RiskFilterDic["Status"] = list;

            }
            RoutedEventArgs arg = new RoutedEventArgs()
            {
                RoutedEvent = FilterDicChangedEvent,
            };
            this.RaiseEvent(arg);
        }
    }
}

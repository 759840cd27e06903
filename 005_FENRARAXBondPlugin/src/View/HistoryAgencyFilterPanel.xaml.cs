/*
 * Keeps a per-panel filter dictionary in step with two date pickers and a multi-select list box.
 * After each update it raises the bubbling AgencyFilterDicChanged event. The date handlers store a
 * two-string From/To range under "TransactDate" and pull the other picker so From is never later
 * than To. The list box handler keeps its first item exclusive of "重要" and "一般", never lets the
 * selection go empty, and stores the selection under "ContentType". The event carries no data, so
 * listeners must read AgencyFilterDic itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryAgencyFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryAgencyFilterPanel : UserControl
    {


        /// <summary>
        /// The dictionary given in the metadata is one default instance shared by every panel of
        /// this type. The constructor replaces it so each panel's in-place writes stay its own.
        /// </summary>
        public static readonly DependencyProperty AgencyFilterDicProperty =
            DependencyProperty.Register("AgencyFilterDic", typeof(Dictionary<string, IList>), typeof(HistoryAgencyFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));
        public Dictionary<string, IList> AgencyFilterDic
        {
            get { return (Dictionary<string, IList>)GetValue(AgencyFilterDicProperty); }
            set { SetValue(AgencyFilterDicProperty, value); }
        }
        public static readonly RoutedEvent AgencyFilterDicChangedEvent =
                EventManager.RegisterRoutedEvent("AgencyFilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryAgencyFilterPanel));

        public event RoutedEventHandler AgencyFilterDicChanged
        {
            add { AddHandler(AgencyFilterDicChangedEvent, value); }
            remove { RemoveHandler(AgencyFilterDicChangedEvent, value); }
        }

        public HistoryAgencyFilterPanel()
        {
            // SetCurrentValue gives this instance its own dictionary without setting a local value
            // over the shared default.
            SetCurrentValue(AgencyFilterDicProperty, new Dictionary<string, IList>());
            InitializeComponent();
            // Both pickers start on today, written in the current culture's short date form so the
            // picker can parse it back.
            dpFrom.Text = DateTime.Now.ToShortDateString();
            dpTo.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// If both dates are set and To is earlier than From, To is moved up to From. For example,
        /// moving From three days past To leaves both on the same day, so the stored range is never
        /// reversed. That assignment changes To, which runs dpTo_SelectedDateChanged first if it is
        /// attached; this handler then writes the same key again.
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
            // Values are "yyyy-MM-dd" strings. A missing From falls back to To, or to today; a
            // missing To becomes today.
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
            // A new list replaces the entry each time, so a reference taken earlier keeps the old
            // range.
            AgencyFilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = AgencyFilterDicChangedEvent });
        }

        /// <summary>
        /// Mirrors the From handler, but the other way round: when To moves before From, From is
        /// pulled back to To. Either way, the picker the user just changed keeps its value.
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
            // Builds the same two-entry range as the From handler, with the same fallbacks.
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
            AgencyFilterDic["TransactDate"] = tList;
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = AgencyFilterDicChangedEvent });
        }

        /// <summary>
        /// Enforces the rules for the content-type list box, then records the result. Deselecting
        /// items from inside this handler raises SelectionChanged again, so it re-enters with those
        /// items in RemovedItems.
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
                            // Picking "全部" clears only "重要" and "一般"; items with any other content
                            // stay selected.
                            if ("全部".Equals(tListBoxItem.Content))
                            {
                                foreach (ListBoxItem tItem in tListBox.Items)
                                {
                                    if (tItem.IsSelected)
                                    {
                                        if ("重要".Equals(tItem.Content) || "一般".Equals(tItem.Content))
                                        {
                                            tItem.IsSelected = false;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if ("重要".Equals(tListBoxItem.Content) || "一般".Equals(tListBoxItem.Content))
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
                // If the change left nothing selected, the removed item is selected again, so at
                // least one item always stays selected. For example, unselecting the only selected
                // "一般" puts it straight back.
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
                // Stores the list box's own SelectedItems collection rather than a snapshot.
                AgencyFilterDic["ContentType"] = tListBox.SelectedItems;
            }
            // Raised even when the sender is not a ListBox, in which case the dictionary is
            // untouched.
            RaiseEvent(new RoutedEventArgs() { RoutedEvent = AgencyFilterDicChangedEvent });
        }
    }
}

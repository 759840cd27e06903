/*
 * Keeps a dictionary of filter selections drawn from three list boxes and a show-all toggle, and
 * announces each change through a bubbling routed event. Each list box's selection handler stores
 * that box's SelectedItems under a fixed key, re-evaluates whether the toggle should appear
 * checked, then raises the event once. Checking the toggle by hand deselects every item under the
 * isCheckShowAll guard, so the selection handlers stay quiet and a single event follows.
 * Programmatic toggle updates set isNonmanualCheckShowAll first so that the Checked and Unchecked
 * handlers skip them.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.XBond.Plugin.View;

public partial class QuotationFilterPanel : UserControl
{
    public QuotationFilterPanel()
    {
        this.InitializeComponent();
        // The registered default below is one dictionary shared by every instance, so each panel
        // gets its own here before the handlers start writing keys into it.
        this.SetCurrentValue(FilterDicProperty, new Dictionary<string, IList>());
    }

    /// <summary>
    /// Values are the list boxes' SelectedItems collections, keyed "FirmFlag", "Venues" and
    /// "SettlType"; a key missing from the dictionary places no limit in
    /// AdjustShowAll_ToggleButtonCheck.
    /// </summary>
    public static readonly DependencyProperty FilterDicProperty = DependencyProperty.Register("FilterDic",
        typeof(Dictionary<string, IList>), typeof(QuotationFilterPanel), new PropertyMetadata(new Dictionary<string, IList>()));

    public static readonly RoutedEvent FilterDicChangedEvent = EventManager.RegisterRoutedEvent(
        "FilterDicChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuotationFilterPanel));

    public Dictionary<string, IList> FilterDic
    {
        get { return (Dictionary<string, IList>)GetValue(FilterDicProperty); }
        set { SetValue(FilterDicProperty, value); }
    }

    /// <summary> 
    /// 过滤条件改变事件
    /// </summary> 
    public event RoutedEventHandler FilterDicChanged
    {
        add { AddHandler(FilterDicChangedEvent, value); }
        remove { RemoveHandler(FilterDicChangedEvent, value); }
    }
    /// <summary>
    /// Mirrors the selected VenuesListBox contents as both key and value; only its keys are read,
    /// when AdjustShowAll_ToggleButtonCheck tests for three particular entries.
    /// </summary>
    private Dictionary<string, string> venuesDic = new Dictionary<string, string>();
    private bool isNonmanualCheckShowAll = false;
    /// <summary>
    /// True only while the Checked handler deselects items, so the three SelectionChanged handlers
    /// return early instead of raising an event per item.
    /// </summary>
    private bool isCheckShowAll = false;

    private void ShowAll_ToggleButton_Checked(object sender, RoutedEventArgs e)
    {
        if (isNonmanualCheckShowAll)
        {
            this.isNonmanualCheckShowAll = false;
            return;
        }
        this.isCheckShowAll = true;
        if (FirmTypeListBox != null)
            foreach (ListBoxItem item in FirmTypeListBox.Items)
            {
                item.IsSelected = false;
            }
        if (VenuesListBox != null)
            foreach (ListBoxItem item in VenuesListBox.Items)
            {
                item.IsSelected = false;
            }
        if (SettlTypeListBox != null)
            foreach (ListBoxItem item in SettlTypeListBox.Items)
            {
                item.IsSelected = false;
            }

        // Every item was just deselected, so these entries become empty collections and venuesDic
        // ends up empty, a state the show-all test also accepts.
        if (FirmTypeListBox != null)
            this.FilterDic["FirmFlag"] = FirmTypeListBox.SelectedItems;
        if (VenuesListBox != null)
        {
            venuesDic.Clear();
            this.FilterDic["Venues"] = VenuesListBox.SelectedItems;
            foreach (ListBoxItem item in VenuesListBox.SelectedItems)
            {
                this.venuesDic.Add(item.Content.ToString(), item.Content.ToString());
            }
        }

        if (SettlTypeListBox != null)
            this.FilterDic["SettlType"] = SettlTypeListBox.SelectedItems;

        RoutedEventArgs newEventArgs = new RoutedEventArgs();
        newEventArgs.RoutedEvent = QuotationFilterPanel.FilterDicChangedEvent;
        RaiseEvent(newEventArgs);

        this.isCheckShowAll = false;
    }

    private void ShowAll_ToggleButton_Unchecked(object sender, RoutedEventArgs e)
    {
        // A manual uncheck changes no selection and raises no event; this handler only consumes
        // the programmatic flag.
        if (isNonmanualCheckShowAll)
        {
            this.isNonmanualCheckShowAll = false;
            return;
        }
    }

    private void FirmTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (this.isCheckShowAll) return;

        if (FirmTypeListBox != null)
            this.FilterDic["FirmFlag"] = FirmTypeListBox.SelectedItems;
        this.AdjustShowAll_ToggleButtonCheck();

        RoutedEventArgs newEventArgs = new RoutedEventArgs();
        newEventArgs.RoutedEvent = QuotationFilterPanel.FilterDicChangedEvent;
        RaiseEvent(newEventArgs);
    }

    private void VenuesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (this.isCheckShowAll) return;

        if (sender != null && sender is ListBox)
        {
            ListBox lb = sender as ListBox;
            int IB_DealerCount = 0;
            int China_DealerCount = 0;
            foreach (ListBoxItem item in lb.Items)
            {
                // Counts how many of the five listed items and how many of the three listed items
                // are selected; each group drives one summary item below.
                if ("国际".Equals(item.Content) || "国利".Equals(item.Content) || "信唐".Equals(item.Content) ||
                    "平安".Equals(item.Content) || "中诚".Equals(item.Content))
                {
                    if (item.IsSelected) IB_DealerCount++;
                }
                if ("人工".Equals(item.Content) || "销售工作台".Equals(item.Content) || "量化".Equals(item.Content))
                {
                    if (item.IsSelected) China_DealerCount++;
                }
            }
            // Items 0 and 5 are tied to the groups by position: all three selected selects item 0,
            // one or two deselects it, and none leaves it as it is, so two of three selected
            // clears item 0. Item 5 follows the five-item group the same way. Changing IsSelected
            // here can raise SelectionChanged again and re-enter this handler.
            ListBoxItem QDealer = (ListBoxItem)lb.Items[0];
            if (China_DealerCount == 3) QDealer.IsSelected = true;
            else if (China_DealerCount > 0 && China_DealerCount < 3) QDealer.IsSelected = false;

            ListBoxItem YB = (ListBoxItem)lb.Items[5];
            if (IB_DealerCount == 5) YB.IsSelected = true;
            else if (IB_DealerCount > 0 && IB_DealerCount < 5) YB.IsSelected = false;
        }

        if (VenuesListBox != null)
        {
            venuesDic.Clear();
            this.FilterDic["Venues"] = VenuesListBox.SelectedItems;
            foreach (ListBoxItem item in VenuesListBox.SelectedItems)
            {
                // Add needs distinct item contents; a repeated content would throw.
                this.venuesDic.Add(item.Content.ToString(), item.Content.ToString());
            }
        }

        this.AdjustShowAll_ToggleButtonCheck();

        RoutedEventArgs newEventArgs = new RoutedEventArgs();
        newEventArgs.RoutedEvent = QuotationFilterPanel.FilterDicChangedEvent;
        RaiseEvent(newEventArgs);
    }


    private void SettlTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (this.isCheckShowAll) return;

        if (SettlTypeListBox != null)
            this.FilterDic["SettlType"] = SettlTypeListBox.SelectedItems;
        this.AdjustShowAll_ToggleButtonCheck();

        RoutedEventArgs newEventArgs = new RoutedEventArgs();
        newEventArgs.RoutedEvent = QuotationFilterPanel.FilterDicChangedEvent;
        RaiseEvent(newEventArgs);
    }


    private void AdjustShowAll_ToggleButtonCheck()
    {
        // Starts true, so an empty FilterDic or one missing a key leaves the toggle checked; any
        // entry whose count fails its case clears it and stops the loop.
        bool isAllShow = true;
        foreach (KeyValuePair<string, IList> item in this.FilterDic)
        {
            if (item.Key == "Venues")
            {
                // Counts of 0 and 11 pass outright, while 3, 6 and 8 pass only when venuesDic
                // holds all three keys named below; for example, six selected without one of them
                // fails.
                switch (item.Value.Count)
                {
                    case 0:
                    case 11:
                        {
                            break;
                        }
                    case 6:
                    case 3:
                    case 8:
                        {
                            if (!(this.venuesDic.Keys.Contains("内部") && this.venuesDic.Keys.Contains("X-Bond") && this.venuesDic.Keys.Contains("全部")))
                                isAllShow = false;
                            break;
                        }
                    default:
                        {
                            isAllShow = false;
                            break;
                        }
                }
            }
            if (item.Key == "FirmFlag")
            {
                // Counts IsSelected among the selected items themselves; 0 or 2 passes and any
                // other count unchecks the toggle.
                int selectedCount = 0;

                foreach (ListBoxItem f in item.Value)
                {
                    if (f.IsSelected) selectedCount++;
                }
                switch (selectedCount)
                {
                    case 0:
                    case 2:
                        {
                            break;
                        }
                    default:
                        {
                            isAllShow = false;
                            break;
                        }
                }
            }
            if (item.Key == "SettlType")
            {
                int selectedCount = 0;
                foreach (ListBoxItem f in item.Value)
                {
                    if (f.IsSelected) selectedCount++;
                }
                // 0 or 3 selected passes; any other count unchecks the toggle.
                switch (selectedCount)
                {
                    case 0:
                    case 3:
                        {
                            break;
                        }
                    default:
                        {
                            isAllShow = false;
                            break;
                        }
                }
            }
            if (!isAllShow) break;
        }
        // The raised flag makes whichever Checked or Unchecked handler fires skip its work, and it
        // is lowered afterwards in case IsChecked did not change and no handler consumed it.
        this.isNonmanualCheckShowAll = true;
        this.ShowAll_ToggleButton.IsChecked = isAllShow;
        this.isNonmanualCheckShowAll = false;
    }

    private void ShowAll_ToggleButton_Click(object sender, RoutedEventArgs e)
    {
        // If items were selected, each clear raises SelectionChanged, so the handlers above
        // refresh FilterDic and the toggle and raise the event.
        FirmTypeListBox.SelectedIndex = -1;
        VenuesListBox.SelectedIndex = -1;
        SettlTypeListBox.SelectedIndex = -1;
    }
}

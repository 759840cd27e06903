/*
 * Provides a bond search box: typing in the inner text box looks up matching bonds through
 * CommonUtils.GetBondsInfoPo and shows them in a popup grid. Enter, or a mouse release on the
 * grid, takes the selected row, writes its Bond_ID into SearchText, closes the popup and raises
 * AfterSearch with that bond, or with null when no row is selected. SearchText is a dependency
 * property kept in step with the inner text box through its change callback. Setting it through
 * the CLR setter also raises the bubbling ValueChanged routed event. Two flags, IsInit and
 * TextChangeFlag, decide when a text change starts a search.
 */
using FENRARA.Common.Model.Base;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// Interaction logic for SearchTextBox.xaml
    /// </summary>
    public partial class SearchTextBox : UserControl
    {
        /// <summary>
        /// Raised with the chosen bond, or with null when the box is cleared or a pick is made with
        /// no row selected.
        /// </summary>
        public event Action<BondsInfoPo> AfterSearch;

        /// <summary>
        /// Set to true or false by the two preview-text handlers near the end of the class; while
        /// it is false, text changes run no search.
        /// </summary>
        bool TextChangeFlag = true;

        /// <summary>
        /// True until the box first gets focus, and true again while the close button clears the
        /// text, so text set in those moments opens no popup.
        /// </summary>
        bool IsInit = true;
        /// <summary>
        /// Removes duplicate results by Bond_ID when several search terms return the same bond.
        /// </summary>
        private BondGridDataEquality _BondGridDataEq = new BondGridDataEquality();
        public SearchTextBox()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// MouseOverBorderBrush
        /// </summary>
        private static Brush defaultMouseOverBorderBrush = new SolidColorBrush(Color.FromRgb(3, 191, 123));
        public static readonly DependencyProperty MouseOverBorderBrushProperty = DependencyProperty.Register("MouseOverBorderBrush", typeof(Brush), typeof(SearchTextBox), new FrameworkPropertyMetadata(defaultMouseOverBorderBrush));
        public Brush MouseOverBorderBrush
        {
            get { return (Brush)GetValue(MouseOverBorderBrushProperty); }
            set { SetValue(MouseOverBorderBrushProperty, value); }
        }

        /// <summary>
        /// FocusBorderBrush
        /// </summary>
        private static Brush defaultFocusBorderBrush = new SolidColorBrush(Color.FromRgb(3, 191, 123));
        public static readonly DependencyProperty FocusBorderBrushProperty = DependencyProperty.Register("FocusBorderBrush", typeof(Brush), typeof(SearchTextBox), new FrameworkPropertyMetadata(defaultFocusBorderBrush));
        public Brush FocusBorderBrush
        {
            get { return (Brush)GetValue(FocusBorderBrushProperty); }
            set { SetValue(FocusBorderBrushProperty, value); }
        }

        /// <summary>
        /// HintText
        /// </summary>
        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(SearchTextBox), new FrameworkPropertyMetadata("搜索", OnHintTextPropertyChange));
        private static void OnHintTextPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }
            SearchTextBox tbSearch = (SearchTextBox)sender;
            // Shows the hint in the separate HintTextBox element; a null hint leaves the shown
            // text unchanged.
            tbSearch.HintTextBox.Text = args.NewValue.ToString();
        }

        /// <summary>
        /// Text
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string), typeof(SearchTextBox), new PropertyMetadata("", OnSearchTextPropertyChange));
        /// <summary>
        /// Copies a new SearchText into the inner text box, which raises TextChanged and may start
        /// a search. The callback does not fire when the value is unchanged.
        /// </summary>
        private static void OnSearchTextPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }
            SearchTextBox tbSearch = (SearchTextBox)sender;
            string newVal = args.NewValue.ToString();
            if (tbSearch.SearchText != newVal)
            {
                tbSearch.SearchText = newVal;
            }
            if (tbSearch.SearchTermTextBox.Text != newVal)
            {
                tbSearch.SearchTermTextBox.Text = newVal;
            }

        }
        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            // Data binding writes the dependency property directly, so the grid clearing and
            // ValueChanged below run only when code assigns this CLR property. A null or empty
            // value also clears the grid's data.
            set
            {
                SetValue(SearchTextProperty, value);
                if (value == null || value == string.Empty)
                {
                    dgBondCode.DataContext = null;
                }
                RaiseEvent(new RoutedEventArgs { RoutedEvent = ValueChangedEvent });
            }
        }
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        #endregion Dependency Properties

        // Provide CLR accessors for the event
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        // Using a RoutedEvent
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent(
                "ValueChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(SearchTextBox));

        /// <summary>
        /// Lets the host put the caret in the search text with all of it selected.
        /// </summary>
        public void SelectAll()
        {
            this.SearchTermTextBox.SelectAll();
            this.SearchTermTextBox.Focus();
        }

        #region "Events Handling"
        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter picks the grid's selected row just as a mouse release does; the null
                // arguments are not read by that handler.
                dgBondCode_MouseUp(null, null);
            }
        }

        /// <summary>
        /// 按键显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the grid selection while focus stays in the text, stopping at the
            // first and last rows.
            if (e.Key == Key.Up)
            {
                if (dgBondCode.SelectedIndex > 0)
                {
                    dgBondCode.SelectedIndex--;
                }
                dgBondCode.ScrollIntoView(dgBondCode.SelectedItem);
            }
            else if (e.Key == Key.Down)
            {
                if (dgBondCode.SelectedIndex < dgBondCode.Items.Count - 1)
                {
                    dgBondCode.SelectedIndex++;
                }
                dgBondCode.ScrollIntoView(dgBondCode.SelectedItem);
            }
            else if (e.Key == Key.Escape)
            {
                // When SearchText is already empty, setting it again raises no change callback, so
                // the inner text is cleared directly; otherwise the callback clears it.
                if (SearchText == string.Empty)
                {
                    SearchTermTextBox.Text = string.Empty;
                }
                else
                {
                    SearchText = string.Empty;
                }
            }
        }

        private void tbSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the existing text on focus and ends the initial state, so typing from now on
            // starts searches.
            SearchTermTextBox.SelectAll();
            IsInit = false;
        }

        private void tbSearch_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region "Others"
        /// <summary>
        /// 选中债券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgBondCode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var bondsInfo = dgBondCode.SelectedItem as BondsInfoPo;
            // The selection is read and then reset to -1, so the grid has no selection until the
            // next search sets it to 0.
            dgBondCode.SelectedIndex = -1;
            // SearchText is written only when it differs, which avoids a redundant ValueChanged.
            if (bondsInfo != null && SearchText != bondsInfo.Bond_ID)
            {
                SearchText = bondsInfo.Bond_ID;
            }

            popBondCode.IsOpen = false;

            if (AfterSearch != null)
            {
                // This runs even when bondsInfo is null, so handlers must accept null.
                AfterSearch(bondsInfo);
            }

        }
        #endregion

        private void SearchTermTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!TextChangeFlag)
            {
                return;
            }

            if (IsInit)
            {
                return;
            }

            // Any accepted text change opens the popup, including one that empties the text; the
            // empty case closes it again below.
            if (!popBondCode.IsOpen)
            {
                popBondCode.IsOpen = true;
            }

            if (!string.IsNullOrEmpty(SearchTermTextBox.Text))
            {
                List<BondsInfoPo> bondsInfos = new List<BondsInfoPo>();
                // Apostrophes are stripped. With spaces, each term is searched separately: for
                // example, "abc 123" gives one lookup for "abc" and one for "123", with the
                // results joined in that order. Without spaces, the trimmed text is searched.
                var searchString = SearchTermTextBox.Text.Replace("'", "");
                if (searchString.Contains(" "))
                {
                    string[] searchStringArray = searchString.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string searchStr in searchStringArray)
                    {
                        var result = CommonUtils.GetBondsInfoPo(searchStr, 20);
                        bondsInfos.AddRange(result);
                    }
                }
                else
                {
                    bondsInfos = CommonUtils.GetBondsInfoPo(SearchTermTextBox.Text.Trim(), 20);
                }
                // Distinct keeps the first bond for each Bond_ID, and selecting index 0 makes
                // Enter take the top result.
                bondsInfos = bondsInfos.Distinct(_BondGridDataEq).ToList();
                dgBondCode.DataContext = bondsInfos;
                dgBondCode.SelectedIndex = 0;
            }
            else
            {
                // Empty text closes the popup, clears SearchText and tells listeners that no bond
                // is chosen.
                popBondCode.IsOpen = false;
                this.SearchText = string.Empty;
                if (AfterSearch != null)
                {
                    AfterSearch(null);
                }
            }




        }

        private void tbTraderAInfoChange_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextChangeFlag = true;
        }

        private void tbTraderAInfoChange_PreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            TextChangeFlag = false;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // IsInit is raised so the clearing below returns early from TextChanged without a
            // search or an extra AfterSearch. AfterSearch(null) is then raised here once, and
            // IsInit is lowered so typing works again.
            IsInit = true;
            if (SearchText == string.Empty)
            {
                SearchTermTextBox.Text = string.Empty;
            }
            else
            {
                SearchText = string.Empty;
            }
            if (AfterSearch != null)
            {
                AfterSearch(null);
            }
            IsInit = false;
        }
    }

    /// <summary>
    /// IEqualityComparer<BondsInfoPo> 的实现类
    /// </summary>
    public class BondGridDataEquality : IEqualityComparer<BondsInfoPo>
    {

        public bool Equals(BondsInfoPo x, BondsInfoPo y)
        {
            // Two bonds are equal when their Bond_ID strings match, and GetHashCode uses the same
            // field, as Distinct requires. Bond_ID must not be null.
            return x.Bond_ID.Equals(y.Bond_ID);
        }

        public int GetHashCode(BondsInfoPo obj)
        {
            return obj.Bond_ID.GetHashCode();
        }
    }
}

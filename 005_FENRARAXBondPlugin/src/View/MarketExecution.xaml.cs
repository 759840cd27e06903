/*
 * Exposes five dependency properties whose change callbacks push each new value straight into part
 * of the control: the title row height, the title text, the search box and popup button
 * visibilities, and the view model's SearchText. The MarketExecutionViewModel is created with the
 * control and becomes DataContext on Initialized. A SecurtityID change reaches SearchText only
 * after that has happened. WPF runs a change callback only when a value actually changes, so a
 * property left at its default never triggers its callback.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// MarketExecution.xaml 的交互逻辑
    /// </summary>
    public partial class MarketExecution : UserControl
    {
        /// <summary>
        /// Registered under the name TitleHeight with default 24, the same floor the callback
        /// enforces.
        /// </summary>
        public static readonly DependencyProperty TitleHeightProperty = DependencyProperty.Register(
            "TitleHeight",
            typeof(int),
            typeof(MarketExecution),
            new PropertyMetadata(24, onTitleHeightPropertyChange));

        public static readonly DependencyProperty SecurtityIDProperty = DependencyProperty.Register(
            "SecurtityID",
            typeof(string),
            typeof(MarketExecution),
            new PropertyMetadata("",OnSecurtityIDPropertyChange));

        /// <summary>
        /// The default is an empty title, so textBlock keeps whatever text the markup gives it
        /// until Title is first set to something else.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(MarketExecution),
            new PropertyMetadata("", OnTitlePropertyChange));

        /// <summary>
        /// Defaults to Visible; since the callback does not run for the default, Search_TextBox
        /// keeps its markup visibility until this property is set.
        /// </summary>
        public static readonly DependencyProperty SearchTextVisibilityProperty = DependencyProperty.Register(
            "SearchTextVisibility",
            typeof(Visibility),
            typeof(MarketExecution),
            new PropertyMetadata(Visibility.Visible, OnSearchTextVisibilityPropertyChange));

        /// <summary>
        /// Defaults to Visible; PopupBtn keeps its markup visibility until this property is set to
        /// a different value.
        /// </summary>
        public static readonly DependencyProperty PopupButtonVisibilityProperty = DependencyProperty.Register(
            "PopupButtonVisibility",
            typeof(Visibility),
            typeof(MarketExecution),
            new PropertyMetadata(Visibility.Visible, OnPopupButtonVisibilityPropertyChange));

        /// <summary>
        /// Created with the control, so each MarketExecution owns its own view model.
        /// </summary>
        private MarketExecutionViewModel _marketExecutionViewModel = new MarketExecutionViewModel();

        public MarketExecution()
        {
            InitializeComponent();
        }

        private void MarketExecution_Initialized(object sender, EventArgs e)
        {
            this.DataContext = _marketExecutionViewModel;
        }

        private static void OnSecurtityIDPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            var contol = (MarketExecution)sender;

            // The search text of the view model follows the security ID directly, so setting
            // SecurtityID acts as typing that ID into the search.
            if (contol.DataContext != null && contol.DataContext is MarketExecutionViewModel)
            {
                ((MarketExecutionViewModel)contol.DataContext).SearchText = args.NewValue.ToString();
            }
        }

        /// <summary>
        /// CLR wrapper for TitleHeightProperty; setting it runs onTitleHeightPropertyChange.
        /// </summary>
        public int TitleHeigh
        {
            get { return (int)GetValue(TitleHeightProperty); }
            set { SetValue(TitleHeightProperty, value); }
        }

        private static void onTitleHeightPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            var contol = (MarketExecution)sender;

            // The boxed value is converted through its string form.
            var height = CommonUtils.ConvertToInt(args.NewValue.ToString());

            // Heights below 24 are raised to 24: 18 gives a row 24 units high, while 30 stays 30.
            contol.Title_Part.Height = new GridLength(height < 24 ? 24 : height);
        }

        public string SecurtityID
        {
            get { return (string)GetValue(SecurtityIDProperty); }
            set { SetValue(SecurtityIDProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void OnTitlePropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            var contol = (MarketExecution)sender;

            // Title text is written directly to textBlock; setting Title to null returns early and
            // leaves the previous text in place.
            contol.textBlock.Text = args.NewValue.ToString();
        }

        public Visibility SearchTextVisibility
        {
            get
            {
                return (Visibility)GetValue(SearchTextVisibilityProperty);
            }
            set { SetValue(SearchTextVisibilityProperty, value); }
        }

        private static void OnSearchTextVisibilityPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            var contol = (MarketExecution)sender;

            contol.Search_TextBox.Visibility = (Visibility)args.NewValue;
        }

        public Visibility PopupButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(PopupButtonVisibilityProperty);
            }
            set { SetValue(PopupButtonVisibilityProperty, value); }
        }

        private static void OnPopupButtonVisibilityPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            var contol = (MarketExecution)sender;

            // The popup button follows this property directly, with no other condition.
            contol.PopupBtn.Visibility = (Visibility)args.NewValue;
        }
    }
}

/*
 * Implements an on/off switch control whose state is the IsChecked dependency property. Each
 * change of IsChecked goes through a static callback to an instance method. That method swaps the
 * open and closed elements, sets the border brush from two named resources, and raises Checked or
 * UnChecked. Left-button releases are marked handled so they stop bubbling past the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// Interaction logic for Switch.xaml
    /// </summary>
    public partial class Switch : UserControl
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(Switch), new PropertyMetadata(false,OnIsCheckedChanged));

        /// <summary>
        /// 是否点亮
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public Switch()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Dependency property callbacks are static, so this one forwards to the instance. It runs
        /// only when the value actually changes, so the default false applies none of the visuals
        /// until the first change.
        /// </summary>
        private static void OnIsCheckedChanged(DependencyObject obj,DependencyPropertyChangedEventArgs args) {
            {
                (obj as Switch).OnIsCheckedChanged(args);
            }
        }

        private void OnIsCheckedChanged(DependencyPropertyChangedEventArgs args) {
            eOpen.Visibility = IsChecked ? Visibility.Visible : Visibility.Collapsed;
            eClose.Visibility = IsChecked ? Visibility.Collapsed : Visibility.Visible;
            // FindResource throws if either brush key cannot be resolved from this control's
            // resource lookup.
            SolidColorBrush closeBrush = (SolidColorBrush) FindResource("Close.Background.ColorBrush");
            SolidColorBrush openBrush = (SolidColorBrush) FindResource("Open.Background.ColorBrush");
            checkBoxBorder.Background = IsChecked ? openBrush : closeBrush;
            this.Background = Brushes.Transparent;
            // These are plain CLR events, not routed ones, so only direct subscribers on this
            // instance receive them.
            if (IsChecked && Checked != null)
            {
                Checked(this, new RoutedEventArgs());
            }
            if (!IsChecked && UnChecked != null)
            {
                UnChecked(this, new RoutedEventArgs());
            }
        }

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler UnChecked;

        /// <summary>
        /// 鼠标左键弹起时
        /// </summary>
        /// <param name="args">事件参数</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs args)
        {
            // Marked handled before the base call, so bubbling MouseLeftButtonUp handlers on
            // ancestors that ignore handled events do not run.
            args.Handled = true;
            base.OnMouseLeftButtonUp(args);
        }
    }
}

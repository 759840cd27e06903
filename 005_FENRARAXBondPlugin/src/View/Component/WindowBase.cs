/*
 * Serves as the base window class that plugin dialogs derive from, setting the application icon, a
 * screen-centered start and the WindowBase style for every subclass. Its constructor binds the
 * system close, maximize, minimize, restore and system-menu commands to handlers. The can-execute
 * checks for these commands derive from ResizeMode, so command-bound buttons enable or disable
 * themselves. A left-button press that reaches the window's OnMouseLeftButtonDown drags the
 * window.
 */
using FENRARA.Frame.Utils;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using System.Windows.Media;

// The WindowBase and WatermarkTextBox styles are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace FENRARA.XBond.Plugin.View.Component
{
    public class WindowBase : Window
    {
        /// <summary>
        /// 设置最大化按钮是否可用
        /// </summary>
        public static readonly DependencyProperty MaxboxEnableProperty = DependencyProperty.Register("MaxboxEnable", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));

        public bool MaxboxEnable
        {
            get { return (bool)GetValue(MaxboxEnableProperty); }
            set { SetValue(MaxboxEnableProperty, value); }
        }

        /// <summary>
        /// 设置最小化按钮是否可用
        /// </summary>
        public static readonly DependencyProperty MinboxEnableProperty = DependencyProperty.Register("MinboxEnable", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));

        public bool MinboxEnable
        {
            get { return (bool)GetValue(MinboxEnableProperty); }
            set { SetValue(MinboxEnableProperty, value); }
        }
        public WindowBase()
        {
            // LocalEnv.ServerInfo must be initialized before any WindowBase is constructed,
            // because the icon is read from it here.
            this.Icon = LocalEnv.ServerInfo.AppImage;

            // Setting the key to WindowBase makes subclasses use the WindowBase style instead of
            // looking for a style keyed to their own type.
            this.DefaultStyleKey = typeof(WindowBase);
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, CloseWindow));
            // Maximize and restore share CanResizeWindow, so both are disabled unless the window
            // can be resized.
            this.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, MaximizeWindow, CanResizeWindow));
            this.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, MinimizeWindow, CanMinimizeWindow));
            this.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, RestoreWindow, CanResizeWindow));
            this.CommandBindings.Add(new CommandBinding(SystemCommands.ShowSystemMenuCommand, ShowSystemMenu));
        }
        
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove requires the left button to be pressed, so ButtonState is checked first.
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // With SizeToContent set to both dimensions, layout is measured again once the content
            // is first rendered, so the size fits that content.
            if (SizeToContent == System.Windows.SizeToContent.WidthAndHeight)
                this.InvalidateMeasure();
        }
        private void CanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.ResizeMode == ResizeMode.CanResize || this.ResizeMode == ResizeMode.CanResizeWithGrip);
        }
        private void CanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Minimize is allowed for CanMinimize as well as for the resize modes; only NoResize
            // disables it.
            e.CanExecute = this.ResizeMode != ResizeMode.NoResize;
        }
        private void CloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        private void MaximizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }
        private void MinimizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }
        private void RestoreWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }
        private void ShowSystemMenu(object sender, ExecutedRoutedEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            // The command must come from a FrameworkElement, because that element's height places
            // the menu.
            if (element == null) return;

            // When maximized, the point is at the element's bottom-left in its own coordinates.
            // Otherwise the window's Left and Top plus its border thickness are added. The point
            // is then mapped into window coordinates and passed to ShowSystemMenu.
            Point point = this.WindowState == WindowState.Maximized ?
                new Point(0, element.ActualHeight) :
                new Point(this.Left + this.BorderThickness.Left, element.ActualHeight + this.Top + this.BorderThickness.Top);
            point = element.TransformToAncestor(this).Transform(point);
            SystemCommands.ShowSystemMenu(this, point);
        }
    }
}

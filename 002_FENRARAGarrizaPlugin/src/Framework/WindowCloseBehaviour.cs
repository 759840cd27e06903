/*
 * Closes the attached window from a binding: when Close changes to true, the callback calls Close
 * on the window. Setting it to false does nothing, and the callback runs only when the value
 * changes.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace FENRARA.Garriza.Plugin.Framework
{
    public class WindowCloseBehaviour:Behavior<Window>
    {
        public static readonly DependencyProperty CloseProperty = DependencyProperty.Register("Close", typeof(bool), typeof(WindowCloseBehaviour), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnCloseChanged)));
        public bool Close
        {
            get { return (bool)GetValue(CloseProperty); }
            set { SetValue(CloseProperty, value); }
        }

        private static void OnCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = ((WindowCloseBehaviour)d).AssociatedObject;
            if ((bool)e.NewValue)
                window.Close();
        }
    }
}

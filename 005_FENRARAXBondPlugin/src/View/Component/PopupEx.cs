using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// A popup that stays beside its placement target when the window under it moves or resizes
    /// (a plain Popup stays where it opened).
    /// </summary>
    public class PopupEx : Popup
    {
        private Window _window;

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            var window = Window.GetWindow(PlacementTarget ?? this);
            if (window != _window)
            {
                if (_window != null)
                {
                    _window.LocationChanged -= Window_Moved;
                    _window.SizeChanged -= Window_Moved;
                }
                _window = window;
                if (_window != null)
                {
                    _window.LocationChanged += Window_Moved;
                    _window.SizeChanged += Window_Moved;
                }
            }
        }

        private void Window_Moved(object sender, EventArgs e)
        {
            if (IsOpen)
            {
                // Changing the offset makes the popup place itself again.
                var offset = HorizontalOffset;
                HorizontalOffset = offset + 1;
                HorizontalOffset = offset;
            }
        }
    }
}

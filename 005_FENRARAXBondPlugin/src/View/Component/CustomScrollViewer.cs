using FENRARA.XBond.Plugin.Utils;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// A tab strip's scroll viewer: scrolls sideways to an offset with an animation.
    /// </summary>
    public class CustomScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty CurrentHorizontalOffsetProperty =
            DependencyProperty.Register("CurrentHorizontalOffset", typeof(double), typeof(CustomScrollViewer),
                new PropertyMetadata(0.0, (d, e) => ((CustomScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue)));

        /// <summary>The offset the last scroll went to.</summary>
        public double CurrentHorizontalOffset
        {
            get { return (double)GetValue(CurrentHorizontalOffsetProperty); }
            set { SetValue(CurrentHorizontalOffsetProperty, value); }
        }

        /// <summary>Scrolls from where the view is to offset over the given milliseconds.</summary>
        public void ScrollToHorizontalOffsetInternal(double offset, double milliseconds)
        {
            var animation = AnimationHelper.CreateAnimation(offset, milliseconds);
            animation.From = HorizontalOffset;
            BeginAnimation(CurrentHorizontalOffsetProperty, animation);
        }
    }
}

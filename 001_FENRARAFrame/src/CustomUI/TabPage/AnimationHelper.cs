/*
 * Factory methods that return ease-in-out power-eased animations, one for Thickness values and one
 * for doubles, running to a target value over a default of 200 milliseconds.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
namespace FENRARA.Frame.CustomUI.TabPage
{
    public class AnimationHelper
    {
        public static ThicknessAnimation CreateAnimation(Thickness thickness, double milliseconds = 200)
        {
            // Only a To value is set, so when applied the animation starts from the property's
            // current value.
            var dblAnimation = new ThicknessAnimation(thickness, new Duration(TimeSpan.FromMilliseconds(milliseconds)));
            dblAnimation.EasingFunction = new PowerEase()
            {
                EasingMode = EasingMode.EaseInOut
            };
            return dblAnimation;
        }

        public static DoubleAnimation CreateAnimation(double toValue, double milliseconds = 200)
        {
            var dblAnimation = new DoubleAnimation(toValue, new Duration(TimeSpan.FromMilliseconds(milliseconds)));
            dblAnimation.EasingFunction = new PowerEase()
            {
                EasingMode = EasingMode.EaseInOut
            };
            return dblAnimation;
        }
    }
}

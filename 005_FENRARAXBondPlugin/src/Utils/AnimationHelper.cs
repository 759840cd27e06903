/*
 * Builds WPF animations that carry a Thickness or a double to a target value, over 200 ms by
 * default, with ease-in-out power easing.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace FENRARA.XBond.Plugin.Utils
{
    public class AnimationHelper
    {
        /// <summary>
        /// No start value is set, so the animation begins from the property's current value.
        /// </summary>
        public static ThicknessAnimation CreateAnimation (Thickness thickness, double milliseconds=200) {
            return  new ThicknessAnimation(thickness, new Duration(TimeSpan.FromMilliseconds(milliseconds))) {
                EasingFunction = new PowerEase {EasingMode = EasingMode.EaseInOut}
            };
	    }
	
	    public static DoubleAnimation CreateAnimation (double toValue, double milliseconds = 200) {
            return  new DoubleAnimation(toValue, new Duration(TimeSpan.FromMilliseconds (milliseconds))) {
			    EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut }
		    };
	    }
    }
}

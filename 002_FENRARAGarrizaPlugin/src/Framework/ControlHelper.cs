/*
 * Declares attached properties that any DependencyObject can carry for styles and templates to
 * read: a corner radius, watermark text and foreground, and an icon. Each property has a static
 * Get and Set pair that only reads or writes the registered value. None has a change callback, so
 * setting one does nothing but store it.
 */
using System;
using System.Windows;

namespace FENRARA.Garriza.Plugin.Framework
{
    public class ControlHelper
    {
        public static CornerRadius GetCornerRadius(DependencyObject d)
        {
            // The cast holds because the property is registered as CornerRadius with
            // default(CornerRadius), so an element that never set it yields a radius of zero on
            // every corner.
            return (CornerRadius)d.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject d, CornerRadius radius)
        {
            d.SetValue(CornerRadiusProperty, radius);
        }

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ControlHelper),
            new UIPropertyMetadata(default(CornerRadius)));


        public static string GetWatermarkText(DependencyObject d)
        {
            // An element that never set it returns string.Empty from the registered default rather
            // than null.
            return (string)d.GetValue(WatermarkTextProperty);
        }

        public static void SetWatermarkText(DependencyObject d, string value)
        {
            d.SetValue(WatermarkTextProperty, value);
        }

        public static readonly DependencyProperty WatermarkTextProperty =
           DependencyProperty.RegisterAttached("WatermarkText", typeof(string), typeof(ControlHelper),
           new UIPropertyMetadata(string.Empty));


        /// <summary>
        /// Typed as Object, so a brush or any other value is accepted; an element that never set it
        /// returns null.
        /// </summary>
        public static Object GetWatermarkForeground(DependencyObject d)
        {
            return d.GetValue(WatermarkForegroundProperty);
        }

        public static void SetWatermarkForeground(DependencyObject d, Object value)
        {
            d.SetValue(WatermarkForegroundProperty, value);
        }

        public static readonly DependencyProperty WatermarkForegroundProperty =
          DependencyProperty.RegisterAttached("WatermarkForeground", typeof(Object), typeof(ControlHelper),
          new UIPropertyMetadata(null));


        /// <summary>
        /// Also typed as Object with a null default, so the value can be whatever the consuming
        /// template knows how to show.
        /// </summary>
        public static Object GetIcon(DependencyObject d)
        {
            return d.GetValue(IconProperty);
        }

        public static void SetIcon(DependencyObject d, Object value)
        {
            d.SetValue(IconProperty, value);
        }

        public static readonly DependencyProperty IconProperty =
          DependencyProperty.RegisterAttached("Icon", typeof(Object), typeof(ControlHelper),
          new UIPropertyMetadata(null));

    }
}

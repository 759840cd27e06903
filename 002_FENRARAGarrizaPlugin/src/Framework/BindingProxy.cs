/*
 * Holds one arbitrary value in the Data dependency property; deriving from Freezable lets an
 * instance kept in resources take part in bindings, so templates can reach a value bound outside
 * their tree.
 */
using System.Windows;

namespace FENRARA.Garriza.Plugin.Framework
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

    }
}

/*
 * Shows a LastExecutionViewModel and forwards the SecurtityID dependency property to it through
 * SetItemSource. The view model becomes DataContext on Initialized. Later changes go through the
 * property-changed callback, which ignores null and does nothing until that DataContext is in
 * place.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// LastExecution.xaml 的交互逻辑
    /// </summary>
    public partial class LastExecution : UserControl
    {
        public static readonly DependencyProperty SecurtityIDProperty = DependencyProperty.Register(
            "SecurtityID",
            typeof(string),
            typeof(LastExecution),
            new PropertyMetadata("",OnSecurtityIDPropertyChange));

        /// <summary>
        /// Created with the control, so each LastExecution owns its own view model.
        /// </summary>
        private LastExecutionViewModel _lastExecutionViewModel = new LastExecutionViewModel();

        public LastExecution()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is set as DataContext on Initialized, so a SecurtityID applied before
        /// that point is passed on here.
        /// </summary>
        private void MarketExecution_Initialized(object sender, EventArgs e)
        {
            this.DataContext = _lastExecutionViewModel;

            // The value-source check skips the registered default, so SetItemSource runs only for
            // a value actually assigned by markup, binding or code.
            if (SecurtityID != null
                && DependencyPropertyHelper.GetValueSource(this, SecurtityIDProperty).BaseValueSource != BaseValueSource.Default)
            {
                _lastExecutionViewModel.SetItemSource(SecurtityID);
            }
        }

        private static void OnSecurtityIDPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            // The cast relies on the callback being registered in this type's own property
            // metadata.
            var contol = (LastExecution)sender;

            if (contol.DataContext != null && contol.DataContext is LastExecutionViewModel)
            {
                ((LastExecutionViewModel)contol.DataContext).SetItemSource(args.NewValue.ToString());
            }
        }

        public string SecurtityID
        {
            get { return (string)GetValue(SecurtityIDProperty); }
            set { SetValue(SecurtityIDProperty, value); }
        }
    }
}

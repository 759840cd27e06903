/*
 * Draggable window that shows one ExecutionReport. The constructor that takes the order sets the
 * app icon, creates a VenuesLookViewModel as DataContext, and passes itself and the order to Init.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View
{
	/// <summary>
	/// VenuesLookView.xaml 的交互逻辑
	/// </summary>
	public partial class VenuesLookView : Window
	{
		private VenuesLookViewModel _venuesLookViewModel;

        /// <summary>
        /// This constructor creates no view model, so the window shows only what its XAML defines.
        /// </summary>
        public VenuesLookView()
        {
            InitializeComponent();
        }


        public VenuesLookView(FENRARA.Common.Model.Fix.Message.ExecutionReport order)
        {
			InitializeComponent();

			this.Icon = FENRARA.Frame.Utils.LocalEnv.ServerInfo.AppImage;
			_venuesLookViewModel = new VenuesLookViewModel();
			// DataContext is set before Init, so bindings already point at the view model while
			// Init fills it.
			this.DataContext = _venuesLookViewModel;
			_venuesLookViewModel.Init(this,order);
		}
		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove only works while the left mouse button is held, which this handler
			// guarantees.
			this.DragMove();
		}
	}
}

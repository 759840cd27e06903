/*
 * User control that creates and owns its RiskIndexViewModel, passes itself to Init and uses the
 * view model as DataContext. Changing the user combo box asks the view model to change its
 * subscriptions, and unloading clears it.
 */
using FENRARA.XBond.Plugin.ViewModel.Risk;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Risk
{
	/// <summary>
	/// RiskIndexView.xaml 的交互逻辑
	/// </summary>
	public partial class RiskIndexView : UserControl
	{
		private RiskIndexViewModel _riskIndexViewModel;
		public RiskIndexView()
		{
			InitializeComponent();
			_riskIndexViewModel = new RiskIndexViewModel();
			_riskIndexViewModel.Init(this);
			this.DataContext = _riskIndexViewModel;

			this.Unloaded += RiskIndexView_Unloaded;
		}

		private void RiskIndexView_Unloaded(object sender, RoutedEventArgs e)
        {
			// The handler removes itself, so Clear runs on the first unload only, even if the
			// control is later loaded and unloaded again.
			this.Unloaded -= RiskIndexView_Unloaded;
			if (_riskIndexViewModel != null) {
				_riskIndexViewModel.Clear();
			}
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// A click on the text toggles the combo box's drop-down, opening it when closed and
			// closing it when open.
			cbUser.IsDropDownOpen = !cbUser.IsDropDownOpen;
		}

		private void cbUserSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_riskIndexViewModel.ChangeSubscribe();
		}
	}
}

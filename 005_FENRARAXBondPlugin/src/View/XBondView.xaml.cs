/*
 * Host control implementing IContentInterface. Its Clear releases the view models behind two child
 * controls: bondList's view model is cleared and myTrading's is disposed. Each step runs only when
 * the child exists and its DataContext has the expected type, so any other DataContext is left
 * untouched.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Model;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
	/// <summary>
	/// XBondView.xaml 的交互逻辑
	/// </summary>
	public partial class XBondView : UserControl,IContentInterface
	{
		public XBondView()
		{
			InitializeComponent();
		}

		public void Clear()
		{
			if(bondList != null)
			{
				if (bondList.DataContext is BondListViewModel)
				{
					var viewmodel = ((BondListViewModel)bondList.DataContext);
					viewmodel.Clear();
				}
			}

			if (myTrading != null)
			{
				if (myTrading.DataContext is MyTraderViewModel)
				{
					var viewmodel = ((MyTraderViewModel)myTrading.DataContext);
					viewmodel.Dispose();
				}
			}
		}
	}
}

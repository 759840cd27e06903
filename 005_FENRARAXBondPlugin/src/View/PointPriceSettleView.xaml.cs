/*
 * Window that presents its content through a PointPriceSettleViewModel. The parameterless
 * constructor only loads the markup and sets the application icon, leaving no DataContext. The
 * three-argument constructor makes the view model the DataContext, then passes it the window, the
 * price text, the settlement text and the match parameters through Init.
 */
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.XBond.Plugin.ViewModel;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// PointPriceSettleView.xaml 的交互逻辑
    /// </summary>
    public partial class PointPriceSettleView : Window
    {
        PointPriceSettleViewModel _pointPriceSettleViewModel;
        public PointPriceSettleView()
        {
            InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }
       
        public PointPriceSettleView(string priceInfo, string settle, CustomeUI.PriceMatchParam priceMatchParam)
        {
            InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
            _pointPriceSettleViewModel = new PointPriceSettleViewModel();
            this.DataContext = _pointPriceSettleViewModel;
            _pointPriceSettleViewModel.Init(this, priceInfo, settle, priceMatchParam);
            
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

    }
}

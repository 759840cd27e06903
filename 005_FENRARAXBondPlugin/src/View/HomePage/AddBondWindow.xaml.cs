/*
 * Dialog for picking one bond: the search box reports its pick through bond_txt_AfterSearch, which
 * copies the bond's short name, ID and remaining time into public properties and decides whether
 * OK may be pressed. The caller reads Result after the window closes. Result is true only when OK
 * was clicked, and the copied properties then hold the last bond picked.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Input;
using FENRARA.Common.Model.Base;
using FENRARA.XBond.Plugin.View.Component;
using System;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// AddBondWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddBondWindow : WindowBase
    {
        public bool Result { get; private set; }

        public string symbol { get; private set; }
        public string securityID { get; private set; }
        public string remainingTime { get; set; }
        public AddBondWindow()
        {
            InitializeComponent();

            // Focus is queued at Background priority so it runs after the window has loaded and
            // laid out, when the inner search text box can take keyboard focus.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
              new Action(() =>
              {
                  Keyboard.Focus(bond_txt.SearchTermTextBox);
              }));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
            e.Handled = true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = true;
            this.Close();
            e.Handled = true;

        }

        private void bond_txt_AfterSearch(BondsInfoPo bond)
        {
            // A null bond is ignored, which leaves the previous pick, its properties and the OK
            // button state unchanged.
            if (bond != null)
            {
                symbol = bond.Short_Name;
                securityID = bond.Bond_ID;
                remainingTime = bond.RemaingingTime;
                // Both sides compare as strings, so this relies on Maturity_Date printing in the
                // same eight-digit year-month-day form; ordinal order then matches date order. A
                // maturity one day before the server date compares less, so the bond counts as
                // matured, while a maturity equal to the server date does not.
                if (DateTimeEx.ServerTime.ToString("yyyyMMdd").CompareTo(bond.Maturity_Date.ToString()) > 0)
				{
                    symbolTb.Text = bond.Short_Name;
                    // A matured bond disables OK; a later, unmatured pick re-enables it.
                    btnOK.IsEnabled = false;
                    MaturityPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    btnOK.IsEnabled = true;
                    MaturityPanel.Visibility = Visibility.Collapsed;
                }                
                btnOK.Focus();
            }
        }
    }
}

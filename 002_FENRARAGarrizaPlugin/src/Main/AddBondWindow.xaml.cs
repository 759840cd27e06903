/*
 * Dialog for adding a bond to a group. On first load the group combo box is filled from
 * HomePageDataHandler. A bond search sets symbol, securityID and remainingTime, and OK records the
 * chosen group and sets Result. A bond whose maturity date is before the server date disables OK,
 * so it cannot be confirmed.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using FENRARA.Common.Model.Base;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.Garriza.Plugin.Main {
	/// <summary>
	/// AddBondWindow.xaml 的交互逻辑
	/// </summary>
	public partial class AddBondWindow : WindowBase {
		
		public bool Result { get; private set; }

		public string symbol { get; private set; }

		public string securityID { get; private set; }

		public string remainingTime { get; set; }

		public string GroupName { get; private set; }

		private ObservableCollection<string> listGroup = new ObservableCollection<string>();

		public AddBondWindow() {
			InitializeComponent();
			this.uiCbbGroup.DataContext = listGroup;
			this.Loaded += AddBondWindow_Loaded;
		}

		/// <summary>
		/// Guards the Loaded handler so the group list is filled only once, even if Loaded fires
		/// again.
		/// </summary>
		bool isLoad = false;

		/// <summary>
		/// 数据加载
		/// </summary>
		private void AddBondWindow_Loaded(object sender, RoutedEventArgs e) {
			if (isLoad) {
				return;
			}
			isLoad = true;
			listGroup.Clear();
			foreach (var item in HomePageDataHandler.GetGroupNameList()) {
				listGroup.Add(item);
			}
			// Selects the first group. With no groups the selection stays empty, and OK will not
			// close the window.
			uiCbbGroup.SelectedIndex = 0;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e) {
			this.Result = false;
			this.Close();
			e.Handled = true;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e) {
			// An empty group name keeps the window open with Result false.
			GroupName = uiCbbGroup.Text;
			if (string.IsNullOrEmpty(GroupName)) {
				e.Handled = true;
				return;
			}
			this.Result = true;
			this.Close();
			e.Handled = true;
		}

		//获取债券选择
		private void bond_txt_AfterSearch(BondsInfoPo bond) {
			if (bond != null) {
				this.symbol = bond.Short_Name;
				this.securityID = bond.Bond_ID;
				this.remainingTime = bond.RemaingingTime;
				//添加判断债券到期日添加隐藏显示
				DateTime bondServiceTime = DateTimeEx.ServerTime;
				// Compares the server date, formatted as a yyyyMMdd string, with the maturity
				// date's text. This needs Maturity_Date to print in the same eight-digit form. A
				// bond maturing on the server date compares equal and stays selectable.
				if(bondServiceTime.ToString("yyyyMMdd").CompareTo(bond.Maturity_Date.ToString()) > 0) {
					this.symbolTb.Text = bond.Short_Name;
					this.btnOK.IsEnabled = false;
					this.MaturityPanel.Visibility = Visibility.Visible;
				} else {
					this.btnOK.IsEnabled = true;
					this.MaturityPanel.Visibility = Visibility.Collapsed;
				}
				this.btnOK.Focus();
			}
		}

	}
}

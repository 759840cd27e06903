/*
 * Dialog for picking one of the groups passed to InitGroup. OK with non-empty combo text sets
 * Result and GroupName and closes. Cancel closes with Result false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using FENRARA.Common.Model.Base;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.Garriza.Plugin.Main {
	/// <summary>
	/// ChoiceGroupWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ChoiceGroupWindow : WindowBase {
		
		public bool Result { get; private set; }
		public string GroupName { get; private set; }

		private ObservableCollection<string> listGroup = new ObservableCollection<string>();

		public ChoiceGroupWindow() {
			InitializeComponent();
			this.uiCbbGroup.DataContext = listGroup;
		}

		/// <summary>
		/// Appends to the existing items, so calling it twice lists every group twice, and a null
		/// list throws. Index 0 selects the first group, or nothing when the list is empty, which
		/// leaves OK unable to close the window.
		/// </summary>
		public void InitGroup(List<string> list) {
			foreach (var group in list) {
				listGroup.Add(group);
			}
			this.uiCbbGroup.SelectedIndex = 0;
		}



		private void btnCancel_Click(object sender, RoutedEventArgs e) {
			this.Result = false;
			this.Close();
			e.Handled = true;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e) {
			GroupName = uiCbbGroup.Text;
			if (string.IsNullOrEmpty(GroupName)) {
				e.Handled = true;
				return;
			}
			this.Result = true;
			this.Close();
			e.Handled = true;
		}
	}
}

/*
 * Dialog that asks for a new group name. OK with a non-empty name sets Result and GroupName and
 * closes. An empty name shows an error that clears on the next edit.
 */
using FENRARA.XBond.Plugin.View.Component;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.Main {

	public partial class AddGroupWindow : WindowBase {

		/// <summary>
		/// Read by the caller after close. Cancel leaves it false.
		/// </summary>
		public bool Result { get; private set; }
		public string GroupName { get; private set; }
		public AddGroupWindow() {
			InitializeComponent();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e) {
			this.Result = false;
			this.Close();
			e.Handled = true;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e) {
			GroupName = groupname_txt.Text;
			if (string.IsNullOrEmpty(GroupName)) {
				error_tb.Text = "分组名称不能为空";
				e.Handled = true;
				return;
			}
			this.Result = true;
			this.Close();
			e.Handled = true;
		}

		private void groupname_txt_TextChanged(object sender, TextChangedEventArgs e) {
			error_tb.Text = string.Empty;
		}

	}
}

/*
 * Dialog that asks for a new group name and closes with Result true only when the name is
 * non-empty and HomePageDataHandler does not already know it. When a name is rejected, the window
 * stays open and shows the reason in error_tb, and the next edit to the text clears it.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// AddGroupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupWindow : FENRARA.XBond.Plugin.View.Component.WindowBase
    {
        public bool Result { get;private set; }
        public string GroupName { get;private set; }

        public AddGroupWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
            e.Handled = true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // GroupName is set before validation, so after a rejected attempt it holds the
            // rejected text even though Result stays false.
            this.GroupName = groupname_txt.Text;
            // Only null or empty text is rejected here, so a name made only of spaces passes this
            // check.
            if (string.IsNullOrEmpty(GroupName)) {
                error_tb.Text = "分组名称不能为空";
                e.Handled = true;
                return;
            }
            if (HomePageDataHandler.IsGroupNameExist(GroupName))
            {
                error_tb.Text = "分组名称已存在";
                e.Handled = true;
                return;
            }

            this.Result = true;
            this.Close();
            e.Handled = true;
        }

        private void groupname_txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            error_tb.Text = string.Empty;
        }
    }
}

/*
 * Code-behind for a ListBox that, once initialized, uses its own BackLogListBoxViewModel as data
 * context and calls Init on it, so bindings resolve against that model.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// BackLogListBox.xaml 的交互逻辑
    /// </summary>
    public partial class BackLogListBox : ListBox
    {
        BackLogListBoxViewModel viewModel = new BackLogListBoxViewModel();
        public BackLogListBox()
        {
            InitializeComponent();
        }

        private void ListBox_Initialized(object sender, EventArgs e)
        {
            this.DataContext = viewModel;
            viewModel.Init();
            
        }
    }
}

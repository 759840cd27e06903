/*
 * Code-behind for a filter panel user control: the constructor builds the content defined in the
 * matching XAML, and the toggle button and list box events declared there are routed to the
 * handlers below by the names that XAML gives them.
 */
using Ats.Foundation.Message;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BookStateFilterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BookStateFilterPanel : UserControl
    {       

        /// <summary>
        /// InitializeComponent must run before any named element from the XAML is touched, since
        /// those fields are only assigned there.
        /// </summary>
        public BookStateFilterPanel()
        {
            InitializeComponent();
        }

        private void ShowAll_ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
           
        }

        private void ShowAll_ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
          
        }

        private void ShowAll_ToggleButton_Click(object sender, RoutedEventArgs e)
        {
         
        }

        private void BookStateListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}

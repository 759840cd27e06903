/*
 * Dialog that lets the user put a security into favorite groups and add new groups. It creates its
 * own AddFavoritesViewModel and makes it the DataContext, and the SecurityID and SecurityName
 * dependency properties push each non-empty value into that view model. The OK handler checks the
 * view model's groups for changes, applies them through ChangeGroupBonds, and records the outcome
 * in the public DialogResult2 field before closing.
 */
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// AddFavoritesView.xaml 的交互逻辑
    /// </summary>
    public partial class AddFavoritesView : FENRARA.XBond.Plugin.View.Component.WindowBase
    {
        public string SecurityID
        {
            get { return (string)GetValue(SecurityIDProperty); }
            set { SetValue(SecurityIDProperty, value); }
        }
        /// <summary>
        /// Registered with an empty-string default; changes reach the view model only through
        /// OnSecurityIDChanged.
        /// </summary>
        public static readonly DependencyProperty SecurityIDProperty =  DependencyProperty.Register("SecurityID", typeof(string), typeof(AddFavoritesView),
            new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnSecurityIDChanged)));

        public string SecurityName
        {
            get { return (string)GetValue(SecurityNameProperty); }
            set { SetValue(SecurityNameProperty, value); }
        }
        public static readonly DependencyProperty SecurityNameProperty = DependencyProperty.Register("SecurityName", typeof(string), typeof(AddFavoritesView),
            new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnSecurityNameChanged)));

        /// <summary>
        /// Forwards the new value only when it is non-null and non-empty and the DataContext is an
        /// AddFavoritesViewModel, so setting the property to empty leaves the view model's previous
        /// ID in place.
        /// </summary>
        private static void OnSecurityIDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue.ToString().Length > 0 && d != null && d is AddFavoritesView)
            {
                var view = d as AddFavoritesView;
                if (view.DataContext != null && view.DataContext is AddFavoritesViewModel)
                {
                    (view.DataContext as AddFavoritesViewModel).SecurityID = e.NewValue.ToString();
                }
            }
        }

        /// <summary>
        /// Same forwarding rule as the ID callback, applied to the name.
        /// </summary>
        private static void OnSecurityNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue.ToString().Length > 0 && d != null && d is AddFavoritesView)
            {
                var view = d as AddFavoritesView;
                if (view.DataContext != null && view.DataContext is AddFavoritesViewModel)
                {
                    (view.DataContext as AddFavoritesViewModel).SecurityName = e.NewValue.ToString();
                }
            }
        }

        /// <summary>
        /// Created with the view, so the DataContext is already in place when property values set
        /// after construction are forwarded.
        /// </summary>
        private AddFavoritesViewModel viewModel = new AddFavoritesViewModel();
        /// <summary>
        /// Outcome read after the window closes; it stays false on Cancel, on the no-change path,
        /// and when the window is closed without the OK button.
        /// </summary>
        public bool DialogResult2 = false;
        public AddFavoritesView()
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        

        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            HomePage.AddGroupWindow addGroupWindow = new HomePage.AddGroupWindow();
            addGroupWindow.Owner = this;
            // ShowDialog blocks until the group window closes, so Result and GroupName are read
            // only after the user finishes.
            addGroupWindow.ShowDialog();
            if (addGroupWindow.Result)
            {
                if (addGroupWindow.Result)
                {
                    HomePageDataHandler.AddGroup(addGroupWindow.GroupName);
                }
            }
        }

        

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // If no group has isChanged set, nothing is applied and the dialog closes with
            // DialogResult2 false.
            bool noGroupChanged = true;
            foreach (var item in viewModel.GroupsList)
            {
                if (item.isChanged == true)
                {
                    noGroupChanged = false;
                    break;
                }
            }
            if (noGroupChanged)
            {
                DialogResult2 = false;
                Close();
                return;
            }
            viewModel.ChangeGroupBonds();
            // When isCheck is set, the result is true only if no group remains checked: two groups
            // with one still checked give false, and none checked gives true. Without isCheck the
            // result is true.
            if (viewModel.isCheck)
            {
                bool isExit = false;
                foreach (var item in viewModel.GroupsList)
                {
                    if (item.IsChecked == true)
                    {
                        isExit = true;
                        DialogResult2 = false;
                        break;
                    }
                }
                if (isExit == false)
                {
                    DialogResult2 = true;
                }
            }
            else
            {
                DialogResult2 = true;
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult2 = false;
            Close();
        }
    }
}

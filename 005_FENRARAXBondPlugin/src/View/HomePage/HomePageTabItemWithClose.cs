using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// A group tab of HomePageTabControl. The close button (PART_Close) asks TabItemClosedFunc and
    /// removes the tab when it returns true, then TabItemUpdateAct resends the remaining order; a
    /// double click edits the header, and a new header is passed to TabItemOnHeaderChangeAct.
    /// </summary>
    public class HomePageTabItemWithClose : TabItem
    {
        public Func<HomePageTabItemWithClose, bool> TabItemClosedFunc { get; set; }
        public Action TabItemUpdateAct { get; set; }
        public Action<HomePageTabItemWithClose, object> TabItemOnHeaderChangeAct { get; set; }
        public HomePageTabPanel TabPanel { get; set; }

        private Button _closeButton;

        public HomePageTabItemWithClose()
        {
            // The control's TabItem style (with PART_Close) is keyed by TabItem, not by this type.
            SetResourceReference(StyleProperty, typeof(TabItem));
        }

        public override void OnApplyTemplate()
        {
            if (_closeButton != null)
            {
                _closeButton.Click -= CloseButton_Click;
            }
            base.OnApplyTemplate();
            _closeButton = GetTemplateChild("PART_Close") as Button;
            if (_closeButton != null)
            {
                _closeButton.Click += CloseButton_Click;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (TabItemClosedFunc != null && TabItemClosedFunc(this))
            {
                var owner = ItemsControl.ItemsControlFromItemContainer(this);
                owner?.Items.Remove(this);
                TabItemUpdateAct?.Invoke();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (Header is string name)
            {
                var box = new TextBox { Text = name, MinWidth = 60 };
                box.KeyDown += (s, a) =>
                {
                    if (a.Key == Key.Enter) { Header = box.Text; }
                    else if (a.Key == Key.Escape) { Header = name; }
                };
                box.LostFocus += (s, a) => { if (Header == box) Header = box.Text; };
                Header = box;
                box.Focus();
                box.SelectAll();
            }
        }

        protected override void OnHeaderChanged(object oldHeader, object newHeader)
        {
            base.OnHeaderChanged(oldHeader, newHeader);
            if (oldHeader != null && newHeader is string)
            {
                TabItemOnHeaderChangeAct?.Invoke(this, newHeader);
            }
        }
    }
}

// Stand-in for the updater library's prompt (MDT.Tools.Wpf.AutoUpdater.DiyMessageBox): a plain
// OK/Cancel window asking whether to update now; ForceChange makes the update compulsory.
using System.Windows;
using System.Windows.Controls;

namespace MDT.Tools.Wpf.AutoUpdater
{
    public class DiyMessageBox
    {
        public enum ResultBox
        {
            OK,
            Cancel
        }

        public class MessageBoxOkCancel : Window
        {
            public ResultBox resultBox = ResultBox.Cancel;

            private readonly TextBlock text = new TextBlock { Text = "发现新版本，是否立即更新？", Margin = new Thickness(20), TextWrapping = TextWrapping.Wrap };

            private readonly Button cancel = new Button { Content = "取消", Width = 70, Margin = new Thickness(5) };

            public MessageBoxOkCancel()
            {
                Title = "更新";
                Width = 320;
                SizeToContent = SizeToContent.Height;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                var ok = new Button { Content = "确定", Width = 70, Margin = new Thickness(5) };
                ok.Click += (s, e) => { resultBox = ResultBox.OK; Close(); };
                cancel.Click += (s, e) => { resultBox = ResultBox.Cancel; Close(); };
                var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                buttons.Children.Add(ok);
                buttons.Children.Add(cancel);
                var panel = new StackPanel();
                panel.Children.Add(text);
                panel.Children.Add(buttons);
                Content = panel;
            }

            /// <summary>The installed version is below the minimum: the update cannot be declined.</summary>
            public void ForceChange()
            {
                text.Text = "当前版本过低，必须更新后才能使用。";
                cancel.Visibility = Visibility.Collapsed;
            }
        }
    }
}

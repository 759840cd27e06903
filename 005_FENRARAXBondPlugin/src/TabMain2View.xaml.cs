/*
 * Hosts a main view beside an optional message panel in a grid with three columns. The constructor
 * shrinks columns 1 and 2 to zero width. OpenMsgUI adds a MsgUI and widens them to a 4-unit column
 * and a star column, and RemoveMsgUI clears the panel and shrinks them again. When the MsgUI
 * closes, OnEventClose is raised with false before the panel is removed. The expand button
 * switches column 2 between a 38-unit strip showing gridInfo and a star width showing the
 * messages.
 */
namespace FENRARA.XBond.Plugin
{
    using FENRARA.XBond.Plugin.CustomUI;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// TabMain2View.xaml 的交互逻辑
    /// </summary>
    public partial class TabMain2View : UserControl
    {
        /// <summary>
        /// True means the next click narrows the panel; the click handler flips it after each
        /// click.
        /// </summary>
        bool isExpand = true;
        public TabMain2View()
        {
            InitializeComponent();
            // Columns 1 and 2 start at zero width so only the main view shows until OpenMsgUI
            // runs.
            uiGridTop.ColumnDefinitions[1].Width = new GridLength(0);
            uiGridTop.ColumnDefinitions[2].Width = new GridLength(0);
        }

        public void OpenMsgUI()
        {
            MsgUI uiMsg = new MsgUI();
            uiMsg.Init(true, false);
            uiMsg.OnEventClose += new Action<bool>(MsgUI_OnEventClose);
            gridMsg.Children.Add(uiMsg);
            uiGridTop.ColumnDefinitions[1].Width = new GridLength(4);
            uiGridTop.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
        }

        public event Action<bool> OnEventClose;

        public void RemoveMsgUI()
        {
            gridMsg.Children.Clear();
            uiGridTop.ColumnDefinitions[1].Width = new GridLength(0);
            uiGridTop.ColumnDefinitions[2].Width = new GridLength(0);
        }

        private void MsgUI_OnEventClose(bool obj)
        {
            // Listeners are notified before the panel is cleared; HistoryPlugin uses this to reset
            // its isOpenMsgUI flag.
            OnEventClose?.Invoke(false);
            RemoveMsgUI();
        }

        public void AddMain(UIElement view)
        {
            gridMain.Children.Add(view);
        }

        public void ClearUI()
        {
            gridMain.Children.Clear();
        }

        public object GetMainUI()
        {
            // Returns the first child only; throws when gridMain is empty, as before AddMain or
            // after ClearUI.
            return gridMain.Children[0];
        }

        private void btnExpandItem_Click(object sender, RoutedEventArgs e)
        {
            // The frame's style dictionary is loaded from its pack URI again on every click.
            ResourceDictionary dictionary = new ResourceDictionary() { Source = new Uri("pack://application:,,,/FENRARA.Frame;component/Resources/StyleDict.xaml", UriKind.RelativeOrAbsolute) };
            Style style = null;
            string str = "";
            if (isExpand)
            {
                uiGridTop.ColumnDefinitions[2].Width = new GridLength(38);
                style = dictionary["ButtonStyleExpand"] as Style;
                str = "‹";
                gridInfo.Visibility = Visibility.Visible;
                gridMsg.Visibility = Visibility.Collapsed;
            }
            else
            {
                uiGridTop.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                style = dictionary["ButtonStyleNoExpand"] as Style;
                str = "›";
                gridInfo.Visibility = Visibility.Collapsed;
                gridMsg.Visibility = Visibility.Visible;
            }
            btnExpandItem.Content = str;
            btnExpandItem.Style = style;
            isExpand = !isExpand;
        }
    }
}

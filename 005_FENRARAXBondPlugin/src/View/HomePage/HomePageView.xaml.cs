/*
 * Builds the home page's group tabs when the control initializes and fills each tab with a
 * favorite-bonds list only when that tab is first selected. Initialization requests the groups,
 * adds a closable tab per group, skips those with action 3, selects the first tab and then raises
 * the static IsInited flag. The selection handler reads the group back from the tab's Tag.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Linq;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// HomePageView.xaml 的交互逻辑
    /// </summary>
    public partial class HomePageView : UserControl
    {
        /// <summary>
        /// Static and volatile, so one flag is shared by every instance and read across threads; it
        /// is set even when no groups came back.
        /// </summary>
        public static volatile bool IsInited = false;

        public HomePageView()
        {
            InitializeComponent();
        }

        private void HomePageView_Initialized(object sender, EventArgs e)
        {
            //主页分组
            var homeGroups = HomePageDataHandler.RequestGroups(false);
            if (homeGroups != null && homeGroups.Count() > 0)
            {
                foreach (var item in homeGroups)
                {
                    if (item.Value.action == 3)//已删除的分组
                    {
                        continue;
                    }
                    GroupTabControl.AddGroupTabItem(item.Value, false);
                }

                // Runs only when groups exist.
                GroupTabControl.SelectedIndex = 0;
            }
            IsInited = true;
        }

        private void GroupTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.GroupTabControl.SelectedItem != null && this.GroupTabControl.SelectedItem is HomePageTabItemWithClose)
            {
                var item = this.GroupTabControl.SelectedItem as HomePageTabItemWithClose;
                var group = item.Tag as HomeGroupInfo;
                LogHandler.Info($"--------click tab1 {group?.groupname}:{group?.id}:{item.IsVisible}");
                // An empty Content marks a tab never opened, so the list box is built once per tab
                // and reused on later visits.
                if (item.Content == null && item.Tag != null && item.Tag is HomeGroupInfo)
                {
                    LogHandler.Info($"--------{DateTime.Now}--:GroupTabControl_SelectionChanged");
                    var itemTag = item.Tag as HomeGroupInfo;
                    LogHandler.Info("--------click tab " + itemTag.groupname);
                    var listBox = new FavoriteBondsListBox();
                    // Content is assigned before Init, so the tab shows the list while it loads
                    // its data.
                    item.Content = listBox;
                    listBox.Init(itemTag);
                }
            }
        }
    }
}

/*
 * Opens WPF tabs in the application's shared tab panel while avoiding duplicates by header text.
 * OpenTabPage calls IsExistTabItem, which selects an existing tab whose header text matches, and
 * adds and selects a new TabItem only when that returns false.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.Utils
{
    using FENRARA.Frame.Common;

    public class TabPageHelper
    {
        /// <summary>
        /// header must be non-null because its text serves as the tab's identity; content and tag
        /// are stored on the new tab as given.
        /// </summary>
        public static void OpenTabPage(object header, object userControl, object tag)
        {
            //判断选项卡是否存在，存在就设置为当前选项卡
            if (IsExistTabItem(header.ToString()))
            {
                return;
            }

            //实例化一个选项卡
            TabItem item = new TabItem();
            item.Header = header;
            item.Content = userControl;
            item.Tag = tag;
            item.IsSelected = true;

            //把实例化的选项卡，添加到选项卡容器中
            AppUtils.Application.Panel.Items.Add(item);
        }

        public static bool IsExistTabItem(string tagHeader)
        {
            bool boolresult = false;
            TabItem tabItemCurrent = (TabItem)AppUtils.Application.Panel.SelectedItem;

            // With nothing selected this returns false without scanning, so OpenTabPage adds a tab
            // even if one with that header exists. A matching selected tab returns true with no
            // change.
            if (tagHeader != null && tabItemCurrent != null)
            {
                //判断当前HEAD是否与选择的项一致
                if (!tabItemCurrent.Header.ToString().Equals(tagHeader))
                {
                    //判断是否为已存在项，存在就跳转到已存在项
                    foreach (TabItem tabItem in AppUtils.Application.Panel.Items)
                    {
                        if (tabItem.Header.ToString().Equals(tagHeader))
                        {
                            AppUtils.Application.Panel.SelectedItem = tabItem;
                            boolresult = true;
                            break;
                        }
                    }
                }
                else
                {
                    boolresult = true;
                }
            }
            return boolresult;
        }
    }

}

using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// Header panel of HomePageTabControl (PART_HeaderPanel, the items host): the group tabs in one
    /// row; each tab keeps a reference to it (HomePageTabItemWithClose.TabPanel).
    /// </summary>
    public class HomePageTabPanel : TabPanel
    {
    }
}

using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// Header panel of HomePageTabControl (PART_HeaderPanel): hosts the group tabs in one row.
    /// </summary>
    public class HomePageTabPanel : TabPanel
    {
        public HomePageTabPanel()
        {
            IsItemsHost = true;
        }
    }
}

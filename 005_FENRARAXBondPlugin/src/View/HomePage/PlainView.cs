using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// The card view of FavoriteBondsListBox: a ListView view without columns, so each bond is
    /// drawn by the ItemTemplate alone.
    /// </summary>
    public class PlainView : ViewBase
    {
    }
}

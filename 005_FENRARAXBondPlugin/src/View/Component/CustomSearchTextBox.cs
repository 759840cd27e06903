namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// The bond search box (SearchText, AfterSearch) under the name some views use.
    /// </summary>
    public class CustomSearchTextBox : SearchTextBox
    {
    }
}

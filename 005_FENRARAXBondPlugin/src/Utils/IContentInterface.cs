namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// A tab's main view that can drop what it shows.
    /// </summary>
    public interface IContentInterface
    {
        void Clear();
    }
}

namespace FENRARA.Common.Utils
{
    /// <summary>
    /// Sort direction of a list column; None (the default) is unsorted.
    /// </summary>
    public enum MyListSortDirection
    {
        None,
        Ascending,
        Descending
    }
}

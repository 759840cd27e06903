namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// Package-state choices of the book list: ALL sends no state, INCOMPLETE and COMPLETE filter
    /// the loaded rows locally (see BookListViewModel.FilterData).
    /// </summary>
    public enum QueryExecTypeEnum
    {
        ALL,
        INCOMPLETE,
        COMPLETE
    }

    /// <summary>
    /// Which request field the search text fills (see BookListViewModel.GetSearchTextByFilterType).
    /// </summary>
    public enum SearchTextFilterTypeEnum
    {
        BlockNum,
        ExeID,
        Side,
        SecurityID,
        UserName
    }

    public static class CommonConstant
    {
        /// <summary>
        /// Terminal code of a package entered by hand (线下补录), as sent by the terminal filter.
        /// </summary>
        public const string TERMINAL_OFFLINE = "2";
    }
}

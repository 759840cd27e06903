namespace FENRARA.XBond.Plugin.ViewModel.Data
{
    /// <summary>
    /// One entry of the backlog list: the message text, its time, and an optional status with its
    /// description.
    /// </summary>
    public class BackLogItem
    {
        public string Message { get; set; }
        public string LogTime { get; set; }
        public string Status { get; set; }
        public string StatusDescritption { get; set; }
    }
}

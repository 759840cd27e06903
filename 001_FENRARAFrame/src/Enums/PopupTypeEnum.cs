namespace FENRARA.Frame.Enums
{
    /// <summary>
    /// Which of my-trading's lists a full-screen popup shows.
    /// </summary>
    public enum PopupTypeEnum
    {
        MyOrders,
        MyExecutions,
        MyCancelOrders
    }
}

namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// A group chat quote message (fenrara.qq.msg., fenrara.wx.msg.); also sent to be recognised. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class StcQuoteMessage
    {
    }
}

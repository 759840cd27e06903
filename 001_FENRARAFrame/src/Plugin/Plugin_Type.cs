namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件类型: the keys of the data plug-ins (1 CRM插件, 2 基础数据插件).
    /// </summary>
    public enum Plugin_Type
    {
        CRM = 1,
        BaseData = 2
    }
}

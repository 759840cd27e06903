namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// The market logo of a quote's source, as FENRARA.Common's converter gives it (no logos are
    /// shipped, so no image).
    /// </summary>
    public class SourceToImageConverter : FENRARA.WpfUtils.SourceToImageConverter
    {
        public static new readonly SourceToImageConverter Instance = new SourceToImageConverter();
    }
}

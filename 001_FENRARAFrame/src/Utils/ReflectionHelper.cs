namespace FENRARA.Frame.Utils
{
    public class ReflectionHelper
    {
        /// <summary>The frame assembly's version, e.g. "1.0.0.0".</summary>
        public static string GetFrameVersion()
        {
            return typeof(ReflectionHelper).Assembly.GetName().Version.ToString();
        }
    }
}

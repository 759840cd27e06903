using System.IO;

namespace FENRARA.Frame.Utils
{
    public class FileHelper
    {
        /// <summary>Creates the folder a file path lies in, if it is missing.</summary>
        public static void CreateDirectory(string filePath)
        {
            string folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}

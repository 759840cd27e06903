using System;
using System.Text;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// Puts one copy on the clipboard in two formats: HTML (CF_HTML, keeps colours when pasted
    /// into Excel) and plain tab-separated text.
    /// </summary>
    public static class ClipboardHelper
    {
        private const string Header = "Version:0.9\r\nStartHTML:{0:0000000000}\r\nEndHTML:{1:0000000000}\r\nStartFragment:{2:0000000000}\r\nEndFragment:{3:0000000000}\r\n";
        private const string StartFragment = "<!--StartFragment-->";
        private const string EndFragment = "<!--EndFragment-->";

        public static void CopyToClipboard(string html, string plainText)
        {
            var dataObject = new DataObject();
            dataObject.SetData(DataFormats.Html, GetHtmlDataString(html));
            dataObject.SetData(DataFormats.Text, plainText);
            dataObject.SetData(DataFormats.UnicodeText, plainText);
            Clipboard.SetDataObject(dataObject, true);
        }

        /// <summary>
        /// CF_HTML: a header whose offsets count UTF-8 bytes, then the fragment in html/body.
        /// </summary>
        public static string GetHtmlDataString(string html)
        {
            string headerSample = string.Format(Header, 0, 0, 0, 0);
            var sb = new StringBuilder();
            sb.Append("<html><body>").Append(StartFragment);
            int fragmentStart = headerSample.Length + Encoding.UTF8.GetByteCount(sb.ToString());
            sb.Append(html);
            int fragmentEnd = headerSample.Length + Encoding.UTF8.GetByteCount(sb.ToString());
            sb.Append(EndFragment).Append("</body></html>");
            int htmlEnd = headerSample.Length + Encoding.UTF8.GetByteCount(sb.ToString());
            return string.Format(Header, headerSample.Length, htmlEnd, fragmentStart, fragmentEnd) + sb;
        }
    }
}

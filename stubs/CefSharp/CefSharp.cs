// Stand-in for CefSharp (the Chromium browser control, CefSharp / CefSharp.Wpf / CefSharp.Fluent), which
// is not served here. A plain stand-in with only the members the plug-ins call: ChromiumWebBrowser is a
// WPF control that keeps its Address, settings, download handler and registered script objects, but
// renders nothing, loads no page and so never raises FrameLoadEnd; scripts given to a frame are not run.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp
{
    /// <summary>Global CefSharp settings.</summary>
    public static class CefSharpSettings
    {
        public static bool WcfEnabled { get; set; }
    }

    /// <summary>Global entry points.</summary>
    public static class Cef
    {
        private static readonly ICookieManager cookieManager = new CookieManager();

        public static ICookieManager GetGlobalCookieManager(object callback = null)
        {
            return cookieManager;
        }
    }

    public interface ICookieManager
    {
        bool DeleteCookies(string url = null, string name = null, object callback = null);
    }

    internal class CookieManager : ICookieManager
    {
        // No page is ever loaded, so there are no cookies to delete.
        public bool DeleteCookies(string url = null, string name = null, object callback = null)
        {
            return true;
        }
    }

    /// <summary>Browser settings: the font families the views set.</summary>
    public class BrowserSettings
    {
        public BrowserSettings(bool autoDispose = false)
        {
        }

        public string StandardFontFamily { get; set; }
        public string SansSerifFontFamily { get; set; }
        public string SerifFontFamily { get; set; }
        public string FantasyFontFamily { get; set; }
        public string FixedFontFamily { get; set; }
        public string CursiveFontFamily { get; set; }
    }

    /// <summary>The result of a script evaluation.</summary>
    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    /// <summary>A frame of a page.</summary>
    public interface IFrame
    {
        bool IsMain { get; }
        Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null, bool useImmediatelyInvokedFuncExpression = false);
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    /// <summary>The main frame of the stand-in browser: scripts are not run (no renderer).</summary>
    internal class Frame : IFrame
    {
        public bool IsMain { get { return true; } }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null, bool useImmediatelyInvokedFuncExpression = false)
        {
            // Gives an already finished response with Success false instead of running the script,
            // unlike CefSharp, which evaluates it in the page, so callers here only ever reach
            // their failure branch.
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "no renderer" });
        }

        /// <summary>
        /// Empty body: the code is dropped, whereas CefSharp sends it to the renderer to run.
        /// </summary>
        public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
        {
        }
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        IFrame FocusedFrame { get; }
    }

    internal class Browser : IBrowser
    {
        private readonly Frame frame = new Frame();
        public IFrame MainFrame { get { return frame; } }
        public IFrame FocusedFrame { get { return frame; } }
    }

    /// <summary>Raised when a frame has loaded (never raised by the stand-in).</summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode)
        {
            Browser = browser;
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
        public int HttpStatusCode { get; private set; }
    }

    /// <summary>Objects exposed to page script by name.</summary>
    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false, object options = null);
        bool IsBound(string name);
    }

    internal class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false, object options = null)
        {
            // The isAsync and options arguments are ignored, and a name registered again
            // overwrites the old object, whereas CefSharp binds according to isAsync and throws on
            // a name already bound.
            objects[name] = objectToBind;
        }

        public bool IsBound(string name)
        {
            return objects.ContainsKey(name);
        }
    }

    public interface IWebBrowser : IDisposable
    {
        string Address { get; set; }
        bool IsDisposed { get; }
        IJavascriptObjectRepository JavascriptObjectRepository { get; }
        IDownloadHandler DownloadHandler { get; set; }
        event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        IBrowser GetBrowser();
    }

    /// <summary>Extension methods CefSharp offers on every browser.</summary>
    public static class WebBrowserExtensions
    {
        public static IFrame GetFocusedFrame(this IWebBrowser browser)
        {
            return browser.GetBrowser().FocusedFrame;
        }

        /// <summary>
        /// Empty body: no DevTools window opens, unlike CefSharp.
        /// </summary>
        public static void ShowDevTools(this IWebBrowser browser)
        {
        }

        /// <summary>
        /// Empty body: nothing is reloaded, unlike CefSharp, which reloads the current page.
        /// </summary>
        public static void Reload(this IWebBrowser browser, bool ignoreCache = false)
        {
        }
    }

    /// <summary>A download in progress.</summary>
    public class DownloadItem
    {
        public string Url { get; set; }
        public string SuggestedFileName { get; set; }
        public string FullPath { get; set; }
        public bool IsComplete { get; set; }
    }

    public interface IBeforeDownloadCallback
    {
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback
    {
        void Cancel();
    }

    public interface IDownloadHandler
    {
    }
}

namespace CefSharp.Fluent
{
    public delegate bool CanDownloadDelegate(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod);
    public delegate void OnBeforeDownloadDelegate(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
    public delegate void OnDownloadUpdatedDelegate(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);

    /// <summary>A download handler built from delegates.</summary>
    public class DownloadHandler : IDownloadHandler
    {
        internal CanDownloadDelegate canDownload;
        internal OnBeforeDownloadDelegate onBeforeDownload;
        internal OnDownloadUpdatedDelegate onDownloadUpdated;

        public static DownloadHandlerBuilder Create()
        {
            return new DownloadHandlerBuilder();
        }
    }

    public class DownloadHandlerBuilder
    {
        private readonly DownloadHandler handler = new DownloadHandler();

        public DownloadHandlerBuilder CanDownload(CanDownloadDelegate action)
        {
            handler.canDownload = action;
            return this;
        }

        public DownloadHandlerBuilder OnBeforeDownload(OnBeforeDownloadDelegate action)
        {
            handler.onBeforeDownload = action;
            return this;
        }

        public DownloadHandlerBuilder OnDownloadUpdated(OnDownloadUpdatedDelegate action)
        {
            handler.onDownloadUpdated = action;
            return this;
        }

        public IDownloadHandler Build()
        {
            return handler;
        }
    }
}

namespace CefSharp.Wpf
{
    /// <summary>
    /// The browser control: keeps Address and the rest, shows nothing (no Chromium renderer here).
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));

        private readonly Browser browser = new Browser();
        private readonly JavascriptObjectRepository repository = new JavascriptObjectRepository();

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public BrowserSettings BrowserSettings { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public IJavascriptObjectRepository JavascriptObjectRepository { get { return repository; } }

        public bool IsDisposed { get; private set; }

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IBrowser GetBrowser()
        {
            return browser;
        }

        public void Dispose()
        {
            // Only sets the flag, whereas CefSharp's Dispose also releases the underlying browser.
            IsDisposed = true;
        }
    }
}

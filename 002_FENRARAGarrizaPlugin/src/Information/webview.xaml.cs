/*
 * Hosts a CefSharp Chromium browser pointed straight at the Url passed to the constructor. It has
 * the same JsObj bridge, load tracking, download handling and clear-callback reload as
 * InformationView. The nested getWinFormData marks the view loaded when the main frame finishes,
 * and openNewsItem and openNewsItem2 then deliver custom DOM events to the page. Bridge calls that
 * open tabs look for an InformationView or HomeClientView inside the matching tab, not for a
 * WebView.
 */
using CefSharp;
using CefSharp.Wpf;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin;
using FENRARA.XBond.Plugin.Utils;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.Information
{
    /// <summary>
    /// WebView.xaml 的交互逻辑
    /// </summary>
    public partial class WebView : UserControl
    {

        /// <summary>
        /// Used unchanged as the browser address; the default "#" applies only to the parameterless
        /// constructor.
        /// </summary>
        private String Url = "#";

        /// <summary>
        /// Both are set true by getWinFormData.OnFrameLoadEnd and never reset here; isLoad gates
        /// openNewsItem and isLoad2 gates openNewsItem2.
        /// </summary>
        public bool isLoad = false;
        public bool isLoad2 = false;

        /// <summary>
        /// InitializeComponent creates the browser that InitBrowser configures, so it runs first.
        /// </summary>
        public WebView()
        {
            InitializeComponent();
            InitBrowser();
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// Only IsClear exactly "Y" triggers anything; the browser work runs on the control's
        /// dispatcher.
        /// </summary>
        private void Instance_OnClear(ClearPo clearPo)
        {
            LogHandler.Info("WebView Clear");
            if (clearPo != null && "Y".Equals(clearPo.IsClear))
            {
                Dispatcher.Invoke(() =>
                {
                    if (this.browser.GetBrowser().MainFrame != null)
                    {
                        var reconnectTask = this.browser.GetBrowser().MainFrame.EvaluateScriptAsync("document.dispatchEvent(new CustomEvent('reconnectionCallback'))");

                        // The script result is handled when it arrives, so the UI thread is not
                        // held while the page responds.
                        reconnectTask.ContinueWith(t =>
                        {
                            // Any outcome other than a completed script reporting success,
                            // including a fault or cancellation, leads to a cache-bypassing
                            // reload; t.Result is not touched unless the task completed.
                            if (t.Status != System.Threading.Tasks.TaskStatus.RanToCompletion || !t.Result.Success)
                            {
                                // The continuation is not on the UI thread, so the reload is
                                // posted back.
                                Dispatcher.InvokeAsync(() =>
                                {
                                    // ClearUI may have disposed the browser while the script was
                                    // pending.
                                    if (!this.browser.IsDisposed)
                                    {
                                        this.browser.Reload(true);
                                    }
                                });
                            }
                        });
                    }
                });
            }
        }


        /// <summary>
        /// Url is set before InitBrowser reads it.
        /// </summary>
        public WebView(string url)
        {
            this.Url = url;
            InitializeComponent();
            InitBrowser();
            BaseHandler.Instance.Init(Instance_OnClear);
        }


        /// <summary>
        /// Disposes the browser; the later reload and load handling check IsDisposed.
        /// </summary>
        public void ClearUI()
        {
            if (browser != null)
            {
                this.browser.Dispose();
            }
        }


        /// <summary>
        /// Builds the FixedIncomeViewOpen script once, and both branches reuse it. msg is
        /// serialized as a JSON string, so quotes and backslashes are escaped and null becomes "".
        /// </summary>
        public void openNewsItem2(String msg)
        {
            string script = "document.dispatchEvent(new CustomEvent('FixedIncomeViewOpen', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));";
            // The page is loaded, so the script is sent now and the method returns.
            if (isLoad2)
            {
                if (this.browser.GetBrowser().MainFrame != null)
                {
                    this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(script);
                }
                return;
            }

            // The page is not loaded yet, so a pool thread checks isLoad2 every 500 ms until
            // OnFrameLoadEnd sets it, then posts the script to the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(delegate (object o)
            {
                while (!isLoad2)
                {
                    System.Threading.Thread.Sleep(500);
                }
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (this.browser.GetBrowser().MainFrame != null)
                    {
                        this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(script);
                    }
                });
            });
        }

        /// <summary>
        /// Same flow as openNewsItem2 for the newsOpenTab event, gated by isLoad.
        /// </summary>
        public void openNewsItem(String msg)
        {
            string script = "document.dispatchEvent(new CustomEvent('newsOpenTab', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));";
            if (isLoad)
            {
                if (this.browser.GetBrowser().MainFrame != null)
                {
                    this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(script);
                }
                return;
            }

            System.Threading.ThreadPool.QueueUserWorkItem(delegate (object o)
            {
                while (!isLoad)
                {
                    System.Threading.Thread.Sleep(500);
                }
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (this.browser.GetBrowser().MainFrame != null)
                    {
                        this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(script);
                    }
                });
            });
        }


        public void InitBrowser()
        {
            // WCF is turned on because JsObj is registered for synchronous binding (isAsync
            // false), which CefSharp runs over WCF; this lets queryBondInfo and getParameter
            // return values to the script directly.
            CefSharpSettings.WcfEnabled = true;

            // Deletes cookies from the process-wide cookie manager each time a view starts.
            Cef.GetGlobalCookieManager().DeleteCookies();
            string fontName = "Microsoft YaHei UI";

            // One font is used for all six generic families, whatever the page's CSS asks for.
            this.browser.BrowserSettings = new BrowserSettings(true)
            {
                StandardFontFamily = fontName,
                SansSerifFontFamily = fontName,
                SerifFontFamily = fontName,
                FantasyFontFamily = fontName,
                FixedFontFamily = fontName,
                CursiveFontFamily = fontName
            };

            // No base path is prefixed here, unlike InformationView; a "#" Url is passed on as is.
            LogHandler.Info("Open Web Url:" + Url);
            this.browser.Address = Url;
            //添加监听操作
            this.browser.JavascriptObjectRepository.Register("JsObj", new getWinFormData(browser, this), false);

            // Downloads are always allowed; an empty path with showDialog set to true leaves the
            // location to the save dialog.
            this.browser.DownloadHandler = CefSharp.Fluent.DownloadHandler.Create()
              .CanDownload((chromiumWebBrowser, browser, url, requestMethod) => true)
              .OnBeforeDownload((chromiumWebBrowser, browser, downloadItem, callback) =>
              {
                  UpdateDownloadAction("OnBeforeDownload", downloadItem);
                  callback.Continue(string.Empty, true);
              })
              .OnDownloadUpdated((chromiumWebBrowser, browser, downloadItem, callback) =>
              {
                  UpdateDownloadAction("OnDownloadUpdated", downloadItem);
              })
              .Build();
        }

        private void UpdateDownloadAction(string downloadAction, DownloadItem downloadItem)
        {

        }

        /// <summary>
        /// Exposed to page scripts as JsObj, and also the FrameLoadEnd listener that marks this
        /// WebView loaded.
        /// </summary>
        public class getWinFormData
        {

            private ChromiumWebBrowser chromiumWebBrowser;

            private WebView webView;

            public getWinFormData(ChromiumWebBrowser OriginachromiumWebBrowser, WebView view)
            {
                webView = view;
                chromiumWebBrowser = OriginachromiumWebBrowser;
                chromiumWebBrowser.FrameLoadEnd += OnFrameLoadEnd;
            }


            /// <summary>
            /// Ignores subframes and loads on a missing or disposed browser.
            /// </summary>
            public void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
            {
                if (!e.Frame.IsMain || chromiumWebBrowser == null || chromiumWebBrowser.IsDisposed)
                {
                    return;
                }

                // DevTools open automatically for the devuser account.
                if ("devuser".Equals(LocalEnv.UserInfo.UserName))
                {
                    chromiumWebBrowser.ShowDevTools();
                }
                // Binds JsObj in the page; the call is issued without waiting, so the flags are
                // set right after.
                chromiumWebBrowser.GetFocusedFrame().EvaluateScriptAsync("(function(){CefSharp.BindObjectAsync('JsObj');})()");

                // Setting both flags releases callers waiting in openNewsItem and openNewsItem2.
                webView.isLoad = true;
                webView.isLoad2 = true;
            }


            public void openOtherTabPage(String msg)
            {

            }

            /// <summary>
            /// Posted to the application dispatcher because the tab work touches WPF controls.
            /// </summary>
            public void openMyDeal(String code)
            {
                Application.Current.Dispatcher.InvokeAsync(() => OpenOtherUI(14001, "电子柜台", code));
            }

            public void openNewsDetailsPage(String msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() => OpenNewsDetails(12001, "财联社资讯", msg));
            }

            public void openFixedIncomeView(String msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() => OpenNewsDetails2(16001, "固定收益计算器", msg));
            }

            /// <summary>
            /// Runs only if the plugin with this key exists. The plugin is enabled, then the first
            /// tab whose header equals header is selected and the loop ends there. msg reaches
            /// InformationView.openNewsItem2 only if that tab holds a TabMain2View whose main UI is
            /// an InformationView.
            /// </summary>
            public void OpenNewsDetails2(int key, string header, string msg)
            {
                var app = FENRARA.Frame.Common.AppUtils.Application;
                if (app.PluginManager.GetPlugin(key) == null)
                {
                    return;
                }
                app.PluginManager.EnablePlugin(key);
                if (app.Panel.Items.Count <= 0)
                {
                    return;
                }
                foreach (TabItem item in app.Panel.Items)
                {
                    if (!item.Header.ToString().Equals(header))
                    {
                        continue;
                    }
                    app.Panel.SelectedItem = item;

                    TabMain2View tabUi = item.Content as TabMain2View;
                    InformationView view = tabUi == null ? null : tabUi.GetMainUI() as InformationView;
                    if (view != null)
                    {
                        view.openNewsItem2(msg);
                    }
                    break;
                }
            }


            /// <summary>
            /// The JSON text becomes the calling script's result; the request and the result are
            /// both logged.
            /// </summary>
            public String queryBondInfo(String bondId)
            {
                var data = JsonConvert.SerializeObject(CommonUtils.GetBondsInfoPo(bondId, 20));
                LogHandler.Info("queryBondInfo param:{0}, result:{1}", bondId, data);
                return data;
            }

            /// <summary>
            /// Same lookup as OpenNewsDetails2, but it forwards msg to
            /// InformationView.openNewsItem.
            /// </summary>
            public void OpenNewsDetails(int key, string header, string msg)
            {
                var app = FENRARA.Frame.Common.AppUtils.Application;
                if (app.PluginManager.GetPlugin(key) == null)
                {
                    return;
                }
                app.PluginManager.EnablePlugin(key);
                if (app.Panel.Items.Count <= 0)
                {
                    return;
                }
                foreach (TabItem item in app.Panel.Items)
                {
                    if (!item.Header.ToString().Equals(header))
                    {
                        continue;
                    }
                    app.Panel.SelectedItem = item;

                    TabMain2View tabUi = item.Content as TabMain2View;
                    InformationView view = tabUi == null ? null : tabUi.GetMainUI() as InformationView;
                    if (view != null)
                    {
                        view.openNewsItem(msg);
                    }
                    break;
                }
            }

            /// <summary>
            /// Serializes the user name, session id, both server addresses and the institution
            /// short name with MsgHelper; the log line carries only the user name.
            /// </summary>
            public String getParameter()
            {
                var parameter = new FENRARA.Common.Model.Garriza.WebParamter()
                {
                    username = LocalEnv.UserInfo.UserName,
                    sid = LocalEnv.UserInfo.SessionID,
                    ws = LocalEnv.ConfInfo.ServerUrl.Data.App,
                    web = LocalEnv.ConfInfo.ServerUrl.Data.Web,
                    takerId = LocalEnv.UserInfo.InstitutionShortname,
                };
                var data = Ats.Foundation.Message.MsgHelper.Serializer(parameter);
                LogHandler.Debug("Exec method getParameter for user:{0}", parameter.username);

                return data;
            }


            /// <summary>
            /// Same lookup again, handing code to a HomeClientView through SetCode when the matched
            /// tab holds one.
            /// </summary>
            private void OpenOtherUI(int key, string header, string code)
            {
                var app = FENRARA.Frame.Common.AppUtils.Application;
                if (app.PluginManager.GetPlugin(key) == null)
                {
                    return;
                }
                app.PluginManager.EnablePlugin(key);
                if (app.Panel.Items.Count <= 0)
                {
                    return;
                }
                foreach (TabItem item in app.Panel.Items)
                {
                    if (!item.Header.ToString().Equals(header))
                    {
                        continue;
                    }
                    app.Panel.SelectedItem = item;

                    TabMain2View tabUi = item.Content as TabMain2View;
                    FENRARA.Garriza.Plugin.Main.HomeClientView view = tabUi == null ? null : tabUi.GetMainUI() as FENRARA.Garriza.Plugin.Main.HomeClientView;
                    if (view != null)
                    {
                        view.SetCode(code);
                    }
                    break;
                }
            }
        }
    }
}

/*
 * Hosts a CefSharp Chromium browser that shows a page found under the configured InformationHtml
 * base, and lets the page and the host call each other. The nested getWinFormData object is
 * registered as JsObj. Page scripts call it to open other plugin tabs, query bond data and read
 * session parameters, and its FrameLoadEnd handler marks the view loaded. openNewsItem and
 * openNewsItem2 push custom DOM events into the page, waiting for that loaded mark first. When the
 * callback given to BaseHandler.Instance.Init reports IsClear "Y", the page receives
 * reconnectionCallback and is reloaded if that script fails.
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
    /// InformationView.xaml 的交互逻辑
    /// </summary>
    public partial class InformationView : UserControl
    {

        /// <summary>
        /// Relative page path appended to the InformationHtml base: with base B and Url p the
        /// address is "B/p", and the default gives "B/#".
        /// </summary>
        private String Url = "#";

        /// <summary>
        /// Set true together by getWinFormData.OnFrameLoadEnd on every main-frame load and never
        /// reset here; isLoad gates openNewsItem and isLoad2 gates openNewsItem2.
        /// </summary>
        public bool isLoad = false;
        public bool isLoad2 = false;

        /// <summary>
        /// InitializeComponent must come first, since it creates the browser element that
        /// InitBrowser configures.
        /// </summary>
        public InformationView()
        {
            InitializeComponent();
            InitBrowser();
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        /// <summary>
        /// Acts only when IsClear is exactly "Y". The browser work runs on the control's dispatcher
        /// thread, which owns the browser, whichever thread the callback comes from.
        /// </summary>
        private void Instance_OnClear(ClearPo clearPo)
        {
            LogHandler.Info("InformationView Clear");
            if (clearPo != null && "Y".Equals(clearPo.IsClear))
            {
                Dispatcher.Invoke(() =>
                {
                    // With no main frame, nothing is sent and no reload is attempted.
                    if (this.browser.GetBrowser().MainFrame != null)
                    {
                        var task = this.browser.GetBrowser().MainFrame.EvaluateScriptAsync("document.dispatchEvent(new CustomEvent('reconnectionCallback'))");

                        // The script result is handled when it arrives, so the UI thread is not
                        // held while the page responds.
                        task.ContinueWith(t =>
                        {
                            // Reloads when the task faulted or was cancelled, or when the script
                            // ran but reported failure; the short-circuit || means t.Result is
                            // read only after RanToCompletion is confirmed.
                            if (t.Status != System.Threading.Tasks.TaskStatus.RanToCompletion || !t.Result.Success)
                            {
                                // The continuation is not bound to the UI thread, so the reload is
                                // posted back to the dispatcher.
                                Dispatcher.InvokeAsync(() =>
                                {
                                    // ClearUI may have disposed the browser before the script
                                    // result arrived; Reload(true) bypasses the cache.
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
        /// Url must be set before InitBrowser, which builds the address from it.
        /// </summary>
        public InformationView(string url)
        {
            this.Url = url;
            InitializeComponent();
            InitBrowser();
            BaseHandler.Instance.Init(Instance_OnClear);

        }



        /// <summary>
        /// Disposes the browser; the IsDisposed checks in Instance_OnClear and OnFrameLoadEnd skip
        /// work after this.
        /// </summary>
        public void ClearUI()
        {
            if (browser != null)
            {
                this.browser.Dispose();
            }
        }


        /// <summary>
        /// Raises FixedIncomeViewOpen in the page with msg as detail.para. JsonConvert turns msg
        /// into a quoted, escaped JavaScript string, so a"b arrives as "a\"b" and null arrives as
        /// "". Before the page has loaded, a pool thread polls isLoad2 every 500 ms and then posts
        /// the script to the UI thread. It keeps waiting until a main-frame load sets the flag.
        /// </summary>
        public void openNewsItem2(String msg)
        {
            if (!isLoad2)
            {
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
                             this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync("document.dispatchEvent(new CustomEvent('FixedIncomeViewOpen', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));");

                         }
                     });
                });
            }
            else
            {
                // The page is already loaded, so the script is sent at once.
                if (this.browser.GetBrowser().MainFrame != null)
                {
                    this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync("document.dispatchEvent(new CustomEvent('FixedIncomeViewOpen', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));");

                }
            }
        }

        /// <summary>
        /// Same pattern as openNewsItem2, but it raises newsOpenTab and waits on isLoad.
        /// </summary>
        public void openNewsItem(String msg)
        {
            if (!isLoad)
            {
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
                            this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync("document.dispatchEvent(new CustomEvent('newsOpenTab', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));");

                        }
                    });
                });
            }
            else
            {
                if (this.browser.GetBrowser().MainFrame != null)
                {
                    this.browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync("document.dispatchEvent(new CustomEvent('newsOpenTab', { detail: { para: " + JsonConvert.SerializeObject(msg ?? string.Empty) + " } }));");

                }
            }
        }







        /// <summary>
        /// Called from each constructor right after InitializeComponent.
        /// </summary>
        public void InitBrowser()
        {

            // CefSharp needs WCF for synchronous JavaScript binding, which the JsObj registration
            // below uses by passing isAsync false. That binding is what lets queryBondInfo and
            // getParameter return their strings straight to the calling script.
            CefSharpSettings.WcfEnabled = true;

            // Clears the process-wide global cookie store, so every view start drops cookies left
            // by earlier pages.
            Cef.GetGlobalCookieManager().DeleteCookies();
           string fontName = "Microsoft YaHei UI";

            // All six generic font families map to one font, so page text renders in it whatever
            // family the CSS names.
            this.browser.BrowserSettings = new BrowserSettings(true)
            {
                StandardFontFamily = fontName,
                SansSerifFontFamily = fontName,
                SerifFontFamily = fontName,
                FantasyFontFamily = fontName,
                FixedFontFamily = fontName,
                CursiveFontFamily = fontName
            };

            // Stays empty when InformationHtml is null or empty, leaving the browser with an empty
            // address.
            string address = "";
            var localHtml = LocalEnv.ConfInfo.InformationHtml;
            if (!string.IsNullOrEmpty(localHtml))
            {
                address = string.Format("{0}/{1}", localHtml, Url);
            }
            
            
            LogHandler.Info("Open Web Url:" + address);
            this.browser.Address = address;
            //添加监听操作
            this.browser.JavascriptObjectRepository.Register("JsObj", new getWinFormData(browser, this), false);

            // Every download is allowed. OnBeforeDownload continues with an empty path and
            // showDialog set to true, so the user picks the target in the save dialog.
            this.browser.DownloadHandler = CefSharp.Fluent.DownloadHandler.Create()
              .CanDownload((chromiumWebBrowser, browser, url, requestMethod) =>
              {
                   return true;
              })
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
        /// Bridge object exposed to page scripts as JsObj; its public methods can be called from
        /// JavaScript, and it also tracks page loads for the owning view.
        /// </summary>
        public class getWinFormData
        {

            private ChromiumWebBrowser chromiumWebBrowser;

            private InformationView informationView;

            public getWinFormData(ChromiumWebBrowser OriginachromiumWebBrowser, InformationView view)
            {
                informationView = view;
                chromiumWebBrowser = OriginachromiumWebBrowser;
                // Because the subscription is made here, the view's load flags depend on this
                // object being created in InitBrowser.
                chromiumWebBrowser.FrameLoadEnd += OnFrameLoadEnd;
            }


            /// <summary>
            /// Runs for every frame load; only a main-frame load on a live browser counts.
            /// </summary>
            public void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
            {

                if (e.Frame.IsMain && chromiumWebBrowser != null && !chromiumWebBrowser.IsDisposed)
                {
                    // A user named devuser gets DevTools opened on each main-frame load.
                    if ("devuser".Equals(LocalEnv.UserInfo.UserName))
                    {
                        chromiumWebBrowser.ShowDevTools();
                    }
                    // Page scripts can use JsObj only after CefSharp.BindObjectAsync binds it. The
                    // call is not awaited, so the flags below are set as soon as it is issued.
                    string script = "(function(){CefSharp.BindObjectAsync('JsObj');})()";
                    chromiumWebBrowser.GetFocusedFrame().EvaluateScriptAsync(script);

                    // Releases any openNewsItem or openNewsItem2 call waiting on these flags.
                    informationView.isLoad = true;
                    informationView.isLoad2 = true;
                }
            }


            public void openOtherTabPage(String msg)
            {

            }

            /// <summary>
            /// The tab work touches WPF controls, so it is posted to the application dispatcher
            /// instead of running on the thread that delivers the binding call; the next two
            /// methods do the same.
            /// </summary>
            public void openMyDeal(String code)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    OpenOtherUI(14001, "电子柜台", code);
                });
                
            }
            public void openNewsDetailsPage(String msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    OpenNewsDetails(12001, "财联社资讯", msg);
                });
            }

            public void openFixedIncomeView(String msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    OpenNewsDetails2(16001, "固定收益计算器", msg);
                });
            }

            /// <summary>
            /// Enables the plugin with the given key only if it is registered, then selects the
            /// first tab whose header text equals header exactly. The loop stops at that first
            /// match whatever happens next. msg reaches openNewsItem2 only when the tab holds a
            /// TabMain2View whose main UI is an InformationView. With no tabs or no match, the
            /// plugin is enabled and nothing else changes.
            /// </summary>
            public void OpenNewsDetails2(int key, string header, string msg)
            {
                if (FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(key) != null)
                {
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(key);
                    if (FENRARA.Frame.Common.AppUtils.Application.Panel.Items.Count > 0)
                    {
                        foreach (TabItem item in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                        {
                            if (item.Header.ToString().Equals(header))
                            {
                                FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = item;

                                TabMain2View tabUi = item.Content as TabMain2View;
                                if (tabUi == null)
                                {
                                    break;
                                }
                                InformationView view = tabUi.GetMainUI() as InformationView;
                                if (view == null)
                                {
                                    break;
                                }

                                view.openNewsItem2(msg);

                                break;
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Returns the JSON of CommonUtils.GetBondsInfoPo(bondId, 20) as the script's result,
            /// and logs both the request and the full result.
            /// </summary>
            public String queryBondInfo(String bondId)
            {
                var data = JsonConvert.SerializeObject(CommonUtils.GetBondsInfoPo(bondId, 20));
                LogHandler.Info("queryBondInfo param:{0}, result:{1}", bondId, data);
                return data;
            }

            public void OpenNewsDetails(int key, string header, string msg)
            {
                if (FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(key) != null)
                {
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(key);
                    if (FENRARA.Frame.Common.AppUtils.Application.Panel.Items.Count > 0)
                    {
                        foreach (TabItem item in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                        {
                            if (item.Header.ToString().Equals(header))
                            {
                                FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = item;

                                TabMain2View tabUi = item.Content as TabMain2View;
                                if (tabUi == null)
                                {
                                    break;
                                }
                                InformationView view = tabUi.GetMainUI() as InformationView;
                                if (view == null)
                                {
                                    break;
                                }

                                view.openNewsItem(msg);

                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Gathers the user name, session id, both server addresses and the institution short
            /// name into a WebParamter and returns it serialized by MsgHelper; only the user name
            /// is logged.
            /// </summary>
            public String getParameter()
            {

                var resultInfo = new FENRARA.Common.Model.Garriza.WebParamter()
                {
                    username = LocalEnv.UserInfo.UserName,
                    sid = LocalEnv.UserInfo.SessionID,
                    ws = LocalEnv.ConfInfo.ServerUrl.Data.App,
                    web = LocalEnv.ConfInfo.ServerUrl.Data.Web,
                    takerId = LocalEnv.UserInfo.InstitutionShortname,
                };
                var data = Ats.Foundation.Message.MsgHelper.Serializer(resultInfo);
                LogHandler.Debug("Exec method getParameter for user:{0}", resultInfo.username);

                return data;
            }


            /// <summary>
            /// Same tab lookup as OpenNewsDetails2, but the target main UI is a HomeClientView,
            /// which receives code through SetCode.
            /// </summary>
            private void OpenOtherUI(int key, string header, string code)
            {


                if (FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(key) != null)
                {
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(key);
                    if (FENRARA.Frame.Common.AppUtils.Application.Panel.Items.Count > 0)
                    {
                        foreach (TabItem item in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                        {
                            if (item.Header.ToString().Equals(header))
                            {
                                FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = item;

                                FENRARA.XBond.Plugin.TabMain2View tabUi = item.Content as FENRARA.XBond.Plugin.TabMain2View;
                                if (tabUi == null)
                                {
                                    break;
                                }
                                FENRARA.Garriza.Plugin.Main.HomeClientView view = tabUi.GetMainUI() as FENRARA.Garriza.Plugin.Main.HomeClientView;
                                if (view == null)
                                {
                                    break;
                                }

                                view.SetCode(code);

                                break;
                            }
                        }
                    }
                }
            }
        }


    }
}

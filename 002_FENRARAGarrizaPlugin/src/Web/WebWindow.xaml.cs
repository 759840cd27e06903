/*
 * Hosts a CefSharp browser that opens a page under the configured information site and exposes a
 * .NET object named JsObj to the page's script. After each main-frame load the page binds JsObj.
 * It can then call getParameter to get the user's session details, or webLogout to exit the
 * application. Downloads started by the page are allowed and go through a save dialog.
 */
using CefSharp;
using CefSharp.Fluent;
using CefSharp.Wpf;
using Ats.Foundation.Message;
using FENRARA.Common.Model.Garriza;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;

namespace FENRARA.Garriza.Plugin.Web {
	public partial class WebWindow : WindowBase {
		/// <summary>
		/// Relative page path appended to the base address. The parameterless constructor keeps
		/// "#".
		/// </summary>
		private string Url = "#";
		public WebWindow() {
			InitializeComponent();
			InitBrowser();
		}

		public WebWindow(string url) {
			Url = url;
			InitializeComponent();
			InitBrowser();
		}

		/// <summary>
		/// 初始化浏览器
		/// </summary>
		public void InitBrowser() {
			//浏览器设置
			CefSharpSettings.WcfEnabled = true;
			// An empty URL and cookie name delete every cookie, so the page starts without cookies
			// from an earlier session.
			Cef.GetGlobalCookieManager().DeleteCookies("", "");
			//浏览器地址
			string strUrl = "";
			string informationHtml = LocalEnv.ConfInfo.InformationHtml;
			// With no base address configured, the browser gets an empty address. Otherwise a base
			// of "site" and a page of "news" give "site/news".
			if (!string.IsNullOrEmpty(informationHtml)) {
				strUrl = string.Format("{0}/{1}", informationHtml, Url);
			}
			LogHandler.Info("Open Web Url:" + strUrl);
			this.browser.Address = strUrl;

			// The false argument registers JsObj for synchronous binding, which relies on
			// WcfEnabled being set above.
			this.browser.JavascriptObjectRepository.Register("JsObj", new getWinFormData(this.browser), false);
			this.browser.DownloadHandler = CefSharp.Fluent.DownloadHandler.Create()
				.CanDownload(delegate (IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod) {
					return true;
				})
				.OnBeforeDownload(delegate (IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback) {
					UpdateDownloadAction("OnBeforeDownload", downloadItem);
					// An empty path lets CEF choose the default file name, and true asks the user
					// where to save.
					callback.Continue("", true);
				})
				.OnDownloadUpdated(delegate (IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback) {
					UpdateDownloadAction("OnDownloadUpdated", downloadItem);
				})
				.Build();
		}

		private void UpdateDownloadAction(string downloadAction, DownloadItem downloadItem) {
		}

		//定义的类供js调用
		public class getWinFormData {
			/// <summary>
			/// Keeps the browser in a static field, so each new instance replaces the one shared by
			/// all instances. The constructor also subscribes to that browser's FrameLoadEnd.
			/// </summary>
			public getWinFormData(ChromiumWebBrowser OriginachromiumWebBrowser) {
				getWinFormData.chromiumWebBrowser = OriginachromiumWebBrowser;
				chromiumWebBrowser.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(this.OnFrameLoadEnd);
			}
			/// <summary>
			///  Frame加载完成后调用
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e) {
				ChromiumWebBrowser chromiumWebBrowser = sender as ChromiumWebBrowser;
				// Only main-frame loads on a browser that is not disposed bind JsObj. Each
				// navigation gives the page a new script context without the binding.
				if (e.Frame.IsMain && chromiumWebBrowser != null && !chromiumWebBrowser.IsDisposed) {
					if ("devtester".Equals(LocalEnv.UserInfo.UserName)) {
						//开发者模式
						chromiumWebBrowser.ShowDevTools();
					}
					//浏览器调用函数绑定
					string script = "(function(){CefSharp.BindObjectAsync('JsObj');})()";

					//只有这个可以执行
					chromiumWebBrowser.GetFocusedFrame().EvaluateScriptAsync(script, "about:blank", 1, null, false);
				}
			}
			/// <summary>
			/// JS 监控鼠标点击是否在该页面
			/// </summary>
			/// <param name="msg"></param>
			public void openOtherTabPage(string msg) {
			}
			/// <summary>
			/// 获取js参数
			/// </summary>
			/// <returns></returns> 
			public string getParameter() {
				// Serializes the logged-in user's name, session ID, app and web server URLs, and
				// institution short name for the page to read.
				string relselt = MsgHelper.Serializer(
					new WebParamter {
						username = LocalEnv.UserInfo.UserName,
						sid = LocalEnv.UserInfo.SessionID,
						ws = LocalEnv.ConfInfo.ServerUrl.Data.App,
						web = LocalEnv.ConfInfo.ServerUrl.Data.Web,
						takerId = LocalEnv.UserInfo.InstitutionShortname
					});
				LogHandler.Debug("Exec method getParameter:{0}", LocalEnv.UserInfo.UserName);
				return relselt;
			}
			/// <summary>
			/// web退出登录
			/// </summary>
			public void webLogout() {
				// Lets the web page exit the whole application, not only this window.
				LoginHelper.Instance.AppExit();
			}
			private static ChromiumWebBrowser chromiumWebBrowser;
		}
	}
}

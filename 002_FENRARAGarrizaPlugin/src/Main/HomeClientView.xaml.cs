/*
 * Runs a WPF trading home screen that turns live market-data messages into quote rows, shows
 * per-bond depth from quote makers, and builds and sends orders for the chosen bond. OnGTPriceMsg
 * and OnBondPriceMsg receive messages on feed threads and hand them to the dispatcher. From there
 * ProcessMQMsg feeds the main grid and the favourite-group views, while ProcessGarrizaBondRstMsg,
 * SerializeBondPriceRstMsg and InitGridData rebuild the bid and offer grids. Filter buttons store
 * their selection in Tag and GroupName, GetBondParam gathers them, and CheckAllButton pushes the
 * result to every ListBondView. HomeClientView_Loaded must run before anything else, because it
 * builds the choice mappings, tabs, credit data and subscriptions that later handlers read.
 */
namespace FENRARA.Garriza.Plugin.Main
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Ats.Foundation.Message;
    using Ats.Foundation.Utils;
    using CefSharp;
    using CefSharp.Wpf;
    using FENRARA.Common.Handler.Admin;
    using FENRARA.Common.Handler.Base;
    using FENRARA.Common.Handler.Garriza;
    using FENRARA.Common.Model;
    using FENRARA.Common.Model.Admin;
    using FENRARA.Common.Model.Base;
    using FENRARA.Common.Model.Fix.Message;
    using FENRARA.Common.Model.HcIty;
    using FENRARA.Common.Model.Garriza;
    using FENRARA.Common.Utils;
    using FENRARA.Data.Plugin.Handler;
    using FENRARA.Frame.UI;
    using FENRARA.Frame.Utils;
    using FENRARA.Garriza.Plugin.Framework.Controls.CustomTextBox;
    using FENRARA.Garriza.Plugin.Information;
    using FENRARA.Garriza.Plugin.Main;
    using FENRARA.XBond.Plugin;
    using FENRARA.XBond.Plugin.Utils;
    using FENRARA.XBond.Plugin.Utils.DataProcesser;
    using FENRARA.XBond.Plugin.View;
    using FENRARA.XBond.Plugin.View.Component;
    using FENRARA.XBond.Plugin.View.HomePage;
    using Component = FENRARA.XBond.Plugin.View.Component;

    /// <summary>
    /// HomeClientView.xaml 的交互逻辑
    /// </summary>
    public partial class HomeClientView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// IniFileHelper section and key names. They persist the agreement checkbox, the credit
        /// name, the counterparty and the amount between sessions. LoginData is the section and the
        /// other four are keys in it.
        /// </summary>
        private const string LoginData = "Login";
        private const string CkSubmitNew = "CkSubmitNew";
        private const string CmbCreditNew = "CmbCreditNew";
        private const string CmTradeNew = "CmTradeNew";
        private const string AmountTxtNew = "AmountTxtNew";
        #region Defalut Data
        /// <summary>
        /// Bid-side depth rows, one per quote maker. InitGridData and InitGridNullData rebuild
        /// them, and NameSelectChange may bind a filtered copy in their place.
        /// </summary>
        private ObservableCollection<GarrizaPriceInfo> ListGarrizaPriceBid = new ObservableCollection<GarrizaPriceInfo>();
        /// <summary>
        /// Offer-side depth rows, kept in the same way as ListGarrizaPriceBid. A placeholder row
        /// object can sit in both lists at once.
        /// </summary>
        private ObservableCollection<GarrizaPriceInfo> ListGarrizaPriceOfr = new ObservableCollection<GarrizaPriceInfo>();
        private ObservableCollection<GarrizaBondInfo> ListGarrizaBond = new ObservableCollection<GarrizaBondInfo>();
        /// <summary>
        /// Main-grid rows for the bond picked in uiBondId2. This list becomes uiGrid1's DataContext
        /// after a search, and ProcessMQMsg and uiNewMsg_MouseDown keep it in step with live rows.
        /// </summary>
        private ObservableCollection<GarrizaKerbExchange> ListSourceDataNew = new ObservableCollection<GarrizaKerbExchange>();
        /// <summary>
        /// Live quote rows, newest first, with one row per Code because a new row replaces the old
        /// one for the same code. uiGrid1 shows this list unless a search swapped in
        /// ListSourceDataNew.
        /// </summary>
        private ObservableCollection<GarrizaKerbExchange> ListGarrizaKerbExchange = new ObservableCollection<GarrizaKerbExchange>();
        /// <summary>
        /// Rows that arrived while a main-grid row was selected. They wait here until the banner is
        /// clicked.
        /// </summary>
        private ObservableCollection<GarrizaKerbExchange> ListGarrizaKerbAllNew = new ObservableCollection<GarrizaKerbExchange>();
        /// <summary>
        /// Rows that are currently flashing. RefreshColor steps them every half second and drops
        /// them once their Number passes 6.
        /// </summary>
        private List<GarrizaKerbExchange> listColor = new List<GarrizaKerbExchange>();
        #endregion
        #region member
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call means raising with no subscribers is a no-op. Callers pass the
        /// property name as a literal string.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region Bind
        private Brush bidBG;
        /// <summary>
        /// Like the other brush properties here, the setter ignores null. A binding that pushes
        /// null leaves the previous brush in place and raises no change notification.
        /// </summary>
        public Brush BidBG
        {
            get => this.bidBG;
            set
            {
                if (value != null)
                {
                    this.bidBG = value;
                    OnPropertyChanged("BidBG");
                }
            }
        }
        private Brush bidBorder;
        public Brush BidBorder
        {
            get => this.bidBorder;
            set
            {
                if (value != null)
                {
                    this.bidBorder = value;
                    OnPropertyChanged("BidBorder");
                }
            }
        }
        private Brush bidText;
        public Brush BidText
        {
            get => this.bidText;
            set
            {
                if (value != null)
                {
                    this.bidText = value;
                    OnPropertyChanged("BidText");
                }
            }
        }
        private Brush ofrBG;
        public Brush OfrBG
        {
            get => this.ofrBG;
            set
            {
                if (value != null)
                {
                    this.ofrBG = value;
                    OnPropertyChanged("BidBG");
                }
            }
        }
        private Brush ofrBorder;
        public Brush OfrBorder
        {
            get => this.ofrBorder;
            set
            {
                if (value != null)
                {
                    this.ofrBorder = value;
                    OnPropertyChanged("OfrBorder");
                }
            }
        }
        private Brush ofrText;
        public Brush OfrText
        {
            get => this.ofrText;
            set
            {
                if (value != null)
                {
                    this.ofrText = value;
                    OnPropertyChanged("OfrText");
                }
            }
        }
        private Brush borderBG;
        public Brush BorderBG
        {
            get => this.borderBG;
            set
            {
                if (value != null)
                {
                    this.borderBG = value;
                    OnPropertyChanged("BorderBG");
                }
            }
        }
        private Brush borderBH;
        public Brush BorderBH
        {
            get => this.borderBH;
            set
            {
                if (value != null)
                {
                    this.borderBH = value;
                    OnPropertyChanged("BorderBH");
                }
            }
        }
        /// <summary>
        /// Switches the order form to the bid side. isSide is set to "Bid", which GetNewOrderSingle
        /// turns into Side "1", and the borders, the price box style and the side label are
        /// recoloured. HomeClientView_Loaded and the offer-grid double-click call it with null
        /// arguments, so it must not touch sender or e.
        /// </summary>
        private void BidBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isSide = "Bid";
            // The colour strings are ARGB hex. With eight digits, the first pair is alpha, so
            // "#10D1484D" is the same red as the border at low opacity.
            uiBidBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiBidBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#10D1484D"));
            uiBidBtn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiOfrBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            uiOfrBorder.Background = new SolidColorBrush(Colors.Transparent);
            uiOfrBtn.Foreground = new SolidColorBrush(Colors.White);
            uiPriceBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#10D1484D"));
            // A new ResourceDictionary is loaded from the pack URI on every call. If the key is
            // missing, the as-cast yields null, and assigning a null Style puts the text boxes
            // back on their default style.
            ResourceDictionary resdic = new ResourceDictionary { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/Client.UI.xaml", UriKind.RelativeOrAbsolute) };
            var style = resdic["BidSendPriceTextBox"] as Style;
            PriceTxt.Style = style;
            AmountTxt.Style = style;
            NewLabel0.Content = "我方买 ";
        }
        /// <summary>
        /// Mirror of BidBtn_PreviewMouseUp for the offer side. It sets isSide to "Ofr", which
        /// becomes Side "2", and applies the OfrSendPriceTextBox style. The bid-grid double-click
        /// calls it with null arguments.
        /// </summary>
        private void OfrBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isSide = "Ofr";
            uiBidBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            uiBidBorder.Background = new SolidColorBrush(Colors.Transparent);
            uiBidBtn.Foreground = new SolidColorBrush(Colors.White);
            uiOfrBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiOfrBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#50232D37"));
            uiOfrBtn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiPriceBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#50232D37"));
            ResourceDictionary resdic = new ResourceDictionary { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/Client.UI.xaml", UriKind.RelativeOrAbsolute) };
            var style = resdic["OfrSendPriceTextBox"] as Style;
            PriceTxt.Style = style;
            AmountTxt.Style = style;
            NewLabel0.Content = "我方卖 ";
        }
        #endregion

        /// <summary>
        /// Maps each favourite-group id to the ListBondView shown in that group's tab. Filter
        /// changes, favourite notifications and the clear hook reach every tab's view through it.
        /// Dictionary.Add throws if a group id is added twice.
        /// </summary>
        private Dictionary<string, ListBondView> dicBondView = new Dictionary<string, ListBondView>();

        //CEFBrowser
        public string newUrl = System.AppDomain.CurrentDomain.BaseDirectory + "resources";

        /// <summary>
        /// Configures the embedded browser and loads the information page. It is only called from
        /// the constructor when role module 12001 exists. Every font family is forced to one face,
        /// the page address is built from configuration, and getWinFormData is exposed to page
        /// script as JsObj.
        /// </summary>
        public void InitBrowser()
        {
            CefSharpSettings.WcfEnabled = true;
            // Clears cookies held by the global cookie manager before the page is loaded, so the
            // page starts without cookies from earlier sessions.
            Cef.GetGlobalCookieManager(null).DeleteCookies("", "");
            string defaultFontFamily = "Microsoft YaHei UI";
            browser.BrowserSettings = new BrowserSettings(true)
            {
                StandardFontFamily = defaultFontFamily,
                SansSerifFontFamily = defaultFontFamily,
                SerifFontFamily = defaultFontFamily,
                FantasyFontFamily = defaultFontFamily,
                FixedFontFamily = defaultFontFamily,
                CursiveFontFamily = defaultFontFamily
            };
            string strUrl = "";
            string html = LocalEnv.ConfInfo.InformationHtml;
            if (!string.IsNullOrEmpty(html))
            {
                strUrl = string.Format("{0}/#/news", html);
            }
            LogHandler.Info("Open Web Url:" + strUrl);
            browser.Address = strUrl;
            // The object is registered under the name "JsObj". Page script cannot call it until
            // CefSharp.BindObjectAsync('JsObj') has run in the page, which
            // getWinFormData.OnFrameLoadEnd triggers after each main-frame load.
            browser.JavascriptObjectRepository.Register("JsObj", new getWinFormData(browser), false);
        }

        /// <summary>
        /// Object whose public methods page JavaScript can call through JsObj. The calls open other
        /// plugin tabs, open a news item and supply session parameters. These calls come in on a
        /// browser thread, which is why the UI work is marshalled to the dispatcher.
        /// </summary>
        public class getWinFormData
        {
            /// <summary>
            /// Static, so every instance shares the browser passed to the most recent constructor.
            /// OnFrameLoadEnd uses this field rather than the sender.
            /// </summary>
            private static ChromiumWebBrowser chromiumWebBrowser;
            public getWinFormData(ChromiumWebBrowser OriginachromiumWebBrowser)
            {
                chromiumWebBrowser = OriginachromiumWebBrowser;
                chromiumWebBrowser.FrameLoadEnd += OnFrameLoadEnd;
            }
            /// <summary>
            /// Reacts only to the main frame finishing. The binding script goes to the focused
            /// frame, so JsObj is usable from the page after each navigation.
            /// </summary>
            public void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
            {
                if (e.Frame.IsMain)
                {
                    var script = "(function(){CefSharp.BindObjectAsync('JsObj');})()";

                    chromiumWebBrowser.GetFocusedFrame().EvaluateScriptAsync(script);
                }
            }
            /// <summary>
            /// Maps a page key to a plugin id and tab header and opens that tab on the WPF
            /// dispatcher. Keys that match none of the branches do nothing, and comparison is exact
            /// and case-sensitive.
            /// </summary>
            public void openOtherTabPage(string msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if ("newsMore".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(12001, "财联社资讯");
                    }
                    else if ("BondSD".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(12002, "债券供求信息");
                    }
                    else if("xqlc".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13001, "现券利差");
                    }
                    else if ("xdjz".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13002, "相对价值");
                    }
                    else if ("scyd".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13003, "市场异动");
                    }
                    else if ("rngp".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13004, "日内策略");
                    }
                    else if ("pdjy".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13005, "配对策略");
                    }
                    else if ("gzqh".Equals(msg))
                    {
                        PluginOpenHelper.OpenOtherUI(13008, "国债期货");
                    }
                });
            }

            /// <summary>
            /// Page callback for a news item. msg is passed unchanged to OpenNewsDetails on the
            /// dispatcher, with the id and header of the news plugin.
            /// </summary>
            public void openNewsDetailsPage(string msg)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    OpenNewsDetails(12001, "财联社资讯", msg);
                });
            }

            /// <summary>
            /// Enables plugin key, then scans the main panel's tabs for the first whose header text
            /// equals header. That tab is selected. If its content is a TabMain2View whose main UI
            /// is an InformationView, the news item msg is opened. Otherwise the break leaves the
            /// tab selected but opens nothing. If the plugin is absent or no tab matches, nothing
            /// happens.
            /// </summary>
            public void OpenNewsDetails(int key, string header, string msg)
            {
                if (FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(key) != null)
                {
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(key);

                    if (FENRARA.Frame.Common.AppUtils.Application.Panel.Items.Count > 0)
                    {
                        foreach (TabItem tab in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                        {
                            // Header.ToString() is compared exactly, so a tab renamed through the
                            // group rename feature would no longer match.
                            if (tab.Header.ToString().Equals(header))
                            {
                                FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = tab;
                                TabMain2View tabMain2View = tab.Content as TabMain2View;
                                if (tabMain2View == null)
                                {
                                    break;
                                }
                                InformationView informationView = tabMain2View.GetMainUI() as InformationView;
                                if (informationView == null)
                                {
                                    break;
                                }
                                informationView.openNewsItem(msg);
                                return;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the session details the page needs as a serialized WebParamter string: user
            /// name, session id, app and web server URLs, and institution short name.
            /// MsgHelper.Serializer does the formatting.
            /// </summary>
            public string getParameter()
            {
                WebParamter webParamter = new WebParamter();
                webParamter.username = LocalEnv.UserInfo.UserName;
                webParamter.sid = LocalEnv.UserInfo.SessionID;
                webParamter.ws = LocalEnv.ConfInfo.ServerUrl.Data.App;
                webParamter.web = LocalEnv.ConfInfo.ServerUrl.Data.Web;
                webParamter.takerId = LocalEnv.UserInfo.InstitutionShortname;
                return MsgHelper.Serializer<WebParamter>(webParamter);
            }
        }

        /// <summary>
        /// Internal channel value to display name, filled from the "PriceChannel" choices.
        /// ProcessMQMsg uses it to label BidSource and OfrSource from an entry's Venues.
        /// </summary>
        private BidirectionalMapping<string, string> dicPriceChannel = new BidirectionalMapping<string, string>();

        /// <summary>
        /// Security ids found in any favourite group, without duplicates. ProcessMQMsg marks rows
        /// with these codes as IsCheck, which sends them to the group views.
        /// </summary>
        private List<string> listFacoritesId = new List<string>();
        /// <summary>
        /// Maker short names available under the selected credit name. It is cmTrade's ItemsSource,
        /// drives the maker filter buttons, and sets the placeholder rows in the depth grids.
        /// </summary>
        private ObservableCollection<string> ListSecurity = new ObservableCollection<string>();
        private List<RadioButton> listBtnSecurity = new List<RadioButton>();
        /// <summary>
        /// MakerPARTYID to maker short name. GetT1 turns a chosen name back into the id sent as
        /// Venues and CounterPartyID, and ContainsT1 decides which depth entries belong to known
        /// makers.
        /// </summary>
        private BidirectionalMapping<string, string> dicSecurity = new BidirectionalMapping<string, string>();
        /// <summary>
        /// TakerPARTYID to maker short name, added to in InitSecurity for each maker row.
        /// </summary>
        private BidirectionalMapping<string, string> dicCounterParty = new BidirectionalMapping<string, string>();

        private List<string> ListSettleSpeed = new List<string>();
        private List<RadioButton> listBtnSettleSpeed = new List<RadioButton>();
        /// <summary>
        /// Settle code to label, "1" to "T+0" through "8" to "T+4". GetSetttle reads it backwards
        /// to turn "T+0" into "1" and "T+1" into "2".
        /// </summary>
        private BidirectionalMapping<string, string> dicSettle = new BidirectionalMapping<string, string>();

        /// <summary>
        /// The two settle choices offered in cmSettle for market orders. GetSetttle maps "+0" and
        /// "+1" back to codes.
        /// </summary>
        private List<string> ListNeewSettleSpeed = new List<string>();

        private List<string> ListCredit = new List<string>();
        /// <summary>
        /// TakerAccountPARTYID to credit full name. GetNewOrderSingle uses GetT1 on the selected
        /// credit name to fill PartyID.
        /// </summary>
        private BidirectionalMapping<string, string> dicCredit = new BidirectionalMapping<string, string>();
        /// <summary>
        /// Raw credit rows from the last successful query. InitSecurity picks makers from them, and
        /// btnSubmit_Click checks flag and CreditStatus before allowing an order.
        /// </summary>
        private List<CustCreditPo> ListCustCredit = new List<CustCreditPo>();
        /// <summary>
        /// Free-text region filter built in code. BindRegion appends it after the region buttons,
        /// and GetBondParam sends its text as RegionText.
        /// </summary>
        private TextBox uiRegion = new TextBox();

        //接口调用数据
        private List<string> ListTerm = new List<string>();
        /// <summary>
        /// Each filter group keeps display names, the buttons created for them, and an
        /// internal-value-to-name mapping. A button's GroupName is "&lt;prefix&gt;_&lt;internal
        /// value&gt;". GetSearchCondationByButton splits on '_' to recover the value, and
        /// check_Click uses the prefix to find the group.
        /// </summary>
        private List<RadioButton> listBtnTerm = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicTerm = new BidirectionalMapping<string, string>();
        private List<string> ListMainPart = new List<string>();
        private List<RadioButton> listBtnMainPart = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicMainPart = new BidirectionalMapping<string, string>();

        private List<string> ListRegion = new List<string>();
        private List<RadioButton> listBtnRegion = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicRegion = new BidirectionalMapping<string, string>();

        private List<string> ListBondRating = new List<string>();
        private List<RadioButton> listBtnBondRating = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicBondRating = new BidirectionalMapping<string, string>();

        private List<string> ListBondType = new List<string>();
        private List<RadioButton> listBtnBondType = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicBondType = new BidirectionalMapping<string, string>();
        /// <summary>
        /// Bond subtype mapping. ProcessMQMsg falls back to it when dicBondType has no name, and
        /// GetSearchCondationByBondType expands bond type "3" into all of its keys.
        /// </summary>
        private BidirectionalMapping<string, string> dicBondType2 = new BidirectionalMapping<string, string>();

        private List<string> ListLocalBond = new List<string>();
        private List<RadioButton> listBtnLocalBond = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicLocalBond = new BidirectionalMapping<string, string>();

        private List<string> ListEnterprise = new List<string>();
        private List<RadioButton> listBtnEnterprise = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicEnterprise = new BidirectionalMapping<string, string>();

        private List<string> ListPublish = new List<string>();
        private List<RadioButton> listBtnPublish = new List<RadioButton>();
        private BidirectionalMapping<string, string> dicPublish = new BidirectionalMapping<string, string>();

        /// <summary>
        /// Guards HomeClientView_Loaded so binding, subscribing and tab creation run once. WPF
        /// raises Loaded again whenever the control re-enters a visual tree.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// Code of the bond shown in the depth grids and targeted by orders. The bond-price queue
        /// name is the user name, a dot, and this code with dots removed.
        /// </summary>
        private string strBondCode;
        private string strBondStName;

        /// <summary>
        /// Party list loaded on a pool thread during Loaded. GetNewOrderSingle queries it
        /// synchronously if it is still null when an order is built.
        /// </summary>
        private TAllPartyInfo replyPoNew = null;

        private bool isFaco = false;
        /// <summary>
        /// "Bid" or "Ofr", set by the side handlers. Timer_Elapsed picks the price border colour
        /// from it, and GetNewOrderSingle picks Side from it.
        /// </summary>
        private string isSide = "Bid";
        /// <summary>
        /// Countdown value for Timer_Elapsed. It starts at 5 and is reset to 5 when it reaches
        /// zero.
        /// </summary>
        private int NumberTime = 5;
        private System.Timers.Timer timer = null;

        /// <summary>
        /// Bid and offer entries for the current bond, sorted by ProcessGarrizaBondRstMsg.
        /// InitGridData reads them, so later redraws reuse the last sorted set.
        /// </summary>
        private List<MarketDataSnapshotFullRefresh.GNoMDEntries> vBids = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
        private List<MarketDataSnapshotFullRefresh.GNoMDEntries> vOfrs = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
        /// <summary>
        /// Entries accumulated across snapshots for the current bond. SerializeBondPriceRstMsg
        /// replaces a venue's entries when a snapshot contains that venue, and btnGetPrice_Click
        /// empties it.
        /// </summary>
        private List<MarketDataSnapshotFullRefresh.GNoMDEntries> CacheBondPrices = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
        /// <summary>
        /// Countdown used by Timer_UnSubscribe, reset to 60 by btnGetPrice_Click and when it runs
        /// out.
        /// </summary>
        private int searchTime = 60;
        /// <summary>
        /// Content of the maker filter button last clicked. "全部" means no name filter, and
        /// NameSelectChange and InitGridData test for that value.
        /// </summary>
        private string checkNames = "全部";

        /// <summary>
        /// Header of the tab last handled by uiMainTab_SelectionChanged. Repeated SelectionChanged
        /// events that bubble up from inner grids are skipped while the header is unchanged.
        /// </summary>
        private string TurnHeader = "";

        private TabItem tabItemSelected = null;
        private ListBondView selectedBondView = null;

        private bool uiBondId2Select = false;

        private TabItem tabItem;

        private bool isExpand = true;

        /// <summary>
        /// Content of the checked settle filter radio. "全" means no settle filter in
        /// NameSelectChange.
        /// </summary>
        private string ckSpeedNames ="全";
        /// <summary>
        /// Estimated pixel width per tab for CalculateScrollViewerWidth. It is 86 for up to two
        /// tabs, 84 for up to five and 83 beyond. ButtonScrollRight_Click and
        /// ButtonScrollLeft_Click scroll by TabItemWidth.
        /// </summary>
        private int TabItemWidth3 = 86; // TabItem
        private int TabItemWidth2 = 84;
        private int TabItemWidth = 83;

        /// <summary>
        /// Time of the previous ckSubmit click. Two clicks within DoubleClickTime (300 ms) open the
        /// agreement file.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;
        private const int DoubleClickTime = 300;
        /// <summary>
        /// Bond code last sent to TransactionRecordProcesser from the main grid or the search box.
        /// uiGrid1_MouseUp compares against it to clear that selection.
        /// </summary>
        private string transcBond = "";

        /// <summary>
        /// Sets up the code-built region box, binds the grids to their collections, subscribes to
        /// favourite changes, and either starts the browser or collapses its columns. It also
        /// starts the flash loop. Data loading waits for HomeClientView_Loaded, because the tabs
        /// and choice lists need the template and the caches.
        /// </summary>
        public HomeClientView()
        {
            InitializeComponent();
            this.Loaded += HomeClientView_Loaded;
            //UI
            uiRegion.HorizontalAlignment = HorizontalAlignment.Left;
            uiRegion.Margin = new Thickness(1, 1, 0, 1);
            uiRegion.Height = 18;
            uiRegion.Width = 208;
            uiRegion.KeyDown += UiRegion_KeyDown;
            // The DataContexts are the collections themselves. Later code swaps DataContext to
            // filtered lists and back rather than replacing these collections.
            uiGrid1.DataContext = ListGarrizaKerbExchange;
            uiGridPriceBid.DataContext = ListGarrizaPriceBid;
            uiGridPriceOfr.DataContext = ListGarrizaPriceOfr;
            // HomePageDataHandler.OnFavoritesChanged is static, so this instance stays referenced
            // until Clear removes the handler.
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;

            //cefsharp
            if (RoleModulesCache.GetInstance().isExistRoleModule(12001))
            {
                // The browser is only configured when role module 12001 is present. Otherwise it
                // is never given an address.
                InitBrowser();
            }
            else
            {
                // Without the role, the two bottom columns that hold the browser get zero width,
                // so the rest of the bottom grid takes the space.
                uiGridBottom.ColumnDefinitions[1].Width = new GridLength(0);
                uiGridBottom.ColumnDefinitions[2].Width = new GridLength(0);
            }
            // The thread only runs RefreshColor, which queues the endless loop on the thread pool
            // and returns, so this thread ends at once. IsBackground applies to this thread only.
            var baseThread = new System.Threading.Thread(RefreshColor)
            {
                IsBackground = true
            };
            baseThread.Start();
           
        }

        /// <summary>
        /// Flashes new rows. Every 500 ms, under the listColor lock and on the dispatcher, rows
        /// with Number above 6 are set transparent and removed, and the rest get Number incremented
        /// and colours chosen by parity. A row entering with Number 0 goes 1 (odd colours), 2
        /// (even) and so on up to 7, and is cleared on the tick after, about four seconds in all.
        /// </summary>
        private void RefreshColor()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                while (true)
                {
                    lock (listColor)
                    {
                        if (listColor.Count > 0)
                        {
                            // Dispatcher.Invoke blocks this pool thread, still holding the lock,
                            // until the UI thread finishes the pass. Rows are added to listColor
                            // on the UI thread in ProcessMQMsg and uiNewMsg_MouseDown, so
                            // additions never interleave with these loops.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                List<GarrizaKerbExchange> listRemove = new List<GarrizaKerbExchange>();
                                foreach (var data in listColor)
                                {
                                    // Rows past six steps are collected first and removed in the
                                    // next loop, because removing from listColor inside this
                                    // foreach would invalidate the enumerator.
                                    if (data.Number > 6)
                                    {
                                        data.BidColor = new SolidColorBrush(Colors.Transparent); // 背景色
                                        data.OfrColor = new SolidColorBrush(Colors.Transparent);
                                        listRemove.Add(data);
                                    }
                                }
                                foreach (var data in listRemove)
                                {
                                    listColor.Remove(data);
                                }

                                // Odd Numbers use the stronger translucent colours and even
                                // Numbers the darker ones, so each tick alternates the highlight.
                                foreach (var data in listColor)
                                {
                                    data.Number++;
                                    if (data.Number % 2 == 0)
                                    {
                                        data.BidColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#36212D")); //背景色
                                        data.OfrColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1F4141"));
                                    }
                                    else
                                    {
                                        data.BidColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#60FF0000")); //背景色
                                        data.OfrColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6000FFA3"));
                                    }
                                }
                            }));
                        }
                    }
                    // The sleep is outside the lock, so the lock is held only while a pass is
                    // running.
                    Thread.Sleep(500);
                }
            });
        }

        private void HomeClientView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The finalizer calls Dispose, which calls Clear. It then runs on the finalizer thread,
        /// not the UI thread.
        /// </summary>
        ~HomeClientView()
        {
            this.Dispose();
        }

        #region IDiposable
        public void Dispose()
        {
            this.Clear();
        }

        /// <summary>
        /// Unsubscribes the static favourites event and stops the countdown timer. timer stays null
        /// until HomeClientView_Loaded creates it, hence the check.
        /// </summary>
        public void Clear()
        {
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            if (timer != null)
            {
                timer.Stop();
            }
        }
        #endregion

        /// <summary>
        /// Only sets uiBondId2's search text. Whatever follows, such as a search and
        /// uiBondId2_AfterSearch, is up to that control.
        /// </summary>
        public void SetCode(string code)
        {
            uiBondId2.SearchText = code;
        }

        /// <summary>
        /// Runs once per instance (see isLoad). It selects the bid side, builds every choice
        /// mapping and filter button, and fetches credit and party data on a pool thread. Then it
        /// builds favourite tabs, applies filters, subscribes to the quote feed, finds the tab
        /// scroll part, creates the timer, registers the clear hook, restores saved form values and
        /// resets the shared transaction-record selection.
        /// </summary>
        private void HomeClientView_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                return;
            }
            isLoad = true;
            //设置选中键
            BidBtn_PreviewMouseUp(null, null);
            // The bond-type mappings must be built before BindHomeGroup, because AddTabItem passes
            // dicBondType and dicBondType2 to each ListBondView. They must also be built before
            // SubscribeData, because ProcessMQMsg looks bond types up in them.
            BindBondType();
            BindBondType2();
            BindTerm();
            BindLocalBond();
            BindMainPart();
            BindEnterprise();
            BindRegion();
            BindPublish();
            BindBondRating();
            BindSettleSpeed();
            BindPriceChannel();
            // BindCredit and BindAllPartyInfo make blocking queries, so they run on a pool thread.
            // BindCredit returns its UI updates to the dispatcher, and replyPoNew is set from this
            // thread.
            ThreadPool.QueueUserWorkItem(o =>
            {
                BindCredit();
                BindAllPartyInfo();
            });
            // The tabs must exist before CheckAllButton, which filters every view in dicBondView.
            BindHomeGroup();
            CheckAllButton();
            // Subscription starts only after filters and tabs are ready, so every message
            // ProcessMQMsg handles can reach the group views.
            SubscribeData();
            // GetUI looks up a part of uiMainTab's template. This works here because the template
            // has been applied by the time Loaded is raised.
            GetUI();
            //回话查询增加超时
            timer = new System.Timers.Timer();
            // The timer is created with a one-second interval, but nothing here starts it. Elapsed
            // is raised on a pool thread, which is why Timer_Elapsed dispatches its work.
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;

            //清理页面，报价机构手动时使用
            BaseHandler.Instance.Init(Instance_OnClear);
            // ListSecurity is an ObservableCollection, so InitSecurity's Clear and Add calls show
            // up in cmTrade without rebinding.
            cmTrade.ItemsSource = ListSecurity;

            // A stored "1" restores the agreement checkbox as checked. Any other stored value
            // leaves it unchecked.
            if (IniFileHelper.ReadValue(LoginData, CkSubmitNew).Equals("1"))
            {
                ckSubmit.IsChecked = true;
            }
            else
            {
                ckSubmit.IsChecked = false;
            }
            // Restores the amount typed in an earlier session. AmountTxt_ValueChanged writes it
            // back on each change.
            AmountTxt.Text = IniFileHelper.ReadValue(LoginData, AmountTxtNew);
            // The date picker starts at the server's time. Past days are blacked out, so a
            // far-date settlement (ckSpeedT4) cannot use a past day.
            datePicker.Text = DateTimeEx.ServerTime.ToString();
            datePicker.BlackoutDates.AddDatesInPast();
            cbSettle.SelectedIndex = 0;

            // If another view left a bond or broker selected in the shared
            // TransactionRecordProcesser, the selection is reset. BondChanged(null, null) tells
            // the processor that no bond is selected.
            if (!string.IsNullOrEmpty(TransactionRecordProcesser.Processer.JBondId) || !string.IsNullOrEmpty(TransactionRecordProcesser.Processer.JBrokers))
            {
                TransactionRecordProcesser.Processer.JBondId = "";
                TransactionRecordProcesser.Processer.JBrokers = "";
                TransactionRecordProcesser.Processer.BondChanged(null, null);
            }
        }

        /// <summary>
        /// Handles a clear request registered through BaseHandler. Only a non-null ClearPo with
        /// IsClear "Y" acts: the feed subscription is dropped, the main grid and every group view
        /// are emptied, and the feed is subscribed again. Dispatcher.Invoke makes the caller wait
        /// until the UI work is done.
        /// </summary>
        private void Instance_OnClear(ClearPo clearPo)
        {
            LogHandler.Info("HomeClientView Clear");
            if (clearPo != null && "Y".Equals(clearPo.IsClear))
            {
                // UnSubscribeData also removes the current bond's price subscription.
                // SubscribeData below restores only the general quote feed.
                this.UnSubscribeData();
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ListGarrizaKerbExchange.Clear();
                    foreach (var view in dicBondView)
                    {
                        view.Value.Clear();
                    }
                    this.SubscribeData();
                }));
            }
        }
        /// <summary>
        /// Rebuilds dicPriceChannel from the "PriceChannel" choices. Unlike the other Bind methods
        /// it creates no buttons, because the mapping only labels quote sources.
        /// </summary>
        private void BindPriceChannel()
        {
            dicPriceChannel.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("PriceChannel");
            foreach (Adbchoicesvalues choice in list)
            {
                dicPriceChannel.Add(choice.Internalvalue, choice.Itemdisplayname);
            }
        }

        /// <summary>
        /// Finds the overflow scroll viewer named OverflowScrollviewer in uiMainTab's template.
        /// When the part is missing, _scrollViewerOverflow is null and CalculateScrollViewerWidth,
        /// which checks for null, does nothing.
        /// </summary>
        private void GetUI()
        {
            _scrollViewerOverflow = uiMainTab.Template.FindName(OverflowScrollviewer, uiMainTab) as
                    CustomScrollViewer;
            CalculateScrollViewerWidth();
        }

        /// <summary>
        /// One-second countdown shown on the submit button. Each tick lowers NumberTime and shows
        /// it. When it reaches zero, the price border colour for the current side is restored, the
        /// side and price controls and the submit button are re-enabled, NumberTime returns to 5
        /// and the timer stops. From 5 the button shows 4, 3, 2, 1, then returns to its normal
        /// text.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.InvokeAsync(new Action(() =>
            {
                NumberTime--;
                btnSubmit.Content = string.Format("等待对手方确定（{0}）", NumberTime);
                if (NumberTime <= 0)
                {
                    // The resting price border background depends on the side, matching the
                    // colours set by the side handlers.
                    if ("Ofr".Equals(isSide))
                    {
                        uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#50232D37"));
                    }
                    else
                    {
                        uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#10D1484D"));
                    }
                    uiBidBorder.IsEnabled = true;
                    uiOfrBorder.IsEnabled = true;
                    uiPriceBorder.IsEnabled = true;
                    btnSubmit.Content = "提交";
                    btnSubmit.IsEnabled = true;
                    NumberTime = 5;
                    timer.Stop();
                }
            }));
        }

        /// <summary>
        /// 收藏设置
        /// </summary>
        private void BindHomeGroup()
        {
            // 初始化分组
            HomePageDataHandler.RequestGroups(true);

            // 默认添加“异动提醒”组
            if (!HomePageDataHandler.IsGroupNameExist("异动提醒"))
            {
                // The "异动提醒" group is created if missing, so it exists before the tabs are built.
                // content_MouseLeftButtonDown refuses to rename it.
                HomePageDataHandler.AddGroup("异动提醒");
            }
            // listFacoritesId is rebuilt from scratch so it reflects exactly the groups returned
            // below.
            listFacoritesId.Clear();
            // 选项卡
            var homegroups = HomePageDataHandler.RequestGroups(false);
            if (homegroups != null)
            {
                foreach (var group in homegroups)
                {
                    // One tab per group, keyed by group id. The security ids of all groups are
                    // merged into listFacoritesId without duplicates, so a bond in two groups is
                    // listed once.
                    AddTabItem(group.Key, group.Value.groupname);
                    foreach (var securityID in group.Value.securityids)
                    {
                        if (!listFacoritesId.Contains(securityID.securityid))
                        {
                            listFacoritesId.Add(securityID.securityid);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a tab for a favourite group. The header is the name, Tag holds the group id, and
        /// the content is a new ListBondView with the bond-type mappings and a bond-selection
        /// callback. The view is registered in dicBondView, so filters and favourite events reach
        /// it, and the tab strip width is recalculated.
        /// </summary>
        private void AddTabItem(string id, string groupName)
        {
            TabItem baseTabitem = new TabItem();
            baseTabitem.Header = groupName;
            baseTabitem.Tag = id;
            ListBondView view = new ListBondView();
            view.GroupId = id;
            view.InitBondType(dicBondType, dicBondType2);
            // Selecting a bond inside a group view goes through ListView_EventChangedBond, the
            // same path as choosing a bond in the search box.
            view.EventChangedBond += ListView_EventChangedBond;
            dicBondView.Add(id, view);
            baseTabitem.Content = view;
            uiMainTab.Items.Add(baseTabitem);
            CalculateScrollViewerWidth();
        }

        /// <summary>
        /// 代码改变事件
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        private void ListView_EventChangedBond(string code, string name)
        {
            // Makes a bond from a group view, or from bond_txt_AfterSearch, the current bond. The
            // old bond's depth is cleared and unsubscribed, the code and name are stored, the bond
            // is shown as fixed text, and btnGetPrice_Click subscribes and requests depth for the
            // new code. The chart is then loaded for the code.
            btnModify.Visibility = Visibility.Visible;
            // This must run before strBondCode is replaced, because UnSubscribeBondPriceByBondCode
            // builds the queue name from the old code.
            UnSubscribeBondPriceByBondCode();
            strBondCode = code;
            strBondStName = name;
            NewLabel1.Content = uiBondText.Text = code + " " + name;
            // uiBondText.Tag holds the bond code. btnGetPrice_Click and OrderCheck treat a null
            // Tag as "no bond chosen", and GetNewOrderSingle and GetBondPriceReqs read the code
            // from it.
            uiBondText.Tag = code;
            bond_txt.SearchText = code;
            uiBondText.Visibility = Visibility.Visible;
            bond_txt.Visibility = Visibility.Collapsed;
            NewCheckBox.IsChecked = true;
            NewLabel2.Content = "";
            btnGetPrice.IsEnabled = true;
            btnGetPrice.Content = "获取报价";
            // btnGetPrice_Click disables the button itself, so enabling it just above does not
            // leave it clickable during the request.
            btnGetPrice_Click(null, null);
            uiChart.InitData(code);
        }

        /// <summary>
        /// Fills the fixed settle-code table and the two settle choices offered to market orders.
        /// The codes matter: GetSetttle relies on "T+0" mapping to "1" and "T+1" to "2", and
        /// InitGridData decodes SettlType "1" and "2" as "+0" and "+1".
        /// </summary>
        private void BindSettleSpeed()
        {
            dicSettle.Clear();
            listBtnSettleSpeed.Clear();
            ListSettleSpeed.Clear();
            ListNeewSettleSpeed.Clear();
            dicSettle.Add("1", "T+0");
            ListSettleSpeed.Add("T+0");
            dicSettle.Add("2", "T+1");
            ListSettleSpeed.Add("T+1");
            dicSettle.Add("3", "明+0");
            ListSettleSpeed.Add("明+0");
            dicSettle.Add("4", "明+1");
            ListSettleSpeed.Add("明+1");
            dicSettle.Add("5", "远");
            ListSettleSpeed.Add("远");
            dicSettle.Add("6", "T+2");
            ListSettleSpeed.Add("T+2");
            dicSettle.Add("7", "T+3");
            ListSettleSpeed.Add("T+3");
            dicSettle.Add("8", "T+4");
            ListSettleSpeed.Add("T+4");
            ListNeewSettleSpeed.Add("+0");
            ListNeewSettleSpeed.Add("+1");
            // cmSettle offers only "+0" and "+1". Any other text in it makes GetSetttle send code
            // "5".
            cmSettle.ItemsSource = ListNeewSettleSpeed;
        }
        
        /// <summary>
        /// Loads the credit relations for the user's institution. It runs on a pool thread, so the
        /// query blocks only that thread, and the list, mappings and combo box are filled on the
        /// dispatcher. The saved credit name, or the first one when none is saved, is then
        /// selected, its makers are built by InitSecurity, and the saved counterparty is restored
        /// if that maker is still offered.
        /// </summary>
        private void BindCredit()
        {
            ListCredit.Clear();
            dicCredit.Clear();
            // A null reply, or one with null Datas, leaves ListCredit empty and ListCustCredit
            // unchanged. No credit is then selected and no makers are built.
            TCustCreditPos replyPo = AdminHandler.Instance.QueryCustCredit(LocalEnv.UserInfo.InstitutionShortname);
            Dispatcher.InvokeAsync(new Action(() =>
            {
                if (replyPo != null && replyPo.Datas != null)
                {
                    foreach (CustCreditPo custCreditPo in replyPo.Datas)
                    {
                        if (custCreditPo.FULL_NAME_CN != null)
                        {
                            // ListCredit keeps each full name once, but dicCredit.Add runs for
                            // every row, so several rows with one name add several pairs to the
                            // mapping.
                            if (!ListCredit.Contains(custCreditPo.FULL_NAME_CN))
                            {
                                ListCredit.Add(custCreditPo.FULL_NAME_CN);
                            }
                            dicCredit.Add(custCreditPo.TakerAccountPARTYID, custCreditPo.FULL_NAME_CN);
                        }
                    }
                    ListCustCredit = replyPo.Datas;
                }
                cmbCredit.ItemsSource = ListCredit;
                if (ListCredit.Count > 0)
                {
                    string strCreditConfig = IniFileHelper.ReadValue(LoginData, CmbCreditNew);
                    // An empty saved value falls back to the first credit name. A non-empty saved
                    // value is used as is, even if it is not in ListCredit, and InitSecurity then
                    // finds no makers for it.
                    if (string.IsNullOrEmpty(strCreditConfig))
                    {
                        cmbCredit.Text = ListCredit[0];
                        InitSecurity(ListCredit[0]);
                        string strCmConfig = IniFileHelper.ReadValue(LoginData, CmTradeNew);
                        // The saved counterparty is applied only if InitSecurity offered it under
                        // the chosen credit.
                        if (ListSecurity.Contains(strCmConfig))
                        {
                            cmTrade.Text = strCmConfig;
                        }
                    }
                    else
                    {
                        cmbCredit.Text = strCreditConfig;
                        InitSecurity(strCreditConfig);
                        string strCmConfig = IniFileHelper.ReadValue(LoginData, CmTradeNew);
                        if (ListSecurity.Contains(strCmConfig))
                        {
                            cmTrade.Text = strCmConfig;
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Fetches all party info for the institution into replyPoNew. Called from the pool thread
        /// in HomeClientView_Loaded, and GetNewOrderSingle reads the result.
        /// </summary>
        private void BindAllPartyInfo()
        {
            replyPoNew = AdminHandler.Instance.QueryAllPartyInfo(LocalEnv.UserInfo.InstitutionShortname);
        }
        /// <summary>
        /// Rebuilds the maker list and maker filter buttons for one credit name. Only rows with
        /// that FULL_NAME_CN, flag "Y" and a MakerPARTYID count. Each maker gets a button named
        /// "Security_&lt;maker id&gt;". With no makers, uiPerm replaces the button panel. The depth
        /// filters are then reset to "all" and the price button is disabled until btnGetPrice_Click
        /// or a new bond selection enables it again.
        /// </summary>
        private void InitSecurity(string strCreditName)
        {
            dicSecurity.Clear();
            listBtnSecurity.Clear();
            ListSecurity.Clear();
            // ListCustCredit is replaced by BindCredit on the dispatcher, so this filter sees the
            // rows from the last completed query.
            var listCreditNew = ListCustCredit.Where(t => t.FULL_NAME_CN == strCreditName && t.flag == "Y").ToList<CustCreditPo>();
            if (listCreditNew != null && listCreditNew.Count > 0)
            {
                foreach (CustCreditPo custCreditPo in listCreditNew)
                {
                    if (custCreditPo.MakerPARTYID != null && custCreditPo.FULL_NAME_CN == strCreditName)
                    {
                        ListSecurity.Add(custCreditPo.MAKER_SHORTNAME_CN);
                        dicSecurity.Add(custCreditPo.MakerPARTYID, custCreditPo.MAKER_SHORTNAME_CN);
                        dicCounterParty.Add(custCreditPo.TakerPARTYID, custCreditPo.MAKER_SHORTNAME_CN);
                    }
                }
            }
            int index = 0;
            // The first child of uiSecuritySP is kept, and the buttons from the previous credit
            // after it are removed.
            uiSecuritySP.Children.RemoveRange(1, uiSecuritySP.Children.Count - 1);
            foreach (string makerName in ListSecurity)
            {
                index++;
                // The GroupName suffix is the maker id, which SerializeBondPriceRstMsg and
                // GetBondPriceReqs recover by splitting on '_'. The width argument is overridden
                // on the next line by ckTemp's width.
                var btn = CreateButton("Security_" + dicSecurity.GetT1(makerName), makerName, null, 64);

                btn.Width = ckTemp.Width;
                btn.Padding = new Thickness(5, 0, 5, 0);
                // CreateButton already attached check_Click, so a click on a maker button runs
                // check_Click first, toggling Tag and the "all" button, and then
                // ckSecurityAll_Click, which filters the grids by name.
                btn.Click += ckSecurityAll_Click;
                uiSecuritySP.Children.Add(btn);
                listBtnSecurity.Add(btn);
            }
            uiPerm.Visibility = Visibility.Collapsed;
            uiSecuritySP.Visibility = Visibility.Visible;
            if (ListSecurity.Count == 0)
            {
                uiPerm.Visibility = Visibility.Visible;
                uiSecuritySP.Visibility = Visibility.Collapsed;
            }
            // Resets the settle filter radio and, below, the maker filter. The depth grids then
            // start unfiltered for the new credit.
            ckSpeedL4.IsChecked = true;
            btnGetPrice.IsEnabled = false;
            foreach (RadioButton btn in listBtnSecurity)
            {
                btn.IsChecked = false;
            }
            ckSecurityAll.IsChecked = true;
        }

        /// <summary>
        /// Builds a button for each "MaturityTerm" choice, named "Term_&lt;internal value&gt;" and
        /// carrying the internal value as its tooltip. The wrap panel is not cleared first;
        /// HomeClientView_Loaded's isLoad guard keeps this to a single call.
        /// </summary>
        private void BindTerm()
        {
            dicTerm.Clear();
            listBtnTerm.Clear();
            ListTerm.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("MaturityTerm");
            foreach (Adbchoicesvalues choice in list)
            {
                ListTerm.Add(choice.Itemdisplayname);
                dicTerm.Add(choice.Internalvalue, choice.Itemdisplayname);
                // Term values go straight into BondDiscernParam.MaturityTerm through
                // GetSearchCondationByButton.
                RadioButton btn = CreateButton("Term_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpTerm.Children.Add(btn);
                listBtnTerm.Add(btn);
            }
        }
        /// <summary>
        /// Builds a button for each "Municipal" choice, named "Municipal_&lt;internal value&gt;".
        /// GetBondParam sends the selected values as Municipal.
        /// </summary>
        private void BindMainPart()
        {
            ListMainPart.Clear();
            listBtnMainPart.Clear();
            dicMainPart.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("Municipal");
            foreach (Adbchoicesvalues choice in list)
            {
                ListMainPart.Add(choice.Itemdisplayname);
                dicMainPart.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("Municipal_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpMainPart.Children.Add(btn);
                listBtnMainPart.Add(btn);
            }
        }
        /// <summary>
        /// Three fixed region buttons named "Region_1" to "Region_3", with the region name as the
        /// tooltip. GetRegionCondation expands a selection by the button's Content, not its
        /// GroupName. The code-built uiRegion text box is appended after them.
        /// </summary>
        private void BindRegion()
        {
            listBtnRegion.Clear();
            ListRegion.Clear();

            ListRegion.Add("江浙沪");
            ListRegion.Add("珠三角");
            ListRegion.Add("北京");
            int index = 0;
            foreach (string region in ListRegion)
            {
                index++;
                RadioButton btn = CreateButton("Region_" + index.ToString(), region, region);
                wpRegion.Children.Add(btn);
                listBtnRegion.Add(btn);
            }
            wpRegion.Children.Add(uiRegion);
        }

        /// <summary>
        /// Pressing Enter in the region box with non-empty text unchecks the "all regions" toggle
        /// and reapplies filters, so the typed text reaches GetBondParam as RegionText. Enter on an
        /// empty box does nothing.
        /// </summary>
        private void UiRegion_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null && !string.IsNullOrEmpty(textBox.Text))
                {
                    btnAllRegion.IsChecked = false;
                    this.CheckAllButton();
                }
            }
        }

        /// <summary>
        /// Builds rating buttons from "IssuerRatingCurrent". GetBondParam adds every rating
        /// button's value to ListRating, selected or not, and only the selected ones to MainRating.
        /// </summary>
        private void BindBondRating()
        {
            ListBondRating.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("IssuerRatingCurrent");
            foreach (Adbchoicesvalues choice in list)
            {
                ListBondRating.Add(choice.Itemdisplayname);
                dicBondRating.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("BondRating_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpBondRating.Children.Add(btn);
                listBtnBondRating.Add(btn);
            }
        }

        /// <summary>
        /// Builds bond-type buttons from "BondType". The mapping also names bond types for
        /// ProcessMQMsg and is handed to every ListBondView.
        /// </summary>
        private void BindBondType()
        {
            ListBondType.Clear();
            listBtnBondType.Clear();
            dicBondType.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("BondType");
            foreach (Adbchoicesvalues choice in list)
            {
                ListBondType.Add(choice.Itemdisplayname);
                dicBondType.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("BondType_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpBondType.Children.Add(btn);
                listBtnBondType.Add(btn);
            }
        }

        /// <summary>
        /// Fills only the subtype mapping from "BondSubType1"; no buttons are made.
        /// GetSearchCondationByBondType adds all of its keys when type "3" is selected.
        /// </summary>
        private void BindBondType2()
        {
            dicBondType2.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("BondSubType1");
            foreach (Adbchoicesvalues choice in list)
            {
                dicBondType2.Add(choice.Internalvalue, choice.Itemdisplayname);
            }
        }

        /// <summary>
        /// Builds buttons for the "LocalBond" choices, named "LocalBond_&lt;internal value&gt;".
        /// </summary>
        private void BindLocalBond()
        {
            ListLocalBond.Clear();
            listBtnLocalBond.Clear();
            dicLocalBond.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("LocalBond");
            foreach (Adbchoicesvalues choice in list)
            {
                ListLocalBond.Add(choice.Itemdisplayname);
                dicLocalBond.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("LocalBond_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpLocalBond.Children.Add(btn);
                listBtnLocalBond.Add(btn);
            }
        }

        /// <summary>
        /// Builds buttons for the "Enterprise" choices, named "Enterprise_&lt;internal value&gt;".
        /// </summary>
        private void BindEnterprise()
        {
            ListEnterprise.Clear();
            listBtnEnterprise.Clear();
            dicEnterprise.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("Enterprise");
            foreach (Adbchoicesvalues choice in list)
            {
                ListEnterprise.Add(choice.Itemdisplayname);
                dicEnterprise.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("Enterprise_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpEnterprise.Children.Add(btn);
                listBtnEnterprise.Add(btn);
            }
        }

        /// <summary>
        /// Builds buttons for the "Register" choices, named "Publish_&lt;internal value&gt;".
        /// GetBondParam sends the selected values as Register.
        /// </summary>
        private void BindPublish()
        {
            ListPublish.Clear();
            listBtnPublish.Clear();
            dicPublish.Clear();
            List<Adbchoicesvalues> list = GetIAdbChoicesByName("Register");
            foreach (Adbchoicesvalues choice in list)
            {
                ListPublish.Add(choice.Itemdisplayname);
                dicPublish.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("Publish_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpPublish.Children.Add(btn);
                listBtnPublish.Add(btn);
            }
        }
        /// <summary>
        /// Makes a filter toggle. Each button gets its own GroupName, so WPF's radio grouping never
        /// unchecks its siblings. Tag "0" or "1" records the selection, and check_Click flips it on
        /// each click. Because tooltips are suppressed, the tip only stores the internal value on
        /// the button.
        /// </summary>
        private RadioButton CreateButton(string name, string content, string tip = null, int width = 52)
        {
            // Angle brackets are stripped from the name. A value containing '<' or '>' therefore
            // appears without them in the GroupName and in the value that
            // GetSearchCondationByButton later splits out.
            name = name.Replace(">", "");
            name = name.Replace("<", "");

            // The RadioButton.xaml dictionary is loaded again for every button created.
            ResourceDictionary resdic = new ResourceDictionary { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/RadioButton.xaml", UriKind.RelativeOrAbsolute) };
            var style = resdic["RadioThemeColor"] as Style;
            RadioButton btn = new RadioButton
            {
                Width = width,
                GroupName = name,
                Content = content,
                Tag = "0",
                Style = style,
            };

            if (tip != null)
            {
                btn.ToolTip = tip;
            }
            btn.ToolTipOpening += Btn_ToolTipOpening; ;
            btn.Click += check_Click;
            return btn;
        }

        /// <summary>
        /// Marking ToolTipOpening handled stops WPF from showing the tooltip, so the internal value
        /// in ToolTip is never displayed.
        /// </summary>
        private void Btn_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Turns a filter RadioButton into an on/off toggle and reapplies filters. A RadioButton
        /// cannot be unchecked by clicking, so Tag is flipped and IsChecked forced to match. The
        /// group's "all" button is then unchecked if any button in the group is on, and checked if
        /// none is. Errors are logged and swallowed.
        /// </summary>
        private void check_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton btn = sender as RadioButton;
                if (btn != null)
                {
                    // The group is found by GroupName prefix. Every prefix created in this file
                    // ("Term", "Municipal", "Region", "BondRating", "BondType", "LocalBond",
                    // "Enterprise", "Publish", "Security") differs from the others at its start,
                    // so the first StartsWith match is the right group.
                    string strName = btn.GroupName;
                    if ("0".Equals(btn.Tag))
                    {
                        btn.Tag = "1";
                        btn.IsChecked = true;
                    }
                    else
                    {
                        btn.Tag = "0";
                        btn.IsChecked = false;
                    }

                    if (strName.StartsWith("Term"))
                    {
                        if (CheckButtonSelected(listBtnTerm))
                        {
                            btnAllTerm.IsChecked = false;
                        }
                        else
                        {
                            btnAllTerm.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("Municipal"))
                    {
                        if (CheckButtonSelected(listBtnMainPart))
                        {
                            btnAllMainPart.IsChecked = false;
                        }
                        else
                        {
                            btnAllMainPart.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("Region"))
                    {
                        if (CheckButtonSelected(listBtnRegion))
                        {
                            btnAllRegion.IsChecked = false;
                        }
                        else
                        {
                            btnAllRegion.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("BondRating"))
                    {
                        if (CheckButtonSelected(listBtnBondRating))
                        {
                            btnAllBondRating.IsChecked = false;
                        }
                        else
                        {
                            btnAllBondRating.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("BondType"))
                    {
                        if (CheckButtonSelected(listBtnBondType))
                        {
                            btnAllBondType.IsChecked = false;
                        }
                        else
                        {
                            btnAllBondType.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("LocalBond"))
                    {
                        if (CheckButtonSelected(listBtnLocalBond))
                        {
                            btnAllLocalBond.IsChecked = false;
                        }
                        else
                        {
                            btnAllLocalBond.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("Enterprise"))
                    {
                        if (CheckButtonSelected(listBtnEnterprise))
                        {
                            btnAllEnterprise.IsChecked = false;
                        }
                        else
                        {
                            btnAllEnterprise.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("Publish"))
                    {
                        if (CheckButtonSelected(listBtnPublish))
                        {
                            btnAllPublish.IsChecked = false;
                        }
                        else
                        {
                            btnAllPublish.IsChecked = true;
                        }
                    }
                    else if (strName.StartsWith("Security"))
                    {
                        if (CheckButtonSelected(listBtnSecurity))
                        {
                            ckSecurityAll.IsChecked = false;
                        }
                        else
                        {
                            ckSecurityAll.IsChecked = true;
                        }
                    }
                    // Filters are reapplied after every toggle. For maker buttons this also
                    // refilters the group views, although maker buttons only affect the depth
                    // grids.
                    CheckAllButton();
                }
            }
            catch (Exception ers)
            {
                LogHelper.Error(ers);
            }
        }

        /// <summary>
        /// True as soon as one button's Tag is "1". An empty list returns false, which makes
        /// check_Click check that group's "all" button.
        /// </summary>
        private bool CheckButtonSelected(List<RadioButton> listBtn)
        {
            foreach (RadioButton btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the current filter buttons to every favourite tab. The parameters are read right
        /// away on the caller's thread, and each ListBondView gets them together with its own
        /// group's code list on the dispatcher.
        /// </summary>
        private void CheckAllButton(bool isFirst = false)
        {
            BondDiscernParam param = GetBondParam();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var view in dicBondView)
                {
                    // The group lookup uses RequestGroups(false) for every view, so each view is
                    // filtered against that call's view of the groups.
                    HomeGroupInfo group = HomePageDataHandler.GetHomeGroupInfo(HomePageDataHandler.RequestGroups(false), view.Key);
                    view.Value.FilterData(param, group.ListCode);
                }
            }));
        }

        #region MQ
        /// <summary>
        /// Subscribes OnGTPriceMsg to every topic under "sor.mm.ap.". UnSubscribeData must pass the
        /// same pattern and the same handler to remove it.
        /// </summary>
        private void SubscribeData()
        {
            //订阅基础行情推送消息：用于更新基础行情表格数据
            TGarrizaHandler.Instance.SubscribeGTPriceMsg(new string[] { "sor.mm.ap.**" }, OnGTPriceMsg);
        }

        /// <summary>
        /// Drops the general quote subscription and, when a bond is selected, its depth queue.
        /// Instance_OnClear calls it before clearing and resubscribing.
        /// </summary>
        public void UnSubscribeData()
        {
            TGarrizaHandler.Instance.UnSubscribeGTPriceMsg(new string[] { "sor.mm.ap.**" }, OnGTPriceMsg);
            if (!string.IsNullOrEmpty(strBondCode))
            {
                // Queue name example: user "u1" with bond "100001.IB" gives "u1.100001IB".
                // string.Format has no placeholders here, so the concatenated text is used as is.
                string queueCode = string.Format(LocalEnv.UserInfo.UserName + "." + strBondCode.Replace(".", "") + "");
                TGarrizaHandler.Instance.UnSubscribeBondPriceMsg(queueCode, OnBondPriceMsg);
            }
        }

        /// <summary>
        /// Feed callback, raised off the UI thread. Non-null snapshots are queued to the
        /// dispatcher. Errors from ProcessMQMsg are caught and logged inside the queued action,
        /// because they happen after this method has returned.
        /// </summary>
        private void OnGTPriceMsg(MarketDataSnapshotFullRefresh mdsfr)
        {
            try
            {
                if (mdsfr != null)
                {
                    Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        try
                        {
                            ProcessMQMsg(mdsfr);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error("OnGTPriceMsg Error:" + ex);
                        }
                    }));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("OnGTPriceMsg Error:" + e);
            }
        }

        /// <summary>
        /// Builds a new main-grid row from one snapshot. Bond name, term, type, valuation yield and
        /// close come from the bond cache. Each entry fills the bid side (type "0") or the offer
        /// side, with zero or missing values shown as "--". Favourite rows go to every group view.
        /// The row then replaces its code's row at the top of the grid and starts flashing, unless
        /// a row is selected, in which case it is held back.
        /// </summary>
        private void ProcessMQMsg(MarketDataSnapshotFullRefresh item)
        {
            // Snapshots without a SecurityID are dropped, because rows are matched and replaced by
            // Code.
            if (item.SecurityID == null)
            {
                return;
            }
            // A new object is created for every message rather than updating the existing row, so
            // GetQuoteAllPo is needed to find and remove the old one.
            GarrizaKerbExchange data = new GarrizaKerbExchange();
            data.IsEnable = true;
            data.Code = item.SecurityID;
            if (listFacoritesId.Contains(item.SecurityID))
            {
                data.IsCheck = true;
            }
            // Bonds missing from the cache still produce a row, but without name, term, type or
            // yield.
            if (DataHandler.Instance.GetAllBondCodeDic().ContainsKey(item.SecurityID))
            {
                BondsInfoPo bondObj = DataHandler.Instance.GetAllBondCodeDic()[item.SecurityID];
                data.ShortName = bondObj.Short_Name;
                data.MaturityTerm = bondObj.RemaingingTime;
                if (!string.IsNullOrEmpty(bondObj.BondType))
                {
                    // GetT2 turns the internal bond type into its display name. If that gives null
                    // or empty, the subtype mapping is tried.
                    data.BondType = dicBondType.GetT2(bondObj.BondType);
                    if (string.IsNullOrEmpty(data.BondType))
                    {
                        data.BondType = dicBondType2.GetT2(bondObj.BondType);
                    }
                }
                data.Yeild = bondObj.valuation_yield;
                if (!string.IsNullOrEmpty(bondObj.closing_Price_Yield))
                {
                    // Convert.ToDecimal throws on a non-numeric string. The dispatched action in
                    // OnGTPriceMsg logs it, and that quote is dropped.
                    data.ClosePriceBid1 = Convert.ToDecimal(bondObj.closing_Price_Yield).ToString("N4");
                }
            }
            // Times default to "--" and are replaced only when an entry of that side carries
            // MDEntryTime.
            data.OfrUpdateTime = "--";
            data.BidUpdateTime = "--";
            foreach (MarketDataSnapshotFullRefresh.GNoMDEntries gno in item.NoMDEntries)
            {
                if (string.IsNullOrEmpty(gno.MDEntryType))
                {
                    continue;
                }
                // Type "0" is bid. Every other non-empty type is treated as offer. When several
                // entries share a side, the last one wins, because each assignment overwrites the
                // field.
                if ("0".Equals(gno.MDEntryType))
                {
                    // "N0" adds group separators, so a size of 5000 shows as "5,000" under
                    // cultures that group with commas. Prices get four decimals, so 2.4 shows as
                    // "2.4000".
                    data.VolBid = CommonUtils.ConvertToDecimal(gno.MDEntrySize).ToString("N0");
                    data.Bid = CommonUtils.ConvertToDecimal(gno.MDEntryPx).ToString("N4");
                    if (!string.IsNullOrEmpty(gno.Venues))
                    {
                        data.BidSource = dicPriceChannel.GetT2(gno.Venues);
                    }
                    if (!string.IsNullOrEmpty(gno.MDEntryTime))
                    {
                        data.BidUpdateTime = CommonUtils.ConvertToDateTime(gno.MDEntryTime).ToString("HH:mm:ss");
                    }
                }
                else
                {
                    // Offer side, filled the same way as the bid branch.
                    data.VolOfr = CommonUtils.ConvertToDecimal(gno.MDEntrySize).ToString("N0");
                    data.Ofr = CommonUtils.ConvertToDecimal(gno.MDEntryPx).ToString("N4");
                    if (!string.IsNullOrEmpty(gno.Venues))
                    {
                        data.OfrSource = dicPriceChannel.GetT2(gno.Venues);
                    }
                    if (!string.IsNullOrEmpty(gno.MDEntryTime))
                    {
                        data.OfrUpdateTime = CommonUtils.ConvertToDateTime(gno.MDEntryTime).ToString("HH:mm:ss");
                    }
                }
            }
            // UpdateTime uses the snapshot's own SendingTime, not the per-side entry times.
            if (!string.IsNullOrEmpty(item.SendingTime))
            {
                data.UpdateTime = CommonUtils.ConvertToDateTime(item.SendingTime).ToString("HH:mm:ss");
            }
            //“--”该处展示为空值
            if (string.IsNullOrEmpty(data.Bid) || "0.0000".Equals(data.Bid))
            {
                // The zero tests compare formatted text. A missing or zero price becomes "0.0000"
                // through "N4" and is replaced with "--"; a zero size becomes "0" through "N0".
                data.Bid = "--";
            }
            if (string.IsNullOrEmpty(data.Ofr) || "0.0000".Equals(data.Ofr))
            {
                data.Ofr = "--";
            }
            if (string.IsNullOrEmpty(data.VolBid) || "0".Equals(data.VolBid))
            {
                data.VolBid = "--";
            }
            if (string.IsNullOrEmpty(data.VolOfr) || "0".Equals(data.VolOfr))
            {
                data.VolOfr = "--";
            }

            // Rows for bonds in any favourite group go to every group view, and each
            // ListBondView's UpdataGarriza receives the same row object.
            if (data.IsCheck)
            {
                // ProcessMQMsg already runs on the dispatcher, so this Invoke executes inline.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var view in dicBondView)
                    {
                        view.Value.UpdataGarriza(data);
                    }
                }));
            }
            // While the user has a row selected, live rows are held back in ListGarrizaKerbAllNew and
            // a banner is shown. This stops the selection jumping as rows move. Clicking the
            // banner applies the held rows.
            if (!(uiGrid1.SelectedItem is GarrizaKerbExchange))
            {
                // The old row for this code is removed and the new one inserted at index 0. The
                // newest quote is then on top and each code appears once.
                GarrizaKerbExchange temp = GetQuoteAllPo(data);
                if (temp != null)
                {
                    ListGarrizaKerbExchange.Remove(temp);
                }
                ListGarrizaKerbExchange.Insert(0, data);
                // The new row starts flashing. RefreshColor steps it on its next pass.
                listColor.Add(data);
                // A non-empty ListSourceDataNew means the grid shows one searched bond. The old
                // copy is removed, and the new row is added only when its code equals uiBondId2's
                // search text.
                if (ListSourceDataNew.Count > 0)
                {
                    GarrizaKerbExchange temp2 = GetQuoteSelPo(data);
                    if (temp2 != null)
                    {
                        ListSourceDataNew.Remove(temp2);
                    }
                    if (uiBondId2.SearchText.Equals(data.Code))
                    {
                        ListSourceDataNew.Add(data);
                    }
                }
                // Hides the new-data banner and scrolls the main grid to its top row, where the
                // new quote was inserted.
                GridDataFirstOne();
            }
            else
            {
                // With a row selected, the update is held and the banner shown. The grid then does
                // not reorder under the user's selection.
                ListGarrizaKerbAllNew.Add(data);
                uiNewMsg.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the new-data banner and scrolls uiGrid1 to its first row. The ScrollViewer is
        /// reached through the grid's first visual child, a Decorator. Any exception, for example
        /// before the template exists, is ignored.
        /// </summary>
        private void GridDataFirstOne()
        {
            uiNewMsg.Visibility = Visibility.Collapsed;
            try
            {
                Decorator decorator = VisualTreeHelper.GetChild(uiGrid1, 0) as Decorator;
                if (decorator != null)
                {
                    ScrollViewer sv = decorator.Child as ScrollViewer;
                    if (sv != null)
                    {
                        sv.ScrollToHome();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Linear scan for a main-grid row with the same Code. The last match is returned, or null
        /// if there is none.
        /// </summary>
        private GarrizaKerbExchange GetQuoteAllPo(GarrizaKerbExchange po)
        {
            GarrizaKerbExchange temp = null;
            foreach (GarrizaKerbExchange item in ListGarrizaKerbExchange)
            {
                if (po.Code.Equals(item.Code))
                {
                    temp = item;
                }
            }
            return temp;
        }
        /// <summary>
        /// Same scan over ListSourceDataNew, the searched-bond list.
        /// </summary>
        private GarrizaKerbExchange GetQuoteSelPo(GarrizaKerbExchange po)
        {
            GarrizaKerbExchange temp = null;
            foreach (GarrizaKerbExchange item in ListSourceDataNew)
            {
                if (po.Code.Equals(item.Code))
                {
                    temp = item;
                }
            }
            return temp;
        }

        /// <summary>
        /// Collects the selected filter values into a BondDiscernParam for the group views. Values
        /// are internal values taken from each button's GroupName suffix; the map arguments do not
        /// change them. Any exception is logged and a partly filled param is returned.
        /// </summary>
        private BondDiscernParam GetBondParam()
        {
            BondDiscernParam param = new BondDiscernParam();
            try
            {
                param.BondType = GetSearchCondationByBondType(listBtnBondType);
                param.MaturityTerm = GetSearchCondationByButton(listBtnTerm);
                param.LocalBond = GetSearchCondationByButton(listBtnLocalBond, dicLocalBond);
                param.Municipal = GetSearchCondationByButton(listBtnMainPart, dicMainPart);
                param.Enterprise = GetSearchCondationByButton(listBtnEnterprise, dicEnterprise);
                // Regions expand to lists of place names (see GetRegionCondation). The free text
                // from uiRegion is passed beside them unchanged.
                param.Region = GetRegionCondation(listBtnRegion);
                param.RegionText = uiRegion.Text;
                param.Register = GetSearchCondationByButton(listBtnPublish, dicPublish);
                param.MainRating = GetSearchCondationByButton(listBtnBondRating, dicBondRating);

                // ListRating receives the value of every rating button, selected or not, so the
                // views see the full rating list next to the selected MainRating values.
                foreach (RadioButton btn in listBtnBondRating)
                {
                    param.ListRating.Add(btn.GroupName.Split('_')[1]);
                }
            }
            catch (Exception ers)
            {
                LogHelper.Error(ers);
            }
            return param;
        }

        /// <summary>
        /// Returns the selected bond-type values. Selecting type "3" also adds every subtype key
        /// from dicBondType2, ahead of "3" itself. With "1" and "3" selected and subtypes "31" and
        /// "32", the result is "1", "31", "32", "3".
        /// </summary>
        private List<string> GetSearchCondationByBondType(List<RadioButton> listBtn)
        {
            List<string> list = new List<string>();
            foreach (RadioButton btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    // Split('_')[1] keeps only the text between the first and second underscore,
                    // so a value that itself contains '_' is cut short.
                    string name = btn.GroupName.Split('_')[1];
                    if ("3".Equals(name))
                    {
                        var allT1List = dicBondType2.GetAllT1();
                        foreach (string strT1 in allT1List)
                        {
                            list.Add(strT1);
                        }
                    }
                    list.Add(name);
                }
            }
            return list;
        }

        /// <summary>
        /// Expands each selected region button, by its Content, into the place names sent as
        /// Region. "江浙沪" adds three names, "珠三角" nine, and "北京" one.
        /// </summary>
        private List<string> GetRegionCondation(List<RadioButton> listBtn)
        {
            List<string> list = new List<string>();
            foreach (RadioButton btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    if ("江浙沪".Equals(btn.Content))
                    {
                        list.Add("江苏省");
                        list.Add("浙江省");
                        list.Add("上海");
                    }
                    if ("珠三角".Equals(btn.Content))
                    {
                        list.Add("广州");
                        list.Add("佛山");
                        list.Add("肇庆");
                        list.Add("深圳");
                        list.Add("东莞");
                        list.Add("惠州");
                        list.Add("珠海");
                        list.Add("中山");
                        list.Add("江门");
                    }
                    if ("北京".Equals(btn.Content))
                    {
                        list.Add("北京");
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the selected buttons' internal values, in button order. The map argument is not
        /// read. With nothing selected the list is empty, which callers treat as "all".
        /// </summary>
        private List<string> GetSearchCondationByButton(List<RadioButton> listBtn, BidirectionalMapping<string, string> map = null)
        {
            List<string> list = new List<string>();
            foreach (RadioButton btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    string name = btn.GroupName.Split('_')[1];
                    list.Add(name);
                }
            }
            return list;
        }
        /// <summary>
        /// Overload that expands type "3" into every button of listBtn2, whatever their state, and
        /// then adds selected listBtn2 values not already present.
        /// </summary>
        private List<string> GetSearchCondationByBondType(List<RadioButton> listBtn, List<RadioButton> listBtn2)
        {
            List<string> list = new List<string>();
            foreach (RadioButton btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    string name = btn.GroupName.Split('_')[1];
                    if ("3".Equals(name))
                    {
                        foreach (RadioButton btn2 in listBtn2)
                        {
                            string name2 = btn2.GroupName.Split('_')[1];
                            list.Add(name2);
                        }
                    }
                    list.Add(name);
                }
            }

            foreach (RadioButton btn2 in listBtn2)
            {
                if ("1".Equals(btn2.Tag))
                {
                    string name2 = btn2.GroupName.Split('_')[1];
                    if (!list.Contains(name2))
                    {
                        list.Add(name2);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Puts every filter group back to "all": each group's "all" button is checked and every
        /// button's Tag and IsChecked cleared. It does not call CheckAllButton, so the views are
        /// not refiltered here.
        /// </summary>
        private void ButtonAll()
        {
            btnAllTerm.IsChecked = true;
            foreach (RadioButton btn in listBtnTerm)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllMainPart.IsChecked = true;
            foreach (RadioButton btn in listBtnMainPart)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllRegion.IsChecked = true;
            foreach (RadioButton btn in listBtnRegion)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllBondRating.IsChecked = true;
            foreach (RadioButton btn in listBtnBondRating)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllBondType.IsChecked = true;
            foreach (RadioButton btn in listBtnBondType)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllLocalBond.IsChecked = true;
            foreach (RadioButton btn in listBtnLocalBond)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllEnterprise.IsChecked = true;
            foreach (RadioButton btn in listBtnEnterprise)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            btnAllPublish.IsChecked = true;
            foreach (RadioButton btn in listBtnPublish)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
        }

        /// <summary>
        /// Each "all" handler clears its group's toggles and reapplies filters. An empty group is
        /// sent as an empty list in BondDiscernParam.
        /// </summary>
        private void btnAllTerm_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnTerm)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        private void btnAllMainPart_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnMainPart)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        /// <summary>
        /// Besides the region toggles, the free-text region box is emptied, so RegionText no longer
        /// narrows the views.
        /// </summary>
        private void btnAllRegion_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnRegion)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            uiRegion.Text = "";
            this.CheckAllButton();
        }

        private void btnAllBondRating_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnBondRating)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        private void btnAllBondType_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnBondType)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        private void btnAllLocalBond_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnLocalBond)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        private void btnAllEnterprise_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnEnterprise)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        private void btnAllPublish_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnPublish)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        /// <summary>
        /// Enter in either term box reapplies the current filters.
        /// </summary>
        private void uiReTerm1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckAllButton();
            }
        }

        private void uiReTerm2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckAllButton();
            }
        }

        /// <summary>
        /// Thin wrapper over the AdbChoicesCache singleton. Every Bind method gets its choice list
        /// from here by name.
        /// </summary>
        private List<Adbchoicesvalues> GetIAdbChoicesByName(string name)
        {
            return AdbChoicesCache.GetInstance().GetAdbchoicesvalues(name);
        }

        /// <summary>
        /// Makes the clicked main-grid row the current bond, following the same steps as
        /// ListView_EventChangedBond. It additionally clears the depth grids, sets the favourite
        /// checkbox from the row's IsCheck, and tells TransactionRecordProcesser about the bond.
        /// </summary>
        private void uiGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // Changes with no current column, or a current column whose header converts to an
            // empty string, are ignored. Clearing SelectedIndex elsewhere also passes through here
            // and stops at the null SelectedItem check.
            if (dataGrid.CurrentColumn == null
                || string.IsNullOrEmpty(CommonUtils.ConvertToString(dataGrid.CurrentColumn.Header)))
            {
                return;
            }
            GarrizaKerbExchange po = uiGrid1.SelectedItem as GarrizaKerbExchange;
            if (po != null)
            {
                btnModify.Visibility = Visibility.Visible;
                UnSubscribeBondPriceByBondCode();
                strBondCode = po.Code;
                strBondStName = po.ShortName;
                NewLabel1.Content = uiBondText.Text = po.Code + " " + po.ShortName;
                uiBondText.Visibility = Visibility.Visible;
                bond_txt.Visibility = Visibility.Collapsed;
                uiBondText.Tag = po.Code;
                NewCheckBox.IsChecked = po.IsCheck;
                bond_txt.SearchText = po.Code;
                ListGarrizaPriceBid.Clear();
                ListGarrizaPriceOfr.Clear();
                NewLabel2.Content = "";
                btnGetPrice.IsEnabled = true;
                btnGetPrice.Content = "获取报价";
                btnGetPrice_Click(null, null);
                uiChart.InitData(po.Code);
                // transcBond remembers the bond sent here, so uiGrid1_MouseUp can clear that
                // selection when the same row is clicked.
                TransactionRecordProcesser.Processer.BondChanged(po.Code, null);
                transcBond = po.Code;

            }
        }

        #region 债券报价监听
        /// <summary>
        /// Depth-feed callback, raised off the UI thread. The try covers only queuing the work, and
        /// ProcessGarrizaBondRstMsg runs later on the dispatcher.
        /// </summary>
        private void OnBondPriceMsg(MarketDataSnapshotFullRefresh res)
        {
            try
            {
                if (res != null)
                {
                    Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        ProcessGarrizaBondRstMsg(res);
                    }));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("OnBondPriceMsg Error:" + e);
            }
        }

        /// <summary>
        /// Applies a depth snapshot to the bid and offer grids. An empty snapshot, one for a bond
        /// other than strBondCode, or one with no entries from allowed makers only re-enables the
        /// price button and redraws from the previous vBids and vOfrs. Otherwise the merged cache
        /// is split and sorted by side and redrawn.
        /// </summary>
        private void ProcessGarrizaBondRstMsg(MarketDataSnapshotFullRefresh snapshot)
        {
            bool isLoadNull = false;
            if (snapshot.Count == 0 || snapshot.NoMDEntries.Count == 0)
            {
                isLoadNull = true;
            }
            if (snapshot.SecurityID != strBondCode)
            {
                isLoadNull = true;
            }
            // SerializeBondPriceRstMsg runs before isLoadNull is acted on. It filters the entries
            // by maker and merges them into CacheBondPrices, and its count decides the last empty
            // check.
            List<MarketDataSnapshotFullRefresh.GNoMDEntries> vPrices = SerializeBondPriceRstMsg(snapshot);
            if (vPrices.Count < 1)
            {
                isLoadNull = true;
            }
            if (isLoadNull)
            {
                btnGetPrice.IsEnabled = true;
                btnGetPrice.Content = "获取报价";
                InitGridData("全");
                return;
            }
            vBids.Clear();
            vOfrs.Clear();
            // Bids are sorted ascending and offers descending by MDEntryPx. InitGridData inserts
            // each row at index 0, so the last entry ends on top. Bids entered as 2.40 then 2.42
            // show 2.42 first.
            vBids = vPrices.Where(t => t.MDEntryType == "0").OrderBy(o => o.MDEntryPx).ToList();
            vOfrs = vPrices.Where(t => t.MDEntryType == "1").OrderByDescending(o => o.MDEntryPx).ToList();
            int n = vBids.Count > vOfrs.Count ? vBids.Count : vOfrs.Count;
            for (int i = 0; i < n; i++)
            {
                GarrizaPriceInfo po = new GarrizaPriceInfo();

                if (i == 0)
                {
                    po.PriceLevel = "1";
                }
                po.BondCode = snapshot.SecurityID;
            }
            // "全" draws every settle type. NameSelectChange at the end of InitGridData applies any
            // active maker or settle filter.
            InitGridData("全");
        }

        /// <summary>
        /// Shows one placeholder row per maker in both grids: "- -" values, Firmflag "1" and time
        /// flag "1". A single object serves as both the bid and offer row for a maker. With no
        /// makers both grids are left empty. The sorted entry lists are also emptied.
        /// </summary>
        private void InitGridNullData()
        {
            ListGarrizaPriceBid.Clear();
            ListGarrizaPriceOfr.Clear();
            vBids.Clear();
            vOfrs.Clear();
            if (ListSecurity.Count == 0)
            {
                return;
            }
            // PriceLevel counts from 1 in ListSecurity order.
            uint index = 1;
            foreach (var name in ListSecurity)
            {
                GarrizaPriceInfo po = new GarrizaPriceInfo();
                po.PriceLevel = index.ToString();
                po.Firmflag = "1"; 
                po.BidName = name;
                po.BidPrice = "- -";
                po.BidAmount = "- -";
                po.BidTimeTf = "1";
                po.BidSettle = "- -";
                ListGarrizaPriceBid.Add(po);
                po.PriceLevel = index.ToString();
                po.OfrName = name;
                po.OfrPrice = "- -";
                po.OfrAmount = "- -";
                po.OfrTimeTf = "1";
                po.OfrSettle = "- -";
                index++;
                ListGarrizaPriceOfr.Add(po);
            }
            uiGridPriceBid.DataContext = ListGarrizaPriceBid;
            uiGridPriceOfr.DataContext = ListGarrizaPriceOfr;
        }

        /// <summary>
        /// Finds a bid row by maker name (BidName), last match wins. InitGridData uses it to keep
        /// one bid row per maker.
        /// </summary>
        private GarrizaPriceInfo GetGarrizaPriceBid(GarrizaPriceInfo garriza)
        {
            GarrizaPriceInfo temp = null;
            foreach (var item in ListGarrizaPriceBid)
            {
                if (garriza.BidName.Equals(item.BidName))
                {
                    temp = item;
                }
            }
            return temp;
        }
        /// <summary>
        /// Same lookup on the offer list by OfrName.
        /// </summary>
        private GarrizaPriceInfo GetGarrizaPriceOfr(GarrizaPriceInfo garriza)
        {
            GarrizaPriceInfo temp = null;
            foreach (var item in ListGarrizaPriceOfr)
            {
                if (garriza.OfrName.Equals(item.OfrName))
                {
                    temp = item;
                }
            }
            return temp;
        }
        /// <summary>
        /// Builds the depth rows from vBids and vOfrs, keeping only makers known to dicSecurity.
        /// SettlType "1" shows as "+0", "2" as "+1", any other value as "远", and null as "- -".
        /// Rows are kept when strSettype is "全" or equals that label. Each kept row replaces the
        /// maker's earlier row and is inserted at the top. Makers without quotes then get
        /// placeholders, and the grids are rebound and refiltered.
        /// </summary>
        private void InitGridData(string strSettype)
        {
            GarrizaPriceInfo po;
            uint index = 1;
            foreach (var item in vBids)
            {
                if (dicSecurity.ContainsT1(item.Venues))
                {
                    po = new GarrizaPriceInfo();
                    // A missing FirmFlag counts as "0". The double-click handlers refuse to fill
                    // the order form from rows with Firmflag "0".
                    po.Firmflag = item.FirmFlag == null ? "0" : item.FirmFlag;
                    if (item.SettlType != null)
                    {
                        if (item.SettlType.Equals("1"))
                        {
                            po.BidSettle = "+0";
                        }
                        else if (item.SettlType.Equals("2"))
                        {
                            po.BidSettle = "+1";
                        }
                        else
                        {
                            po.BidSettle = "远";
                        }
                    }
                    else
                    {
                        po.BidSettle = "- -";
                    }
                    if (strSettype.Equals("全") || po.BidSettle.Equals(strSettype))
                    {
                        // PriceLevel counts kept bid rows from 1 in sorted order. Because the
                        // replace-and-insert leaves one row per maker, the grid can show levels
                        // out of sequence.
                        po.PriceLevel = index.ToString();
                        po.BidName = dicSecurity.GetT2(item.Venues);
                        // Non-positive or unparsable prices show as "- -". Sizes are converted to
                        // int and shown without grouping, unlike the main grid's "N0".
                        if (CommonUtils.ConvertToDecimal(item.MDEntryPx) > decimal.Zero)
                        {
                            po.BidPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx).ToString("N4");
                        }
                        else
                        {
                            po.BidPrice = "- -";
                        }
                        if (CommonUtils.ConvertToInt(item.MDEntrySize) > 0)
                        {
                            po.BidAmount = CommonUtils.ConvertToInt(item.MDEntrySize).ToString();
                        }
                        else
                        {
                            po.BidAmount = "- -";
                        }
                        // A quote with no usable price also gets its settle blanked and time flag
                        // "1", the same state as a placeholder row.
                        if (po.BidPrice == "- -")
                        {
                            po.BidSettle = "- -";
                            po.BidTimeTf = "1";
                        }
                        else
                        {
                            po.BidTimeTf = "0";
                            // Only times of exactly 12 characters are kept, cut to their first 8.
                            // "09:30:00.000" becomes "09:30:00", and any other length leaves
                            // BidTime unset.
                            if (item.MDEntryTime != null && item.MDEntryTime.Length == 12)
                            {
                                po.BidTime = item.MDEntryTime.Substring(0, 8);
                            }
                        }
                        index++;
                        GarrizaPriceInfo temp = GetGarrizaPriceBid(po);
                        if (temp != null)
                        {
                            ListGarrizaPriceBid.Remove(temp);
                        }
                        ListGarrizaPriceBid.Insert(0, po);
                    }
                }
            }
            // The offer pass restarts the level count at 1 and mirrors the bid pass, using the Ofr
            // fields.
            index = 1;
            foreach (var item in vOfrs)
            {
                if (dicSecurity.ContainsT1(item.Venues))
                {
                    po = new GarrizaPriceInfo();
                    po.Firmflag = item.FirmFlag == null ? "0" : item.FirmFlag;
                    if (item.SettlType != null)
                    {
                        if (item.SettlType.Equals("1"))
                        {
                            po.OfrSettle = "+0";
                        }
                        else if (item.SettlType.Equals("2"))
                        {
                            po.OfrSettle = "+1";
                        }
                        else
                        {
                            po.OfrSettle = "远";
                        }
                    }
                    else
                    {
                        po.OfrSettle = "- -";
                    }
                    if (strSettype.Equals("全") || po.OfrSettle.Equals(strSettype))
                    {
                        po.PriceLevel = index.ToString();
                        po.OfrName = dicSecurity.GetT2(item.Venues);
                        if (CommonUtils.ConvertToDecimal(item.MDEntryPx) > decimal.Zero)
                        {
                            po.OfrPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx).ToString("N4");
                        }
                        else
                        {
                            po.OfrPrice = "- -";
                        }
                        if (CommonUtils.ConvertToInt(item.MDEntrySize) > 0)
                        {
                            po.OfrAmount = CommonUtils.ConvertToInt(item.MDEntrySize).ToString();
                        }
                        else
                        {
                            po.OfrAmount = "- -";
                        }
                        if (po.OfrPrice == "- -")
                        {
                            po.OfrSettle = "- -";
                            po.OfrTimeTf = "1";
                        }
                        else
                        {
                            po.OfrTimeTf = "0";
                            if (item.MDEntryTime != null && item.MDEntryTime.Length == 12)
                            {
                                po.OfrTime = item.MDEntryTime.Substring(0, 8);
                            }
                        }
                        index++;
                        GarrizaPriceInfo temp = GetGarrizaPriceOfr(po);
                        if (temp != null)
                        {
                            ListGarrizaPriceOfr.Remove(temp);
                        }
                        ListGarrizaPriceOfr.Insert(0, po);
                    }
                }
            }
            // Padding runs only when the offer grid has fewer rows than there are makers. For
            // three makers and two offer rows, each maker missing from a side gets a placeholder
            // row, and a maker missing from both sides shares one object between the grids.
            if (ListSecurity.Count > ListGarrizaPriceOfr.Count)
            {
                foreach (var name in ListSecurity)
                {
                    po = new GarrizaPriceInfo();
                    po.Firmflag = "1";
                    po.PriceLevel = index.ToString();
                    po.BidName = name;
                    po.BidPrice = "- -";
                    po.BidAmount = "- -";
                    po.BidTimeTf = "1";
                    po.BidSettle = "- -";
                    po.PriceLevel = index.ToString();
                    po.OfrName = name;
                    po.OfrPrice = "- -";
                    po.OfrAmount = "- -";
                    po.OfrTimeTf = "1";
                    po.OfrSettle = "- -";
                    bool ofrMissing = true;
                    bool bidMissing = true;
                    foreach (var po2 in ListGarrizaPriceOfr)
                    {
                        if (po2.OfrName.Equals(name))
                        {
                            ofrMissing = false;
                        }
                    }
                    foreach (var po2 in ListGarrizaPriceBid)
                    {
                        if (po2.BidName.Equals(name))
                        {
                            bidMissing = false;
                        }
                    }
                    if (ofrMissing)
                    {
                        ListGarrizaPriceOfr.Add(po);

                    }
                    if (bidMissing)
                    {
                        ListGarrizaPriceBid.Add(po);
                    }
                    // The level counter moves on only when the maker was missing from both sides
                    // or from neither, so placeholders on one side reuse the current level.
                    if (ofrMissing == bidMissing)
                    {
                        index++;
                    }
                }
            }
            // If nothing was drawn at all, InitGridNullData builds the placeholder grids from
            // scratch instead.
            if (ListGarrizaPriceBid.Count == 0 && ListGarrizaPriceOfr.Count == 0)
            {
                InitGridNullData();
            }
            uiGridPriceBid.DataContext = ListGarrizaPriceBid;
            uiGridPriceOfr.DataContext = ListGarrizaPriceOfr;
            // When the settle filter is not the default (ckSpeedL4) or a maker name is selected,
            // the fresh rows are passed through NameSelectChange, so the filtered copies do not
            // show stale data.
            if (ckSpeedL4.IsChecked != true || !checkNames.Equals("全部"))
            {
                NameSelectChange();
            }
        }

        /// <summary>
        /// Keeps only entries from allowed makers and merges them into CacheBondPrices. Allowed
        /// makers are the selected maker buttons, or every maker id when none is selected. When the
        /// cache is non-empty, the venues in this snapshot replace their cached entries and other
        /// venues' entries stay. With venue A and B bids cached and a snapshot holding only an A
        /// offer, the result is the B bid plus the A offer.
        /// </summary>
        private List<MarketDataSnapshotFullRefresh.GNoMDEntries> SerializeBondPriceRstMsg(MarketDataSnapshotFullRefresh snapshot)
        {
            List<MarketDataSnapshotFullRefresh.GNoMDEntries> marketPrices = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
            // Reads Tag "1" on the maker buttons. btnGetPrice_Click resets all Tags, so right
            // after a request every maker is allowed.
            List<string> results = GetSearchCondationByButton(listBtnSecurity);
            if (results.Count == 0)
            {
                results.AddRange(dicSecurity.GetAllT1());
            }
            //数据更新
            List<MarketDataSnapshotFullRefresh.GNoMDEntries> messageEntries = snapshot.NoMDEntries;
            List<string> groups = new List<string>();
            for (int i = 0; i < messageEntries.Count; i++)
            {
                MarketDataSnapshotFullRefresh.GNoMDEntries mdEntry = messageEntries[i];
                if (results.Contains(mdEntry.Venues))
                {
                    if (!groups.Contains(mdEntry.Venues))
                    {
                        groups.Add(mdEntry.Venues);
                    }
                }
                else
                {
                    // Non-matching entries are removed from the snapshot's own list, and i is
                    // stepped back so the element that moved into slot i is examined next.
                    messageEntries.Remove(mdEntry);
                    i--;
                }
            }

            if (CacheBondPrices.Count > 0)
            {
                // Where() and ToList() build a new list. Cached entries of any venue present in
                // this snapshot are dropped before its entries are appended.
                CacheBondPrices = CacheBondPrices.Where(t => !groups.Contains(t.Venues)).ToList();
                foreach (var temp in messageEntries)
                {
                    CacheBondPrices.Add(temp);
                }
                marketPrices = CacheBondPrices;
            }
            else
            {
                // With an empty cache, the filtered snapshot list itself becomes the cache.
                CacheBondPrices = messageEntries;
                marketPrices = messageEntries;
            }
            return marketPrices;
        }

        /// <summary>
        /// Builds one depth request per allowed maker id (selected maker buttons, or all makers
        /// when none are selected), each holding the user name and the bond code from
        /// uiBondText.Tag.
        /// </summary>
        private List<GarrizaPriceInfoReq> GetBondPriceReqs()
        {
            List<string> results = GetSearchCondationByButton(listBtnSecurity);
            if (results.Count == 0)
            {
                results.AddRange(dicSecurity.GetAllT1());
            }

            string userName = LocalEnv.UserInfo.UserName;
            string bondid = uiBondText.Tag.ToString();
            List<GarrizaPriceInfoReq> datas = new List<GarrizaPriceInfoReq>();
            foreach (string result in results)
            {
                GarrizaPriceInfoReq po = new GarrizaPriceInfoReq();
                po.UserName = userName;
                po.Bondid = bondid;
                po.Venues = result;
                datas.Add(po);
            }
            return datas;
        }

        /// <summary>
        /// Starts a depth request for the current bond. The cache is cleared and the maker and
        /// settle filters are reset to all, so requests go to every maker, and the button is
        /// disabled. The queue is subscribed before the request is sent on a pool thread. A reply
        /// code other than "0000", or an exception, shows the placeholder grids.
        /// </summary>
        private void btnGetPrice_Click(object sender, RoutedEventArgs e)
        {
            CacheBondPrices.Clear();
            // A null Tag means no bond has been chosen. strBondCode, used for the queue name
            // below, is set together with Tag by the selection handlers.
            if (uiBondText.Tag == null)
            {
                ShowMessage("请先选择债券");
                return;
            }
            ckSpeedL4.IsChecked = true;
            btnGetPrice.IsEnabled = false;
            foreach (RadioButton btn in listBtnSecurity)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            ckSecurityAll.IsChecked = true;
            checkNames = "全部";
            // Requests are built after the maker buttons are reset, so they cover every maker
            // under the credit.
            List<GarrizaPriceInfoReq> infoReqs = GetBondPriceReqs();
            string queueCode = string.Format(LocalEnv.UserInfo.UserName + "." + strBondCode.Replace(".", "") + "");
            TGarrizaHandler.Instance.SubscribeBondPriceMsg(queueCode, OnBondPriceMsg);
            // The UI thread pauses for 500 ms between subscribing and sending the request.
            System.Threading.Thread.Sleep(500);
            searchTime = 60;
            LogHelper.Info("电子柜台债券：" + uiBondText.Tag?.ToString());
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    BaseReplyPo replyPo = TGarrizaHandler.Instance.RequestBondPrice(infoReqs);
                    LogHelper.Info("电子柜台后台返回数据：" + replyPo?.Code);
                    // A null reply gives a null Code and is handled like a failure code.
                    if (!("0000" == replyPo?.Code))
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.InitGridNullData();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.InitGridNullData();
                    }));
                }
            });
        }

        /// <summary>
        /// Per-second countdown for a depth request. At zero the price button is restored, both
        /// grids are cleared and the bond's depth queue is unsubscribed. It runs on the dispatcher
        /// because timer callbacks arrive on pool threads.
        /// </summary>
        private void Timer_UnSubscribe(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.InvokeAsync(new Action(() =>
            {
                searchTime--;
                btnGetPrice.Content = string.Format("{0}s", searchTime);
                if (searchTime <= 0)
                {
                    btnGetPrice.Content = "获取报价";
                    btnGetPrice.IsEnabled = true;
                    searchTime = 60;
                    ListGarrizaPriceBid.Clear();
                    ListGarrizaPriceOfr.Clear();
                    NewLabel2.Content = "";
                    //取消订阅
                    string queueCode = string.Format(LocalEnv.UserInfo.UserName + "." + strBondCode.Replace(".", "") + "");
                    TGarrizaHandler.Instance.UnSubscribeBondPriceMsg(queueCode, OnBondPriceMsg);
                }
            }));
        }

        #endregion
        #endregion

        /// <summary>
        /// Clears the depth grids and price label and unsubscribes the current bond's depth queue.
        /// With no current bond it does nothing. Callers run it before changing strBondCode, so the
        /// old queue name is used.
        /// </summary>
        private void UnSubscribeBondPriceByBondCode()
        {
            if (string.IsNullOrEmpty(strBondCode))
            {
                return;
            }
            ListGarrizaPriceBid.Clear();
            ListGarrizaPriceOfr.Clear();
            NewLabel2.Content = "";
            try
            {
                //取消订阅
                string queueCode = string.Format(LocalEnv.UserInfo.UserName + "." + strBondCode.Replace(".", "") + "");
                TGarrizaHandler.Instance.UnSubscribeBondPriceMsg(queueCode, OnBondPriceMsg);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Quick-fill amounts of 1000, 3000 and 5000, all multiples of 1000, so they pass
        /// OrderCheck's amount rules.
        /// </summary>
        private void btnOne_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "1000";
        }

        private void btnThree_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "3000";
        }

        private void btnFive_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "5000";
        }

        /// <summary>
        /// Adds a bond to a favourite group chosen in AddBondWindow. The id is added to
        /// listFacoritesId before the update request with action "1" is sent. On code "0000" the
        /// groups are requested again and an AddBond notification goes out, which
        /// HomePageDataHandler_OnFavoritesChanged uses to refilter that group's view. A null result
        /// returns without a message, and other codes show the server message.
        /// </summary>
        private void btnFacorites_Click(object sender, RoutedEventArgs e)
        {
            AddBondWindow view = new AddBondWindow();
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
            if (view.Result)
            {
                string groupName = view.GroupName;
                string securityID = view.securityID;
                string symbol = view.symbol;

                string groupId = HomePageDataHandler.GetGroupIdByGroupName(groupName);
                if (!listFacoritesId.Contains(securityID))
                {
                    listFacoritesId.Add(securityID);
                }


                var result = HomePageDataHandler.UpdateSecurityids(new HomeGroupSecurityidsUpdateReq
                {
                    securityid = securityID,
                    symbol = symbol,
                    action = "1",
                    remark = securityID + "  " + symbol + " ",
                    terminal = LocalEnv.ServerInfo.Version,
                    groupid = groupId
                });
                if (result == null)
                {
                    return;
                }
                if (result != null && result.Code == "0000")
                {
                    HomePageDataHandler.RequestGroups(true);
                    HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.AddBond, groupId, securityID);
                }
                else
                {
                    ShowMessage(result.Msg);
                }
            }
        }

        /// <summary>
        /// Clears the settle toggles in listBtnSettleSpeed and reapplies filters. BindSettleSpeed
        /// creates no buttons for this list.
        /// </summary>
        private void btnAllSP_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton btn in listBtnSettleSpeed)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            this.CheckAllButton();
        }

        /// <summary>
        /// Market and limit modes exclude each other, and market mode makes the price read-only.
        /// The null checks guard against Checked being raised during InitializeComponent, before
        /// later-named elements exist.
        /// </summary>
        private void ckMarket_Checked(object sender, RoutedEventArgs e)
        {
            if (MarketGrid == null)
            {
                return;
            }
            MarketGrid.Visibility = Visibility.Visible;
            LimitGrid.Visibility = Visibility.Collapsed;
            ckLimit.IsChecked = false;
            PriceTxt.IsReadOnly = true;
        }

        private void ckLimit_Checked(object sender, RoutedEventArgs e)
        {
            if (LimitGrid == null)
            {
                return;
            }
            MarketGrid.Visibility = Visibility.Collapsed;
            LimitGrid.Visibility = Visibility.Visible;
            ckMarket.IsChecked = false;
            PriceTxt.IsReadOnly = false;
        }

        private void ckFak_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ckLimit_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// If unchecking would leave neither mode on, the checkbox being unchecked is checked
        /// again, so one order mode is always active.
        /// </summary>
        private void ckMarket_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ckMarket.IsChecked == false && ckLimit.IsChecked == false)
            {
                ckMarket.IsChecked = true;
                e.Handled = true;
            }
        }

        private void ckLimit_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ckLimit.IsChecked == false && ckMarket.IsChecked == false)
            {
                ckLimit.IsChecked = true;
                e.Handled = true;
            }
        }

        #region 发送报价
        /// <summary>
        /// Validates the order form and returns true when something is wrong, after showing the
        /// first failing message. Checks, in order: a bond is chosen, the agreement is ticked, a
        /// counterparty is chosen, the price is positive with at most four decimals, and the amount
        /// is non-empty, at least 1000 and a multiple of 1000.
        /// </summary>
        private bool OrderCheck()
        {
            if (uiBondText.Tag == null)
            {
                ShowMessage("请先选择债券");
                return true;
            }
            if (ckSubmit.IsChecked == false)
            {
                ShowMessage("勾选同意协议,才能提交订单");
                return true;
            }
            //交易对手
            if (string.IsNullOrEmpty(cmTrade.Text))
            {
                ShowMessage("请选择一个交易对手!");
                return true;
            }
            if (string.IsNullOrEmpty(PriceTxt.Text) || CommonUtils.ConvertToDecimal(PriceTxt.Text) <= decimal.Zero)
            {
                ShowMessage("请输入价格!");
                return true;
            }
            // Only the text after the first '.' is counted. "2.1234" passes and "2.12345" is
            // rejected.
            if ((PriceTxt.Text.Contains(".")) && PriceTxt.Text.Split('.')[1].Length > 4)
            {
                ShowMessage("POMT价格，4位小数!");
                return true;
            }
            //交易数量
            if (string.IsNullOrEmpty(AmountTxt.Text))
            {
                ShowMessage("请输入交易量!");
                AmountTxt.Focus();
                return true;
            }
            if (CommonUtils.ConvertToInt(AmountTxt.Text) < 1000)
            {
                ShowMessage("交易量必须大于1000!");
                AmountTxt.Focus();
                return true;
            }
            // 2500 leaves 500 and is rejected. 3000 leaves 0 and passes.
            if (CommonUtils.ConvertToInt(AmountTxt.Text) % 1000 > 0)
            {
                ShowMessage("交易量必须是1000的整数倍!");
                AmountTxt.Focus();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends an order after the gates pass. The selected credit name must have at least one row
        /// with flag "Y" and CreditStatus "3", otherwise a permission window is shown. OrderCheck
        /// must then pass. The current bond's depth queue is subscribed again before PlaceOrder
        /// shows the confirmation.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            List<CustCreditPo> listCm = ListCustCredit.Where(t => t.FULL_NAME_CN == cmbCredit.Text && t.flag == "Y"
                                                                && t.CreditStatus == "3").ToList<CustCreditPo>();
            if(listCm.Count <= 0)
            {
                PermissionWindow viewWindow = new PermissionWindow("尊敬的用户，您尚未开通交易功能");
                viewWindow.ShowDialog();
                return;
            }
            if (OrderCheck())
            {
                return;
            }
           
            // Same queue name as btnGetPrice_Click. strBondCode is set whenever Tag is, and
            // OrderCheck has already required Tag.
            string queueCode = string.Format(LocalEnv.UserInfo.UserName + "." + strBondCode.Replace(".", "") + "");
            TGarrizaHandler.Instance.SubscribeBondPriceMsg(queueCode, OnBondPriceMsg);
            PlaceOrder();
        }

        /// <summary>
        /// Maps the form onto a NewOrderSingle. Venues and CounterPartyID are the maker id for
        /// cmTrade's text. PartyID is the credit id for cmbCredit's text. Side is "1" for bid and
        /// "2" for offer. TimeInForce is "3" for market and "0" for limit, and WholeFlag follows
        /// ckInt. Info4 holds the user's own institution as short name, Chinese short name and full
        /// name joined by '|'.
        /// </summary>
        private NewOrderSingle GetNewOrderSingle()
        {
            NewOrderSingle data = new NewOrderSingle();
            data.AlgoName = "CROSS";
            data.VenueTypeGW = "INNER";
            data.PartyOrderSource = "POMT";
            //解析中文
            data.Venues = dicSecurity.GetT1(cmTrade.Text);
            data.MarketIndicator = "4";
            data.OrdType = "2";
            // Amount and price are sent as the raw text in the boxes. Price is also sent as
            // NetPrice.
            data.OrderQty = AmountTxt.Text;
            data.Price = PriceTxt.Text;
            data.NetPrice = PriceTxt.Text;
            data.SecurityID = uiBondText.Tag.ToString();

            //风控提示需要使用,默认为空"" 提交报价时将该字段重置为"",如果需要确认风控则传入非空内容
            data.RiskManualCk = string.Empty;
            // GetSetttle is called again by PlaceOrder for the confirmation view. Both calls read
            // the same controls.
            data.SettlType = GetSetttle();
            if (isSide == "Bid")
            {
                data.Side = "1";
            }
            else
            {
                data.Side = "2";
            }

            // Terminal is "GARRIZAClient_v" followed by the server info version.
            data.Terminal = string.Format("GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);
            if (ckMarket.IsChecked == true)
            {
                data.TimeInForce = "3";//市价 = 3(FAK)
            }
            else
            {
                data.TimeInForce = "0";//Day限价 = 0(Day)
            }
            data.UserName = LocalEnv.UserInfo.UserName;
            data.PartyID = dicCredit.GetT1(cmbCredit.Text);
            data.PartyName = cmbCredit.Text;
            data.PartySubID = LocalEnv.UserInfo.UserName;
            data.PartySubName = LocalEnv.UserInfo.FullName;
            data.FirmFlag = "1";
            data.CrossVenues = "1";
            if (ckInt.IsChecked == true)
            {
                data.WholeFlag = "1";
            }
            else
            {
                data.WholeFlag = "0";
            }
            //确认方式
            data.HandlInst = "1";
            data.QuantID = "";
            // FirmToNonTime carries the market slippage text. The limit slippage goes to the
            // confirmation view instead.
            data.FirmToNonTime = uiMarketSlippage.Text.ToString();
            data.Symbol = strBondStName;
            data.CounterPartyName = cmTrade.Text;
            data.CounterPartyID = dicSecurity.GetT1(cmTrade.Text);
            data.VenuesSelectF = "2";
            data.SelfSelectVenues = string.Empty;
            // If the background load has not filled replyPoNew yet, the party list is queried
            // synchronously on the UI thread. With several matching parties, the last one's Info4
            // is kept.
            if (replyPoNew?.Datas != null)
            {
                foreach (CustCreditQueryReq party in replyPoNew.Datas)
                {
                    if (party.SHORTNAME.Equals(LocalEnv.UserInfo.InstitutionShortname))
                    {
                        data.Info4 = party.SHORTNAME + "|" + party.SHORTNAME_CN + "|" + party.FULLNAME_CN;
                    }
                }
            }
            else
            {
                replyPoNew = AdminHandler.Instance.QueryAllPartyInfo(LocalEnv.UserInfo.InstitutionShortname);
                if (replyPoNew?.Datas != null)
                {
                    foreach (CustCreditQueryReq party in replyPoNew.Datas)
                    {
                        if (party.SHORTNAME.Equals(LocalEnv.UserInfo.InstitutionShortname))
                        {
                            data.Info4 = party.SHORTNAME + "|" + party.SHORTNAME_CN + "|" + party.FULLNAME_CN;
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the settle code sent with an order. In market mode cmSettle "+1" gives
        /// dicSettle's key for "T+1", which is "2", "+0" gives "1", and anything else gives "5". In
        /// limit mode ckSpeedT1 gives "2", ckSpeedT2 "1" and ckSpeedT3 "3". ckSpeedT4 gives the
        /// picked day as "MM.dd" followed by cbSettle's text without "T", so "T+1" adds "+1". No
        /// choice gives "1".
        /// </summary>
        private string GetSetttle()
        {
            string strSettle = string.Empty;
            if (ckMarket.IsChecked == true)
            {
                if (cmSettle.Text.Equals("+1"))
                {
                    strSettle = dicSettle.GetT1("T+1");
                }
                else if (cmSettle.Text.Equals("+0"))
                {
                    strSettle = dicSettle.GetT1("T+0");
                }
                else
                {
                    strSettle = "5";
                }
            }
            else
            {
                if (ckSpeedT1.IsChecked == true)
                {
                    strSettle = "2";
                }
                else if (ckSpeedT2.IsChecked == true)
                {
                    strSettle = "1";
                }
                else if (ckSpeedT3.IsChecked == true)
                {
                    strSettle = "3";
                }
                else if (ckSpeedT4.IsChecked == true)
                {
                    strSettle = CommonUtils.ConvertToDateTime(datePicker.Text).ToString("MM.dd") +
                        cbSettle.Text.Replace("T", "");
                }
                else
                {
                    strSettle = "1";
                }
            }
            return strSettle;
        }

        /// <summary>
        /// Shows the order in a modal AckOrderView together with the settle code and limit
        /// slippage. Only when it is confirmed is the order sent on a pool thread. The reply is
        /// handled on the dispatcher: code "10000" or IsSuccess opens SendPriceWarnView, modal when
        /// not a success and modeless otherwise, and any other reply shows its message. The submit
        /// button is re-enabled in every reply path. Returns false when the user cancels and true
        /// once sending has been queued.
        /// </summary>
        private bool PlaceOrder()
        {
            NewOrderSingle sendPricePo = GetNewOrderSingle();
            AckOrderView sendPriceView = new AckOrderView();
            sendPriceView.OrderSigle(sendPricePo, GetSetttle(), uiLimitSlippage.Text);
            sendPriceView.ShowDialog();
            if (sendPriceView.BtnOkAck)
            {
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        PResult result = TGarrizaHandler.Instance.PlaceOrder(sendPricePo);
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                if (result != null)
                                {
                                    if (result.Code == "10000" || result.IsSuccess())
                                    {
                                        SendPriceWarnView warnView = new SendPriceWarnView(result, sendPricePo);
                                        warnView.OnAction += WarnView_OnAction;
                                        // Code "10000" without IsSuccess opens the warn view as a
                                        // modal dialog that the user must answer. A success opens
                                        // it modeless and brings it to the front.
                                        if (!result.IsSuccess())
                                        {
                                            warnView.ShowDialog();
                                        }
                                        else
                                        {
                                            warnView.Show();
                                            warnView.Activate();
                                        }
                                    }
                                    else
                                    {
                                        MessageBoxGUI msgv = new MessageBoxGUI();
                                        msgv.setWarnMsg(result.Msg);
                                        msgv.ShowDialog();
                                    }
                                }
                            }
                            catch (Exception ers)
                            {
                                LogHelper.Error(ers);
                            }
                            finally
                            {
                                // Runs whether or not the result handling threw. A null result
                                // shows nothing but still re-enables the button.
                                btnSubmit.IsEnabled = true;
                            }
                        }));
                    }
                    catch (Exception e)
                    {
                        LogHelper.Error(e);
                    }
                });
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Detaches itself on the first action, so the warn view's event no longer references this
        /// control. isCancel and isDoubleCheck are not used.
        /// </summary>
        private void WarnView_OnAction(object sender, bool isCancel, bool isDoubleCheck)
        {
            (sender as SendPriceWarnView).OnAction -= WarnView_OnAction;
        }

        #endregion

        /// <summary>
        /// Fills the order form from a double-clicked bid row. A maker's bid is hit by selling, so
        /// the form switches to the offer side. Rows with Firmflag "0" only show a contact message.
        /// Otherwise the counterparty, price, amount and settle are copied and limit mode is
        /// selected. "+0" selects ckSpeedT2, "+1" selects ckSpeedT1, and anything else, including
        /// "- -", selects ckSpeedT3, matching GetSetttle's codes.
        /// </summary>
        private void uiGridPriceBid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid.CurrentItem == null)
            {
                return;
            }
            GarrizaPriceInfo priceRow = uiGridPriceBid.SelectedItem as GarrizaPriceInfo;
            if (priceRow == null)
            {
                return;
            }
            if (priceRow.Firmflag.Equals("0"))
            {
                ShowMessage("请联系" + priceRow.BidName + "，电话：1****");
                return;
            }
            OfrBtn_PreviewMouseUp(null, null);
            // The chained assignment puts the maker name in cmTrade and NewLabel3. The next line
            // then adds the prefix to NewLabel3 only.
            NewLabel3.Content = cmTrade.Text = priceRow.BidName;
            NewLabel3.Content = "对手：" + NewLabel3.Content?.ToString();
            // Placeholder rows hold "- -", which does not give a positive decimal, so the price
            // and amount boxes are emptied.
            if (CommonUtils.ConvertToDecimal(priceRow.BidPrice.ToString()) > decimal.Zero)
            {
                NewLabel2.Content = PriceTxt.Text = CommonUtils.ConvertToDecimal(priceRow.BidPrice.ToString()).ToString("N4");
            }
            else
            {
                NewLabel2.Content = PriceTxt.Text = "";
            }
            NewLabel2.Content = "@" + NewLabel2.Content?.ToString();
            LetterIntent.Content = "询价意向单";
            ckLimit.IsChecked = true;
            // Setting IsChecked to true when it is already true raises no Checked event, so the
            // handler is called directly to be sure the limit layout is applied.
            ckLimit_Checked(null, null);
            if (CommonUtils.ConvertToDecimal(priceRow.BidAmount.ToString()) > decimal.Zero)
            {
                AmountTxt.Text = priceRow.BidAmount.ToString();
            }
            else
            {
                AmountTxt.Text = "";
            }
            if (priceRow.BidSettle != "- -")
            {
                cmSettle.Text = priceRow.BidSettle;
                if (priceRow.BidSettle.Equals("+0"))
                {
                    ckSpeedT2.IsChecked = true;
                }
                else if (priceRow.BidSettle.Equals("+1"))
                {
                    ckSpeedT1.IsChecked = true;
                }
                else
                {
                    ckSpeedT3.IsChecked = true;
                }
            }
            else
            {
                ckSpeedT3.IsChecked = true;
            }
        }

        /// <summary>
        /// Mirror of the bid-grid handler. A maker's offer is lifted by buying, so the form
        /// switches to the bid side and copies the Ofr fields.
        /// </summary>
        private void uiGridPriceOfr_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid.CurrentItem == null)
            {
                return;
            }
            GarrizaPriceInfo priceRow = uiGridPriceOfr.SelectedItem as GarrizaPriceInfo;
            if (priceRow == null)
            {
                return;
            }
            if (priceRow.Firmflag.Equals("0"))
            {
                ShowMessage("请联系" + priceRow.OfrName + "，电话：1****");
                return;
            }
            BidBtn_PreviewMouseUp(null, null);
            NewLabel3.Content = cmTrade.Text = priceRow.OfrName;
            NewLabel3.Content = "对手：" + NewLabel3.Content?.ToString();
            if (CommonUtils.ConvertToDecimal(priceRow.OfrPrice.ToString()) > decimal.Zero)
            {
                NewLabel2.Content = PriceTxt.Text = CommonUtils.ConvertToDecimal(priceRow.OfrPrice.ToString()).ToString("N4");
            }
            else
            {
                NewLabel2.Content = PriceTxt.Text = "";
            }
            NewLabel2.Content = "@" + NewLabel2.Content?.ToString();
            LetterIntent.Content = "询价意向单";
            ckLimit.IsChecked = true;
            ckLimit_Checked(null, null);
            if (CommonUtils.ConvertToDecimal(priceRow.OfrAmount.ToString()) > decimal.Zero)
            {
                AmountTxt.Text = priceRow.OfrAmount.ToString();
            }
            else
            {
                AmountTxt.Text = "";
            }
            if (priceRow.OfrSettle != "- -")
            {
                cmSettle.Text = priceRow.OfrSettle;
                if (priceRow.OfrSettle.Equals("+0"))
                {
                    ckSpeedT2.IsChecked = true;
                }
                else if (priceRow.OfrSettle.Equals("+1"))
                {
                    ckSpeedT1.IsChecked = true;
                }
                else
                {
                    ckSpeedT3.IsChecked = true;
                }
            }
            else
            {
                ckSpeedT3.IsChecked = true;
            }
        }

        /// <summary>
        /// Filters the depth grids by maker name without a new request. checkNames takes the
        /// clicked button's content. "全部" clears every maker toggle, while a maker button checks
        /// itself and unchecks the rest. Tags set by check_Click are left as they are and still
        /// decide which venues SerializeBondPriceRstMsg keeps from later snapshots.
        /// </summary>
        private void ckSecurityAll_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn == null)
            {
                return;
            }
            checkNames = btn.Content.ToString();
            if (btn.Content.ToString().Equals("全部"))
            {
                foreach (RadioButton btn2 in listBtnSecurity)
                {
                    btn2.Tag = "0";
                    btn2.IsChecked = false;
                }
            }
            else
            {
                ckSecurityAll.IsChecked = false;
                foreach (RadioButton btn2 in listBtnSecurity)
                {
                    if (!btn2.Content.Equals(btn.Content.ToString()))
                    {
                        btn2.IsChecked = false;
                    }
                    else
                    {
                        btn2.IsChecked = true;
                    }
                }
            }

            NameSelectChange();
        }

        /// <summary>
        /// Points the depth grids at filtered copies by maker name (checkNames) and settle label
        /// (ckSpeedNames). When both are "all", the live collections are rebound. With maker "X"
        /// and settle "+1" only X's rows settling "+1" remain. The copies do not follow later
        /// changes, which is why InitGridData calls this again after each redraw.
        /// </summary>
        private void NameSelectChange()
        {
            ObservableCollection<GarrizaPriceInfo> dataBid = new ObservableCollection<GarrizaPriceInfo>();
            ObservableCollection<GarrizaPriceInfo> dataOfr = new ObservableCollection<GarrizaPriceInfo>();
            if (checkNames.Equals("全部"))
            {
                if (ckSpeedNames.Equals("全"))
                {
                    uiGridPriceBid.DataContext = ListGarrizaPriceBid;
                    uiGridPriceOfr.DataContext = ListGarrizaPriceOfr;
                    return;
                }
                foreach (GarrizaPriceInfo po in ListGarrizaPriceBid)
                {
                    if (po.BidSettle.Equals(ckSpeedNames))
                    {
                        dataBid.Add(po);
                    }
                }
                foreach (GarrizaPriceInfo po in ListGarrizaPriceOfr)
                {
                    if (po.OfrSettle.Equals(ckSpeedNames))
                    {
                        dataOfr.Add(po);
                    }
                }
                uiGridPriceBid.DataContext = dataBid;
                uiGridPriceOfr.DataContext = dataOfr;
                return;
            }
            // With a maker selected, its rows are kept on each side, further limited by settle
            // when a settle filter is active.
            foreach (GarrizaPriceInfo po in ListGarrizaPriceBid)
            {
                if (ckSpeedNames.Equals("全"))
                {
                    if (po.BidName.Equals(checkNames))
                    {
                        dataBid.Add(po);
                    }
                }
                else
                {
                    if (po.BidName.Equals(checkNames) && po.BidSettle.Equals(ckSpeedNames))
                    {
                        dataBid.Add(po);
                    }
                }
            }
            foreach (GarrizaPriceInfo po in ListGarrizaPriceOfr)
            {
                if (ckSpeedNames.Equals("全"))
                {
                    if (po.OfrName.Equals(checkNames))
                    {

                        dataOfr.Add(po);
                    }
                }
                else
                {
                    if (po.OfrName.Equals(checkNames) && po.OfrSettle.Equals(ckSpeedNames))
                    {

                        dataOfr.Add(po);
                    }
                }
            }
            uiGridPriceBid.DataContext = dataBid;
            uiGridPriceOfr.DataContext = dataOfr;
        }

        #region Slipppage
        /// <summary>
        /// Lowers the market slippage by one, within the range 1 to 120. At 1 the text stays and
        /// the down button is disabled. Non-numeric text does nothing. From "2" the text becomes
        /// "1" and the up button is enabled because 1 is below 120.
        /// </summary>
        private void btnDownMarketSlippage_Click(object sender, RoutedEventArgs e)
        {
            decimal digits = 0;
            if (decimal.TryParse(uiMarketSlippage.Text, out digits))
            {
                // A value below 1 returns without changes, so 0 is never decremented.
                if ((digits - 1) < 0) return;
                if (digits <= 1)
                {
                    btnDownMarketSlippage.IsEnabled = false;
                }
                else
                {
                    uiMarketSlippage.Text = (digits - 1).ToString();
                }
                btnUpMarketSlippage.IsEnabled = (digits - 1) >= 120 ? false : true;
            }
        }

        /// <summary>
        /// Raises the market slippage by one. Empty text becomes "1". At 120 or more the text stays
        /// and the up button is disabled. Going from 5 to 6 enables the down button, because the
        /// enable test uses the old value being above 1.
        /// </summary>
        private void btnUpMarketSlippage_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(uiMarketSlippage.Text))
            {
                uiMarketSlippage.Text = "1";
                return;
            }
            decimal digits = 0;
            if (decimal.TryParse(uiMarketSlippage.Text, out digits))
            {
                if (digits >= 120)
                {
                    btnUpMarketSlippage.IsEnabled = false;
                }
                else
                {
                    uiMarketSlippage.Text = (digits + 1).ToString();
                }
                btnDownMarketSlippage.IsEnabled = digits > 1 ? true : false;
            }
        }

        /// <summary>
        /// Same stepping as the market slippage, for the limit slippage box.
        /// </summary>
        private void btnDownLimitSlippage_Click(object sender, RoutedEventArgs e)
        {
            decimal digits = 0;
            if (decimal.TryParse(uiLimitSlippage.Text, out digits))
            {
                if ((digits - 1) < 0) return;
                if (digits <= 1)
                {
                    btnDownLimitSlippage.IsEnabled = false;
                }
                else
                {
                    uiLimitSlippage.Text = (digits - 1).ToString();
                }
                btnUpLimitSlippage.IsEnabled = (digits - 1) >= 120 ? false : true;
            }
        }

        /// <summary>
        /// Same stepping as btnUpMarketSlippage_Click, for the limit slippage box.
        /// </summary>
        private void btnUpLimitSlippage_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(uiLimitSlippage.Text))
            {
                uiLimitSlippage.Text = "1";
                return;
            }
            decimal digits = 0;
            if (decimal.TryParse(uiLimitSlippage.Text, out digits))
            {
                if (digits >= 120)
                {
                    btnUpLimitSlippage.IsEnabled = false;
                }
                else
                {
                    uiLimitSlippage.Text = (digits + 1).ToString();
                }
                btnDownLimitSlippage.IsEnabled = digits > 1 ? true : false;
            }
        }

        /// <summary>
        /// Turning slippage on starts the limit slippage at 30 and enables its controls. Turning it
        /// off sets "0" and disables them. PlaceOrder passes this text to the confirmation view.
        /// </summary>
        private void ckSlippageEnable_Checked(object sender, RoutedEventArgs e)
        {
            uiLimitSlippage.Text = "30";
            uiLimitSlippage.IsEnabled = true;
            btnDownLimitSlippage.IsEnabled = true;
            btnUpLimitSlippage.IsEnabled = true;
        }

        private void ckSlippageEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            uiLimitSlippage.Text = "0";
            uiLimitSlippage.IsEnabled = false;
            btnDownLimitSlippage.IsEnabled = false;
            btnUpLimitSlippage.IsEnabled = false;
        }
        #endregion

        #region ScrollViewer width & Button
        private CustomScrollViewer _scrollViewerOverflow;
        /// <summary>
        /// Template part name looked up by GetUI in uiMainTab's template.
        /// </summary>
        private const string OverflowScrollviewer = "PART_OverflowScrollviewer";

        /// <summary>
        /// Shows message as a modal warning, blocking until the user closes it.
        /// </summary>
        private void ShowMessage(string message)
        {
            MessageBoxGUI2 msgv = new MessageBoxGUI2();
            msgv.setWarnMsg(message, true);
            msgv.ShowDialog();
        }

        /// <summary>
        /// Asks for a new group name and rejects one already in the group name list. AddGroup is
        /// called, and the tab itself is added by HomePageDataHandler_OnFavoritesChanged on an
        /// AddGroup notification, not here.
        /// </summary>
        private void plusButton_Click(object sender, RoutedEventArgs e)
        {
            AddGroupWindow view = new AddGroupWindow();
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
            if (view.Result)
            {
                foreach (var key in HomePageDataHandler.GetGroupNameList())
                {
                    if (key.Equals(view.GroupName))
                    {
                        ShowMessage("此分组已存在，不能添加重复分组");
                        return;
                    }
                }
                HomePageDataHandler.AddGroup(view.GroupName);
            }
        }
        /// <summary>
        /// Keeps the tabs and favourite flags in step with group changes. For AddGroup a tab is
        /// added, and in this case the third argument is used as the tab header. For AddBond or
        /// DelBond the affected group's view is refiltered with an empty BondDiscernParam. After
        /// DelBond, listFacoritesId is also rebuilt from all groups, main-grid rows that left it
        /// are unticked, and the current bond's checkbox is resynced.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum favoriteTypeEnum, string groupID, string securityID)
        {
            if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.AddGroup)
            {
                AddTabItem(groupID, securityID);
            }
            else if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.AddBond
                || favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.DelBond)
            {
                var homegroups = HomePageDataHandler.RequestGroups(false);
                HomeGroupInfo group = HomePageDataHandler.GetHomeGroupInfo(homegroups, groupID);

                // Notifications for a group without a tab here are ignored.
                if (!dicBondView.ContainsKey(groupID))
                {
                    return;
                }
                dicBondView[groupID].FilterData(new BondDiscernParam(), group.ListCode);


                if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.DelBond)
                {
                    // Rebuilding the favourite list from every group keeps a bond ticked when it
                    // was removed from one group but is still in another.
                    listFacoritesId.Clear();
                    foreach (var item in dicBondView)
                    {
                        HomePageDataHandler.RequestGroups(false);
                        HomeGroupInfo group2 = HomePageDataHandler.GetHomeGroupInfo(homegroups, item.Key);
                        foreach (var fvSecurityID in group2.ListCode)
                        {
                            if (!listFacoritesId.Contains(fvSecurityID))
                            {
                                listFacoritesId.Add(fvSecurityID);
                            }
                        }
                    }
                    foreach (var data in ListGarrizaKerbExchange)
                    {
                        if (!listFacoritesId.Contains(data.Code))
                        {
                            data.IsCheck = false;
                        }
                    }
                    // Dispatcher.Invoke runs inline when already on the UI thread, and otherwise
                    // waits for the UI thread to apply the checkbox state.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (bond_txt.SearchText != null && listFacoritesId.Contains(bond_txt.SearchText))
                        {
                            NewCheckBox.IsChecked = true;
                        }
                        else
                        {
                            NewCheckBox.IsChecked = false;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Reacts to the user switching tabs. SelectionChanged also bubbles up from selectors
        /// inside the tabs, so work is done only when the selected tab's header differs from
        /// TurnHeader. Going to the "全部" tab clears the main-grid selection, which lets
        /// ProcessMQMsg insert live rows again. Going to a group tab clears that view's selection
        /// and gives it the current live rows.
        /// </summary>
        private void uiMainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                tabItemSelected = uiMainTab.SelectedItem as TabItem;
                if (tabItemSelected != null && !tabItemSelected.Header.ToString().Equals(TurnHeader))
                {
                    if (tabItemSelected.Header.ToString().Equals("全部"))
                    {
                        uiGrid1.SelectedIndex = -1;
                    }
                    else
                    {
                        // Tabs other than "全部" are expected to hold a ListBondView. Any exception
                        // here is logged by the catch below.
                        selectedBondView = tabItemSelected.Content as ListBondView;
                        selectedBondView.uiGrid1.SelectedIndex = -1;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            selectedBondView.UpdataListGarrizaKerb(ListGarrizaKerbExchange);
                        }));
                    }
                    TurnHeader = tabItemSelected.Header.ToString();
                }
                // The tab strip width is recalculated on every selection change, including repeats
                // skipped above.
                CalculateScrollViewerWidth();
            }
            catch (Exception ers)
            {
                LogHelper.Error("uiMainTab_SelectionChanged" + ers);
            }
        }

        /// <summary>
        /// Deletes the group whose close button was clicked. The TabItem is found by walking up
        /// from the button. After confirmation, with a stronger warning when the group holds bonds,
        /// an update with action "3" is sent. Only on code "0000" are the groups requested again
        /// and the tab and its view removed. Errors are logged.
        /// </summary>
        private void closeTabItem_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                TabItem tabItem = FindParent<TabItem>(sender as Button);
                string tagId = tabItem.Tag?.ToString() ?? "";
                HomeGroupInfo group = HomePageDataHandler.GetHomeGroupInfo(HomePageDataHandler.RequestGroups(false), tagId);
                string titel = "删除分组";
                string prompt = "确定要删除标签页" + tabItem.Header?.ToString() + "吗?";
                // A group that is unknown, or has no security ids, gets the plain prompt.
                if (group != null && group.securityids.Count > 0)
                {
                    prompt = "该分组下有债券信息, 如果删除该分组" + "\r\n" + "将同步删除已维护债券信息, " + "\r\n" + "请问是否继续?";
                }
                if (!CustomMessageBox.Question(prompt, titel))
                {
                    return;
                }
                var result = HomePageDataHandler.UpdateGroups(new HomeGroupUpdateReq
                {
                    id = tagId,
                    action = "3"
                });
                if (result != null && result.Code == "0000")
                {
                    HomePageDataHandler.RequestGroups(true);
                    uiMainTab.Items.Remove(tabItem);
                    dicBondView.Remove(tagId);
                }
                CalculateScrollViewerWidth();
            }
            catch (Exception ers)
            {
                LogHelper.Error(ers);
            }
        }

        /// <summary>
        /// 查找当前控件的父控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindParent<T>(FrameworkElement element) where T : FrameworkElement
        {
            // Walks up the visual tree from element, which is not itself tested, and returns the
            // nearest ancestor of type T, or null when the root is reached.
            DependencyObject parent = element;
            while ((parent = VisualTreeHelper.GetParent(parent)) != null)
            {
                if (parent is T)
                    return parent as T;
            }
            return null;
        }

        //导入
        private void btnBatchImport_Click(object sender, RoutedEventArgs e)
        {
            // Bulk import goes to the selected group tab. The "全部" tab is refused. The import
            // window opens modeless with the group id from the tab's Tag.
            if ("全部".Equals(tabItemSelected.Header.ToString()))
            {
                ShowMessage("选中全部页面，不能导入！");
                return;
            }
            Window view = new BatchAddBondsWindow(tabItemSelected.Tag.ToString());
            view.Owner = Application.Current.MainWindow;
            view.Show();
        }

        /// <summary>
        /// Sizes the tab overflow area. The estimate is tab count times the per-tab width (see
        /// TabItemWidth3), capped at the tab control width minus 440 and never below 160. Four tabs
        /// give 336; at an ActualWidth of 1000 the cap is 560, so 336 is used. Ten tabs give 830
        /// and are capped at 560. At an ActualWidth of 500 the cap is 60, which is raised to 160.
        /// </summary>
        private void CalculateScrollViewerWidth()
        {
            if (_scrollViewerOverflow != null)
            {
                double itemsWidth = 0;
                if (uiMainTab.Items.Count <= 2)
                {
                    itemsWidth = uiMainTab.Items.Count * TabItemWidth3;
                }
                else if (uiMainTab.Items.Count <= 5)
                {
                    itemsWidth = uiMainTab.Items.Count * TabItemWidth2;
                }
                else
                {
                    itemsWidth = uiMainTab.Items.Count * TabItemWidth;
                }
                double scrollWidth = Math.Min(uiMainTab.ActualWidth - 440, itemsWidth);
                if (scrollWidth <= 160)
                {
                    scrollWidth = 160;
                }
                _scrollViewerOverflow.Width = scrollWidth;
                // LineDown is called after each resize.
                _scrollViewerOverflow.LineDown();
            }
        }

        #endregion

        /// <summary>
        /// Narrows the main grid to one bond after a search in uiBondId2. With a bond,
        /// ListSourceDataNew gets that code's current rows and becomes the grid's DataContext, the
        /// transaction-record view is told about the bond, and the search box is replaced by fixed
        /// text. A null bond restores the full list and clears the transaction-record selection.
        /// </summary>
        private void uiBondId2_AfterSearch(BondsInfoPo bond)
        {
            if (bond != null)
            {
                // The filtered list holds the current rows for the code. ProcessMQMsg keeps
                // replacing them while the list is non-empty.
                ListSourceDataNew.Clear();
                foreach (GarrizaKerbExchange data in ListGarrizaKerbExchange)
                {
                    if (data.Code.Equals(bond.Bond_ID))
                    {
                        ListSourceDataNew.Add(data);
                    }
                }
                uiBondId2Select = true;
                uiGrid1.DataContext = ListSourceDataNew;
                TransactionRecordProcesser.Processer.BondChanged(bond.Bond_ID, null);
                transcBond = bond.Bond_ID;
                uiBondId2.Visibility = Visibility.Collapsed;
                uiBondText2.Text = bond.Bond_ID + bond.Short_Name;
                uiBondText2.Visibility = Visibility.Visible;
            }
            else
            {
                uiBondId2Select = false;
                uiGrid1.DataContext = ListGarrizaKerbExchange;
                TransactionRecordProcesser.Processer.BondChanged(null, null);
                transcBond = "";
            }
            
        }

        /// <summary>
        /// Handles the favourite checkbox in a main-grid row through AddFavoritesView. If the
        /// dialog is not confirmed, the row's IsCheck is inverted, undoing the click.
        /// listFacoritesId is then updated from the final IsCheck, and NewCheckBox is resynced for
        /// the current bond.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            GarrizaKerbExchange data = uiGrid1.SelectedItem as GarrizaKerbExchange;
            if (data != null)
            {
                AddFavoritesView viw = new AddFavoritesView();
                viw.SecurityID = data.Code;
                viw.SecurityName = data.ShortName;
                viw.ShowDialog();
                if (!viw.DialogResult2)
                {
                    data.IsCheck = !data.IsCheck;
                }
                if (data.IsCheck)
                {
                    if (!listFacoritesId.Contains(data.Code))
                    {
                        listFacoritesId.Add(data.Code);
                    }
                }
                else
                {
                    if (listFacoritesId.Contains(data.Code))
                    {
                        listFacoritesId.Remove(data.Code);
                    }
                }
                if (bond_txt.SearchText != null && listFacoritesId.Contains(bond_txt.SearchText))
                {
                    NewCheckBox.IsChecked = true;
                }
                else
                {
                    NewCheckBox.IsChecked = false;
                }
            }
        }

        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            FilterPopup.IsOpen = true;
        }

        private void CloseFilterButton_Click(object sender, RoutedEventArgs e)
        {
            FilterPopup.IsOpen = false;
        }

        private void closeBox_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            FilterPopup.IsOpen = false;
        }

        /// <summary>
        /// Switches the bond display back to the editable search box, with its text selected for
        /// replacement.
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            bond_txt.Visibility = Visibility.Visible;
            uiBondText.Visibility = Visibility.Collapsed;
            btnModify.Visibility = Visibility.Collapsed;
            bond_txt.SelectAll();
        }

        /// <summary>
        /// Makes a found bond current through ListView_EventChangedBond and switches back to the
        /// fixed text display. A null search result changes nothing.
        /// </summary>
        private void bond_txt_AfterSearch(BondsInfoPo bond)
        {
            if (bond != null)
            {
                ListView_EventChangedBond(bond.Bond_ID, bond.Short_Name);

                bond_txt.Visibility = Visibility.Collapsed;
                uiBondText.Visibility = Visibility.Visible;
                btnModify.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared by both depth grids, telling them apart by Name. Clicking one grid clears the
        /// other's selection, so btnQuPrice_Click sees at most one selected row.
        /// </summary>
        private void uiGridPriceBid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as DataGrid).Name.EndsWith("Bid"))
            {
                uiGridPriceOfr.SelectedIndex = -1;
            }
            else
            {
                uiGridPriceBid.SelectedIndex = -1;
            }
        }

        private void ckNonfirm_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckNonfirm_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Records the settle filter label and reapplies the depth filters. The null checks cover
        /// Checked being raised during InitializeComponent, before the grids exist.
        /// </summary>
        private void ckSpeedL_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn == null)
            {
                return;
            }
            ckSpeedNames = btn.Content.ToString();
            if (uiGridPriceBid != null && uiGridPriceOfr != null)
            {
                NameSelectChange();
            }
        }

        private void PriceTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewLabel2.Content = "@" + PriceTxt.Text;
            if (string.IsNullOrEmpty(PriceTxt.Text) || string.IsNullOrEmpty(strBondCode))
            {
                txtAcs1.Text = "";
                txtAcs2.Text = "";
                txtAcs3.Text = "";
                txtAcs4.Text = "";
                txtAcs5.Text = "";
                txtAcs6.Text = "";
                txtAcs7.Text = "";
                return;
            }
            GarrizaPriceInfoReq pojo = new GarrizaPriceInfoReq();
            pojo.bond_id = strBondCode;
            // Text that does not parse goes to the server as whatever ConvertToDecimal returns.
            pojo.price = CommonUtils.ConvertToDecimal(PriceTxt.Text.ToString());
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    GarrizaBondAcsRstMsg result = TGarrizaHandler.Instance.ReqCalcuMsg(pojo);
                    if (result != null && result.rstCode == "0000")
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            txtAcs1.Text = result.dirtyPrice.ToString("N4");
                            txtAcs2.Text = result.cleanPrice.ToString("N4");
                            txtAcs3.Text = result.duration.ToString("N4");
                            txtAcs4.Text = result.convexity.ToString("N4");
                            txtAcs5.Text = (result.pvbp * 1000).ToString("N4");
                            txtAcs6.Text = result.paymentDate;
                            txtAcs7.Text = (result.payment * 1000).ToString("N4");
                        }));
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            });
        }

        private void bond_txt_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// The far-date selector is visible only while ckSpeedT4 is checked, the choice that makes
        /// GetSetttle read the date picker.
        /// </summary>
        private void ckSpeedT4_Checked(object sender, RoutedEventArgs e)
        {
            T4TimeSlt.Visibility = Visibility.Visible;
        }

        private void ckSpeedT4_Unchecked(object sender, RoutedEventArgs e)
        {
            T4TimeSlt.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Double-clicking a tab header starts a rename. The "全部" and "异动提醒" tabs are excluded. The
        /// header grid shows its editor column (column 0, a TextBox) and hides the label column,
        /// and the TextBox is focused with the caret at the end. tabItem remembers the tab for
        /// TextBoxSetContent.
        /// </summary>
        private void content_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                ContentPresenter contentPresenter = sender as ContentPresenter;
                if (contentPresenter != null)
                {
                    if ("全部".Equals(contentPresenter.Content) || "异动提醒".Equals(contentPresenter.Content))
                    {
                        return;
                    }
                    Grid grid = contentPresenter.Parent as Grid;
                    tabItem = contentPresenter.TemplatedParent as TabItem;
                    if (grid != null)
                    {
                        grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        grid.ColumnDefinitions[1].Width = new GridLength(0);
                        e.Handled = true;
                        TextBox textBox = grid.Children[0] as TextBox;
                        if (textBox != null)
                        {
                            textBox.Focus();
                            textBox.SelectionStart = textBox.Text.Length;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enter commits the rename, then moves focus to the tab. isFocus is true during that move,
        /// so TextBox_LostFocus does not commit a second time.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBoxSetContent(sender);
                if (tabItem != null)
                {
                    isFocus = true;
                    tabItem.Focus();
                    isFocus = false;
                }
            }
        }

        /// <summary>
        /// Losing focus in any other way, such as clicking elsewhere, also commits the rename.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (isFocus == false)
            {
                TextBoxSetContent(sender);
            }
        }

        private bool isFocus = false;

        /// <summary>
        /// Ends a rename and applies it. The grid goes back to showing the label. Empty text
        /// reverts to the current header. A name equal to "全部" or to an existing group is reverted
        /// with a message, unless it is unchanged. Any other name becomes the header and is sent to
        /// the server.
        /// </summary>
        private void TextBoxSetContent(object sender)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Grid grid = textBox.Parent as Grid;
                if (grid != null)
                {
                    grid.ColumnDefinitions[0].Width = new GridLength(0);
                    grid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    if (tabItem != null)
                    {
                        if (string.IsNullOrEmpty(textBox.Text))
                        {
                            textBox.Text = tabItem.Header?.ToString() ?? "";
                        }
                        else
                        {
                            if ("全部".Equals(textBox.Text) || HomePageDataHandler.IsGroupNameExist(textBox.Text))
                            {
                                if (!textBox.Text.Equals(tabItem.Header?.ToString() ?? ""))
                                {
                                    textBox.Text = tabItem.Header?.ToString() ?? "";
                                    ShowMessage("分组已经存在,不能重命名");
                                    return;
                                }
                            }
                            else
                            {
                                tabItem.Header = textBox.Text;
                                UpdateGroups(tabItem.Tag?.ToString() ?? "", textBox.Text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the rename with action "2" and the group's current order number. It is async void,
        /// so the caller goes on straight away. A failure is only logged, and the header already
        /// changed locally stays changed.
        /// </summary>
        private async void UpdateGroups(string id, string groupname)
        {
            var result = await HomePageDataHandler.AsyncUpdateGroups(new HomeGroupUpdateReq
            {
                id = id,
                groupname = groupname,
                action = "2",
                ordersn = HomePageDataHandler.GetOrdersnByGroupID(id)
            });

            if (result != null && result.Code == "0000")
            {
            }
            else
            {
                LogHandler.Info("AsyncUpdateGroups Result:{0}", result?.ToString());
            }

        }

        /// <summary>
        /// Clicking the "no makers" notice shows the permission explanation.
        /// </summary>
        private void uiPerm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PermissionWindow view = new PermissionWindow("尊敬的用户，您尚未关联报价商");
            view.ShowDialog();
        }

        /// <summary>
        /// Scrolls the tab strip one tab width (TabItemWidth) right, clamped to ScrollableWidth,
        /// with 500 passed as the animation argument.
        /// </summary>
        private void ButtonScrollRight_Click(object sender, RoutedEventArgs e)
        {
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Min(_scrollViewerOverflow.CurrentHorizontalOffset + TabItemWidth, _scrollViewerOverflow.ScrollableWidth), 500);
        }

        /// <summary>
        /// Scrolls one tab width left, clamped at 0.
        /// </summary>
        private void ButtonScrollLeft_Click(object sender, RoutedEventArgs e)
        {
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Max(_scrollViewerOverflow.CurrentHorizontalOffset - TabItemWidth, 0), 500);
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void uiMainTab_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateScrollViewerWidth();
        }

        /// <summary>
        /// Switching the credit rebuilds the makers and saves the choice. With a bond chosen, a
        /// fresh depth request follows. Otherwise both grids are cleared and redrawn, so the new
        /// makers' placeholder rows appear.
        /// </summary>
        private void cmbCredit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitSecurity(cmbCredit.SelectedItem.ToString());
            IniFileHelper.WriteValue(LoginData, CmbCreditNew, cmbCredit.SelectedItem.ToString());
            if(uiBondText.Tag != null && !string.IsNullOrEmpty(strBondCode))
            {
                this.btnGetPrice_Click(null, null);
            }
            else
            {
                ListGarrizaPriceBid.Clear();
                ListGarrizaPriceOfr.Clear();
                // vBids and vOfrs still hold the previous entries, and only those whose venue is a
                // maker under the new credit are drawn.
                this.InitGridData("全");
            }
        }

        /// <summary>
        /// Shows the chosen counterparty on the order label and saves it for the next session.
        /// BindCredit restores it only if that maker is still offered.
        /// </summary>
        private void cmTrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NewLabel3.Content = "对手：" + (sender as ComboBox).SelectedValue?.ToString();
            IniFileHelper.WriteValue(LoginData, CmTradeNew, (sender as ComboBox).SelectedValue?.ToString());
        }

        /// <summary>
        /// Feeds two built-in sample snapshots into ProcessMQMsg in turn, bypassing the message
        /// queue. Each gets the current local time as SendingTime. number's parity picks the
        /// sample.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            number++;
            MarketDataSnapshotFullRefresh item;
            if (number % 2 == 0)
            {
                item = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(" { \"ClOrdID\":\"p1140694386737152000\",\"MDBookType\":\"402\",\"MarketIndicator\":\"4\",\"NoMDEntries\":[{ \"DirtyPrice\":\"\",\"FirmFlag\":\"1\",\"MDEntryDate\":\"20230814\",\"MDEntryID\":\"m1140694386737152001\",\"MDEntryPx\":\"2.4\",\"MDEntrySize\":\"5000\",\"MDEntryTime\":\"17:12:14.875\",\"MDEntryType\":\"0\",\"NetPrice\":\"99.4746\",\"QuoteModel\":\"D\",\"SettlType\":\"2\",\"VenueTypeGW\":\"MM\",\"Venues\":\"SOLTERO\",\"Yield\":\"\"},{ \"DirtyPrice\":\"\",\"FirmFlag\":\"1\",\"MDEntryDate\":\"20230814\",\"MDEntryID\":\"m1140694386737152002\",\"MDEntryPx\":\"2.395\",\"MDEntrySize\":\"12000\",\"MDEntryTime\":\"17:12:14.875\",\"MDEntryType\":\"1\",\"NetPrice\":\"99.4985\",\"QuoteModel\":\"D\",\"SettlType\":\"2\",\"VenueTypeGW\":\"MM\",\"Venues\":\"SOLTERO\",\"Yield\":\"\"}],\"SecurityID\":\"230015.IB\",\"SendingTime\":\"20230814 17:12:14.875\",\"StandardHeader\":{ \"MsgType\":\"W\"},\"StandardTrailer\":{ },\"Symbol\":\"23附息国债15\",\"VenueTypeGW\":\"MM\",\"Venues\":\"SOLTERO\"}");
            }
            else
            {
                item = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>("{\"ClOrdID\":\"1679307200898\",\"MarketIndicator\":\"4\",\"NoMDEntries\":[{\"BargainFlag\":\"0\",\"MDEntryDate\":\"20230320\",\"MDEntryPx\":\"3.2450\",\"MDEntrySize\":\"1000\",\"MDEntryTime\":\"18:13:19.000\",\"MDEntryType\":\"0\",\"OCOFlag\":\"0\",\"Text\":\"1000\",\"VenueTypeGW\":\"CDH\",\"Venues\":\"CNEX\"},{\"BargainFlag\":\"0\",\"MDEntryDate\":\"20230320\",\"MDEntryPx\":\"3.230\",\"MDEntrySize\":\"1000\",\"MDEntryTime\":\"17:24:56.000\",\"MDEntryType\":\"1\",\"OCOFlag\":\"0\",\"Text\":\"1000(明天+0)\",\"VenueTypeGW\":\"CDH\",\"Venues\":\"CNEX\"}],\"SecurityID\":\"210014.IB\",\"StandardHeader\":{\"MsgType\":\"W\"},\"StandardTrailer\":{},\"Symbol\":\"210014.IB\",\"VenueTypeGW\":\"lstb\",\"Venues\":\"CNEX\"}");
            }
            // Deserialization can give null, in which case nothing is processed.
            if (item != null)
            {
                item.SendingTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
                this.ProcessMQMsg(item);
            }
        }

        private int number = 0;

        /// <summary>
        /// With a row selected in either depth grid, the contact message for that maker is shown,
        /// bid grid first. With none selected, the plugin 12002 tab opens instead.
        /// </summary>
        private void btnQuPrice_Click(object sender, RoutedEventArgs e)
        {
            GarrizaPriceInfo bidRow = uiGridPriceBid.SelectedItem as GarrizaPriceInfo;
            if (bidRow != null)
            {
                ShowMessage("请联系" + bidRow.BidName + "，电话：1****");
                return;
            }
            GarrizaPriceInfo ofrRow = uiGridPriceOfr.SelectedItem as GarrizaPriceInfo;
            if (ofrRow != null)
            {
                ShowMessage("请联系" + ofrRow.OfrName + "，电话：1****");
                return;
            }
            PluginOpenHelper.OpenOtherUI(12002, "债券供求信息");
        }

        /// <summary>
        /// Toggles the current bond as a favourite through AddFavoritesView. The name passed is
        /// uiBondText's text with the code removed. Cancelling flips the checkbox back. Confirming
        /// copies the new state to the bond's main-grid rows. listFacoritesId is then updated from
        /// the final checkbox state.
        /// </summary>
        private void NewCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(uiBondText.Text))
            {
                AddFavoritesView viw = new AddFavoritesView();
                viw.SecurityID = bond_txt.SearchText;
                viw.SecurityName = uiBondText.Text.Replace(bond_txt.SearchText, "").Trim();
                viw.ShowDialog();
                if (!viw.DialogResult2)
                {
                    NewCheckBox.IsChecked = !NewCheckBox.IsChecked;
                }
                else
                {
                    foreach (GarrizaKerbExchange data in ListGarrizaKerbExchange)
                    {
                        if (data.Code.Equals(bond_txt.SearchText.Trim()))
                        {
                            data.IsCheck = NewCheckBox.IsChecked.Value;
                        }
                    }
                }
                if (NewCheckBox.IsChecked.Value)
                {
                    if (!listFacoritesId.Contains(bond_txt.SearchText))
                    {
                        listFacoritesId.Add(bond_txt.SearchText);
                    }
                }
                else
                {
                    if (listFacoritesId.Contains(bond_txt.SearchText))
                    {
                        listFacoritesId.Remove(bond_txt.SearchText);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the agreement checkbox as "1" or "0". Two clicks within 300 ms also open the
        /// agreement file. A double click therefore toggles the box twice, leaving it as it was,
        /// and writes twice.
        /// </summary>
        private void ckSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (ckSubmit.IsChecked.Value)
            {
                IniFileHelper.WriteValue(LoginData, CkSubmitNew, "1");
            }
            else
            {
                IniFileHelper.WriteValue(LoginData, CkSubmitNew, "0");
            }
            DateTime rightNow = DateTime.Now;
            if ((rightNow - _lastClickTime).TotalMilliseconds < DoubleClickTime)
            {
                OpenAgreementFile(newUrl);
            }
            _lastClickTime = rightNow;
        }

        /// <summary>
        /// Asks the shell to open a fixed agreement document in folder with the "Open" verb. Any
        /// failure, such as no program registered for the file type, is caught and shown as a
        /// message.
        /// </summary>
        private void OpenAgreementFile(string folder)
        {
            try
            {
                ProcessStartInfo startinfo = new ProcessStartInfo();
                startinfo.FileName = folder + "\\SOLTERO-EUA.docx";
                startinfo.Verb = "Open";
                // 窗口方式
                startinfo.WindowStyle = ProcessWindowStyle.Normal;
                Process p = new Process();
                p.StartInfo = startinfo;
                p.Start();
            }
            catch
            {
                ShowMessage("找不到合适的应用程序来打开该文件。");
            }
        }

        /// <summary>
        /// Saves the amount on each change. HomeClientView_Loaded reads it back into AmountTxt.
        /// </summary>
        private void AmountTxt_ValueChanged(object sender, RoutedEventArgs e)
        {
            IniFileHelper.WriteValue(LoginData, AmountTxtNew, AmountTxt.Text);
        }

        /// <summary>
        /// Applies quotes held back while a row was selected, the same way ProcessMQMsg does.
        /// ListGarrizaKerbAllNew is cleared afterwards, so each held row is applied only once.
        /// </summary>
        private void uiNewMsg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            foreach (GarrizaKerbExchange data in ListGarrizaKerbAllNew)
            {
                GarrizaKerbExchange temp = GetQuoteAllPo(data);
                if (temp != null)
                {
                    ListGarrizaKerbExchange.Remove(temp);
                }
                // Held rows are applied in arrival order, each inserted at index 0, so the last
                // one held ends up on top.
                ListGarrizaKerbExchange.Insert(0, data);
                listColor.Add(data);
                if (ListSourceDataNew.Count > 0)
                {
                    GarrizaKerbExchange temp2 = GetQuoteSelPo(data);
                    if (temp2 != null)
                    {
                        ListSourceDataNew.Remove(temp2);
                    }
                    if (uiBondId2.SearchText.Equals(data.Code))
                    {
                        ListSourceDataNew.Add(data);
                    }
                }
            }
            ListGarrizaKerbAllNew.Clear();
            GridDataFirstOne();
        }

        /// <summary>
        /// Clicking the row already sent to the transaction-record view clears that selection, and
        /// clears the grid selection so live rows flow into the grid again.
        /// </summary>
        private void uiGrid1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            GarrizaKerbExchange data = uiGrid1.SelectedItem as GarrizaKerbExchange;
            if(data == null || data.Code == null)
            {
                return;
            }
            if (data.Code.Equals(transcBond))
            {
                TransactionRecordProcesser.Processer.BondChanged(null, null);
                transcBond = "";
                uiGrid1.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Brings back the search box for the main grid filter in place of the fixed bond text.
        /// </summary>
        private void btnModify2_Click(object sender, RoutedEventArgs e)
        {
            uiBondId2.Visibility = Visibility.Visible;
            uiBondText2.Visibility = Visibility.Collapsed;
        }
    }
}

/*
 * Shows live bond quotes in a WPF control: a combined list plus one tab per configured channel
 * group, filtered by favourite groups, a bond search and a panel of filter buttons and numeric
 * boxes. On load it builds the filter buttons, favourite buttons and channel tabs from cached
 * choice lists, then subscribes to two price feeds whose topics come from the user's institution
 * tags. Feed callbacks only store the newest snapshot per security in _LastCTPriceDic. A
 * background thread drains that dictionary every 500 ms and, on the UI thread, turns each snapshot
 * into a QuoteListPo through ProcessMQMsg, caches it in dicSourceData and forwards it to the
 * combined list and to the tab that owns its channel. Filter buttons keep their selected state in
 * Tag ("0" or "1"), and CheckAllButton rebuilds the BondDiscernParam and refilters every view
 * after each change.
 */
using Ats.Foundation.Message;
using Ats.Foundation.Utils;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.Garriza;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Utils;
using FENRARA.Data.Plugin.Handler;
using FENRARA.Frame.Utils;
using FENRARA.Garriza.Plugin.AllQuote.Model;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.Garriza.Plugin.AllQuote
{
    /// <summary>
    /// AllQuoteView.xaml 的交互逻辑
    /// </summary>
    public partial class AllQuoteView : UserControl
    {
        /// <summary>
        /// 计算线程
        /// </summary>
        private Thread _CalcMDDataThread;

        /// <summary>
        /// Maps each tab name (the Internalvalue of a "TabChannel" choice) to the channel codes
        /// split from its comma-separated Switchvalue; one QuoteListView tab is created per key on
        /// load.
        /// </summary>
        private Dictionary<string, List<string>> dicTabChannel = new Dictionary<string, List<string>>();
        /// <summary>
        /// Reverse of dicTabChannel, channel code to tab name, used to route a processed quote to
        /// the single tab that lists its channel.
        /// </summary>
        private BidirectionalMapping<string, string> dicChannelTab = new BidirectionalMapping<string, string>();

        /// <summary>
        /// Guards AllQuoteView_Loaded so buttons, tabs, event handlers and subscriptions are built
        /// only once even if WPF raises Loaded again when the control re-enters the visual tree.
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// One button per favourite group in wpGroup; GetSelectedFacorites scans this list for the
        /// checked one.
        /// </summary>
        private List<RadioButton> listBtnHome = new List<RadioButton>();
        /// <summary>
        /// Favourite group name to its security ids with duplicates removed; filled by
        /// BindHomeGroup and rebuilt on group update or batch import.
        /// </summary>
        private Dictionary<string, List<string>> dicFacorites = new Dictionary<string, List<string>>();

        /// <summary>
        /// Topics for the "sor.lstmd" feed; kept after subscribing so UnSubscribeData can release
        /// exactly the same topics.
        /// </summary>
        private List<string> listTopic = new List<string>();
        /// <summary>
        /// Topics for the "garriza.lstagentmd" feed, built from the same tags as listTopic.
        /// </summary>
        private List<string> listTopic2 = new List<string>();


        /// <summary>
        /// Tab name to its quote list; every filter or data call made on uiQLViewAll is repeated
        /// for each entry here so the tabs stay in step with the combined list.
        /// </summary>
        private Dictionary<string, QuoteListView> dicQuoteView = new Dictionary<string, QuoteListView>();

        /// <summary>
        /// Venue to history view; UiQLViewAll_EventQueryHistory refreshes the entry matching the
        /// queried venue, if any, besides uiHLViewAll.
        /// </summary>
        private Dictionary<string, HistoryListView> dicHistoryView = new Dictionary<string, HistoryListView>();

        /// <summary>
        /// "PriceChannel" internal value to display name; ProcessMQMsg uses it to label bid and
        /// offer sources and to decide whether a source label is shown at all.
        /// </summary>
        private BidirectionalMapping<string, string> dicChannel = new BidirectionalMapping<string, string>();

        /// <summary>
        /// 缓存源数据
        /// </summary>
        private Dictionary<string, QuoteListPo> dicSourceData = new Dictionary<string, QuoteListPo>();

        /// <summary>
        /// Loop flag for CalcMDData; once Dispose sets it, the thread ends after finishing its
        /// current pass and sleep.
        /// </summary>
        private bool _CalcMDDataThreadDispose = false;

        /// <summary>
        /// Newest snapshot per security id, written by the feed callbacks and drained by
        /// CalcMDData, always under a lock on the dictionary itself. Because each key is
        /// overwritten, only the last snapshot per security between two drains is ever processed.
        /// Dispose sets it to null, so every writer checks for null before locking.
        /// </summary>
        private Dictionary<string, MarketDataSnapshotFullRefresh> _LastCTPriceDic = new Dictionary<string, MarketDataSnapshotFullRefresh>();
        /// <summary>
        /// The batch taken out of _LastCTPriceDic on each pass and handed to the UI thread for
        /// processing.
        /// </summary>
        private List<MarketDataSnapshotFullRefresh> lastMdPriceArr;

        private BidirectionalMapping<string, string> dicSettleType = new BidirectionalMapping<string, string>();

        private List<string> ListSettleSpeed = new List<string>();

        private BidirectionalMapping<string, string> dicSettle = new BidirectionalMapping<string, string>();

        /// <summary>
        /// Each filter category below uses the same triple: a list of display names, the buttons
        /// created for it and an internal-value-to-display-name mapping, all filled by that
        /// category's Bind method from one choice list.
        /// </summary>
        private List<string> ListTerm = new List<string>();

        private List<RadioButton> listBtnTerm = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicTerm = new BidirectionalMapping<string, string>();

        private List<string> ListMainPart = new List<string>();

        /// <summary>
        /// Buttons built from the "Municipal" choice list and shown in wpMainPart; its "all" button
        /// is btnAllMainPart.
        /// </summary>
        private List<RadioButton> listBtnMunicipal = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicMainPart = new BidirectionalMapping<string, string>();

        private List<string> ListRegion = new List<string>();

        private List<RadioButton> listBtnRegion = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicRegion = new BidirectionalMapping<string, string>();

        private List<string> ListBondRating = new List<string>();

        private List<RadioButton> listBtnBondRating = new List<RadioButton>();

        /// <summary>
        /// Besides the filter buttons, ProcessMQMsg uses this mapping to turn a bond's issuer
        /// rating code into display text.
        /// </summary>
        private BidirectionalMapping<string, string> dicBondRating = new BidirectionalMapping<string, string>();

        private List<string> ListBondType = new List<string>();

        private List<RadioButton> listBtnBondType = new List<RadioButton>();

        /// <summary>
        /// Also handed to uiHLViewAll on load and used first by ProcessMQMsg to name a bond's type;
        /// dicBondType2 is the fallback when this mapping has no name for the code.
        /// </summary>
        private BidirectionalMapping<string, string> dicBondType = new BidirectionalMapping<string, string>();

        private List<string> ListBondType2 = new List<string>();

        private List<RadioButton> listBtnBondType2 = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicBondType2 = new BidirectionalMapping<string, string>();

        private List<string> ListLocalBond = new List<string>();

        private List<RadioButton> listBtnLocalBond = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicLocalBond = new BidirectionalMapping<string, string>();

        private List<string> ListEnterprise = new List<string>();

        private List<RadioButton> listBtnEnterprise = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicEnterprise = new BidirectionalMapping<string, string>();

        private List<string> ListIndustry = new List<string>();

        private List<RadioButton> listBtnIndustry = new List<RadioButton>();

        private BidirectionalMapping<string, string> dicIndustry = new BidirectionalMapping<string, string>();

        private List<string> ListPublish = new List<string>();

        private List<RadioButton> listBtnPublish = new List<RadioButton>();

        /// <summary>
        /// Filled from the "Register" choice list; selected buttons become
        /// BondDiscernParam.Register.
        /// </summary>
        private BidirectionalMapping<string, string> dicPublish = new BidirectionalMapping<string, string>();

        /// <summary>
        /// Security id chosen in the search box. While non-empty, ProcessMQMsg still caches every
        /// quote but forwards only quotes for this bond to the views; ClearBondId empties it
        /// whenever another filter is applied.
        /// </summary>
        private string BondId = "";

        /// <summary>
        /// Current filter criteria, or null when no filter is active; passed with every quote to
        /// the views and rebuilt only by CheckAllButton.
        /// </summary>
        private BondDiscernParam param;

        /// <summary>
        /// The processing thread starts here, before Loaded; it stays idle until the subscriptions
        /// made on load begin filling _LastCTPriceDic.
        /// </summary>
        public AllQuoteView()
        {
            InitializeComponent();

            Loaded += AllQuoteView_Loaded;

            if (_CalcMDDataThread == null)
            {
                _CalcMDDataThread = new Thread(CalcMDData);
                // A background thread does not keep the process alive when the application exits.
                _CalcMDDataThread.IsBackground = true;
                _CalcMDDataThread.Start();
            }
        }
        /// <summary>
        /// Runs the same teardown as Dispose when the object is finalized.
        /// </summary>
        ~AllQuoteView()
        {
            Dispose();
        }
        /// <summary>
        /// Unsubscribes first so no new snapshots arrive, removes the clear-notification handler,
        /// stops the processing loop, then empties and nulls the snapshot dictionary under its lock
        /// so a drain already inside the lock completes before it disappears. Callbacks that run
        /// later see null and drop their snapshot.
        /// </summary>
        public void Dispose()
        {
            UnSubscribeData();
            BaseHandler.Instance.UnSubscribe(Instance_OnClear);
            if (_CalcMDDataThread != null)
            {
                LogHandler.Info("AllQuoteView Dispose RefreshDataThread:");
                _CalcMDDataThreadDispose = true;
                // Dropping the reference does not stop the thread; the flag set just above ends
                // its loop.
                _CalcMDDataThread = null;
            }
            if (_LastCTPriceDic != null)
            {
                lock (_LastCTPriceDic)
                {
                    _LastCTPriceDic.Clear();
                    _LastCTPriceDic = null;
                }
            }
        }

        /// <summary>
        /// Step order matters: the bond type mappings must be bound before SetDicBondType receives
        /// them, BindTabChannel must run before the tab loop, and the price channel mapping must
        /// exist before quotes are processed. Subscribing comes last so no quote reaches
        /// ProcessMQMsg before the mappings and views exist.
        /// </summary>
        private void AllQuoteView_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                return;
            }
            isLoad = true;

            BindHomeGroup();
            BindBondType();
            BindBondType2();
            BindTerm();
            BindLocalBond();
            BindMainPart();

            BindEnterprise();//新增企业属性
            BindPublish();
            BindBondRating();
            BindPriceChannel();

            BindTabChannel();

            // The history view gets both bond type mappings so it can name bond types the same way
            // ProcessMQMsg does.
            uiHLViewAll.SetDicBondType(dicBondType, dicBondType2);
            uiHLViewAll.EventCheckedChange += UiHLViewAll_EventCheckedChange;

            // The combined list and every tab list share the same two handlers, so a history query
            // or check change behaves the same from any of them.
            uiQLViewAll.EventQueryHistory += UiQLViewAll_EventQueryHistory;
            uiQLViewAll.EventCheckedChange += UiQLViewAll_EventCheckedChange;
            // Tabs follow the iteration order of dicTabChannel, each headed by its tab name and
            // registered in dicQuoteView under that name.
            foreach (var dicItem in dicTabChannel)
            {
                QuoteListView listView = new QuoteListView();
                TabItem tabItem = new TabItem();
                tabItem.Header = dicItem.Key;
                tabItem.Content = listView;

                listView.EventQueryHistory += UiQLViewAll_EventQueryHistory;
                listView.EventCheckedChange += UiQLViewAll_EventCheckedChange;

                dicQuoteView.Add(dicItem.Key, listView);
                uiTabPrice.Items.Add(tabItem);
            }
            // Keeps dicFacorites and the combined list current when favourite groups change
            // elsewhere.
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;

            // Registers Instance_OnClear for clear notifications; Dispose removes the same
            // handler.
            BaseHandler.Instance.Init(Instance_OnClear);
            SubscribeData();
        }

        /// <summary>
        /// A check change in the history view is mirrored to the combined list and to every tab
        /// list.
        /// </summary>
        private void UiHLViewAll_EventCheckedChange(bool hisCheck, string hisCode)
        {
            uiQLViewAll.HisCheckChange(hisCheck, hisCode);
            foreach (var quoteView in dicQuoteView)
            {
                quoteView.Value.HisCheckChange(hisCheck, hisCode);
            }
        }

        /// <summary>
        /// The reverse direction: a check change in a quote list sets the history view's flag and
        /// redraws it.
        /// </summary>
        private void UiQLViewAll_EventCheckedChange(bool hisCheck)
        {
            uiHLViewAll.HisChecked = hisCheck;
            uiHLViewAll.RefreshDataChecked();
        }

        /// <summary>
        /// Rebuilds dicChannel from the "PriceChannel" choices, internal value to display name.
        /// </summary>
        private void BindPriceChannel()
        {
            dicChannel.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("PriceChannel");

            foreach (Adbchoicesvalues choice in listData)
            {
                dicChannel.Add(choice.Internalvalue, choice.Itemdisplayname);
            }
        }
        /// <summary>
        /// Example: a "TabChannel" choice with Internalvalue "T" and Switchvalue "A,B" gives
        /// dicTabChannel["T"] = [A, B] and dicChannelTab A→T and B→T. Split does not trim, so the
        /// codes must match snapshot Venues exactly, and a repeated tab name keeps only its first
        /// choice.
        /// </summary>
        private void BindTabChannel()
        {
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("TabChannel");
            dicTabChannel.Clear();
            dicChannelTab.Clear();
            foreach (Adbchoicesvalues choice in listData)
            {
                List<string> list = choice.Switchvalue.Split(',').ToList();
                if (!dicTabChannel.ContainsKey(choice.Internalvalue))
                {
                    dicTabChannel.Add(choice.Internalvalue, list);

                    foreach (string str in list)
                    {
                        dicChannelTab.Add(str, choice.Internalvalue);
                    }
                }
            }
        }
        /// <summary>
        /// Reacts to favourite changes raised by HomePageDataHandler; only group updates and batch
        /// imports rebuild dicFacorites here, and the group buttons themselves are left as they
        /// are.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum favoriteTypeEnum, string groupID, string securityID)
        {
            if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.AddBond
             || favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.DelBond)
            {
                return;//上面修改时已经处理完不用再次处理，避免concurrentmodificationexception
            }
            if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.UpdateGroup
                || favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
            {
                // Fetches the groups again with false, whereas BindHomeGroup passes true; each
                // group's id list is rebuilt without duplicates.
                var homeGroups = HomePageDataHandler.RequestGroups(false);
                if (homeGroups != null)
                {
                    dicFacorites.Clear();
                    foreach (var hg in homeGroups)
                    {
                        List<string> list = new List<string>();
                        foreach (HomeGroupSecurityIDsInfo groupSecurityIDsInfo in hg.Value.securityids)
                        {
                            if (!list.Contains(groupSecurityIDsInfo.securityid))
                            {
                                list.Add(groupSecurityIDsInfo.securityid);
                            }
                        }
                        // When two groups share a name, the first one keeps the entry.
                        if (!dicFacorites.ContainsKey(hg.Value.groupname))
                        {
                            dicFacorites.Add(hg.Value.groupname, list);
                        }

                        // Every group's list goes to the combined list, through updataValueT for a
                        // batch import and updataValueF for a group update.
                        if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
                        {
                            uiQLViewAll.updataValueT(list);
                        }
                        else
                        {
                            uiQLViewAll.updataValueF(list);
                        }

                    }
                }

            }

        }

        /// <summary>
        /// Creates one 100-wide button per favourite group. All of them share the group name
        /// "Group_108", so WPF keeps at most one selected, and because the width is not 52,
        /// CreateButton attaches no check_Click; BtnGroup_Click handles their toggling instead.
        /// </summary>
        private void BindHomeGroup()
        {
            var homeGroups = HomePageDataHandler.RequestGroups(true);

            //初始化
            if (homeGroups != null)
            {
                foreach (var hg in homeGroups)
                {
                    // The empty tip means these buttons get an empty ToolTip value.
                    RadioButton btn = CreateButton("Group_108", hg.Value.groupname, "", 100);
                    btn.Checked += BtnGroup_Checked;
                    btn.Unchecked += BtnGroup_Unchecked;
                    btn.Click += BtnGroup_Click;
                    wpGroup.Children.Add(btn);
                    listBtnHome.Add(btn);
                    List<string> list = new List<string>();
                    foreach (HomeGroupSecurityIDsInfo groupSecurityIDsInfo in hg.Value.securityids)
                    {
                        if (!list.Contains(groupSecurityIDsInfo.securityid))
                        {
                            list.Add(groupSecurityIDsInfo.securityid);
                        }
                    }
                    if (!dicFacorites.ContainsKey(hg.Value.groupname))
                    {
                        dicFacorites.Add(hg.Value.groupname, list);
                    }
                }
            }
        }

        /// <summary>
        /// When another group button is selected WPF unchecks this one; resetting Tag keeps
        /// BtnGroup_Click's click-again-to-deselect logic in sync.
        /// </summary>
        private void BtnGroup_Unchecked(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn != null)
            {
                btn.Tag = "0";
            }
        }

        /// <summary>
        /// A radio button cannot be unchecked by clicking it, so Tag records whether it was already
        /// selected. WPF raises Checked before Click, so on a first click Tag is "0" and becomes
        /// "1"; on a second click IsChecked is still true with Tag "1", so the button is unchecked
        /// and CheckAllButton reapplies the filters with no favourite group selected.
        /// </summary>
        private void BtnGroup_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn != null)
            {
                if (btn.IsChecked == true)
                {
                    if ("1".Equals(btn.Tag))
                    {
                        btn.Tag = "0";
                        btn.IsChecked = false;
                        CheckAllButton();

                    }
                    else
                    {
                        btn.Tag = "1";
                    }
                }
                else
                {
                    btn.Tag = "0";
                }

            }
        }

        /// <summary>
        /// Selecting a favourite group resets the bond search, the numeric boxes and all filter
        /// buttons, then shows exactly that group's securities in every view.
        /// </summary>
        private void BtnGroup_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn != null)
            {
                if (btn.IsChecked == true)
                {
                    // These resets do not call CheckAllButton, so param is left as it was.
                    ClearBondId();
                    ClearText();
                    ClearButtonAll();

                    string content = btn.Content?.ToString() ?? "";
                    if (dicFacorites.ContainsKey(content))
                    {
                        lock (dicSourceData)
                        {
                            List<QuoteListPo> listQuote = new List<QuoteListPo>();
                            // Securities that have no cached quote yet still get a row carrying
                            // only their code, so every member of the group is listed.
                            foreach (string code in dicFacorites[content])
                            {
                                if (dicSourceData.ContainsKey(code))
                                {
                                    listQuote.Add(dicSourceData[code]);
                                }
                                else
                                {
                                    QuoteListPo po = new QuoteListPo();
                                    po.Code = code;
                                    listQuote.Add(po);
                                }
                            }
                            // Every row shown here is flagged as a favourite.
                            foreach (var po in listQuote)
                            {
                                po.IsCheck = true;
                            }
                            uiQLViewAll.FilterData(listQuote, null);
                            foreach (var quoteView in dicQuoteView)
                            {
                                quoteView.Value.FilterData(listQuote, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A clear notification with IsClear "Y" drops the subscriptions, empties every list and the
        /// source data and subscribes again, so the topics are rebuilt from the current institution
        /// data.
        /// </summary>
        private void Instance_OnClear(ClearPo clearPo)
        {
            LogHandler.Info("AllQuoteView Clear");
            if (clearPo != null && "Y".Equals(clearPo.IsClear))
            {
                // Unsubscribing uses the current topic lists, before SubscribeData clears and
                // rebuilds them.
                UnSubscribeData();
                // Invoke runs synchronously, so the views and dicSourceData are emptied on the UI
                // thread before the new subscription work is queued.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    uiQLViewAll.Clear();
                    foreach (var quoteView in dicQuoteView)
                    {
                        quoteView.Value.Clear();
                    }
                    dicSourceData.Clear();
                    SubscribeData();
                }));
            }
        }
        /// <summary>
        /// Topic lists are emptied at once on the calling thread, the party query runs on a pool
        /// thread so the UI is not blocked, and building and subscribing the topics happen back on
        /// the dispatcher. If no returned record matches the institution short name, or its TAG1 is
        /// empty, both lists stay empty and nothing is subscribed, so no quotes ever arrive.
        /// </summary>
        private void SubscribeData()
        {
            listTopic.Clear();
            listTopic2.Clear();
            ThreadPool.QueueUserWorkItem(new WaitCallback(x =>
            {
                var replyPo = AdminHandler.Instance.QueryAllPartyInfo(LocalEnv.UserInfo.InstitutionShortname);
                this.Dispatcher.InvokeAsync(new Action(() =>
                {
                    if (replyPo != null && replyPo.Datas != null)
                    {
                        foreach (CustCreditQueryReq credit in replyPo.Datas)
                        {
                            // Every record with a matching short name contributes its tags, so
                            // repeated records add their topics again.
                            if (credit.SHORTNAME == LocalEnv.UserInfo.InstitutionShortname)
                            {
                                string tag = credit.TAG1;
                                if (!string.IsNullOrEmpty(tag))
                                {
                                    // Tags are split on commas without trimming, so spaces around
                                    // a tag become part of the topic.
                                    foreach (string str in tag.Split(','))
                                    {
                                        // Example: tag "Ab" gives "sor.lstmd.ab.*" and
                                        // "garriza.lstagentmd.AB.*". The first feed uses lower case
                                        // and the second upper case.
                                        listTopic.Add(string.Format("sor.lstmd.{0}.*", str.ToLower()));
                                        listTopic2.Add(string.Format("garriza.lstagentmd.{0}.*", str.ToUpper()));
                                    }
                                }
                            }
                        }
                    }
                    // Each feed is subscribed only when it has at least one topic; both feeds
                    // deliver to the same dictionary through their callbacks.
                    if (listTopic.Count > 0)
                    {
                        TGarrizaHandler.Instance.SubscribeQQPriceMsg(listTopic.ToArray(), OnQQPriceMsg);
                    }
                    if (listTopic2.Count > 0)
                    {
                        TGarrizaHandler.Instance.SubscribeGJPriceMsg(listTopic2.ToArray(), OnGJPriceMsg);
                    }
                }));
            }));
        }
        /// <summary>
        /// Releases exactly the topics currently held in the two lists; it is public so the owner
        /// of the view can stop the feeds.
        /// </summary>
        public void UnSubscribeData()
        {
            if (listTopic.Count > 0)
            {
                TGarrizaHandler.Instance.UnSubscribeQQPriceMsg(listTopic.ToArray(), OnQQPriceMsg);
            }
            if (listTopic2.Count > 0)
            {
                TGarrizaHandler.Instance.UnSubscribeGJPriceMsg(listTopic2.ToArray(), OnGJPriceMsg);
            }
        }

        /// <summary>
        /// Runs on the feed's thread and only stores the snapshot, replacing any earlier
        /// unprocessed one for the same security. Both feeds share one dictionary, so for a given
        /// security the later snapshot from either feed wins.
        /// </summary>
        private void OnGJPriceMsg(MarketDataSnapshotFullRefresh snapshot)
        {
            try
            {
                if (snapshot != null && !string.IsNullOrEmpty(snapshot.SecurityID))
                {
                    if (_LastCTPriceDic != null)
                    {
                        lock (_LastCTPriceDic)
                        {
                            // Snapshots without a security id are dropped, since the id is the
                            // dictionary key.
                            _LastCTPriceDic[snapshot.SecurityID] = snapshot;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("OnGJPriceMsg Error:" + ex);
            }
        }
        /// <summary>
        /// Same handling as OnGJPriceMsg for the other feed; its errors are logged under its own
        /// name.
        /// </summary>
        private void OnQQPriceMsg(MarketDataSnapshotFullRefresh snapshot)
        {
            try
            {
                if (snapshot != null && !string.IsNullOrEmpty(snapshot.SecurityID))
                {
                    if (_LastCTPriceDic != null)
                    {
                        lock (_LastCTPriceDic)
                        {
                            _LastCTPriceDic[snapshot.SecurityID] = snapshot;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("OnQQPriceMsg Error:" + ex);
            }
        }
        /// <summary>
        /// 分组线程处理消息
        /// </summary>
        private void CalcMDData()
        {
            // Runs on the background thread started in the constructor until Dispose sets the
            // flag.
            while (!_CalcMDDataThreadDispose)
            {
                try
                {
                    if (_LastCTPriceDic != null && _LastCTPriceDic.Count > 0)
                    {
                        // The copy and clear happen under the lock so feed callbacks are held up
                        // only for the copy, never for the processing.
                        lock (_LastCTPriceDic)
                        {
                            lastMdPriceArr = _LastCTPriceDic.Values.ToList();//最新的指示列表
                            _LastCTPriceDic.Clear();
                        }
                        // Invoke waits for the UI thread to process the whole batch, so the next
                        // batch is not taken while this one is still being applied.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (MarketDataSnapshotFullRefresh item in lastMdPriceArr)
                            {
                                ProcessMQMsg(item);
                            }

                            if (lastMdPriceArr != null)
                            {
                                // Emptying the batch after processing leaves nothing for the next
                                // pass to process twice.
                                lastMdPriceArr.Clear();
                            }
                        }));
                    }
                    // Batches are taken at most about every half second; an exception is logged
                    // and the loop continues, skipping that pass's sleep.
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            }
        }

        /// <summary>
        /// Converts one snapshot into a QuoteListPo on the UI thread: it adds static bond data,
        /// fills bid and offer from the entries, derives spreads against the valuation, swaps empty
        /// values for "--", updates the cache and finally forwards the row to the views that pass
        /// the bond and favourite filters. Any exception drops this snapshot and is logged.
        /// </summary>
        private void ProcessMQMsg(MarketDataSnapshotFullRefresh item)
        {
            try
            {
                if (item.SecurityID == null)
                {
                    return;
                }
                // A new row is built for every snapshot, so values absent from this snapshot are
                // not carried over from the cached row.
                QuoteListPo po = new QuoteListPo();
                po.Code = item.SecurityID;

                // Only bonds known to DataHandler with a short name are processed; anything else
                // returns before being cached or shown.
                if (DataHandler.Instance.GetAllBondCodeDic().ContainsKey(item.SecurityID))
                {
                    BondsInfoPo bond = DataHandler.Instance.GetAllBondCodeDic()[item.SecurityID];
                    if (string.IsNullOrEmpty(bond.Short_Name))
                    {
                        return;
                    }
                    po.ShortName = bond.Short_Name;
                    po.MaturityTerm = bond.RemaingingTime;
                    po.MaturityDate = bond.Maturity_Date.HasValue ? bond.Maturity_Date.Value.ToString() : null;

                    if (!string.IsNullOrEmpty(bond.BondType))
                    {
                        po.BondTypeCode = bond.BondType;
                        // The type name is looked up in the "BondType" mapping first and falls
                        // back to the "BondSubType1" mapping when the first gives nothing.
                        po.BondType = dicBondType.GetT2(bond.BondType);
                        if (string.IsNullOrEmpty(po.BondType))
                        {
                            po.BondType = dicBondType2.GetT2(bond.BondType);
                        }
                    }

                    if (!string.IsNullOrEmpty(bond.Issuer_Rating_Current_NPY))
                    {
                        po.BondRating = dicBondRating.GetT2(bond.Issuer_Rating_Current_NPY);
                    }

                    po.YesBondValuation = bond.valuation_yield;
                    if (!string.IsNullOrEmpty(bond.closing_Price_Yield))
                    {
                        // N4 gives four decimals and group separators, e.g. "2.5" becomes "2.5000"
                        // and "1234.5" becomes "1,234.5000"; text that Convert.ToDecimal cannot
                        // parse throws and drops the whole snapshot.
                        po.DealPrice = Convert.ToDecimal(bond.closing_Price_Yield).ToString("N4");
                    }

                    // The duration is shown only when it is present and non-zero; otherwise
                    // DebtDuration stays unset.
                    if (bond.Val_Modified_Duration != null)
                    {
                        if (bond.Val_Modified_Duration != 0)
                        {
                            po.DebtDuration = bond.Val_Modified_Duration + "";

                        }

                    }


                    po.LocalBond = bond.localBond;
                    po.Municipal = bond.Is_Municipal;
                    po.Enterprise = bond.Enterprise;//新增企业属性
                    po.Register = bond.register;

                    po.MainRating = bond.Issuer_Rating_Current_NPY;

                }
                else
                {
                    return;
                }

                // Book type "s" sets iSSort on the row.
                if ("s".Equals(item.MDBookType))
                {
                    po.iSSort = true;
                }

                // Entry type "0" fills the bid side and any other non-empty type fills the offer
                // side. When several entries are on the same side the last one wins, and po.Venues
                // ends up as the venue of the last typed entry, which later chooses the tab.
                foreach (MarketDataSnapshotFullRefresh.GNoMDEntries noMDEntry in item.NoMDEntries)
                {
                    if (!string.IsNullOrEmpty(noMDEntry.MDEntryType))
                    {
                        if ("0".Equals(noMDEntry.MDEntryType))
                        {
                            po.VolBid = noMDEntry.MDEntrySize;
                            po.Bid = noMDEntry.MDEntryPx;
                            po.BestBid = FormatBestPrice(noMDEntry.BestPrice);
                            string mDEntryTime = noMDEntry.MDEntryTime;

                            // For CNEX the volume shown is the entry's Text instead of
                            // MDEntrySize.
                            if ("CNEX".Equals(noMDEntry.Venues))
                            {
                                po.VolBid = noMDEntry.Text;
                            }
                            // A source label appears only for channels known to dicChannel; MANUAL
                            // and IDB show role name and party sub-name joined by "-", others show
                            // the channel's display name, and unknown channels show nothing.
                            if (!string.IsNullOrEmpty(noMDEntry.Venues) && dicChannel.ContainsT1(noMDEntry.Venues))
                            {
                                po.BidSource = dicChannel.GetT2(noMDEntry.Venues);
                                if (noMDEntry.Venues == "MANUAL" || noMDEntry.Venues == "IDB")
                                {
                                    po.BidSource = noMDEntry.RoleName + "-" + noMDEntry.PartySubName;
                                }
                                else
                                {
                                    po.BidSource = dicChannel.GetT2(noMDEntry.Venues);
                                }
                            }
                            else
                            {
                                po.BidSource = "";
                            }
                        }
                        else
                        {
                            po.VolOfr = noMDEntry.MDEntrySize;
                            po.Ofr = noMDEntry.MDEntryPx;
                            po.BestOfr = FormatBestPrice(noMDEntry.BestPrice);
                            string mDEntryTime = noMDEntry.MDEntryTime;
                            if ("CNEX".Equals(noMDEntry.Venues))
                            {
                                po.VolOfr = noMDEntry.Text;
                            }
                            if (!string.IsNullOrEmpty(noMDEntry.Venues) && dicChannel.ContainsT1(noMDEntry.Venues))
                            {
                                po.OfrSource = dicChannel.GetT2(noMDEntry.Venues);
                                if (noMDEntry.Venues == "MANUAL" || noMDEntry.Venues == "IDB")
                                {
                                    po.OfrSource = noMDEntry.RoleName + "-" + noMDEntry.PartySubName;
                                }
                                else
                                {
                                    po.OfrSource = dicChannel.GetT2(noMDEntry.Venues);
                                }
                            }
                            else
                            {
                                po.OfrSource = "";
                            }
                        }
                        po.Venues = noMDEntry.Venues;
                    }
                }

                // Only a 23-character time is used: for "yyyy-MM-dd HH:mm:ss.fff" (the format
                // Button_Click writes), Substring(10, 13) starts at the space after the date and
                // keeps " HH:mm:ss.fff". Any other length gives an empty time.
                if (!string.IsNullOrEmpty(item.SendingTime) && item.SendingTime.Length == 23)
                {
                    po.UpdateTime = item.SendingTime.Substring(10, 13);
                }
                else
                {
                    po.UpdateTime = "";
                }

                // Bid spread in basis points is (bid − valuation) × 10000 with stars removed, e.g.
                // bid "2.56" and valuation "2.50" give 0.06 × 10000 = "600"; computed before the
                // "--" substitutions below.
                if (!string.IsNullOrEmpty(po.Bid) && !"0".Equals(po.Bid) && !string.IsNullOrEmpty(po.YesBondValuation))
                {
                    decimal delta = Convert.ToDecimal(po.Bid.Replace("*", "")) - Convert.ToDecimal(po.YesBondValuation);
                    po.Bid_Bp = (delta * 10000).ToString("N0");
                }
                // Offer spread uses the opposite order, (valuation − offer) × 10000, e.g.
                // valuation "2.50" and offer "2.48" give "200".
                if (!string.IsNullOrEmpty(po.Ofr) && !"0".Equals(po.Ofr) && !string.IsNullOrEmpty(po.YesBondValuation))
                {
                    string ofr = po.Ofr.Replace("*", "");
                    decimal delta = Convert.ToDecimal(po.YesBondValuation) - Convert.ToDecimal(ofr);
                    po.Bp_Ofr = (delta * 10000).ToString("N0");
                }

                #region 数据临时处理
                // Empty or zero prices and volumes are shown as "--"; after this region Bid and
                // Ofr are never null, so the Contains checks below are safe to call.
                if (string.IsNullOrEmpty(po.Bid) || "0".Equals(po.Bid) || "0.0000".Equals(po.Bid))
                {
                    po.Bid = "--";
                }
                if (string.IsNullOrEmpty(po.Ofr) || "0".Equals(po.Ofr) || "0.0000".Equals(po.Ofr))
                {
                    po.Ofr = "--";
                }
                if (string.IsNullOrEmpty(po.VolBid) || "0".Equals(po.VolBid))
                {
                    po.VolBid = "--";
                }
                if (string.IsNullOrEmpty(po.VolOfr) || "0".Equals(po.VolOfr))
                {
                    po.VolOfr = "--";
                }
                // With no price and no volume on either side, both spreads become "--".
                if ("--".Equals(po.Bid) && "--".Equals(po.Ofr) && "--".Equals(po.VolBid) && "--".Equals(po.VolOfr))
                {
                    po.Bid_Bp = po.Bp_Ofr = "--";
                }
                // A starred price also blanks both spreads, whatever was computed above.
                if (po.Bid.Contains("*") || po.Ofr.Contains("*"))
                {
                    po.Bid_Bp = po.Bp_Ofr = "--";
                }


                if (string.IsNullOrEmpty(po.BestBid) || "0".Equals(po.BestBid))
                {
                    po.BestBid = "--";
                }
                if (string.IsNullOrEmpty(po.BestOfr) || "0".Equals(po.BestOfr))
                {
                    po.BestOfr = "--";
                }

                // A side with neither price nor volume loses its source label.
                if ("--".Equals(po.VolBid) && "--".Equals(po.Bid))
                {
                    po.BidSource = "";
                }
                if ("--".Equals(po.VolOfr) && "--".Equals(po.Ofr))
                {
                    po.OfrSource = "";
                }
                #endregion
                // The cache keeps the newer row by comparing the time strings; "HH:mm:ss.fff"
                // texts order chronologically within a day, and an empty time never replaces a
                // cached row that has one. Even when the cached row is kept, processing continues
                // and the views below still receive this row.
                if (dicSourceData.ContainsKey(po.Code))
                {
                    if (dicSourceData[po.Code].UpdateTime.CompareTo(po.UpdateTime) < 0)
                    {
                        dicSourceData[po.Code] = po;
                    }
                }
                else
                {
                    dicSourceData.Add(po.Code, po);
                }
                //检查ID
                if (!string.IsNullOrEmpty(BondId) && !BondId.Equals(po.Code))
                {
                    return;
                }
                //检查目前选中的自选
                List<string> codes = GetSelectedFacorites();
                if (codes != null && !codes.Contains(po.Code))
                {
                    return;
                }
                //添加自选
                foreach (var dicItem in dicFacorites)
                {
                    if (dicItem.Value.Contains(po.Code))
                    {
                        po.IsCheck = true;
                    }
                }
                // The combined list receives every row that got this far, together with the
                // current filter criteria.
                uiQLViewAll.ProcessMsg(po, param);

                // The row also goes to the one tab owning its channel; a channel with no tab
                // appears only in the combined list.
                if (!string.IsNullOrEmpty(po.Venues) && dicChannelTab.ContainsT1(po.Venues))
                {
                    string tabName = dicChannelTab.GetT2(po.Venues);
                    if (dicQuoteView.ContainsKey(tabName))
                    {
                        dicQuoteView[tabName].ProcessMsg(po, param);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }
        /// <summary>
        /// Keeps a trailing star marker while checking that the rest is a number: "3.10**" gives
        /// mark "**" and "3.10**" back, since decimal keeps its scale. "**" is tested first because
        /// the single-star branch would strip both stars but restore only one; unparseable or empty
        /// input gives "".
        /// </summary>
        private string FormatBestPrice(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    string mark = "";
                    if (number.Contains("**"))
                    {
                        mark = "**";
                        number = number.Replace("**", "");
                    }
                    else if (number.Contains("*"))
                    {
                        mark = "*";
                        number = number.Replace("*", "");
                    }
                    decimal price;
                    if (decimal.TryParse(number, out price))
                    {
                        return price.ToString() + mark;
                    }

                }
                catch (Exception)
                {
                }
            }
            return "";
        }


        /// <summary>
        /// Returns the id list of the checked favourite group, or null when none is checked or its
        /// name is not in dicFacorites. Callers treat null as "no favourite filter", while an empty
        /// list hides every quote.
        /// </summary>
        private List<string> GetSelectedFacorites()
        {
            foreach (var btn in listBtnHome)
            {
                if (btn.IsChecked == true)
                {
                    string content = btn.Content?.ToString() ?? "";
                    if (dicFacorites.ContainsKey(content))
                    {
                        return dicFacorites[content];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Fetches history on a pool thread: GJ history first, and QQ history only when GJ returns
        /// a result with zero rows; a null GJ result is passed on as null. The refresh runs back on
        /// the UI thread for uiHLViewAll and any history view registered for the venue.
        /// </summary>
        private void UiQLViewAll_EventQueryHistory(string code, string venues, bool checkeds)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
            {
                QQHistoryReq req = new QQHistoryReq();
                req.Bondid = code;
                req.Venue = venues;
                var result = TGarrizaHandler.Instance.RequestGJHistory(req);
                if(result != null && result.Datas.Count == 0)
                {
                    result = TGarrizaHandler.Instance.RequestQQHistory(req);
                }
                Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    uiHLViewAll.RefreshData(result, checkeds);
                    if (!string.IsNullOrEmpty(venues) && dicHistoryView.ContainsKey(venues))
                    {
                        dicHistoryView[venues].RefreshData(result, checkeds);
                    }
                }));
            }));
            return;
        }
        /// <summary>
        /// 交易速度
        /// </summary>
        private void BindSettleSpeed()
        {
            dicSettleType.Clear();
            dicSettleType.Add("1", "+0");
            dicSettleType.Add("2", "+1");
            dicSettleType.Add("3", "明天+0");
            dicSettle.Clear();
            ListSettleSpeed.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("SettlementSpeed");

            foreach (Adbchoicesvalues choice in listData)
            {
                if ("明天+0".Equals(choice.Itemdisplayname))
                {
                    continue;
                }
                ListSettleSpeed.Add(choice.Itemdisplayname);
                dicSettle.Add(choice.Internalvalue, choice.Itemdisplayname);
            }
        }

        /// <summary>
        /// 剩余期限
        /// </summary>
        private void BindTerm()
        {
            dicTerm.Clear();
            listBtnTerm.Clear();
            ListTerm.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("MaturityTerm");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListTerm.Add(choice.Itemdisplayname);
                // The mapping keeps the internal code next to its display name for this category.
                dicTerm.Add(choice.Internalvalue, choice.Itemdisplayname);
                // The button's group name carries the category prefix that check_Click matches
                // and, after the "_", the internal value that GetSearchCondationByButton reads
                // back. An internal value containing "_" would be cut at that point, and
                // CreateButton removes "<" and ">" from it.
                RadioButton btn = CreateButton("Term_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpTerm.Children.Add(btn);
                listBtnTerm.Add(btn);
            }
        }

        /// <summary>
        /// 主体分类（市政企业）
        /// </summary>
        private void BindMainPart()
        {
            // Same pattern as BindTerm for the "Municipal" choices, with the "Municipal_" prefix
            // and wpMainPart.
            ListMainPart.Clear();
            listBtnMunicipal.Clear();
            dicMainPart.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("Municipal");

            foreach (Adbchoicesvalues choice in listData)
            {
                ListMainPart.Add(choice.Itemdisplayname);
                dicMainPart.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("Municipal_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpMainPart.Children.Add(btn);
                listBtnMunicipal.Add(btn);
            }
        }
        /// <summary>
        /// 区域
        /// </summary>
        private void BindRegion()
        {
            listBtnRegion.Clear();
            ListRegion.Clear();
            ListRegion.Add("江浙沪");
            ListRegion.Add("珠三角");
            ListRegion.Add("北京");
            uint index = 0;
            foreach (string region in ListRegion)
            {
                index++;
                RadioButton btn = CreateButton("Region_" + index, region, region);
                wpRegion.Children.Add(btn);
                listBtnRegion.Add(btn);
            }
        }

        /// <summary>
        /// 债券评级
        /// </summary>
        private void BindBondRating()
        {
            // Same pattern for "IssuerRatingCurrent"; this method clears only the display-name
            // list before refilling.
            ListBondRating.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("IssuerRatingCurrent");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListBondRating.Add(choice.Itemdisplayname);
                dicBondRating.Add(choice.Internalvalue, choice.Itemdisplayname);

                RadioButton btn = CreateButton("BondRating_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpBondRating.Children.Add(btn);
                listBtnBondRating.Add(btn);
            }
        }

        /// <summary>
        /// 债券类型
        /// </summary>
        private void BindBondType()
        {
            // Same pattern for "BondType"; the "BondType_" prefix is matched by check_Click and
            // read by GetSearchCondationByBondType.
            ListBondType.Clear();
            listBtnBondType.Clear();
            dicBondType.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("BondType");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListBondType.Add(choice.Itemdisplayname);
                dicBondType.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("BondType_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpBondType.Children.Add(btn);
                listBtnBondType.Add(btn);
            }
        }

        /// <summary>
        /// 债券类型2
        /// </summary>
        private void BindBondType2()
        {
            // Same pattern for "BondSubType1" with the prefix "2BondType_"; since that text does
            // not start with "BondType", check_Click sends these buttons to their own branch even
            // though the "BondType" test comes first.
            ListBondType2.Clear();
            listBtnBondType2.Clear();
            dicBondType2.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("BondSubType1");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListBondType2.Add(choice.Itemdisplayname);
                dicBondType2.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("2BondType_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpBondType2.Children.Add(btn);
                listBtnBondType2.Add(btn);
            }
        }

        /// <summary>
        /// 本地债
        /// </summary>
        private void BindLocalBond()
        {
            // Same pattern for the "LocalBond" choices in wpLocalBond.
            ListLocalBond.Clear();
            listBtnLocalBond.Clear();
            dicLocalBond.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("LocalBond");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListLocalBond.Add(choice.Itemdisplayname);
                dicLocalBond.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("LocalBond_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpLocalBond.Children.Add(btn);
                listBtnLocalBond.Add(btn);
            }
        }
        /// <summary>
        /// 企业属性
        /// </summary>
        private void BindEnterprise()//新增企业属性
        {
            // Same pattern for the "Enterprise" choices in wpEnterprise.
            ListEnterprise.Clear();
            listBtnEnterprise.Clear();
            dicEnterprise.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("Enterprise");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListEnterprise.Add(choice.Itemdisplayname);
                dicEnterprise.Add(choice.Internalvalue, choice.Itemdisplayname);
                RadioButton btn = CreateButton("Enterprise_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpEnterprise.Children.Add(btn);
                listBtnEnterprise.Add(btn);
            }
        }
        /// <summary>
        /// 申万行业级别（一级）
        /// </summary>
        private void BindIndustry()
        {
        }

        /// <summary>
        /// 最近发行场所
        /// </summary>
        private void BindPublish()
        {
            // Same pattern for the "Register" choices, shown as the publish category.
            ListPublish.Clear();
            listBtnPublish.Clear();
            dicPublish.Clear();
            List<Adbchoicesvalues> listData = GetIAdbChoicesByName("Register");
            foreach (Adbchoicesvalues choice in listData)
            {
                ListPublish.Add(choice.Itemdisplayname);
                dicPublish.Add(choice.Internalvalue, choice.Itemdisplayname);

                RadioButton btn = CreateButton("Publish_" + choice.Internalvalue, choice.Itemdisplayname, choice.Internalvalue);
                wpPublish.Children.Add(btn);
                listBtnPublish.Add(btn);
            }
        }
        /// <summary>
        /// Each filter button gets its own group name, so WPF does not make buttons of the same
        /// category mutually exclusive and several can be selected together. The style is read from
        /// a new resource dictionary for every button, Tag starts as "0", and only buttons of the
        /// default width 52 get check_Click.
        /// </summary>
        private RadioButton CreateButton(string name, string content, string tip = null, int width = 52)
        {
            name = name.Replace(">", "");
            name = name.Replace("<", "");
            Style style = new ResourceDictionary() { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/RadioButton.xaml") }["RadioThemeColor"] as Style;
            RadioButton btn = new RadioButton() { Width = width, GroupName = name, Content = content, Tag = "0", Style = style };
            if (tip != null)
            {
                btn.ToolTip = tip;
            }
            // The internal value is kept as the ToolTip, but the opening handler below stops it
            // from being displayed.
            btn.ToolTipOpening += Btn_ToolTipOpening;
            if (width == 52)
            {
                btn.Click += check_Click;
            }
            return btn;
        }

        /// <summary>
        /// Marking the event handled keeps the tooltip hidden.
        /// </summary>
        private void Btn_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Makes a filter button toggle on each click: Tag "0" becomes "1" and checked, Tag "1"
        /// becomes "0" and unchecked, overriding WPF's radio behaviour of staying checked. Then the
        /// category's "all" button is checked exactly when none of its buttons is selected, and
        /// CheckAllButton reapplies the filters.
        /// </summary>
        private void check_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton btn = sender as RadioButton;
                if (btn != null)
                {
                    string groupName = btn.GroupName;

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

                    // Categories are matched by the prefix given in their Bind method.
                    if (groupName.StartsWith("Term"))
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
                    else if (groupName.StartsWith("Municipal"))
                    {
                        if (CheckButtonSelected(listBtnMunicipal))
                        {
                            btnAllMainPart.IsChecked = false;
                        }
                        else
                        {
                            btnAllMainPart.IsChecked = true;
                        }
                    }
                    else if (groupName.StartsWith("Region"))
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
                    else if (groupName.StartsWith("BondRating"))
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
                    else if (groupName.StartsWith("BondType"))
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
                    else if (groupName.StartsWith("2BondType"))
                    {
                        if (CheckButtonSelected(listBtnBondType2))
                        {
                            btnAllBondType2.IsChecked = false;
                        }
                        else
                        {
                            btnAllBondType2.IsChecked = true;
                        }
                    }
                    else if (groupName.StartsWith("LocalBond"))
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
                    else if (groupName.StartsWith("Enterprise"))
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
                    else if (groupName.StartsWith("Industry"))
                    {
                        if (CheckButtonSelected(listBtnIndustry))
                        {
                            btnAllIndustry.IsChecked = false;
                        }
                        else
                        {
                            btnAllIndustry.IsChecked = true;
                        }
                    }
                    else if (groupName.StartsWith("Publish"))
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

                    CheckAllButton();
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Selection is read from Tag rather than IsChecked, matching how check_Click records
        /// state.
        /// </summary>
        private bool CheckButtonSelected(List<RadioButton> listBtn)
        {
            foreach (var btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    return true;
                }
            }
            return false;
        }






        /// <summary>
        /// Every choice list in this view comes from the shared AdbChoicesCache by list name.
        /// </summary>
        private List<Adbchoicesvalues> GetIAdbChoicesByName(String name)
        {
            return AdbChoicesCache.GetInstance().GetAdbchoicesvalues(name);
        }

        /// <summary>
        /// Selects every category's "all" button and deselects all its buttons; it does not
        /// refilter, so callers decide when CheckAllButton runs.
        /// </summary>
        private void ClearButtonAll()
        {
            btnAllTerm.IsChecked = true;
            foreach (var btn in listBtnTerm)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllMainPart.IsChecked = true;
            foreach (var btn in listBtnMunicipal)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllRegion.IsChecked = true;
            foreach (var btn in listBtnRegion)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllBondRating.IsChecked = true;
            foreach (var btn in listBtnBondRating)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllBondType.IsChecked = true;
            foreach (var btn in listBtnBondType)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllBondType2.IsChecked = true;
            foreach (var btn in listBtnBondType2)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllLocalBond.IsChecked = true;
            foreach (var btn in listBtnLocalBond)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllEnterprise.IsChecked = true;//企业属性
            foreach (var btn in listBtnEnterprise)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllIndustry.IsChecked = true;
            foreach (var btn in listBtnIndustry)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }

            btnAllPublish.IsChecked = true;
            foreach (var btn in listBtnPublish)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
        }

        /// <summary>
        /// Each "all" button deselects every button in its category and reapplies the filters; the
        /// matching "all" button itself stays checked by its own click.
        /// </summary>
        private void btnAllBondType2_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnBondType2)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }


        private void btnAllTerm_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnTerm)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllMainPart_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnMunicipal)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllRegion_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnRegion)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllBondRating_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnBondRating)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllBondType_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnBondType)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllLocalBond_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnLocalBond)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllEnterprise_Click(object sender, RoutedEventArgs e)//企业属性
        {
            foreach (var btn in listBtnEnterprise)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllIndustry_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnIndustry)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        private void btnAllPublish_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in listBtnPublish)
            {
                btn.Tag = "0";
                btn.IsChecked = false;
            }
            CheckAllButton();
        }
        /// <summary>
        /// param becomes null only when every text box is empty and no button is selected in the
        /// groups listed here. Region and industry buttons are not in this test (nor in
        /// GetBondParam), so selecting only one of those leaves param null.
        /// </summary>
        private void CheckAllButton()
        {
            if (string.IsNullOrEmpty(txtBid.Text)
                && string.IsNullOrEmpty(txtOfr.Text)
                && string.IsNullOrEmpty(txtBidBP.Text)
                && string.IsNullOrEmpty(txtBpOfr.Text)
                && string.IsNullOrEmpty(txtValuation1.Text)
                && string.IsNullOrEmpty(txtValuation2.Text)
                && !CheckButtonSelected(listBtnTerm)
                && !CheckButtonSelected(listBtnBondType)
                && !CheckButtonSelected(listBtnBondType2)
                && !CheckButtonSelected(listBtnLocalBond)
                && !CheckButtonSelected(listBtnPublish)
                          && !CheckButtonSelected(listBtnMunicipal)
            && !CheckButtonSelected(listBtnEnterprise)//企业属性
            && !CheckButtonSelected(listBtnBondRating))
            {
                param = null;
            }
            else
            {
                param = GetBondParam();
            }
            // Any filter change drops the bond search so the filters apply to all bonds again.
            ClearBondId();
            List<string> codes = GetSelectedFacorites();
            // Four cases: criteria without a group use FilterDataByParam, criteria with a group
            // use FilterDataByFacoAndParam, no criteria and no group use ShowDataAll, and a group
            // alone uses ShowDataByFaco; each call goes to the combined list and every tab.
            if (param != null)
            {
                if (codes == null)
                {
                    uiQLViewAll.FilterDataByParam(param);
                    foreach (var quoteView in dicQuoteView)
                    {
                        quoteView.Value.FilterDataByParam(param);
                    }
                }
                else
                {
                    uiQLViewAll.FilterDataByFacoAndParam(codes, param);
                    foreach (var quoteView in dicQuoteView)
                    {
                        quoteView.Value.FilterDataByFacoAndParam(codes, param);
                    }
                }
            }
            else
            {
                if (codes == null)
                {
                    uiQLViewAll.ShowDataAll();
                    foreach (var quoteView in dicQuoteView)
                    {
                        quoteView.Value.ShowDataAll();
                    }
                }
                else
                {
                    uiQLViewAll.ShowDataByFaco(codes);
                    foreach (var quoteView in dicQuoteView)
                    {
                        quoteView.Value.ShowDataByFaco(codes);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the criteria from the six numeric boxes and the selected buttons. A box whose
        /// text Convert.ToDecimal cannot parse throws, which is logged, and every field set after
        /// it keeps its default: with txtOfr "abc", BidGreater is set but OfrLess, the spreads,
        /// valuations and all button lists are not. The partly filled param is still returned.
        /// </summary>
        private BondDiscernParam GetBondParam()
        {
            BondDiscernParam param = new BondDiscernParam();
            try
            {
                if (!string.IsNullOrEmpty(txtBid.Text))
                {
                    param.BidGreater = Convert.ToDecimal(txtBid.Text);
                }
                if (!string.IsNullOrEmpty(txtOfr.Text))
                {
                    param.OfrLess = Convert.ToDecimal(txtOfr.Text);
                }
                if (!string.IsNullOrEmpty(txtBidBP.Text))
                {
                    param.BidBp = Convert.ToDecimal(txtBidBP.Text);
                }
                if (!string.IsNullOrEmpty(txtBpOfr.Text))
                {
                    param.BpOfr = Convert.ToDecimal(txtBpOfr.Text);
                }
                if (!string.IsNullOrEmpty(txtValuation1.Text))
                {
                    param.Valuation1 = Convert.ToDecimal(txtValuation1.Text);
                }
                if (!string.IsNullOrEmpty(txtValuation2.Text))
                {
                    param.Valuation2 = Convert.ToDecimal(txtValuation2.Text);
                }





                // Main types and subtypes are merged into one list by
                // GetSearchCondationByBondType.
                param.BondType = GetSearchCondationByBondType(listBtnBondType, listBtnBondType2);

                param.MaturityTerm = GetSearchCondationByButton(listBtnTerm);

                param.LocalBond = GetSearchCondationByButton(listBtnLocalBond, dicLocalBond);

                param.Municipal = GetSearchCondationByButton(listBtnMunicipal, dicMainPart);

                param.Enterprise = GetSearchCondationByButton(listBtnEnterprise, dicEnterprise);

                param.Register = GetSearchCondationByButton(listBtnPublish, dicPublish);

                param.MainRating = GetSearchCondationByButton(listBtnBondRating, dicBondRating);

                // ListRating receives the internal value of every rating button, selected or not.
                foreach (var btn in listBtnBondRating)
                {
                    param.ListRating.Add(btn.GroupName.Split('_')[1]);
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
            return param;
        }

        /// <summary>
        /// Returns the internal values of the selected buttons, read from the group name after the
        /// "_": "Term_X" gives "X". The order follows the button list and the mapping argument is
        /// not read.
        /// </summary>
        private List<string> GetSearchCondationByButton(List<RadioButton> listBtn, BidirectionalMapping<string, string> map = null)
        {
            List<string> list = new List<string>();
            foreach (var btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    string v = btn.GroupName.Split('_')[1];
                    list.Add(v);
                }
            }
            return list;
        }

        private List<string> GetSearchCondationByButton2(List<RadioButton> listBtn, List<RadioButton> listBtn2)
        {
            List<string> list = new List<string>();
            foreach (var btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    string v = btn.GroupName.Split('_')[1];
                    list.Add(v);
                }
            }
            foreach (var btn in listBtn2)
            {
                if ("1".Equals(btn.Tag))
                {
                    string v = btn.GroupName.Split('_')[1];
                    list.Add(v);
                }
            }
            return list;
        }
        /// <summary>
        /// 大类按钮和小类按钮，债券类型
        /// </summary>
        /// <param name="listBtn"></param>
        /// <param name="listBtn2"></param>
        /// <returns></returns>
        private List<string> GetSearchCondationByBondType(List<RadioButton> listBtn, List<RadioButton> listBtn2)
        {
            // A selected main type with internal value "3" first adds every subtype's value,
            // selected or not, then "3" itself; selected subtypes are added afterwards only if not
            // already present. Example: main "3" selected and subtypes a, b, c with b selected
            // give [a, b, c, 3].
            List<string> list = new List<string>();
            foreach (var btn in listBtn)
            {
                if ("1".Equals(btn.Tag))
                {
                    string v = btn.GroupName.Split('_')[1];
                    //当类型是地/央/铁/场/国际组织的时候，需把下方的   地方同业存单存款/政策性银行同业存单存款/其他银行同业存单存款/非银行同业存单 查询进去；
                    if ("3".Equals(v))
                    {
                        foreach (var btn2 in listBtn2)
                        {
                            string v2 = btn2.GroupName.Split('_')[1];
                            list.Add(v2);
                        }
                    }
                    list.Add(v);
                }
            }
            foreach (var btn in listBtn2)
            {
                if ("1".Equals(btn.Tag))
                {
                    string v = btn.GroupName.Split('_')[1];
                    if (!list.Contains(v))
                    {
                        list.Add(v);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Random source for choosing bond ids in Button_Click.
        /// </summary>
        private static Random rdm = new Random();
        /// <summary>
        /// Feeds synthetic snapshots through the normal path: every 50 ms a pool thread picks one
        /// of two fixed messages by the parity of number, stamps the current time in the
        /// 23-character form ProcessMQMsg expects, assigns the id of a randomly chosen known bond
        /// and stores it in _LastCTPriceDic like the feed callbacks do. The loop has no exit
        /// condition.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
            {
                while (true)
                {
                    Thread.Sleep(50);
                    number++;
                    MarketDataSnapshotFullRefresh msg;
                    if (number % 2 == 0)
                    {
                        msg = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(@"{""ClOrdID"":""1679306928250"",""MarketIndicator"":""4"",""NoMDEntries"":[{""BargainFlag"":""0"",""MDEntryDate"":""20230320"",""MDEntryPx"":""2.560"",""MDEntrySize"":""5000"",""MDEntryTime"":""17:59:58.000"",""MDEntryType"":""0"",""OCOFlag"":""0"",""Text"":""5000"",""VenueTypeGW"":""CDH"",""Venues"":""CNEX""}],""SecurityID"":""140215.IB"",""StandardHeader"":{""MsgType"":""W""},""StandardTrailer"":{},""Symbol"":""140215.IB"",""VenueTypeGW"":""lstb"",""Venues"":""CNEX""}");
                    }
                    else
                    {
                        msg = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(@"{""ClOrdID"":""1679307200898"",""MarketIndicator"":""4"",""NoMDEntries"":[{""BargainFlag"":""0"",""MDEntryDate"":""20230320"",""MDEntryPx"":""3.2450"",""MDEntrySize"":""1000"",""MDEntryTime"":""18:13:19.000"",""MDEntryType"":""0"",""OCOFlag"":""0"",""Text"":""1000"",""VenueTypeGW"":""CDH"",""Venues"":""CNEX""},{""BargainFlag"":""0"",""MDEntryDate"":""20230320"",""MDEntryPx"":""3.230"",""MDEntrySize"":""1000"",""MDEntryTime"":""17:24:56.000"",""MDEntryType"":""1"",""OCOFlag"":""0"",""Text"":""1000(明天+0)"",""VenueTypeGW"":""CDH"",""Venues"":""CNEX""}],""SecurityID"":""210014.IB"",""StandardHeader"":{""MsgType"":""W""},""StandardTrailer"":{},""Symbol"":""210014.IB"",""VenueTypeGW"":""lstb"",""Venues"":""CNEX""}");
                    }
                    if (msg != null)
                    {
                        msg.SendingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        msg.SecurityID = DataHandler.Instance.GetAllBondCodeDic().Values.ToList()[rdm.Next(0, DataHandler.Instance.GetAllBondCodeDic().Count - 1)].Bond_ID;
                        if (_LastCTPriceDic != null)
                        {
                            lock (_LastCTPriceDic)
                            {
                                _LastCTPriceDic[msg.SecurityID] = msg;
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Clearing both the search box and BondId lets ProcessMQMsg forward quotes for every bond
        /// again.
        /// </summary>
        private void ClearBondId()
        {
            uiBondId.SearchText = "";
            BondId = "";
        }
        /// <summary>
        /// Empties the six numeric filter boxes without refiltering; GetBondParam skips empty
        /// boxes.
        /// </summary>
        private void ClearText()
        {
            txtBid.Text = "";
            txtOfr.Text = "";
            txtBidBP.Text = "";
            txtBpOfr.Text = "";
            txtValuation1.Text = "";
            txtValuation2.Text = "";
        }

        /// <summary>
        /// Counter whose parity chooses the message in Button_Click.
        /// </summary>
        private int number = 0;
        /// <summary>
        /// Deselects every favourite group and resets its Tag so its next click counts as a first
        /// click.
        /// </summary>
        private void ClearBtnHome()
        {
            foreach (var btn in listBtnHome)
            {
                btn.IsChecked = false;
                btn.Tag = "0";
            }
        }

        /// <summary>
        /// A picked bond clears the other filters and favourite groups and shows only that bond. A
        /// null pick clears the bond filter and shows all source data in the "全部" list, with
        /// favourites marked, and all of their own data in the channel tabs.
        /// </summary>
        private void uiBondId_AfterSearch(BondsInfoPo bond)
        {
            if (bond != null)
            {
                ClearText();
                ClearBtnHome();
                ClearButtonAll();
                // Picking a bond resets all other filters first, so only the bond filter remains
                // active.
                BondId = bond.Bond_ID;
                if (!string.IsNullOrEmpty(BondId))
                {
                    if (dicSourceData.ContainsKey(BondId))
                    {
                        uiQLViewAll.FilterDataByBondId(dicSourceData[BondId]);
                        foreach (var quoteView in dicQuoteView)
                        {
                            // A channel tab shows the bond only if that tab's name contains the
                            // tab mapped to the bond's last channel; every other tab, and every
                            // tab when that channel has none, is told to show nothing.
                            if (dicChannelTab.ContainsT1(dicSourceData[BondId].Venues) && quoteView.Key.Contains(dicChannelTab.GetT2(dicSourceData[BondId].Venues)))
                            {
                                quoteView.Value.FilterDataByBondId(dicSourceData[BondId]);
                            }
                            else
                            {
                                quoteView.Value.FilterDataByBondId(null);
                            }
                        }
                    }
                    else
                    {
                        // A bond with no cached quote yet leaves every view empty until a quote
                        // for it arrives through ProcessMQMsg.
                        uiQLViewAll.FilterDataByBondId(null);
                        foreach (var quoteView in dicQuoteView)
                        {
                            quoteView.Value.FilterDataByBondId(null);
                        }
                    }
                }
            }
            else
            {
                BondId = "";
                // The combined list is given every cached row together with the favourite groups,
                // while each tab reverts to ShowDataAll.
                uiQLViewAll.FilterData(dicSourceData.Values.ToList(), dicFacorites);
                foreach (var quoteView in dicQuoteView)
                {
                    quoteView.Value.ShowDataAll();
                }
            }
        }

        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Pressing Enter applies the current filters and removes keyboard focus from the box.
        /// </summary>
        private void txtBid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckAllButton();
                Keyboard.ClearFocus();
            }
        }
    }
}

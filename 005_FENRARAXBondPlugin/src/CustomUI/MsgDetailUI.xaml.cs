/*
 * Shows one type of system message in a grid, with a cache keyed by message Id (msgDic) behind a
 * shown subset (showData) that a CollectionViewSource filters by level and sorts by UpdateTime.
 * OnMsg takes batches of messages, converts them, may raise a popup for new ones, and merges them
 * into both collections through DealIndividualMsg, which CheckCacheCapacity keeps within size
 * limits. Scrolling to the bottom raises OnScrollChanged so a host can load an older page; the
 * host then clears IsLoad. The buttons send batch update requests to AdminHandler on the thread
 * pool and, on success, remove or re-mark rows on the dispatcher. Picking a level rebuilds
 * showData from msgDic.
 */
using FENRARA.Common.Handler;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.CustomUI
{
    /// <summary>
    /// MsgDetailUI.xaml 的交互逻辑
    /// </summary>
    public partial class MsgDetailUI : UserControl
    {
        /// <summary>
        /// Earliest time seen so far; SetStartTime only ever replaces it with a value that sorts
        /// lower as a string.
        /// </summary>
        private string _currentStartTime = null;
        /// <summary>
        /// Page counter passed to OnScrollChanged; it goes up by one for each bottom-of-list
        /// request.
        /// </summary>
        private int _currentPageNum = 0;
        private Thread _reafreshThread = null;
        /// <summary>
        /// Guards against repeated page requests while one is in flight. ScrollChangeed sets it,
        /// and the host clears it through IsLoad; ScrollChangeed clears it only when no handler is
        /// attached.
        /// </summary>
        private bool _isLoad = false;
        /// <summary>
        /// True while a single dismissal from btnKnow_Click is pending, so dgMsg_SelectionChanged
        /// ignores the selection changes caused by clearing the selection and removing the row.
        /// UpdateMsg resets it in its finally block.
        /// </summary>
        private bool isClickClear = false;
        /// <summary>
        /// Arguments are the current type, the UpdateTime of the row TimeSort orders last, and the
        /// new page number.
        /// </summary>
        public event Action<string, string, int> OnScrollChanged;
        /// <summary>
        /// Limits showData to 1000 rows and caps the first OnMsg batch. msgDic is allowed three
        /// times this for type "1" and twice this for other types.
        /// </summary>
        private int _MaxCapacity = 1000;
        private CollectionViewSource _filteredMsgView = new CollectionViewSource();
        public CollectionViewSource FilteredMsgView
        {
            get { return _filteredMsgView; }
            set { _filteredMsgView = value; }
        }

        /// <summary>
        /// Empty means every level passes; otherwise it holds "1", "2" or "3" and must equal
        /// MsgPo.Level exactly.
        /// </summary>
        private string _filterLevel = string.Empty;
        /// <summary>
        /// While false, the filter handler leaves e.Accepted at its default of true. This lets the
        /// view be rebuilt without filtering.
        /// </summary>
        private bool _isNeedFilter = true;
        /// <summary>
        /// Cache of known messages keyed by Id. It can hold messages that are not currently in
        /// showData, for example those hidden by a level choice.
        /// </summary>
        private ConcurrentDictionary<string, MsgPo> msgDic = new ConcurrentDictionary<string, MsgPo>();
        /// <summary>
        /// RefreshData and lbCondition_SelectionChanged replace this instance. A caller that kept
        /// the collection from ShowData still holds the old one afterwards.
        /// </summary>
        private ObservableCollection<MsgPo> showData = new ObservableCollection<MsgPo>();
        private Thread _refreshThread = null;
        /// <summary>
        /// Only messages whose type equals this value are accepted by OnMsg. Type "1" also gets the
        /// larger cache limit in CheckCacheCapacity.
        /// </summary>
        private string CurrentType = "1";

        public MsgDetailUI()
        {
            InitializeComponent();
            try
            {
                // Live filtering re-runs the level filter when a row's Level changes. Live sorting
                // stays off until OnMsg finishes its first batch.
                _filteredMsgView.IsLiveFilteringRequested = true;
                _filteredMsgView.IsLiveSortingRequested = false;
                _filteredMsgView.Source = showData; 
                _filteredMsgView.Filter += _filteredMsgView_Filter;
                // Rows with the largest UpdateTime appear first.
                SortDescription sd = new SortDescription("UpdateTime", ListSortDirection.Descending);
                _filteredMsgView.SortDescriptions.Add(sd);
                dgMsg.ItemsSource = FilteredMsgView.View;
                // Handler is attached with AddHandler so the ScrollChanged event bubbling up from
                // the grid's inner ScrollViewer reaches ScrollChangeed.
                dgMsg.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(ScrollChangeed));
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// The host sets this back to false after it has delivered a page, so the next bottom
        /// scroll can request another page.
        /// </summary>
        public bool IsLoad { get => _isLoad; set => _isLoad = value; }

        /// <summary>
        /// Accepts a row when no level is chosen or when the row's Level equals _filterLevel.
        /// </summary>
        private void _filteredMsgView_Filter(object sender, FilterEventArgs e)
        {
            if (_isNeedFilter)
            {
                var item = e.Item as MsgPo;
                e.Accepted = (string.IsNullOrEmpty(_filterLevel) || _filterLevel.Equals(item.Level));
            }
        }

        /// <summary>
        /// Detects that the grid has been scrolled to the bottom: there must be something to
        /// scroll, and the offset must equal the maximum once both are rounded to one decimal. For
        /// example, a ScrollableHeight of 523.04 and an offset of 522.96 both round to 523.0 and
        /// count as the bottom. The request is then made with the row TimeSort orders last.
        /// </summary>
        private void ScrollChangeed(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer view = e.OriginalSource as ScrollViewer;
            if (view.ScrollableHeight > 0 &&
                Math.Round(view.ScrollableHeight, 1) == Math.Round(e.VerticalOffset, 1) &&
                !_isLoad)
            {
                // Sorts a copy, so the order of showData itself is not changed.
                var tmp = showData.ToList();
                tmp.Sort(new TimeSort());
                var lastModel = tmp.Last();
                _isLoad = true;
                _currentPageNum++;
                OnScrollChanged?.Invoke(CurrentType, lastModel.UpdateTime, _currentPageNum);
                // With no subscriber, nothing would ever clear _isLoad, so it is reset here and a
                // later scroll can try again. The page number stays incremented.
                if (OnScrollChanged == null)
                {
                    _isLoad = false;
                }
            }
        }

        private void RefereshTimeOut()
        {
        }

        /// <summary>
        /// Runs on the dispatcher so the bound collection and the list box are only touched on the
        /// UI thread. If the list box selection actually changes, lbCondition_SelectionChanged then
        /// rebuilds from the now empty cache.
        /// </summary>
        public void Clear()
        {
            this.Dispatcher.Invoke(() =>
            {
                msgDic.Clear();
                showData.Clear();
                lbCondition.SelectedIndex = 0;
            });
        }

        /// <summary>
        /// Should be called before messages arrive, because OnMsg drops every message whose type
        /// differs from CurrentType. Any type other than "1" relabels the batch button to "批量忽略"
        /// and hides lbUrgent.
        /// </summary>
        public void SetCurrentType(string type)
        {
            CurrentType = type;
            if (CurrentType.Equals("1"))
            {
                btnbatchClear.Visibility = Visibility.Visible;
            }
            else
            {
                btnbatchClear.Content = "批量忽略";
                lbUrgent.Visibility = Visibility.Collapsed;
            }
        }

        public ObservableCollection<MsgPo> ShowData { get => showData; }

        /// <summary>
        /// Returns a snapshot list of the cache, including messages not currently shown.
        /// </summary>
        public List<MsgPo> GetAllData()
        {
            return msgDic.Values.ToList();
        }

        /// <summary>
        /// Returns cached messages whose IsPopShow is false.
        /// </summary>
        public List<MsgPo> GetRealNotShowData()
        {
            return msgDic.Values.Where(msgPo =>
            {
                if (!msgPo.IsPopShow)
                {
                    return true;
                }
                return false;
            }).ToList();
        }

        /// <summary>
        /// Counts over the whole cache, not just visible rows. With filterAll, a message is unread
        /// when readFlag is empty, or when it is not "1" and does not contain the current user
        /// name. For example, with readFlag "u1,u2" and user "u3" the message counts, while
        /// readFlag "1" does not. Without filterAll, it counts messages whose Level equals
        /// warnLevel.
        /// </summary>
        public int GetShowMsgCount(bool filterAll, string warnLevel)
        {
            var msgCount = msgDic.Values.Where(msgPo =>
            {
                if (filterAll)
                {
                    if (string.IsNullOrEmpty(msgPo.readFlag) || (!("1".Equals(msgPo.readFlag)) && !msgPo.readFlag.Contains(LocalEnv.UserInfo.UserName)))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(msgPo.Level) && msgPo.Level.Equals(warnLevel))
                    {
                        return true;
                    }
                    return false;
                }
            }).ToList().Count;
            return msgCount;
        }

        /// <summary>
        /// The first call always sets the value; after that it only moves to an endTime that
        /// compares lower.
        /// </summary>
        private void SetStartTime(string endTime)
        {
            if (string.IsNullOrEmpty(_currentStartTime) || _currentStartTime.CompareTo(endTime) > 0)
            {
                _currentStartTime = endTime;
            }
        }

        /// <summary>
        /// Merges a single message without the capacity check. A new, not-deleted Id is added to
        /// both the cache and showData as the same instance. A known Id marked deleted is removed
        /// from both. Otherwise the cached object is updated in place, and because it is the shown
        /// instance, the row changes as well.
        /// </summary>
        private void DealIndividualMsg(MsgPo msgPo)
        {
            int listIndex = lbCondition.SelectedIndex;
            if (!msgDic.ContainsKey(msgPo.Id))
            {
                if (!("1".Equals(msgPo.DelFlag)))
                {
                    msgDic.AddOrUpdate(msgPo.Id, msgPo,
                    (string key, MsgPo value) => { return msgPo; });
                    showData.Add(msgPo);
                }
            }
            else
            {
                MsgPo tmp = null;
                if ("1".Equals(msgPo.DelFlag))
                {
                    msgDic.TryRemove(msgPo.Id, out tmp);
                    // Removes the instance taken out of the cache, which is the one that was added
                    // to showData.
                    showData.Remove(tmp);
                }
                else
                {
                    ObjectConvert.UpdateMsg(msgDic[msgPo.Id], msgPo);
                }
            }
        }

        /// <summary>
        /// Batch variant used by OnMsg. For a known Id it does not touch showData; it records the
        /// Id in removeDic or updateDic so OnMsg can apply all changes in one pass. A new Id is
        /// added only if it is not deleted and the current user has not read it, after making room.
        /// </summary>
        private void DealIndividualMsg(MsgPo msgPo, Dictionary<string, TTbookSystemMessage> removeDic, 
            Dictionary<string, MsgPo> updateDic)
        {
            MsgPo tmp = null;
            if (msgDic.ContainsKey(msgPo.Id))
            {
                if (msgPo.DelFlag.Equals("1"))
                {
                    removeDic.Add(msgPo.Id, null);
                }
                else
                {
                    updateDic.Add(msgPo.Id, msgPo);
                }
            }
            else
            {
                if (!("1".Equals(msgPo.DelFlag)))
                {
                    if ((string.IsNullOrEmpty(msgPo.readFlag) ||
                       !(msgPo.readFlag.Contains(LocalEnv.UserInfo.UserName))))
                    {
                        // Runs before the add so showData does not grow past _MaxCapacity.
                        CheckCacheCapacity(true);
                        showData.Add(msgPo);
                        msgDic.AddOrUpdate(msgPo.Id, msgPo,
                        (string key, MsgPo value) => { return msgPo; });
                    }
                }
            }
            // Drops from the cache any message that is deleted or already read by the current
            // user. A known message that is read but not deleted is still updated in showData
            // through updateDic, so it stays visible while leaving the cache.
            if ((!string.IsNullOrEmpty(msgPo.DelFlag) && msgPo.DelFlag.Equals("1")) ||
                  (!string.IsNullOrEmpty(msgPo.readFlag) && msgPo.readFlag.Contains(LocalEnv.UserInfo.UserName)))
            {
                msgDic.TryRemove(msgPo.Id, out tmp);
            }
        }

        /// <summary>
        /// Evicts at most one row per call. If showData has reached 1000, the row TimeSort orders
        /// last is removed from both collections. Then, if the cache has reached 3000 (type "1") or
        /// 2000 (other types), the last-ordered cached message is removed, and also from showData
        /// if it is present. Because the adds that call this go one at a time, the limits hold.
        /// </summary>
        private void CheckCacheCapacity(bool checkShowData)
        {
            if (checkShowData)
            {
                if (showData.Count >= _MaxCapacity)
                {
                    var tmp = showData.ToList();
                    tmp.Sort(new TimeSort());
                    var lastModel = tmp.Last();
                    showData.Remove(lastModel);
                    MsgPo tmpModel = null;
                    msgDic.TryRemove(lastModel.Id, out tmpModel);
                }
            }
            // For example, with CurrentType "2" the cache limit is 1000 * 2 = 2000.
            int count = CurrentType.Equals("1")?(_MaxCapacity * 3): (_MaxCapacity * 2);
            if (msgDic.Keys.Count >= count)
            {
                var tmp = msgDic.Values.ToList();
                tmp.Sort(new TimeSort());
                var lastModel = tmp.Last();
                MsgPo tmpModel = null;
                msgDic.TryRemove(lastModel.Id, out tmpModel);
                if (tmpModel != null)
                {
                    showData.Remove(tmpModel);
                }
            }
        }

        private bool isInit = true;

        /// <summary>
        /// Processes one batch from the host. On the first call only the first _MaxCapacity entries
        /// are used, so a list of 2500 yields its first 1000; later calls use every entry. The
        /// caller needs to be on the UI thread, because this method creates popup windows and
        /// changes the collection behind the grid's view.
        /// </summary>
        public void OnMsg(List<TTbookSystemMessage> sysMsg, bool isPopup)
        {
            Dictionary<string, MsgPo> updateDic = new Dictionary<string, MsgPo>();
            Dictionary<string, TTbookSystemMessage> removeDic = new Dictionary<string, TTbookSystemMessage>();
            int count = isInit ? (sysMsg.Count > _MaxCapacity ? _MaxCapacity : sysMsg.Count) : sysMsg.Count;
            lock (showData)
            {
                for (int i = 0; i < count; i++)
                {
                    var individualMsg = sysMsg[i];
                    // Entries with no content, or of another type, are skipped.
                    if (individualMsg.content != null && individualMsg.type.Equals(CurrentType))
                    {
                        var showMsg = ObjectConvert.SystemMsgToShowMsg(individualMsg, this);
                        if (showMsg != null)
                        {
                            // This check runs before DealIndividualMsg, so the cache does not yet
                            // contain a new Id, and only unseen, not-deleted messages pop up.
                            if (isPopup && !msgDic.ContainsKey(individualMsg.id) && !"1".Equals(showMsg.DelFlag))
                            {
                                MsgAlertView ui = new MsgAlertView(showMsg);
                                PopupGUI gUI = new PopupGUI()
                                {
                                    Owner = Application.Current.MainWindow
                                };
                                gUI.AddUI(ui);
                                PopupHelper.ShowFlow(gUI);
                            }
                            DealIndividualMsg(showMsg, removeDic, updateDic);
                        }
                        else
                        {
                            // When conversion yields nothing but the message is cached and flagged
                            // deleted, it is removed from the cache now and from showData in the
                            // pass below.
                            if (msgDic.ContainsKey(individualMsg.id) && "1".Equals(individualMsg.delflag))
                            {
                                removeDic.Add(individualMsg.id, individualMsg);
                                MsgPo tmp = null;
                                msgDic.TryRemove(individualMsg.id, out tmp);
                            }
                        }
                    }
                }

                // A single pass over showData applies updates in place and collects removals. The
                // removals happen after the loop because an ObservableCollection cannot be changed
                // while it is being enumerated.
                if (updateDic.Count > 0 || removeDic.Count > 0)
                {
                    List<MsgPo> removeList = new List<MsgPo>();
                    int updateCount = 0;
                    foreach (var item in showData)
                    {
                        if (updateDic.ContainsKey(item.Id))
                        {
                            ObjectConvert.UpdateMsg(item, updateDic[item.Id]);
                            updateCount++;
                        }
                        else
                        {
                            if (removeDic.ContainsKey(item.Id))
                            {
                                removeList.Add(item);
                            }
                        }
                    }
                    if (removeList.Count > 0)
                    {
                        foreach (var item in removeList)
                        {
                            showData.Remove(item);
                        }
                    }
                }

                // After the first batch, live sorting starts and level changes in
                // lbCondition_SelectionChanged are no longer ignored.
                if (isInit)
                {
                    isInit = false;
                    _filteredMsgView.IsLiveSortingRequested = true;
                }
            }
        }

        /// <summary>
        /// Replacing showData re-attaches the new collection to _filteredMsgView, so the grid
        /// views it.
        /// </summary>
        public void RefreshData()
        {
            // Reorders the rows with MsgSort into a new collection. Setting DataContext to null
            // and then back makes bindings on the grid's DataContext read the new instance.
            var tmp = showData.ToList();
            tmp.Sort(new MsgSort());
            showData = new ObservableCollection<MsgPo>(tmp);
            _filteredMsgView.Source = showData;
            dgMsg.ItemsSource = FilteredMsgView.View;
            dgMsg.DataContext = null;
            dgMsg.DataContext = showData;
        }

        /// <summary>
        /// Ignored until the first OnMsg batch has run. Index 0 shows all levels and indexes 1 to 3
        /// select levels "1" to "3"; any other index keeps the previous level. Filtering and live
        /// shaping are turned off during the rebuild and turned back on afterwards.
        /// </summary>
        private void lbCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInit)
            {
                return;
            }
            _isNeedFilter = false;
            _filteredMsgView.IsLiveFilteringRequested = false;
            _filteredMsgView.IsLiveSortingRequested = false;
            showData.Clear();
            int index = lbCondition.SelectedIndex;
            if (index == 0)
            {
                _filterLevel = string.Empty;
            }
            else if (index == 1)
            {
                _filterLevel = "1";
            }
            else if (index == 2)
            {
                _filterLevel = "2";
            }
            else if (index == 3)
            {
                _filterLevel = "3";
            }
            // The rebuild reads from the cache, so rows earlier hidden by another level come back.
            // Messages already dropped from the cache, such as read ones, do not.
            var msgList = this.msgDic.Values.Where(msgPo =>
            {
                if (string.IsNullOrEmpty(_filterLevel) || _filterLevel.Equals(msgPo.Level))
                {
                    return true;
                }
                return false;
            });
            showData = new ObservableCollection<MsgPo>(msgList.ToList());
            _filteredMsgView.Source = showData;
            dgMsg.ItemsSource = FilteredMsgView.View;
            _filteredMsgView.IsLiveFilteringRequested = true;
            _filteredMsgView.IsLiveSortingRequested = true;
            _isNeedFilter = true;
            _filteredMsgView.View.Refresh();
        }

        private void btnDeal_Click(object sender, RoutedEventArgs e)
        {
            // Uses the grid's current item. The ExecID from the deserialized ExecutionReport in
            // Detail forms the window key, so at most one reply window is open per ExecID. Every
            // row with an empty Detail shares the key built from an empty string.
            var tmp = this.dgMsg.Items.CurrentItem as MsgPo;
            if (tmp != null)
            {
                ExecutionReport executionReport = null;
                if (!string.IsNullOrEmpty(tmp.Detail))
                {
                    executionReport = Ats.Foundation.Message.MsgHelper.Deserialize<ExecutionReport>(tmp.Detail);
                }
                if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetExecBackWinKey(executionReport?.ExecID??string.Empty)))
                {
                    ExecuteReplyView replyUI = new ExecuteReplyView(tmp);
                    WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(executionReport?.ExecID ?? string.Empty), replyUI);
                }
            }
        }

        /// <summary>
        /// Sets isClickClear before sending so the selection changes made by the removal are not
        /// treated as a user selection.
        /// </summary>
        private void btnKnow_Click(object sender, RoutedEventArgs e)
        {
            var tmp = this.dgMsg.Items.CurrentItem as MsgPo;
            if (tmp != null)
            {
                isClickClear = true;
                KnowMsg(tmp);
            }
        }

        /// <summary>
        /// Asks the server to mark the one message both deleted and read.
        /// </summary>
        private void KnowMsg(MsgPo msgPo)
        {
            TBatchMsgReq tReq = new TBatchMsgReq();
            tReq.delflag = "1";
            tReq.readflag = "1";
            tReq.id = new List<string>();
            tReq.id.Add(msgPo.Id);
            UpdateMsg(tReq);
        }

        /// <summary>
        /// Sends the request off the UI thread. On success, back on the dispatcher, it clears the
        /// grid selection and removes the matching rows from showData and the cache. Only Ids found
        /// in showData are removed from the cache; others stay cached. The finally block re-enables
        /// the batch button and resets isClickClear whether or not the call succeeded.
        /// </summary>
        private void UpdateMsg(TBatchMsgReq request)
        {
            ThreadPool.QueueUserWorkItem((o) => {
                try
                {
                    var pResult = AdminHandler.Instance.BatchUpdateSysMsg(request);
                    if (pResult != null && pResult.IsSuccess())
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            List<MsgPo> tmp = new List<MsgPo>();
                            foreach (var item in showData)
                            {
                                foreach (var id in request.id)
                                {
                                    if (item.Id.Equals(id))
                                    {
                                        tmp.Add(item);
                                    }
                                }
                            }
                            if (tmp.Count > 0)
                            {
                                dgMsg.SelectedIndex = -1;
                                MsgPo tmpModel = null;
                                foreach (var item in tmp)
                                {
                                    showData.Remove(item);
                                    if (msgDic.ContainsKey(item.Id))
                                    {
                                        msgDic.TryRemove(item.Id, out tmpModel);
                                    }
                                }
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
                finally
                {
                    isClickClear = false;
                    this.Dispatcher.Invoke(() =>
                    {
                        btnbatchClear.IsEnabled = true;
                    });
                }
            });
        }

        /// <summary>
        /// Same server call as UpdateMsg, but on success the rows stay in place and only their
        /// unread marker is hidden.
        /// </summary>
        private void UpdateUnReadMsg(TBatchMsgReq request)
        {
            ThreadPool.QueueUserWorkItem((o) => {
                try
                {
                    var pResult = AdminHandler.Instance.BatchUpdateSysMsg(request);
                    if (pResult != null && pResult.IsSuccess())
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            List<MsgPo> tmp = new List<MsgPo>();
                            foreach (var item in showData)
                            {
                                foreach (var id in request.id)
                                {
                                    if (item.Id.Equals(id))
                                    {
                                        tmp.Add(item);
                                    }
                                }
                            }
                            if (tmp.Count > 0)
                            {
                                foreach (var item in tmp)
                                {
                                    item.UnReadVisibility = Visibility.Collapsed;
                                }
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
                finally
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        btnbatchClear.IsEnabled = true;
                    });
                }
            });
        }

        /// <summary>
        /// Covers every row currently in showData. After a level choice, that means only the rows
        /// of that level.
        /// </summary>
        public void BatchClear()
        {
            if (showData != null && showData.Count > 0)
            {
                TBatchMsgReq tReq = new TBatchMsgReq();
                tReq.delflag = "1";
                tReq.readflag = "1";
                tReq.id = new List<string>();
                foreach (var item in showData)
                {
                    tReq.id.Add(item.Id);
                }
                UpdateMsg(tReq);
            }
        }

        /// <summary>
        /// Picks rows unread by the current user, using the same test as GetShowMsgCount, and marks
        /// them read without deleting them (delflag "0").
        /// </summary>
        public void BatchClearUnread()
        {
            var tmp = showData.Where(msgPo =>
            {
                if (string.IsNullOrEmpty(msgPo.readFlag) || (!("1".Equals(msgPo.readFlag)) && !msgPo.readFlag.Contains(LocalEnv.UserInfo.UserName)))
                {
                    return true;
                }
                return false;
            }).ToList();
            if (tmp != null && tmp.Count > 0)
            {
                TBatchMsgReq tReq = new TBatchMsgReq();
                tReq.delflag = "0";
                tReq.readflag = "1";
                tReq.id = new List<string>();
                foreach (var item in tmp)
                {
                    tReq.id.Add(item.Id);
                }
                UpdateUnReadMsg(tReq);
            }
        }

        /// <summary>
        /// The button is disabled until UpdateMsg finishes, or re-enabled at once when nothing
        /// qualifies. Only rows whose DelFlag is exactly "0" are sent.
        /// </summary>
        private void btnbatchClear_Click(object sender, RoutedEventArgs e)
        {
            btnbatchClear.IsEnabled = false;
            var tmp = showData.Where(msgPo =>
            {
                if ( msgPo.DelFlag.Equals("0"))
                {
                    return true;
                }
                return false;
            }).ToList();
            if (tmp != null && tmp.Count > 0)
            {
                TBatchMsgReq tReq = new TBatchMsgReq();
                tReq.delflag = "1";
                tReq.readflag = "1";
                tReq.id = new List<string>();
                foreach (var item in tmp)
                {
                    tReq.id.Add(item.Id);
                }
                UpdateMsg(tReq);
            }
            else
            {
                btnbatchClear.IsEnabled = true;
            }
        }

        /// <summary>
        /// Brings forward the tab whose Tag equals the plugin id 14003 and returns if it is already
        /// selected. If no tab has that id, or no tab is selected, it enables the plugin (when the
        /// plugin manager knows it) and searches the tabs again.
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            int pluginPanelIndex = 14003;
            TabItem selectedItem = FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem as TabItem;

            bool isSelected = false;
            if (selectedItem != null)
            {
                int selectIndex = (int)selectedItem.Tag;
                if (pluginPanelIndex != selectIndex)
                {
                    foreach (TabItem item in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                    {
                        selectIndex= (int)item.Tag;
                        if (pluginPanelIndex == selectIndex)
                        {
                            FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = item;
                            isSelected = true;
                            break;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            if (!isSelected)
            {
                if (FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(14003) != null)
                {
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(14003);
                    if (FENRARA.Frame.Common.AppUtils.Application.Panel.Items.Count > 0)
                    {
                        foreach (TabItem item in FENRARA.Frame.Common.AppUtils.Application.Panel.Items)
                        {
                            int selectIndex = (int)item.Tag;
                            if (pluginPanelIndex == selectIndex)
                            {
                                FENRARA.Frame.Common.AppUtils.Application.Panel.SelectedItem = item;
                                isSelected = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls about once a second. For each "IT" row not yet timed out, it recomputes the
        /// seconds left on its IOC order, and it removes timed-out rows from showData. It locks the
        /// same collection as OnMsg so the two do not interleave.
        /// </summary>
        private void RefreshTime()
        {
            while (true)
            {
                try
                {
                    lock (showData)
                    {
                        var selectMsg = showData.Where(msgPo =>
                        {
                            return msgPo.ContentType.Equals("IT") && !msgPo.TimeOut;
                        }).ToList();
                        if (selectMsg != null && selectMsg.Count > 0)
                        {
                            foreach (var msgPo in selectMsg)
                            {
                                PriceMatchDetail priceMatch = null;
                                if (!string.IsNullOrEmpty(msgPo.Detail))
                                {
                                    priceMatch = Ats.Foundation.Message.MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                                }
                                if (priceMatch != null && priceMatch.iocOrder != null)
                                {
                                    var sendTime = CommonUtils.ConvertToDateTime(priceMatch.iocOrder.TransactTime);
                                    // Elapsed time is measured against server time, not the local
                                    // clock.
                                    var timeSp = DateTimeEx.ServerTime - sendTime;
                                    double allSeconds = 0;
                                    if (Double.TryParse(priceMatch.iocOrder.IocTimeOut, out allSeconds))
                                    {
                                        // For example, with IocTimeOut "30" and 12.4 s elapsed,
                                        // 17.6 remain and show as "18" (N0 rounds). With 31 s
                                        // elapsed, -1 remains, so the text becomes "0" and the row
                                        // is flagged. A negative elapsed time counts as 0.
                                        var remine = allSeconds - (timeSp.TotalSeconds > 0 ? timeSp.TotalSeconds : 0);
                                        msgPo.TimeOutTxt = $"{(remine >= 0 ? remine.ToString("N0") : "0")}";
                                        if (remine < 0)
                                        {
                                            Application.Current.Dispatcher.Invoke(() => { msgPo.TimeOut = true; });
                                        }
                                    }
                                    else
                                    {
                                        // An IocTimeOut that does not parse as a number marks the
                                        // row timed out straight away.
                                        msgPo.TimeOut = true;
                                    }
                                }
                            }
                        }
                        //移除过期的消息
                        selectMsg = showData.Where(msgPo => { return msgPo.TimeOut; }).ToList();
                        // Removal runs on the UI thread because showData feeds the grid's view.
                        if (selectMsg != null && selectMsg.Count > 0 && Application.Current != null)
                        {
                            Application.Current.Dispatcher.Invoke(() => 
                            {
                                foreach (var msgPo in selectMsg)
                                {
                                    showData.Remove(msgPo);
                                }
                            });
                        }
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            }
        }

        /// <summary>
        /// For an "IT" row with an IOC order, it sends a FAK order off the UI thread for the
        /// smaller of the two surplus amounts. For example, an IOC surplus of 500 and an order
        /// surplus of 300 gives an OrderQty of "300".
        /// </summary>
        private void BtnPopDeal_Click(object sender, RoutedEventArgs e)
        {
            var tmp = this.dgMsg.Items.CurrentItem as MsgPo;
            if (tmp != null && tmp.ContentType.Equals("IT"))
            {
                PriceMatchDetail priceMatch = null;
                if (!string.IsNullOrEmpty(tmp.Detail))
                {
                    priceMatch = Ats.Foundation.Message.MsgHelper.Deserialize<PriceMatchDetail>(tmp.Detail);
                }
                if (priceMatch != null && priceMatch.iocOrder != null)
                {
                    ThreadPool.QueueUserWorkItem((o) => {
                        try
                        {
                            var innerOrderReq = new Common.Model.Inner.InnerOrderReq();
                            innerOrderReq.StrategyOrderId = priceMatch.iocOrder.OrderId;
                            innerOrderReq.OrderQty = priceMatch.iocOrder.Surplus > priceMatch.order.Surplus ? priceMatch.order.Surplus.ToString() : priceMatch.iocOrder.Surplus.ToString();
                            InnerHandler.Instance.FakTransactionOrder(innerOrderReq);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The clicked TextBlock's Tag selects which plugin id and title to open; other tags do
        /// nothing.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                if ("市场倒挂".Equals(tb.Tag?.ToString()??string.Empty))
                {
                    FENRARA.Frame.Utils.PluginOpenHelper.OpenOtherUI(13003,"市场异动");
                }
                else if ("异动新闻".Equals(tb.Tag?.ToString() ?? string.Empty))
                {
                    FENRARA.Frame.Utils.PluginOpenHelper.OpenOtherUI(12001, "财联社资讯");
                }
                else if ("供求意向".Equals(tb.Tag?.ToString() ?? string.Empty))
                {
                    FENRARA.Frame.Utils.PluginOpenHelper.OpenOtherUI(12002, "债券供求信息");
                }
                else if ("深度跟踪".Equals(tb.Tag?.ToString() ?? string.Empty))
                {
                    FENRARA.Frame.Utils.PluginOpenHelper.OpenOtherUI(12003, "深度跟踪");
                }
            }
        }

        /// <summary>
        /// Selecting a row the current user has not read sends a request to mark it read (delflag
        /// "0", readflag "1"). Selection changes while a single dismissal is pending are marked
        /// handled and ignored.
        /// </summary>
        private void dgMsg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isClickClear)
            {
                e.Handled = true;
                return;
            }
            var item = this.dgMsg.SelectedItem as MsgPo;
            if (item != null)
            {
                if (string.IsNullOrEmpty(item.readFlag) || (!("1".Equals(item.readFlag)) && !item.readFlag.Contains(LocalEnv.UserInfo.UserName)))
                {
                    TBatchMsgReq tReq = new TBatchMsgReq();
                    tReq.delflag = "0";
                    tReq.readflag = "1";
                    tReq.id = new List<string>();
                    tReq.id.Add(item.Id);
                    UpdateUnReadMsg(tReq);
                }
            }
        }
    }

}

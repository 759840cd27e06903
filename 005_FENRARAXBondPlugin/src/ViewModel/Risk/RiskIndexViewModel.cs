/*
 * Loads the book users available to the signed-in user, fills the view's cbUser combo box, and
 * subscribes to risk data on a topic chosen from the selected user or the signed-in user name.
 * Each incoming list of RiskIndicator is filtered by user id and passed into an AsyncThreadQueue.
 * The queue's Process callback switches to the dispatcher and, under a lock, writes formatted
 * real-time strings into bound properties and fills two RiskLimitViewModel panels, DV01 and bond
 * size, each with a settlement and a net-position detail. ComputeLimit turns a real-time value and
 * its bounds into a cursor margin on a 180-wide bar and picks its brushes. Init must run before
 * any data is processed, because it supplies the view, the queue and the four detail view models
 * that Process writes to.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FENRARA.Common.Model.Risk;
using FENRARA.Common.Utils;
using FENRARA.Common.Model;
using System.Threading;
using FENRARA.Common.Handler.Risk;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using System.Windows.Controls.Primitives;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Handler.Admin;

namespace FENRARA.XBond.Plugin.ViewModel.Risk
{
    public class RiskIndexViewModel : BaseViewModel
    {
        /// <summary>
        /// 格式化Sprit文本
        /// </summary>
        private string FormatTxt = "/{0}";
        /// <summary>
        /// 限额区分界限文本
        /// </summary>
        private string FormatLimit = "/{0},{1}";
        /// <summary>
        /// Shown as a limit's text whenever its lower or upper bound is null or empty.
        /// </summary>
        private readonly string DEFAULTTXT = "--";

        private readonly string HUNDRED = "100";
        /// <summary>
        /// Assigned to Source by Init, and also given to each detail view model that Init creates.
        /// </summary>
        private readonly string BOOK_SOURCE = "BOOK系统";

        /// <summary>
        /// Guards each batch of property writes in Process, so one indicator's values are written
        /// together.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// The view passed to Init, used for FindName("cbUser") and for every brush lookup through
        /// FindResource.
        /// </summary>
        private FrameworkElement _ownUI = null;

        /// <summary>
        /// Topic of the latest subscription, kept so ChangeSubscribe can unsubscribe exactly that
        /// topic before building a new one.
        /// </summary>
        private string _currentTopic = string.Empty;
        /// <summary>
        /// Created once by Init with Process as its consumer; OnRiskData and ChangeSubscribe
        /// enqueue into it, and Clear empties and disposes it.
        /// </summary>
        private AsyncThreadQueue<RiskIndicator> _riskDataTask = null;
        private List<StcTbookUsers> _userDatas = null;
        private StcTbookUsers _selectedUser = null;

        /// <summary>
        /// The getter creates an empty list on demand, so it never returns null, even after
        /// InitData stores a null result from the handler.
        /// </summary>
        public List<StcTbookUsers> UserDatas
        {
            get
            {
                if (_userDatas == null)
                {
                    _userDatas = new List<StcTbookUsers>();
                }
                return _userDatas;
            }
        }

        /// <summary>
        /// Raises no change notification; SubscribeRisk reads it to choose the topic, and
        /// OnRiskData reads it to accept "G"-prefixed user ids.
        /// </summary>
        public StcTbookUsers SelectedUser
        {
            get { return _selectedUser; }
            set { _selectedUser = value; }
        }

        /// <summary>
        /// Stays true until the first subscription work item has called Subscribe, and
        /// ChangeSubscribe does nothing while it is true.
        /// </summary>
        private bool _isInit = true;

        /// <summary>
        /// Panel for the DV01 exposure, with a settlement and a net-position detail that Init
        /// creates and Process fills.
        /// </summary>
        private RiskLimitViewModel _bncRiskLimitDV01 = new RiskLimitViewModel();
        public RiskLimitViewModel BncRiskLimitDV01
        {
            get { return _bncRiskLimitDV01; }
        }

        /// <summary>
        /// Panel for bond size; Process uses the short position limit as its lower bound and the
        /// long position limit as its upper bound.
        /// </summary>
        private RiskLimitViewModel _bncRiskLimitScope = new RiskLimitViewModel();
        public RiskLimitViewModel BncRiskLimitScope
        {
            get { return _bncRiskLimitScope; }
        }

        private string _source;
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        #region 属性定义
        private string _longPosLimit;
        /// <summary>
        /// 多头头寸限额
        /// </summary>
        public string LongPosLimit
        {
            get { return _longPosLimit; }
            set
            {
                _longPosLimit = value;
                OnPropertyChanged("LongPosLimit");
            }
        }

        private string _longPosLimitSettl;
        /// <summary>
        /// 多头头寸限额(结算)
        /// </summary>
        public string LongPosLimitSettl
        {
            get { return _longPosLimitSettl; }
            set
            {
                _longPosLimitSettl = value;
                OnPropertyChanged("LongPosLimitSettl");
            }
        }

        private string _shortPosLimit;
        /// <summary>
        /// 空头头寸限额
        /// </summary>
        public string ShortPosLimit
        {
            get { return _shortPosLimit; }
            set
            {
                _shortPosLimit = value;
                OnPropertyChanged("ShortPosLimit");
            }
        }

        private string _shortPosLimitSettl;
        /// <summary>
        /// 空头头寸限额(结算)
        /// </summary>
        public string ShortPosLimitSettl
        {
            get { return _shortPosLimitSettl; }
            set
            {
                _shortPosLimitSettl = value;
                OnPropertyChanged("ShortPosLimitSettl");
            }
        }

        private string _maxReDv01Settl;
        /// <summary>
        /// 组合风险敞口Dv01(结算)上限
        /// </summary>
        public string MaxReDv01Settl
        {
            get { return _maxReDv01Settl; }
            set
            {
                _maxReDv01Settl = value;
                OnPropertyChanged("MaxReDv01Settl");
            }
        }

        private string _minReDv01Settl;
        /// <summary>
        /// 组合风险敞口Dv01(结算)下限
        /// </summary>
        public string MinReDv01Settl
        {
            get { return _minReDv01Settl; }
            set
            {
                _minReDv01Settl = value;
                OnPropertyChanged("MinReDv01Settl");
            }
        }

        private string _maxReDv01;

        /// <summary>
        /// 组合风险敞口Dv01上限
        /// </summary>
        public string MaxReDv01
        {
            get { return _maxReDv01; }
            set
            {
                _maxReDv01 = value;
                OnPropertyChanged("MaxReDv01");
            }
        }
        private string _minReDv01;
        /// <summary>
        /// 组合风险敞口Dv01下限
        /// </summary>
        public string MinReDv01
        {
            get { return _minReDv01; }
            set
            {
                _minReDv01 = value;
                OnPropertyChanged("MinReDv01");
            }
        }

        private string _maxDv01Settl;

        /// <summary>
        /// 净值风险敞口Dv01(结算)上限
        /// </summary>
        public string MaxDv01Settl
        {
            get { return _maxDv01Settl; }
            set
            {
                _maxDv01Settl = value;
                OnPropertyChanged("MaxDv01Settl");
            }
        }

        private string _minDv01Settl;

        /// <summary>
        /// 净值风险敞口Dv01(结算)下限
        /// </summary>
        public string MinDv01Settl
        {
            get { return _minDv01Settl; }
            set
            {
                _minDv01Settl = value;
                OnPropertyChanged("MinDv01Settl");
            }
        }

        private string _maxDv01;
        /// <summary>
        /// 净值风险敞口Dv01上限
        /// </summary>
        public string MaxDv01
        {
            get { return _maxDv01; }
            set
            {
                _maxDv01 = value;
                OnPropertyChanged("MaxDv01");
            }
        }

        private string _minDv01;
        /// <summary>
        /// 净值风险敞口Dv01下限
        /// </summary>
        public string MinDv01
        {
            get { return _minDv01; }
            set
            {
                _minDv01 = value;
                OnPropertyChanged("MinDv01");
            }
        }

        private string _creditDv01;
        /// <summary>
        /// 信用债券风险敞口dv01
        /// </summary>
        public string CreditDv01
        {
            get { return _creditDv01; }
            set
            {
                _creditDv01 = value;
                OnPropertyChanged("CreditDv01");
            }
        }

        private string _creditLimit;
        /// <summary>
        /// 信用债券限额
        /// </summary>
        public string CreditLimit
        {
            get { return _creditLimit; }
            set
            {
                _creditLimit = value;
                OnPropertyChanged("CreditLimit");
            }
        }

        private string _irsLimit;
        /// <summary>
        /// 利率互换限额
        /// </summary>
        public string IrsLimit
        {
            get { return _irsLimit; }
            set
            {
                _irsLimit = value;
                OnPropertyChanged("IrsLimit");
            }
        }

        private string _bondFutsPosLimit;
        /// <summary>
        /// 国债期货限额
        /// </summary>
        public string BondFutsPosLimit
        {
            get { return _bondFutsPosLimit; }
            set
            {
                _bondFutsPosLimit = value;
                OnPropertyChanged("BondFutsPosLimit");
            }
        }

        private string _totalPosLimit;

        /// <summary>
        /// 全产品DV01限额
        /// </summary>
        public string TotalPosLimit
        {
            get { return _totalPosLimit; }
            set
            {
                _totalPosLimit = value;
                OnPropertyChanged("TotalPosLimit");
            }
        }


        public string _longPosRealTime;
        /// <summary>
        /// 多头实时头寸
        /// </summary>
        public string LongPosRealTime
        {
            get { return _longPosRealTime; }
            set
            {
                _longPosRealTime = value;
                OnPropertyChanged("LongPosRealTime");
            }
        }

        public string _longPosRealTimeSettl;
        /// <summary>
        /// 多头实时头寸(结算)
        /// </summary>
        public string LongPosRealTimeSettl
        {
            get { return _longPosRealTimeSettl; }
            set
            {
                _longPosRealTimeSettl = value;
                OnPropertyChanged("LongPosRealTimeSettl");
            }
        }


        public string _shortPosRealTime;
        /// <summary>
        /// 空头实时头寸
        /// </summary>
        public string ShortPosRealTime
        {
            get { return _shortPosRealTime; }
            set
            {
                _shortPosRealTime = value;
                OnPropertyChanged("ShortPosRealTime");
            }
        }

        public string _shortPosRealTimeSettl;
        /// <summary>
        /// 空头实时头寸(结算)
        /// </summary>
        public string ShortPosRealTimeSettl
        {
            get { return _shortPosRealTimeSettl; }
            set
            {
                _shortPosRealTimeSettl = value;
                OnPropertyChanged("ShortPosRealTimeSettl");
            }
        }

        public string _posRealTime;
        /// <summary>
        /// 组合实时头寸
        /// </summary>
        public string PosRealTime
        {
            get { return _posRealTime; }
            set
            {
                _posRealTime = value;
                OnPropertyChanged("PosRealTime");
            }
        }

        public string _posRealTimeSettl;
        /// <summary>
        /// 组合实时头寸(结算)
        /// </summary>
        public string PosRealTimeSettl
        {
            get { return _posRealTimeSettl; }
            set
            {
                _posRealTimeSettl = value;
                OnPropertyChanged("PosRealTimeSettl");
            }
        }


        public string _lsPosRealTime;
        /// <summary>
        /// 全产品实时DV01净值
        /// </summary>
        public string LsPosRealTime
        {
            get { return _lsPosRealTime; }
            set
            {
                _lsPosRealTime = value;
                OnPropertyChanged("LsPosRealTime");
            }
        }

        public string _lsPosRealTimeSettl;
        /// <summary>
        /// 全产品实时DV01净值(结算)
        /// </summary>
        public string LsPosRealTimeSettl
        {
            get { return _lsPosRealTimeSettl; }
            set
            {
                _lsPosRealTimeSettl = value;
                OnPropertyChanged("LsPosRealTimeSettl");
            }
        }

        public string _reDv01SettlRealTime;
        /// <summary>
        /// 组合实时风险敞口DV01(结算)
        /// </summary>
        public string ReDv01SettlRealTime
        {
            get { return _reDv01SettlRealTime; }
            set
            {
                _reDv01SettlRealTime = value;
                OnPropertyChanged("ReDv01SettlRealTime");
            }
        }

        public string _reDv01RealTime;
        /// <summary>
        /// 组合实时风险敞口DV01
        /// </summary>
        public string ReDv01RealTime
        {
            get { return _reDv01RealTime; }
            set
            {
                _reDv01RealTime = value;
                OnPropertyChanged("ReDv01RealTime");
            }
        }


        public string _dv01SettlRealTime;
        /// <summary>
        /// 实时风险敞口DV01(结算)
        /// </summary>
        public string Dv01SettlRealTime
        {
            get { return _dv01SettlRealTime; }
            set
            {
                _dv01SettlRealTime = value;
                OnPropertyChanged("Dv01SettlRealTime");
            }
        }

        public string _dv01RealTime;
        /// <summary>
        /// 实时风险敞口(净值)
        /// </summary>
        public string Dv01RealTime
        {
            get { return _dv01RealTime; }
            set
            {
                _dv01RealTime = value;
                OnPropertyChanged("Dv01RealTime");
            }
        }

        public string _creditDv01RealTime;
        /// <summary>
        /// 实时信用债DV01
        /// </summary>
        public string CreditDv01RealTime
        {
            get { return _creditDv01RealTime; }
            set
            {
                _creditDv01RealTime = value;
                OnPropertyChanged("CreditDv01RealTime");
            }
        }

        public string _creditRealTime;
        /// <summary>
        /// 实时信用债市值
        /// </summary>
        public string CreditRealTime
        {
            get { return _creditRealTime; }
            set
            {
                _creditRealTime = value;
                OnPropertyChanged("CreditRealTime");
            }
        }

        #endregion

        /// <summary>
        /// Empties the queue of pending indicators before disposing it, then removes OnRiskData
        /// from RiskHandler without naming a topic, as opposed to ChangeSubscribe, which passes
        /// _currentTopic.
        /// </summary>
        public void Clear()
        {
            if (_riskDataTask != null)
            {
                _riskDataTask.Clear();
                _riskDataTask.Dispose();
            }
            RiskHandler.Instance.UnSubscribe(OnRiskData);
            
        }

        public void InitData()
        {
            // The user and group query runs on a pool thread, so the caller is not blocked, and
            // only the combo box work is sent back to the UI thread.
            ThreadPool.QueueUserWorkItem(n =>
            {
                try
                {
                    // Runs before the dispatched code below, which then reads the book users for
                    // the signed-in user through GetStcTbookUsersByUser.
                    FENRARA.Common.Handler.Admin.AdminHandler.Instance.stcUserAndGroupsQuery();
                    // The try block only covers the query and the BeginInvoke call; an exception
                    // thrown inside this action occurs later on the UI thread and is not logged
                    // here.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The action reads _ownUI, which Init assigns right after it calls
                        // InitData. If no cbUser element is found, no list is loaded and no
                        // subscription is made.
                        ComboBox combox = _ownUI.FindName("cbUser") as ComboBox;
                        if(combox != null)
                        {
                            // The getter never yields null, so this test always passes and the old
                            // list is cleared before it is replaced.
                            if(UserDatas != null)
                            {
                                _userDatas.Clear();
                            }
                            _userDatas = AdminHandler.Instance.GetStcTbookUsersByUser(LocalEnv.UserInfo.UserId);
                            // Setting ItemsSource to null before assigning the list makes the
                            // combo box rebuild its items, even when the same list reference is
                            // given again.
                            combox.ItemsSource = null;
                            combox.ItemsSource = UserDatas;
                            // Selects the first user only when the list has entries; an empty list
                            // leaves the combo box with no selection.
                            if(UserDatas != null && UserDatas.Count > 0)
                            {
                                combox.SelectedIndex = 0;
                            }
                            // Subscribes only after the user list is loaded, so SubscribeRisk can
                            // take the selected user into account.
                            SubscribeRisk();
                        }
                        
                    }));
                    
                }
                catch (Exception ex)
                {
                    LogHelper.Error("RiskIndexViewModel InitData", ex);
                }

            });
        }

        public void Init(FrameworkElement riskView)
        {
            // The user loading starts here, but its UI part runs later through the dispatcher.
            InitData();
            _ownUI = riskView;

            // On a repeated Init the existing queue is kept and only its pending items are
            // dropped, so Process stays its consumer.
            if (_riskDataTask == null)
            {
                _riskDataTask = new AsyncThreadQueue<RiskIndicator>(Process);
            }
            else
            {
                _riskDataTask.Clear();
            }
            Source = BOOK_SOURCE;
            _bncRiskLimitDV01.HeadTitle = "风险敞口DV01";

            _bncRiskLimitScope.HeadTitle = "债券规模";


            // Each of the four detail view models is created only if it is still null, so a
            // repeated Init keeps existing ones and their current values. All four start with the
            // Gray13 background and the Green14 cursor brush.
            if (_bncRiskLimitDV01.SettleRisk == null)
            {
                _bncRiskLimitDV01.SettleRisk = new RiskLimitDetailViewModel();
                _bncRiskLimitDV01.SettleRisk.RiskTitle = "结算";
                _bncRiskLimitDV01.SettleRisk.Source = "BOOK系统";
                _bncRiskLimitDV01.SettleRisk.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
                _bncRiskLimitDV01.SettleRisk.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
            }

            if (_bncRiskLimitDV01.NetPositionRisk == null)
            {
                _bncRiskLimitDV01.NetPositionRisk = new RiskLimitDetailViewModel();
                _bncRiskLimitDV01.NetPositionRisk.RiskTitle = "净头寸";
                _bncRiskLimitDV01.NetPositionRisk.Source = "BOOK系统";
                _bncRiskLimitDV01.NetPositionRisk.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
                _bncRiskLimitDV01.NetPositionRisk.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
            }


            // These two detail view models belong to the bond size panel and are set up the same
            // way as the DV01 pair above.
            if (_bncRiskLimitScope.SettleRisk == null)
            {
                _bncRiskLimitScope.SettleRisk = new RiskLimitDetailViewModel();
                _bncRiskLimitScope.SettleRisk.RiskTitle = "结算";
                _bncRiskLimitScope.SettleRisk.Source = "BOOK系统";
                _bncRiskLimitScope.SettleRisk.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
                _bncRiskLimitScope.SettleRisk.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
            }

            if (_bncRiskLimitScope.NetPositionRisk == null)
            {
                _bncRiskLimitScope.NetPositionRisk = new RiskLimitDetailViewModel();
                _bncRiskLimitScope.NetPositionRisk.RiskTitle = "净头寸";
                _bncRiskLimitScope.NetPositionRisk.Source = "BOOK系统";
                _bncRiskLimitScope.NetPositionRisk.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
                _bncRiskLimitScope.NetPositionRisk.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
            }
        }


        /// <summary>
        /// Topic rules: when users are loaded, a user is selected and its IsUsers is not empty, the
        /// topic is the prefix, then "G", then that user's Name. For example, Name "X" gives
        /// "garriza.risk.r.GX". In every other case the prefix is followed by the signed-in user
        /// name.
        /// </summary>
        private void SubscribeRisk()
        {
            //订阅风险数据
            string topic = string.Empty;
            if(UserDatas != null && UserDatas.Count > 0 && SelectedUser != null)
            {
                if (!string.IsNullOrEmpty(SelectedUser.IsUsers))
                {
                    topic = string.Format("{0}G{1}", "garriza.risk.r.", SelectedUser.Name);
                }
                else
                {
                    topic = string.Format("{0}{1}", "garriza.risk.r.", LocalEnv.UserInfo.UserName);
                }
            }
            else
            {
                topic = string.Format("{0}{1}", "garriza.risk.r.", LocalEnv.UserInfo.UserName);
            }
            
            // Set synchronously before the pool work runs, so a later ChangeSubscribe unsubscribes
            // the topic that was requested.
            _currentTopic = topic;

            // Subscribe runs on a pool thread, and _isInit is cleared only after it returns, so a
            // ChangeSubscribe made before then is ignored.
            ThreadPool.QueueUserWorkItem(o =>
            {
                RiskHandler.Instance.Subscribe(OnRiskData, topic);
                _isInit = false;
            });
        }

        /// <summary>
        /// Meant to follow a user change: it drops the old topic, resets the display, and
        /// subscribes again using the current SelectedUser.
        /// </summary>
        public void ChangeSubscribe()
        {
            if (_isInit)
            {
                return;
            }
            RiskHandler.Instance.UnSubscribe(OnRiskData, _currentTopic);

            // An empty indicator goes through Process like real data. Its null bounds set every
            // Limit to "--", and ComputeLimit cannot parse them, so each cursor margin becomes
            // zero with the gray and green brushes.
            _riskDataTask.Enqueue(new RiskIndicator()); //重置信息
            SubscribeRisk();
        }

        /// <summary>
        /// Called by RiskHandler with a batch of indicators. Accepted items go onto the queue, so
        /// the formatting and UI work happen on the queue's consumer and then on the dispatcher,
        /// not on this callback.
        /// </summary>
        private void OnRiskData(List<RiskIndicator> riskIndicator)
        {

            LogHelper.Info("OnRiskData:" + (riskIndicator?.Count ?? 0));
            foreach (var risk in riskIndicator)
            {
                LogHelper.Info($"user_id:{risk.user_id}, selecteduser:{(SelectedUser != null ? "G" + SelectedUser.Name : string.Empty)}");

                // An item is kept when its user_id equals the signed-in user name, or equals "G"
                // plus the selected user's Name, which matches the group topic built in
                // SubscribeRisk. For example, with Name "X" the id "GX" passes.
                if (LocalEnv.UserInfo.UserName.Equals(risk.user_id) ||
                    (SelectedUser != null && ("G" + SelectedUser.Name).Equals(risk.user_id)))
                {
                    _riskDataTask.Enqueue(risk);
                }


                LogHelper.Info("Refresh OnRiskData end.");
            }
        }

        /// <summary>
        /// Runs once per dequeued indicator. It marshals to the UI thread, because the bound
        /// properties and the brushes from _ownUI belong to it, and it relies on Init having
        /// created all four detail view models.
        /// </summary>
        private void Process(RiskIndicator riskIndicator)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (_lockObj)
                {
                    // Each real-time value goes through CommonUtils.formatString with 4 as its
                    // second argument before it reaches the bound string property.
                    LongPosRealTimeSettl = CommonUtils.formatString(riskIndicator.long_pos_realTime_settl, 4);
                    LongPosRealTime = CommonUtils.formatString(riskIndicator.long_pos_realTime, 4);

                    ShortPosRealTimeSettl = CommonUtils.formatString(riskIndicator.short_pos_realTime_settl, 4);
                    ShortPosRealTime = CommonUtils.formatString(riskIndicator.short_pos_realTime, 4);

                    PosRealTimeSettl = CommonUtils.formatString(riskIndicator.pos_realTime_settl, 4);
                    PosRealTime = CommonUtils.formatString(riskIndicator.pos_realTime, 4);

                    LsPosRealTimeSettl = CommonUtils.formatString(riskIndicator.ls_pos_realTime_settl, 4);
                    LsPosRealTime = CommonUtils.formatString(riskIndicator.ls_pos_realTime, 4);

                    CreditRealTime = CommonUtils.formatString(riskIndicator.credit_realTime, 4);
                    CreditDv01RealTime = CommonUtils.formatString(riskIndicator.credit_dv01_realTime, 4);

                    // 风险敞口Dv01(结算)
                    _bncRiskLimitDV01.SettleRisk.LimitOne = riskIndicator.min_dv01_settl;
                    _bncRiskLimitDV01.SettleRisk.LimitTwo = riskIndicator.max_dv01_settl;
                    _bncRiskLimitDV01.SettleRisk.RealtimeVal = riskIndicator.dv01_settl_realTime;
                    _bncRiskLimitDV01.SettleRisk.LimitMargin = ComputeLimit(_bncRiskLimitDV01.SettleRisk, riskIndicator.dv01_settl_realTime,
                        riskIndicator.max_dv01_settl, riskIndicator.min_dv01_settl, "180");

                    // A limit is shown only when both bounds are present. For example, min "-100"
                    // and max "200" give "[-100, 200]", while a missing bound gives "--".
                    if (string.IsNullOrEmpty(riskIndicator.min_dv01_settl) || string.IsNullOrEmpty(riskIndicator.max_dv01_settl))
                    {
                        _bncRiskLimitDV01.SettleRisk.Limit = DEFAULTTXT;
                    }
                    else
                    {
                        _bncRiskLimitDV01.SettleRisk.Limit = string.Format("[{0}, {1}]", riskIndicator.min_dv01_settl, riskIndicator.max_dv01_settl);
                    }

                    // 风险敞口Dv01
                    _bncRiskLimitDV01.NetPositionRisk.LimitOne = riskIndicator.min_dv01;
                    _bncRiskLimitDV01.NetPositionRisk.LimitTwo = riskIndicator.max_dv01;
                    _bncRiskLimitDV01.NetPositionRisk.RealtimeVal = riskIndicator.dv01_realTime;
                    _bncRiskLimitDV01.NetPositionRisk.LimitMargin = ComputeLimit(_bncRiskLimitDV01.NetPositionRisk, riskIndicator.dv01_realTime,
                        riskIndicator.max_dv01, riskIndicator.min_dv01, "180");

                    if (string.IsNullOrEmpty(riskIndicator.min_dv01) || string.IsNullOrEmpty(riskIndicator.max_dv01))
                    {
                        _bncRiskLimitDV01.NetPositionRisk.Limit = DEFAULTTXT;
                    }
                    else
                    {
                        _bncRiskLimitDV01.NetPositionRisk.Limit = string.Format("[{0}, {1}]", riskIndicator.min_dv01, riskIndicator.max_dv01);
                    }


                    //债券规模(结算)
                    _bncRiskLimitScope.SettleRisk.LimitOne = riskIndicator.short_pos_limit_settl;
                    _bncRiskLimitScope.SettleRisk.LimitTwo = riskIndicator.long_pos_limit_settl;
                    _bncRiskLimitScope.SettleRisk.RealtimeVal = riskIndicator.bond_size_settl_realTime;
                    _bncRiskLimitScope.SettleRisk.LimitMargin = ComputeLimit(_bncRiskLimitScope.SettleRisk, riskIndicator.bond_size_settl_realTime,
                        riskIndicator.long_pos_limit_settl, riskIndicator.short_pos_limit_settl, "180");

                    if (string.IsNullOrEmpty(riskIndicator.short_pos_limit_settl) || string.IsNullOrEmpty(riskIndicator.long_pos_limit_settl))
                    {
                        _bncRiskLimitScope.SettleRisk.Limit = DEFAULTTXT;
                    }
                    else
                    {
                        _bncRiskLimitScope.SettleRisk.Limit = string.Format("[{0}, {1}]", riskIndicator.short_pos_limit_settl, riskIndicator.long_pos_limit_settl);
                    }

                    //债券规模
                    _bncRiskLimitScope.NetPositionRisk.LimitOne = riskIndicator.short_pos_limit;
                    _bncRiskLimitScope.NetPositionRisk.LimitTwo = riskIndicator.long_pos_limit;
                    _bncRiskLimitScope.NetPositionRisk.RealtimeVal = riskIndicator.bond_size_realTime;
                    _bncRiskLimitScope.NetPositionRisk.LimitMargin = ComputeLimit(_bncRiskLimitScope.NetPositionRisk, riskIndicator.bond_size_realTime,
                        riskIndicator.long_pos_limit, riskIndicator.short_pos_limit, "180");

                    if (string.IsNullOrEmpty(riskIndicator.short_pos_limit) || string.IsNullOrEmpty(riskIndicator.long_pos_limit))
                    {
                        _bncRiskLimitScope.NetPositionRisk.Limit = DEFAULTTXT;
                    }
                    else
                    {
                        _bncRiskLimitScope.NetPositionRisk.Limit = string.Format("[{0}, {1}]", riskIndicator.short_pos_limit, riskIndicator.long_pos_limit);
                    }
                }
            }));
        }

        /// <summary>
        /// The parameter named limit receives the real-time value, and actualHeight receives the
        /// bar length as text ("180" at every call). It returns a margin whose Left positions the
        /// cursor and, as a side effect, sets the brushes of the detail view model it is given.
        /// </summary>
        private Thickness ComputeLimit(RiskLimitDetailViewModel riskLimitDetailViewModel, string limit,
            string max, string min, string actualHeight)
        {
            Thickness thickness = new Thickness(0, 0, 0, 0);
            decimal _limit = 0, _max = 0, _min = 0, _actualHeight = 0;
            // The background is reset to gray first, so a value that was out of range earlier
            // turns gray again once it is back in range.
            riskLimitDetailViewModel.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
            // All four strings must parse as decimals; if any is null, empty or not numeric, the
            // margin stays zero and the gray and green brushes are used.
            if (decimal.TryParse(limit, out _limit) &&
                decimal.TryParse(max, out _max) &&
                decimal.TryParse(min, out _min) &&
                decimal.TryParse(actualHeight, out _actualHeight))
            {
                // Linear position along the bar, forced to zero when max equals min so there is no
                // division by zero. For example, min -100, max 200 and value 50 give (150 / 300) *
                // 180 = 90.
                decimal left = _max != _min ? ((_limit - _min) / (_max - _min)) * _actualHeight : 0;
                // A value below min puts the cursor at 0. For example, -150 with bounds -100 and
                // 200 would give -30, which is never used.
                if (_limit < _min)
                {
                    thickness.Left = 0;
                }
                else
                {
                    // A position past the bar end is pulled back to 30 short of it. For example,
                    // value 300 gives (400 / 300) * 180 = 240, shown at 150. A value exactly at
                    // max gives 180, which is not greater than 180, so it stays at 180.
                    thickness.Left = (double)(left > _actualHeight ? _actualHeight - 30 : left);
                }

                // A value of exactly zero always gets the green cursor and keeps the gray
                // background, even when zero lies outside [min, max].
                if (_limit != 0)
                {
                    // Outside the bounds, for example 300 or -150 with bounds -100 and 200, both
                    // the background and the cursor turn red; inside, only the cursor is set, to
                    // green.
                    if (_limit > _max || _limit < _min)
                    {
                        riskLimitDetailViewModel.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Red8");
                        riskLimitDetailViewModel.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Red11");
                    }
                    else
                    {
                        riskLimitDetailViewModel.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
                    }
                }
                else
                {
                    riskLimitDetailViewModel.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
                }

            }
            else
            {
                // Sets the same brushes as a fresh detail view model, so an indicator without
                // numbers, such as the reset sent by ChangeSubscribe, clears any red state.
                riskLimitDetailViewModel.ProcessBgBrush = (Brush)_ownUI.FindResource("ColorBrush.Gray13");
                riskLimitDetailViewModel.CursorBrush = (Brush)_ownUI.FindResource("ColorBrush.Green14");
            }
            return thickness;
        }
    }
}

/*
 * Backs a window that batch-adds bonds to a home-page group. Pasted text is split into IDs and
 * resolved into rows of a keyed DataTable, skipping unknown bonds, matured bonds and duplicates,
 * and CalCheckedCount tallies the ticked rows. BatchImportBonds turns the ticked rows into update
 * requests and hands them to ImportBonds. ImportBonds sends each request on the thread pool and
 * marshals success and failure counts and messages to the UI thread. It polls until every request
 * has started and every non-canceled one has a result, then re-enables the OK button and sends
 * notifications.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;

namespace FENRARA.XBond.Plugin.ViewModel.HomePage
{
    public class BatchAddBondsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards the lazy creation of the import table in ImportDv.
        /// </summary>
        private object lockObj = new object();

        #region 分组列表
        private int _checkedCount;
        /// <summary>
        /// 选中条数
        /// </summary>
        public int CheckedCount
        {
            get { return _checkedCount; }
            set
            {
                if (_checkedCount != value)
                {
                    _checkedCount = value;
                    OnPropertyChanged("CheckedCount");
                }
            }
        }

        private int _sumCount;
        /// <summary>
        /// 总条数
        /// </summary>
        public int SumCount
        {
            get { return _sumCount; }
            set
            {
                if (_sumCount != value)
                {
                    _sumCount = value;
                    OnPropertyChanged("SumCount");
                }
            }
        }
        #endregion

        #region 导入行情
        public const string ISCHECK_FIELD = "IsCheck";
        public const string SECURITYID_FIELD = "SecurityID";
        public const string SYMBOL_FIELD = "Symbol";
        public const string REMAININGDATE_FIELD = "RemainingDate";

        /// <summary>
        /// Separator for BindBonds; line endings are normalised to \n before the split.
        /// </summary>
        private string[] splitStrArr = new string[] { "\n" };
        private DataView _ImportDV;
        /// <summary>
        /// Built on first read as a table with check flag, ID, short name and remaining-time
        /// columns. It is keyed on SecurityID, so Rows.Find can look up rows and the same bond
        /// cannot be added twice. The property-changed event is raised inside the lock on that
        /// first read.
        /// </summary>
        public DataView ImportDv
        {
            get
            {
                lock (lockObj)
                {
                    if (_ImportDV == null)
                    {
                        _ImportDV = new DataTable().DefaultView;
                        _ImportDV.Table.Columns.Add(ISCHECK_FIELD, typeof(bool));
                        _ImportDV.Table.Columns.Add(SECURITYID_FIELD, typeof(string));
                        _ImportDV.Table.Columns.Add(SYMBOL_FIELD, typeof(string));
                        _ImportDV.Table.Columns.Add(REMAININGDATE_FIELD, typeof(string));
                        _ImportDV.Table.PrimaryKey = new DataColumn[] { _ImportDV.Table.Columns[SECURITYID_FIELD] };
                        OnPropertyChanged("ImportDv");
                    }
                    return _ImportDV;
                }
            }
        }

        public void BindBonds(string importStr)
        {
            // Turns \r\n and lone \r into \n so that pasted text splits into one ID per line, and
            // RemoveEmptyEntries drops blank lines. Lines are not trimmed, so any spaces stay part
            // of the ID passed to the lookup.
            importStr = importStr.Replace("\r\n", "\n").Replace("\r", "\n");
            string[] importStrs = importStr.Split(splitStrArr, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strId in importStrs)
            {
                try
                {
                    // An unknown ID yields null and is skipped without logging. An exception from
                    // the lookup or from adding the row is logged with the offending line, and the
                    // loop moves on to the next line.
                    BondsInfoPo bondsInfoPo = CommonUtils.GetBondsInfoPoBySecurityID(strId);
                    if (bondsInfoPo != null)
                    {
                        // 过滤掉已到期的债券
                        if (DateTimeEx.ServerTime.ToString("yyyyMMdd").CompareTo(bondsInfoPo.Maturity_Date.ToString()) > 0)
                        {
                            // The test is a string comparison of the server date as yyyyMMdd
                            // against Maturity_Date's text, so it orders correctly only when that
                            // text has the same eight-digit form. A bond maturing today is kept
                            // because equal strings compare as 0.
                            continue;
                        }

                        // Looks up by Bond_ID, the key returned by the lookup, rather than by the
                        // typed line, so two inputs that resolve to the same bond still give one
                        // row. An existing row keeps its current tick state.
                        DataRow dr = ImportDv.Table.Rows.Find(bondsInfoPo.Bond_ID);
                        if (dr == null)
                        {
                            dr = ImportDv.Table.NewRow();
                            // New rows start ticked, so an import selects everything by default.
                            dr[ISCHECK_FIELD] = true;
                            dr[SECURITYID_FIELD] = bondsInfoPo.Bond_ID;
                            dr[SYMBOL_FIELD] = bondsInfoPo.Short_Name;
                            dr[REMAININGDATE_FIELD] = bondsInfoPo.RemaingingTime;
                            ImportDv.Table.Rows.Add(dr);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error("识别失败:" + strId, ex);
                }
            }
        }

        public void CalCheckedCount()
        {
            // Both counts come from the DataView, so rows hidden by a filter on the view are left
            // out of SumCount and CheckedCount alike. For example, five rows with two unticked
            // give SumCount 5 and CheckedCount 3.
            SumCount = ImportDv.Count;
            int count = 0;
            foreach (var obj in ImportDv)
            {
                DataRowView drv = (DataRowView)obj;
                // The unboxing cast assumes every row holds a bool in IsCheck, which BindBonds
                // sets on each row it adds.
                if ((bool)drv[ISCHECK_FIELD])
                {
                    count++;
                }
            }
            CheckedCount = count;
        }

        /// <summary>
        /// 批量导入产品到分组
        /// </summary>
        public void BatchImportBonds()
        {
            // 先禁用按钮
            BtnOK3Enabled = false;
            // Builds one request per ticked row. Action "1" and the terminal string tagged with
            // the server version are the same for every request. The remark joins ID, short name
            // and remaining time, and it later becomes the success line shown in ResultStr.
            List<HomeGroupSecurityidsUpdateReq> reqList = new List<HomeGroupSecurityidsUpdateReq>();
            if (ImportDv != null && ImportDv.Count > 0)
            {
                foreach (DataRowView drv in ImportDv)
                {
                    if ((bool)drv[ISCHECK_FIELD])
                    {
                        HomeGroupSecurityidsUpdateReq homeGroupSecurityidsUpdateReq = new HomeGroupSecurityidsUpdateReq();
                        homeGroupSecurityidsUpdateReq.securityid = CommonUtils.ConvertToString(drv[SECURITYID_FIELD]);
                        homeGroupSecurityidsUpdateReq.symbol = CommonUtils.ConvertToString(drv[SYMBOL_FIELD]);
                        homeGroupSecurityidsUpdateReq.action = "1";
                        homeGroupSecurityidsUpdateReq.remark = homeGroupSecurityidsUpdateReq.securityid + "  " + homeGroupSecurityidsUpdateReq.symbol + "  " + CommonUtils.ConvertToString(drv[REMAININGDATE_FIELD]);
                        homeGroupSecurityidsUpdateReq.terminal = string.Format("GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);
                        reqList.Add(homeGroupSecurityidsUpdateReq);
                    }
                }
                // ImportBonds is called only when at least one row is ticked; it is what sets
                // BtnOK3Enabled back to true.
                if (reqList.Count > 0)
                {
                    ImportBonds(reqList);
                }
            }
        }


        private string groupID = string.Empty;
        public string GroupID
        {
            get { return groupID; }
            set
            {
                groupID = value;
                OnPropertyChanged("GroupID");
            }
        }

        private string groupName = string.Empty;
        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Incremented only inside Dispatcher callbacks, so all updates run one after another on
        /// the UI thread.
        /// </summary>
        private volatile int successCount = 0;
        public int SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                OnPropertyChanged("SuccessCount");
            }
        }

        private volatile int failCount = 0;
        public int FailCount
        {
            get { return failCount; }
            set
            {
                failCount = value;
                OnPropertyChanged("FailCount");
            }
        }

        private volatile string resultStr = string.Empty;
        /// <summary>
        /// 结果
        /// </summary>
        public string ResultStr
        {
            get { return resultStr; }
            set
            {
                resultStr = value;
                OnPropertyChanged("ResultStr");
            }
        }

        private volatile bool btnOK3Enabled = false;
        /// <summary>
        /// 确定按钮
        /// </summary>
        public bool BtnOK3Enabled
        {
            get { return btnOK3Enabled; }
            set
            {
                btnOK3Enabled = value;
                OnPropertyChanged("BtnOK3Enabled");
            }
        }

        /// <summary>
        /// Holds one entry per request that actually ran, with a null value when the service
        /// returned none; canceled requests add nothing. The waiting loop compares its size with
        /// the expected count, and the notification pass reads it afterwards.
        /// </summary>
        private ConcurrentDictionary<HomeGroupSecurityidsUpdateReq, PResult> resultDic = new ConcurrentDictionary<HomeGroupSecurityidsUpdateReq, PResult>();

        /// <summary>
        /// Counted by workers with Interlocked and read by the waiting loop; they are reset at the
        /// start of each ImportBonds call on this instance.
        /// </summary>
        private int totalCount = 0;
        private int cancleCount = 0;
        /// <summary>
        /// Resets the counters, results and cancel flag, then returns at once, leaving all work to
        /// a pool thread. The outer work item queues one inner item per request, then polls every
        /// 500 ms. For example, with 4 requests of which 1 is canceled, the loop exits once
        /// totalCount is 4 and resultDic holds 3 entries.
        /// </summary>
        public void ImportBonds(List<HomeGroupSecurityidsUpdateReq> reqList)
        {
            Interlocked.Exchange(ref totalCount, 0);
            Interlocked.Exchange(ref cancleCount, 0);
            resultDic.Clear();
            _isCanceled = false;
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    foreach (HomeGroupSecurityidsUpdateReq req in reqList)
                    {
                        ThreadPool.QueueUserWorkItem(act =>
                        {
                            // Counted before the cancel check, so canceled items still count as
                            // started, which the exit test relies on.
                            Interlocked.Increment(ref totalCount);
                            if (_isCanceled)
                            {
                                Interlocked.Increment(ref cancleCount);
                                return;
                            }
                            // GroupID is read when the item runs, not when it was queued.
                            req.groupid = GroupID;
                            #region 主逻辑
                            PResult result = HomePageDataHandler.UpdateSecurityids(req);
                            // 记录结果
                            resultDic[req] = result;

                            // "0000" is the only code treated as success. Any other code, or a
                            // null result, counts as a failure and appends the service message, or
                            // an empty line when there is none.
                            if (result != null && result.Code == "0000")
                            {
                                // Counts and text change through BeginInvoke on the UI dispatcher,
                                // so they can lag behind resultDic when the waiting loop exits.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    SuccessCount++;
                                    ResultStr += req.remark + "\r\n";
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    FailCount++;
                                    ResultStr += (result != null ? result.Msg : string.Empty) + "\r\n";
                                }));
                            }
                            #endregion
                        });
                    }

                    while (true)
                    {
                        // Both parts are needed. totalCount shows that every item has started, and
                        // the size of resultDic shows that every non-canceled item has recorded
                        // its result.
                        if (totalCount == reqList.Count && (reqList.Count - cancleCount) == resultDic.Count)
                        {
                            BtnOK3Enabled = true;
                            break;
                        }
                        Thread.Sleep(500);
                    }


                    // Runs only after the loop. Group data is reloaded, one BatchImport notice
                    // goes out for the group, then one AddBond notice per successful security ID.
                    HomePageDataHandler.RequestGroups(true);
                    // 通知
                    HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.BatchImport, this.groupID, string.Empty);
                    foreach (KeyValuePair<HomeGroupSecurityidsUpdateReq, PResult> item in resultDic)
                    {
                        if (item.Value != null && item.Value.Code == "0000")
                        {
                            // 通知
                            HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.AddBond, this.groupID, item.Key.securityid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            });
        }

        private volatile int callbackCount;
        public int CallbackCount
        {
            get { return callbackCount; }
            set
            {
                callbackCount = value;
                OnPropertyChanged("CallbackCount");
            }
        }

        private volatile bool _isCanceled;
        /// <summary>
        /// Only sets the flag. Items already past the check finish their update, while later items
        /// count as canceled and record no result.
        /// </summary>
        public void CancelOpt()
        {
            this._isCanceled = true;
        }

        public bool FinishOpt()
        {
            // Compares the number of recorded results with all rows in the view, ticked or not. It
            // is true only when every row was sent and none was canceled.
            return resultDic.Count == ImportDv.Count;
        }

        #endregion
    }
}

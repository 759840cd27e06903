/*
 * Keeps a table of one counterparty's IDB entries for a single bond and side, refreshed from live
 * snapshots, and lets the user move checked entries into another order table. Setting SecurityID
 * clears the rows and subscribes Instance_OnCTPrice for that bond. Matching snapshots are queued
 * and handed to UpdatePrice, which rebuilds the rows under _datasLock with a mark-and-sweep on the
 * isDelete column and recomputes TotalQty. The same lock is registered for WPF collection
 * synchronization on the bound view. Finish cancels each checked entry through TBookHandler and
 * copies those whose cancel succeeds into TargetDatas.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ats.Foundation.Message;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class IDBDetailListViewModel : ViewModelBase
    {
        /// <summary>
        /// Destination table that Finish appends to. It must define the lower-case columns Finish
        /// writes (counterpartyid, qty, settldate and so on) plus SourceTrader. Finish refuses to
        /// run while it is null.
        /// </summary>
        public System.Data.DataTable TargetDatas;
      
        /// <summary>
        /// Optional. When set, Finish adds each copied row's quantity to its SelfQty or
        /// CounterPartQty.
        /// </summary>
        public BookEditViewModel bookEditViewModel;
        /// <summary>
        /// Chooses which quantity on bookEditViewModel Finish increases: SelfQty when true,
        /// CounterPartQty when false.
        /// </summary>
        public bool IsSelf;
        /// <summary>
        /// Side "1" shows entries with MDEntryType "0", side "2" shows MDEntryType "1", and any
        /// other value shows nothing.
        /// </summary>
        public string Side;
        /// <summary>
        /// Only entries whose PartySubID equals this user's Userid are kept. While it is null,
        /// every refresh empties the table.
        /// </summary>
        public StcTbookUsers PartySubID;
        private long _SelectedQty = 0;
        /// <summary>
        /// Raises change notification only when the value actually changes.
        /// </summary>
        public long SelectedQty
        {
            get
            {
                return _SelectedQty;
            }
            set
            {
                if (_SelectedQty != value)
                {
                    _SelectedQty = value;
                    OnPropertyChanged("SelectedQty");
                }
            }
        }

        private long _TotalQty = 0;
        /// <summary>
        /// Set by UpdatePrice after each refresh; like SelectedQty, it notifies only on an actual
        /// change.
        /// </summary>
        public long TotalQty
        {
            get
            {
                return _TotalQty;
            }
            set
            {
                if (_TotalQty != value)
                {
                    _TotalQty = value;
                    OnPropertyChanged("TotalQty");
                }
            }
        }

        private string _SecurityID = string.Empty;
        /// <summary>
        /// 债券Code
        /// </summary>
        public string SecurityID
        {
            get
            {
                return _SecurityID;
            }
            set
            {
                if (_SecurityID != value)
                {
                    // Cleared before the new value is stored, because ClearData unregisters the
                    // subscription for the current, that is old, SecurityID.
                    ClearData();
                    _SecurityID = value;
                    OnPropertyChanged("SecurityID");

                    // After the switch, snapshots for the new bond reach Instance_OnCTPrice.
                    PriceHandler.Instance.RegisterCTPrice(value, Instance_OnCTPrice);
                }
            }
        }
        public const string ISDELETE_FIELD = "isDelete";

        public const string ISCHECKED_FIELD = "IsChecked";
        public const string MDENTRYID_FIELD = "MDEntryID";
        public const string REMARK_FIELD = "Remark";
        public const string LASTPRICE_FIELD = "LastPrice";
        public const string LASTQTY_FIELD = "LastQty";
        public const string SETTLTYPE_FIELD = "SettlType";
        public const string COUNTERPARTY_FIELD = "CounterPart";
        public const string INSTITUTIONID_FIELD = "'InstitutionID";
        public const string INSTITUTIONNAME_FIELD = "InstitutionName";
        public const string TRADEID_FIELD = "TraderID";
        public const string TRADENAME_FIELD = "TraderName";
        public const string CREATEIME_FIELD = "CreateDate";
        public const string SETTLDATE_FIELD = "SettlDate";
        public const string TRADEDATE_FIELD = "TradeDate";
        public const string JSONINFO_FILED = "JsonInfo";
        /// <summary>
        /// 数据内容
        /// </summary>
        public DataTable _datas;
        /// <summary>
        /// Created lazily on first access with MDEntryID as the primary key, which UpdatePrice
        /// relies on for Rows.Find. Once Dispose sets the field to null, the next access builds a
        /// fresh empty table.
        /// </summary>
        public DataTable Datas
        {
            get
            {
                if (_datas == null)
                {
                    _datas = new DataTable();
                    _datas.Columns.Add(ISDELETE_FIELD, typeof(string));
                    _datas.Columns.Add(ISCHECKED_FIELD, typeof(bool));
                    _datas.Columns.Add(MDENTRYID_FIELD, typeof(string));
                    _datas.Columns.Add(REMARK_FIELD, typeof(string));
                    _datas.Columns.Add(LASTPRICE_FIELD, typeof(string));
                    _datas.Columns.Add(LASTQTY_FIELD, typeof(long));
                    _datas.Columns.Add(SETTLTYPE_FIELD, typeof(string));
                    _datas.Columns.Add(COUNTERPARTY_FIELD, typeof(string));
                    _datas.Columns.Add(INSTITUTIONID_FIELD, typeof(string));
                    _datas.Columns.Add(INSTITUTIONNAME_FIELD, typeof(string));
                    _datas.Columns.Add(TRADEID_FIELD, typeof(string));
                    _datas.Columns.Add(TRADENAME_FIELD, typeof(string));
                    _datas.Columns.Add(CREATEIME_FIELD, typeof(string));
                    _datas.Columns.Add(SETTLDATE_FIELD, typeof(string));
                    _datas.Columns.Add(TRADEDATE_FIELD, typeof(string));
                    _datas.Columns.Add(JSONINFO_FILED, typeof(string));
                    _datas.PrimaryKey = new DataColumn[] { _datas.Columns[MDENTRYID_FIELD] };
                    OnPropertyChanged("Datas");
                }
                return _datas;
            }
        }

        /// <summary>
        /// Shared by UpdatePrice, ClearData, Finish and the WPF view synchronization, so row edits
        /// and binding reads do not interleave.
        /// </summary>
        object _datasLock = new object();
        private ThreadQueue<MarketDataSnapshotFullRefresh> _priceThreadQueue;

        /// <summary>
        /// Subscribes to clear notifications before Init so a clear can rebuild the table and
        /// subscription later.
        /// </summary>
        public IDBDetailListViewModel()
        {
            BaseHandler.Instance.Init(Instance_OnClear);
            Init();
        }

        /// <summary>
        /// The finalizer unsubscribes and releases the table if Dispose was not called explicitly.
        /// </summary>
        ~IDBDetailListViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Registers the table's default view with WPF collection synchronization under _datasLock,
        /// and creates the snapshot queue once. Calling it again reuses the existing queue.
        /// </summary>
        public void Init()
        {
            BindingOperations.EnableCollectionSynchronization(Datas.DefaultView, _datasLock);
            if (_priceThreadQueue == null)
            {
                _priceThreadQueue = new ThreadQueue<MarketDataSnapshotFullRefresh>(UpdatePrice);
            }
        }

        public void Dispose()
        {
            BaseHandler.Instance.UnSubscribe(Instance_OnClear);
            // ClearData also unregisters the price callback for the current SecurityID.
            ClearData();

            if (_datas != null)
            {
                _datas.Dispose();
                _datas = null;
            }
        }

        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("IDBDetailListViewModel Clear");
            // Acts only on an explicit "Y" clear. The rebuild runs on the UI dispatcher, and it
            // re-registers the price callback because ClearData removed it.
            if (obj != null && ("Y").Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ClearData();
                    Init();
                    if (!string.IsNullOrEmpty(SecurityID))
                    {
                        PriceHandler.Instance.RegisterCTPrice(SecurityID, Instance_OnCTPrice);
                    }
                }));
            }
        }

        public void ClearData()
        {
            // Unregisters under the current SecurityID, so callers switching bonds must call this
            // before changing the field.
            PriceHandler.Instance.UnregisterCTPrice(SecurityID, Instance_OnCTPrice);
            lock (_datasLock)
            {
                if (_datas != null)
                {
                    _datas.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Snapshots for other bonds are dropped. Matching ones are queued so the table update runs
        /// in UpdatePrice rather than in the price callback, and any exception is logged instead of
        /// propagating.
        /// </summary>
        private void Instance_OnCTPrice(MarketDataSnapshotFullRefresh obj)
        {
            try
            {
                if (obj != null && obj.SecurityID == SecurityID)
                {
                    LogHandler.Debug("IDBDetailListViewModel onCTPrice:" + obj.SecurityID);
                    if (_priceThreadQueue != null)
                    {
                        _priceThreadQueue.Enqueue(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds the table from one snapshot: every row is marked stale, rows for matching
        /// entries are created or refreshed and unmarked, and stale rows are removed. Existing rows
        /// keep their IsChecked value, so the user's selection survives refreshes for entries that
        /// are still present.
        /// </summary>
        private void UpdatePrice(MarketDataSnapshotFullRefresh obj)
        {
            lock (_datasLock)
            {
                long total = 0;
                foreach (DataRow dr in Datas.Rows)
                {
                    dr[ISDELETE_FIELD] = "1";
                }
                if (obj != null && obj.NoMDEntries != null && obj.NoMDEntries.Count > 0)
                {
                    foreach (var md in obj.NoMDEntries)
                    {
                        // An entry must be from venue "IDB", be on the configured Side and belong
                        // to PartySubID to be shown; everything else ends up removed by the sweep.
                        if (md.Venues == "IDB")
                        {
                            if ((md.MDEntryType == "0" && this.Side == "1") ||
                                (md.MDEntryType == "1" && this.Side == "2"))
                            {
                                if (PartySubID != null && PartySubID.Userid == md.PartySubID)
                                {
                                    string id = md.MDEntryID;
                                    DataRow dr = Datas.Rows.Find(id);
                                    if (dr == null)
                                    {
                                        dr = Datas.NewRow();
                                        // New rows start unchecked.
                                        dr[IDBDetailListViewModel.ISCHECKED_FIELD] = false;
                                        dr[IDBDetailListViewModel.MDENTRYID_FIELD] = md.MDEntryID;
                                        dr[ISDELETE_FIELD] = "0";
                                        Datas.Rows.Add(dr);
                                    }
                                    string side = (md.MDEntryType == "1" ? "Ofr" : "Bid");
                                    // The price is formatted with four decimals and culture group
                                    // separators, so "1234.5" becomes "1,234.5000" under an en-US
                                    // culture.
                                    string price = CommonUtils.ConvertToDecimal(md.MDEntryPx).ToString("N4");
                                    string qty = CommonUtils.ConvertToLong(md.MDEntrySize).ToString();
                                    // For example, an offer of size "5000" at "100.5" shows "Ofr
                                    // 5000  100.5000  5000 I - T". The raw size appears before the
                                    // price and the converted quantity after it.
                                    dr[IDBDetailListViewModel.REMARK_FIELD] = (side + "  " + md.MDEntrySize + "  " + price + "  " + qty + " " + md.InstitutionName + " - " + md.TraderName);

                                    dr[IDBDetailListViewModel.LASTPRICE_FIELD] = price;
                                    dr[IDBDetailListViewModel.LASTQTY_FIELD] = qty;
                                    dr[IDBDetailListViewModel.COUNTERPARTY_FIELD] = (md.InstitutionName + " - " + md.TraderName);
                                    dr[IDBDetailListViewModel.INSTITUTIONID_FIELD] = md.InstitutionID;
                                    dr[IDBDetailListViewModel.INSTITUTIONNAME_FIELD] = md.InstitutionName;
                                    dr[IDBDetailListViewModel.TRADEID_FIELD] = md.TraderID;
                                    dr[IDBDetailListViewModel.TRADENAME_FIELD] = md.TraderName;
                                    // The creation time is the server time of the latest refresh,
                                    // not of the first appearance, because it is rewritten on each
                                    // snapshot.
                                    dr[IDBDetailListViewModel.CREATEIME_FIELD] = DateTimeEx.ServerTime.ToString();
                                    dr[IDBDetailListViewModel.TRADEDATE_FIELD] = md.MDEntryDate;
                                    string settleType;
                                    // The settlement date is computed from today's server date and
                                    // the entry's settlement type. The helper also returns the
                                    // settlement type string that is stored beside it.
                                    dr[IDBDetailListViewModel.SETTLDATE_FIELD] = CommonUtils.CalSettlDate(DateTimeEx.ServerTime.ToString("yyyyMMdd"), md.SettlType, out settleType);
                                    dr[IDBDetailListViewModel.SETTLTYPE_FIELD] = settleType;
                                    // The whole entry is kept serialized so its full details are
                                    // available later.
                                    dr[IDBDetailListViewModel.JSONINFO_FILED] = MsgHelper.Serializer<MarketDataSnapshotFullRefresh.GNoMDEntries>(md);
                                    dr[ISDELETE_FIELD] = "0";
                                    // TotalQty is the summed quantity of matching entries in this
                                    // snapshot.
                                    total += CommonUtils.ConvertToLong(md.MDEntrySize);
                                }
                            }
                        }
                    }
                }
                // Rows still marked "1" were not in this snapshot; they are collected first so
                // removal does not disturb the enumeration.
                DataRow[] drs = Datas.Select("isDelete = '1'");
                foreach (DataRow dr in drs)
                {
                    Datas.Rows.Remove(dr);
                }
                Datas.AcceptChanges();
                // Set after the sweep, so it reflects only the entries that are still shown.
                TotalQty = total;
            }
        }

        /// <summary>
        /// Returns false without side effects when TargetDatas is missing or the 10-row cap would
        /// be exceeded. Otherwise it returns true, even if some or all cancels fail.
        /// </summary>
        public bool Finish()
        {
            if (TargetDatas == null)
            {
                CustomMessageBox.Info("程序异常！", "添加代客IDB订单");
                return false;
            }
            if (TargetDatas != null)
            {
                // Checked rows are counted outside the lock, so a refresh between this count and
                // the copy below can change which rows are checked.
                int newRow = 0;
                foreach (DataRow dr in Datas.Rows)
                {
                    if ((bool)dr[IDBDetailListViewModel.ISCHECKED_FIELD])
                    {
                        newRow++;
                    }
                }
                // With 8 rows already in TargetDatas and 3 checked, 8 + 3 = 11 exceeds 10, so
                // nothing is added.
                if (TargetDatas.Rows.Count + newRow > 10)//目标订单数加上这次加的订单数大于10，则不允许
                {
                    CustomMessageBox.Info("添加数据超出10条限制，请检查", "添加代客IDB订单");
                    return false;
                }
            }
            lock (_datasLock)
            {
                DataRow[] drs = Datas.Select("IsChecked = true");
                if (drs != null && drs.Length > 0)
                {
                    foreach (DataRow dr in drs)//取消
                    {
                        string isCheckMDEntryID = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.MDENTRYID_FIELD]);
                        // Each checked entry is cancelled as a CROSS order, using a fresh ClOrdID
                        // and the entry's MDEntryID as OrderID.
                        FENRARA.Common.Model.TBook.OrderCancelRequest cancle = new FENRARA.Common.Model.TBook.OrderCancelRequest();
                        cancle.AlgoName = "CROSS";
                        cancle.ClOrdID = DataTimeSequence.Instance.GetId();
                        cancle.OrderID = isCheckMDEntryID;
                        BaseReplyPo orderCancel = TBookHandler.Instance.CancelOrder(cancle);
                        // A row is copied only when the cancel reply code is "0000"; failed
                        // cancels are skipped without a message and the row stays in this table.
                        if (orderCancel.Code == "0000")
                        {
                            DataRow drRow = TargetDatas.NewRow();
                            drRow["SourceTrader"] = "IDB";
                            drRow["counterpartyid"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.INSTITUTIONID_FIELD]);
                            drRow["counterpartyname"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.INSTITUTIONNAME_FIELD]);
                            drRow["counterpartysubid"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.TRADEID_FIELD]);
                            drRow["counterpartysubname"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.TRADENAME_FIELD]);
                            drRow["yield"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.LASTPRICE_FIELD]);
                            // The quantity is taken from LastQty, the converted entry size from
                            // the last refresh.
                            drRow["qty"] = CommonUtils.ConvertToLong(dr[IDBDetailListViewModel.LASTQTY_FIELD].ToString());
                            drRow["settltype"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.SETTLTYPE_FIELD]);
                            drRow["tradedate"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.TRADEDATE_FIELD]);
                            drRow["createdate"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.CREATEIME_FIELD]);

                            drRow["settldate"] = CommonUtils.ConvertToString(dr[IDBDetailListViewModel.SETTLDATE_FIELD]);
                            if (bookEditViewModel != null)
                            {
                                // The quantity just written to the new row is added to the booking
                                // totals before the row is appended.
                                long tempQty = CommonUtils.ConvertToLong(drRow["qty"] == null ? "0" : drRow["qty"].ToString());
                                if (IsSelf)
                                {
                                    bookEditViewModel.SelfQty += tempQty;
                                }
                                else
                                {
                                    bookEditViewModel.CounterPartQty += tempQty;
                                }
                            }
                            TargetDatas.Rows.Add(drRow);
                        }

                    }
                }
            }
            return true;
        }

        
    }
}

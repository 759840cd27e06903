/*
 * Loads a broker's executions for one security from the client API, page by page, into a DataTable
 * that the user checks rows in. Finish then copies the checked rows into a caller-supplied target
 * table. A row whose DCS execution id already exists in the target replaces that row's values; any
 * other checked row is appended. The optional book-edit view model's counterparty quantity is
 * adjusted by the change. The caller sets Broker, SecurityID, TargetDatas and optionally
 * bookEditViewModel before calling LoadBrokers and later Finish.
 */
using FENRARA.Common.Utils;
using System.Data;
using System.Data.OleDb;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

using System.Data;
using System.Windows;
using System.Windows.Controls;
using FENRARA.Common.Utils;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Api;
using FENRARA.Common.Model.BookManagement;
using Ats.Foundation.Message;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.Utils;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class BrokerDetailListViewModel : ViewModelBase
    {
        /// <summary>
        /// Destination table set by the caller; Finish writes to lowercase columns such as "qty",
        /// "edit_qty", "dcsexeid" and "createdateVis", so the table must already define them.
        /// </summary>
        public DataTable TargetDatas;

        private long _SelectedQty;

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs.
        /// </summary>
        public long SelectedQty
        {
            get { return _SelectedQty; }
            set
            {
                if (_SelectedQty != value)
                {
                    _SelectedQty = value;
                    OnPropertyChanged(nameof(SelectedQty));
                }
            }
        }
        private long _TotalQty;

        /// <summary>
        /// LoadBrokers adds one per loaded row, so this counts rows rather than summing quantities.
        /// </summary>
        public long TotalQty
        {
            get { return _TotalQty; }
            set
            {
                if (_TotalQty != value)
                {
                    _TotalQty = value;
                    OnPropertyChanged(nameof(TotalQty));
                }
            }
        }


        /// <summary>
        /// Optional; when set, Finish shifts its CounterPartQty by the quantity each checked row
        /// adds or replaces.
        /// </summary>
        public BookEditViewModel bookEditViewModel;

        /// <summary>
        /// Column names of Datas; the jsonInfo name is also used as a column name in TargetDatas.
        /// </summary>
        public const string ISCHECKED_FIELD = "IsChecked";
        public const string SOURCETRADER_FIELD = "SourceTrader";
        public const string EXECID_FIELD = "ExecID";
        public const string MATCHCODE_FIELD = "MatchCode";
        public const string LASTPRICE_FIELD = "LastPrice";
        public const string LEAVESQTY_FILED = "LeavesQty";
        public const string LASTQTY_FIELD = "LastQty";
        public const string MATCHQTY_FIELD = "MatchQty";
        public const string SETTLTYPE_FIELD = "SettlType";
        public const string COUNTERPARTY_FIELD = "CounterPart";
        public const string COUNTERPARTYID_FIELD = "CounterPartyID";
        public const string COUNTERPARTYSUBNAME_FIELD = "CounterPartSubName";
        public const string COUNTERPARTYSUBID_FIELD = "CounterPartSubID";
        public const string TRADEDATE_FIELD = "TradeDate";
        public const string SETTLDATE_FIELD = "settlDate";
        public const string CREATEDATE_FIELD = "createDate";
        public const string DCSEXECID_FIELD = "dcsExecID";
        public const string JSONINFO_FILED = "jsonInfo";

        public DataTable _datas;
        /// <summary>
        /// Built on first read with a fixed column set; PropertyChanged fires only at that
        /// creation. MatchQty is a string column while LastQty and LeavesQty are long, and Finish
        /// parses MatchQty back to a number.
        /// </summary>
        public DataTable Datas
        {
            get
            {
                if (_datas == null)
                {
                    _datas = new DataTable();
                    //是否选中
                    _datas.Columns.Add(ISCHECKED_FIELD, typeof(bool));
                    //交易所
                    _datas.Columns.Add(SOURCETRADER_FIELD, typeof(string));
                    //成交编号
                    _datas.Columns.Add(EXECID_FIELD, typeof(string));
                    //经纪商成交编号
                    _datas.Columns.Add(MATCHCODE_FIELD, typeof(string));
                    //收益率
                    _datas.Columns.Add(LASTPRICE_FIELD, typeof(string));
                    //成交量
                    _datas.Columns.Add(LASTQTY_FIELD, typeof(long));
                    //剩余数量
                    _datas.Columns.Add(LEAVESQTY_FILED, typeof(long));
                    //匹配数量
                    _datas.Columns.Add(MATCHQTY_FIELD, typeof(string));
                    //清算速度
                    _datas.Columns.Add(SETTLTYPE_FIELD, typeof(string));
                    //对手方Id
                    _datas.Columns.Add(COUNTERPARTYID_FIELD, typeof(string));
                    //对手方名称
                    _datas.Columns.Add(COUNTERPARTY_FIELD, typeof(string));
                    //对手方做市商交易员ID
                    _datas.Columns.Add(COUNTERPARTYSUBID_FIELD, typeof(string));
                    //对手方做市商交易员
                    _datas.Columns.Add(COUNTERPARTYSUBNAME_FIELD, typeof(string));
                    //交易日期
                    _datas.Columns.Add(TRADEDATE_FIELD, typeof(string));
                    //清算日期
                    _datas.Columns.Add(SETTLDATE_FIELD, typeof(string));
                    //交易时间
                    _datas.Columns.Add(CREATEDATE_FIELD, typeof(string));
                    //BOND-CSAC系统成交编号
                    _datas.Columns.Add(DCSEXECID_FIELD, typeof(string));
                    //DCS原始报文
                    _datas.Columns.Add(JSONINFO_FILED, typeof(string));
                    OnPropertyChanged(nameof(Datas));
                }
                return _datas;
            }
        }

        /// <summary>
        /// Broker and SecurityID become the venues and securityid filters of the query in
        /// LoadBrokers.
        /// </summary>
        public string Broker;
        public string SecurityID;
        public string Side;

        /// <summary>
        /// 获取经纪商订单
        /// </summary>            
        public BrokerDetailListViewModel()
        {
        }

        /// <summary>
        /// Runs the paged query on a worker thread; being async void, callers cannot await it, and
        /// any exception is caught and logged inside. Pages start at 0 with 1000 rows each, and the
        /// loop stops on a null reply, null data, or a page shorter than 1000. For example, 2500
        /// records give pages 0, 1 and 2 with 1000, 1000 and 500 rows. Exactly 1000 records cost
        /// one more request that returns an empty page.
        /// </summary>
        public async void LoadBrokers()
        {
            await Task.Run(() =>
            {
                try
                {
                    SorExecAckQueryParas paras = new SorExecAckQueryParas();
                    int pageNumber = 0;
                    paras.pageSize = 1000;
                    paras.venues = Broker;
                    paras.securityid = SecurityID;
                    bool isContinued_flag = true;
                    while (isContinued_flag)
                    {
                        paras.pageNum = pageNumber;
                        var reply = Common.Api.ClientApi.Instance.SorExecAckQuery(paras);
                        if (reply == null)
                        {
                            isContinued_flag = false;
                            break;
                        }

                        if (reply != null && reply.datas != null)
                        {
                            if (reply != null && reply.datas != null && reply.datas.Count > 0)
                            {
                                // Rows are added through the dispatcher because Datas is used by
                                // the UI thread; BeginInvoke only queues the work, so rows can
                                // appear after LoadBrokers has finished looping.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    foreach (var item in reply.datas)
                                    {
                                        var dr = Datas.NewRow();
                                        // Rows start unchecked; Finish only copies rows the user
                                        // has checked.
                                        dr[ISCHECKED_FIELD] = false;
                                        dr[SOURCETRADER_FIELD] = item.Venues;//交易所
                                        dr[EXECID_FIELD] = item.OrderID;//成交编号
                                        dr[MATCHCODE_FIELD] = item.BrokerExecID;//经纪商成交编号
                                        dr[LASTPRICE_FIELD] = item.LastPx;//收益率
                                        dr[LASTQTY_FIELD] = CommonUtils.ConvertToLong(item.LastQty);//成交量
                                        dr[LEAVESQTY_FILED] = CommonUtils.ConvertToLong(item.LeavesQty);//剩余数量
                                        // The match quantity defaults to the remaining quantity,
                                        // and Finish uses it as the quantity to add to the target.
                                        dr[MATCHQTY_FIELD] = CommonUtils.ConvertToLong(item.LeavesQty).ToString();//匹配数量
                                        dr[SETTLTYPE_FIELD] = item.SettlType; //清算速度           

                                        dr[COUNTERPARTYID_FIELD] = item.CounterPartyID;
                                        dr[COUNTERPARTY_FIELD] = item.CounterPartyName;
                                        dr[COUNTERPARTYSUBID_FIELD] = item.CounterPartySubID;
                                        dr[COUNTERPARTYSUBNAME_FIELD] = item.CounterPartySubName;
                                        dr[TRADEDATE_FIELD] = item.TradeDate;
                                        dr[SETTLDATE_FIELD] = item.SettlDate;
                                        dr[CREATEDATE_FIELD] = item.TransactTime;
                                        dr[DCSEXECID_FIELD] = item.DcsexecID;
                                        // The whole item is kept as serialized text so Finish can
                                        // carry it into the target's jsonInfo column.
                                        dr[JSONINFO_FILED] = Ats.Foundation.Message.MsgHelper.Serializer(item);
                                        this.Datas.Rows.Add(dr);
                                        TotalQty++;
                                    }
                                }));
                            }
                            if (reply.datas.Count < paras.pageSize)
                            {
                                isContinued_flag = false;
                            }
                            else
                            {
                                pageNumber++;
                            }
                        }
                        else
                        {
                            isContinued_flag = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error("LoadBrokers", ex);
                }
            });
        }

        /// <summary>
        /// 确认添加
        /// </summary>
        public bool Finish()
        {
            // Without a target table, a message is shown and nothing is copied.
            if (TargetDatas == null)
            {
                CustomMessageBox.Info("程序异常！", "添加代客IDB订单", null);
                return false;
            }
            if (TargetDatas != null)
            {
                // The limit counts every checked row, including ones that will merge into an
                // existing target row. For example, 8 target rows plus 3 checked rows gives 11 and
                // is rejected even if one would merge.
                int count = 0;
                foreach (DataRow row in Datas.Rows)
                {
                    if ((bool)row[ISCHECKED_FIELD])
                    {
                        count++;
                    }
                }
                if (TargetDatas.Rows.Count + count > 10)
                {
                    CustomMessageBox.Info("添加数据超出10条限制，请检查", "添加经纪商成交单", null);
                    return false;
                }
            }

            foreach (DataRow dr in Datas.Rows)
            {
                if ((bool)dr[ISCHECKED_FIELD])
                {
                    // Finds target rows with the same DCS execution id; single quotes are doubled
                    // because DataTable.Select takes a filter expression with quoted string
                    // literals.
                    DataRow[] drr = TargetDatas.Select(string.Format("{0} = '{1}'", "dcsexeid", Convert.ToString(dr[DCSEXECID_FIELD]).Replace("'", "''")));
                    // Logs every column value of the checked row.
                    for (int i = 0; i < dr.ItemArray.Length; i++)
                    {
                        LogHelper.Info(string.Format("{0}", dr[i]));
                    }
                    if (drr != null && drr.Length > 0)
                    {
                        // Only the first matching target row is updated.
                        DataRow dataRow = drr[0];
                        dataRow[SOURCETRADER_FIELD] = dr[SOURCETRADER_FIELD];
                        dataRow["counterpartyid"] = dr[COUNTERPARTYID_FIELD];
                        dataRow["counterpartyname"] = dr[COUNTERPARTY_FIELD];
                        dataRow["counterpartysubid"] = dr[COUNTERPARTYSUBID_FIELD];
                        dataRow["counterpartysubname"] = dr[COUNTERPARTYSUBNAME_FIELD];
                        dataRow["yield"] = dr[LASTPRICE_FIELD];
                        // The old qty is read before it is overwritten so CounterPartQty can be
                        // corrected below.
                        var oldqty = CommonUtils.ConvertToLong(dataRow["qty"].ToString());
                        var editQty = CommonUtils.ConvertToLong(dataRow["edit_qty"].ToString());

                        var newQty = CommonUtils.ConvertToLong(dr[MATCHQTY_FIELD].ToString());
                        // The new quantity is edit_qty plus the match quantity, replacing the old
                        // qty. For example, qty 300, edit_qty 200 and match 500 give qty 700.
                        dataRow["qty"] = (editQty + newQty).ToString();
                        dataRow["settltype"] = dr[SETTLTYPE_FIELD];
                        dataRow["tradedate"] = dr[TRADEDATE_FIELD];
                        dataRow["settldate"] = dr[SETTLDATE_FIELD];
                        dataRow["dcsexeid"] = dr[DCSEXECID_FIELD];
                        dataRow[JSONINFO_FILED] = dr[JSONINFO_FILED];
                        dataRow["BrokerExecId"] = dr[MATCHCODE_FIELD];
                        dataRow["createdate"] = dr[CREATEDATE_FIELD];

                        // createdateVis is "0" when the row's create time falls on today's local
                        // date and "1" otherwise.
                        string createdDate = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(dataRow["createdate"])).ToString("yyyy-MM-dd");
                        string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                        if (createdDate.Equals(nowDate))
                        {
                            dataRow["createdateVis"] = "0";
                        }
                        else
                        {
                            dataRow["createdateVis"] = "1";
                        }

                        if (bookEditViewModel != null)
                        {
                            // Removes the old qty and adds the new one; with the numbers above,
                            // CounterPartQty changes by 700 - 300 = +400.
                            bookEditViewModel.CounterPartQty -= oldqty;
                            bookEditViewModel.CounterPartQty += (editQty + newQty);
                        }
                    }
                    else
                    {
                        // No existing row has this DCS execution id, so a new target row is built
                        // from the checked row.
                        DataRow dataRow = TargetDatas.NewRow();
                        dataRow[SOURCETRADER_FIELD] = dr[SOURCETRADER_FIELD];
                        dataRow["counterpartyid"] = dr[COUNTERPARTYID_FIELD];
                        dataRow["counterpartyname"] = dr[COUNTERPARTY_FIELD];
                        dataRow["counterpartysubid"] = dr[COUNTERPARTYSUBID_FIELD];
                        dataRow["counterpartysubname"] = dr[COUNTERPARTYSUBNAME_FIELD];
                        dataRow["yield"] = dr[LASTPRICE_FIELD];
                        dataRow["qty"] = dr[MATCHQTY_FIELD];
                        dataRow["settltype"] = dr[SETTLTYPE_FIELD];
                        dataRow["tradedate"] = dr[TRADEDATE_FIELD];
                        dataRow["settldate"] = dr[SETTLDATE_FIELD];
                        dataRow["dcsexeid"] = dr[DCSEXECID_FIELD];
                        dataRow[JSONINFO_FILED] = dr[JSONINFO_FILED];
                        dataRow["BrokerExecId"] = dr[MATCHCODE_FIELD];
                        dataRow["createdate"] = dr[CREATEDATE_FIELD];

                        string createdDate = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(dataRow["createdate"])).ToString("yyyy-MM-dd");
                        string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                        if (createdDate.Equals(nowDate))
                        {
                            dataRow["createdateVis"] = "0";
                        }
                        else
                        {
                            dataRow["createdateVis"] = "1";
                        }

                        if (bookEditViewModel != null)
                        {
                            // The new row's qty is the match quantity copied as text, parsed back
                            // to a number here.
                            long qty = CommonUtils.ConvertToLong(dataRow["qty"] == null ? "0" : dataRow["qty"].ToString());
                            bookEditViewModel.CounterPartQty += qty;
                        }

                        TargetDatas.Rows.Add(dataRow);
                    }
                }
            }
            // Marks every row in the target as unchanged, so rows added or edited here no longer
            // report an Added or Modified RowState.
            TargetDatas.AcceptChanges();
            // Returns true even when no row was checked.
            return true;
        }
    }
}

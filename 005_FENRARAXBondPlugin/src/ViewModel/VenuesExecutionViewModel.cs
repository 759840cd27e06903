/*
 * Keeps a table of venue execution reports and shows it through a sorted, filtered DataView, along
 * with counts per status and a list of dealers. Init loads the current server day's orders page by
 * page on a worker thread and then subscribes to pushed ExecutionReports. Pushed reports go
 * through a queue into UpdateVenueOrder, which merges them into the table by the OrderID+ClOrdID
 * key. Search text, filter-dialog selections and checked dealers are combined into the view's
 * RowFilter, and the status counts are recomputed after every filter or data change. The row
 * commands take the selected row and either send an inner order request on the thread pool or open
 * an entry or detail view.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Handler.HcIty;

namespace FENRARA.XBond.Plugin.ViewModel
{
	/// <summary>
	/// 交易所成交记录ViewModel
	/// </summary>
	public class VenuesExecutionViewModel : ViewModelBase
	{
		/// <summary>
		/// Module code passed to CheckPermission in SetBtnVisibility, together with the permission
		/// code that the venue maps to.
		/// </summary>
		private readonly string MODULEID = "4010";
		private readonly string TP_ACTIONID = "200201";
		private readonly string GJ_ACTIONID = "200202";
		private readonly string PINAN_ACTIONID = "200203";
		private readonly string XT_ACTIONID = "200204";
		private readonly string ZC_ACTIONID = "200205";
		/// <summary>
		/// Control passed to Init. The deal and cancel actions search it for the grid named
		/// dg_VenuesExecution, and a clear push passes it back into Init.
		/// </summary>
		private System.Windows.Controls.UserControl _myOwn;

		/// <summary>
		/// Each constant names a column of VenuesExecutionDT. The filter strings below spell
		/// several of these names as literal text (Venues, Status, IsOCO, LastOperator, SecurityID,
		/// PartySubID), so changing a value here also means changing those strings.
		/// </summary>
		public const string ID 					= "Id";

		public const string ClORDID		 		= "ClOrdID";
		
		public const string ORDER_ID 			= "OrderId";

		public const string NO_FIELD			= "No";

		public const string STATUS_FIELD	 	= "Status";

		public const string VENUES_FIELD	 	= "Venues";

		public const string FIRMFLAG_FIELD	 	= "FirmFlag";

		public const string ISOCO_FIELD	 		= "IsOCO";

		public const string SIDE_FIELD	 		= "Side";

		public const string SECURITYID_FIELD	= "SecurityID";

		public const string SYMBOL_FIELD	 	= "Symbol";

		public const string PX_FIELD	 		= "Px";

		public const string QTY_FIELD	 		= "Qty";

		/// <summary>
		/// LeavesQty and LastQty are stored as separate long columns. DataRowToExecutionReport
		/// chooses between LastQty and Qty for some statuses.
		/// </summary>
		public const string QTY__PARTY_FIELD 	= "LeavesQty";
		public const string LASTQTY__PARTY_FIELD = "LastQty";

		public const string SETTLTYPE_FIELD 	= "SettlType";

		public const string PARTYSUBID_FIELD	= "PartySubID";

		public const string STCCODE_FIELD	 	= "STCCode";

		public const string QUOTETIME_FIELD	 	= "QuoteTime";

		public const string LASTOPERATOR_FIELD 	= "LastOperator";

		public const string OPERATIONTIME_FIELD = "OperationTime";

		public const string BUTTON_STATUS		= "ButtonStatus";

		public const string BUTTON_STATUS_POINT	= "PointButtonStatus";

		public const string FAIL_REASON			= "FailReason";

		public const string DEAL_STATUS_SORT	= "DealStatusSort";

		public const string COUNTERPARTYNAME 	= "CounterPartyName";
		public const string COUNTERPARTYSUBNAME = "CounterPartySubName";
		public const string LAST_PX	 			= "LastPx";
		public const string REMAINING_TIME_FIELD= "RemainingTime";
		public const string NONFIRM_TIME_FIELD	= "NonfirmTime";
		public const string TIME_IN_FORCE 		= "TimeInForce";
		public const string REMIAN_TIME_VISIBILITY = "RemainTimeVisibility";
		public const string IOC_TIME_OUT 		= "IocTimeOut";
		public const string INFO3 				= "Info3";
		public const string BOND_INFO 			= "BondInfo";
		public const string SIDE_BRUSH 			= "SideBrush";
		
		public const string ORDER_PREFIX 		= "OrderPrefix";
		
		public const string ORDER_SUFFIX 		= "OrderSuffix";

        public const string SETTLEDATE_FIELD = "SettlDate";
        private ObservableCollection<TDealer> _userDatas;
		/// <summary>
		/// Created on first read with a single entry whose Name is empty. Clear removes only named
		/// dealers, so that unnamed entry stays for the life of the view model.
		/// </summary>
		public ObservableCollection<TDealer> UserDatas
		{
			get
			{
				if (_userDatas == null)
				{
					_userDatas = new ObservableCollection<TDealer>();
					TDealer td = new TDealer();
					td.Name = string.Empty;
					_userDatas.Add(td);
				}
				return _userDatas;
			}
		}
		/// <summary>
		/// Joins the names of checked dealers with commas and drops the trailing comma; for
		/// example, checked "a" and "b" give "a,b", and no checks give "". Assigning the result to
		/// SelectedUser refilters the view and re-syncs every checkbox.
		/// </summary>
		public void OnCheckChange()
		{
				var l = _userDatas.Where(b => b.IsCheck);
				var listKeys = new StringBuilder();
				foreach (TDealer tdb in l)
				{
					listKeys.Append(tdb.Name+",");
				}
				string s = listKeys == null ? string.Empty : listKeys.ToString();
				SelectedUser = s.Length>0?s.Substring(0, s.Length - 1):s;
		}
		
		private string _selectedUser;
		/// <summary>
		/// Holds the comma-separated dealer names that FilterOrderData turns into PartySubID
		/// conditions.
		/// </summary>
		public string SelectedUser
		{
			get
			{
				return _selectedUser;
			}
			set
			{
				_selectedUser = value;
				OnPropertyChanged("SelectedUser");
				// Filtering runs before the checkboxes are synced; the filter reads _selectedUser,
				// which is already set at this point.
				FilterOrderData();
				if (string.IsNullOrEmpty(value))
				{
					foreach (TDealer user in _userDatas)
					{
						user.IsCheck = false;
					}
				}
				else
				{
					// Contains on the split array compares exactly and is case-sensitive.
					// AddOrUpdateDealer, by contrast, matches names without regard to case.
					string[] sUser = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					foreach (TDealer user in _userDatas)
					{
						if (!sUser.Contains(user.Name))
						{
							user.IsCheck = false;
						}
						else
						{
							user.IsCheck = true;
						}
					}
				}
			}
		}
		/// <summary>
		/// This count and the three below are written only by ComputeOrderByStatus. They reflect
		/// the rows visible through the current RowFilter, not the whole table.
		/// </summary>
		private decimal _totalOrder;
		
		public decimal TotalOrder
		{
			get
			{
				return _totalOrder;
			}
			set
			{
				_totalOrder = value;
				OnPropertyChanged("TotalOrder");
			}
		}
		private decimal _waitDealOrder;
		
		public decimal WaitDealOrder
		{
			get
			{
				return _waitDealOrder;
			}
			set
			{
				_waitDealOrder = value;
				OnPropertyChanged("WaitDealOrder");
			}
		}
		private decimal _dealingOrder;
		
		public decimal DealingOrder
		{
			get
			{
				return _dealingOrder;
			}
			set
			{
				_dealingOrder = value;
				OnPropertyChanged("DealingOrder");
			}
		}
		private decimal _waitCancelOrder;
		
		public decimal WaitCancelOrder
		{
				get
				{
					return _waitCancelOrder;
				}
				set
				{
					_waitCancelOrder = value;
					OnPropertyChanged("WaitCancelOrder");
				}
		}
		private string _searchText = string.Empty;
		/// <summary>
		/// Refilters only when the text actually changes. It starts as an empty string, which adds
		/// no SecurityID condition.
		/// </summary>
		public string SearchText
		{
			get
			{
				return _searchText;
			}
			set
			{
				if (_searchText!=value)
				{
					_searchText = value;
					OnPropertyChanged("SearchText");
					FilterOrderData();
				}
			}
		}
		/// <summary>
		/// Guards only the lazy creation of the table and the view. Row changes and filtering use
		/// lockObj_MyExecutions instead.
		/// </summary>
		private object lockObject = new object();
		
		private DataTable _VenuesExecutionDT;

		
		/// <summary>
		/// The columns are created once, on first access. Values assigned to a row are converted to
		/// the column type: No is int, Px is decimal, Qty, LeavesQty and LastQty are long, and
		/// SideBrush holds a SolidColorBrush.
		/// </summary>
		public DataTable VenuesExecutionDT
		{
			get
			{
				lock (lockObject)
				{
					if (null == _VenuesExecutionDT)
					{
						_VenuesExecutionDT = new DataTable();
						_VenuesExecutionDT.Columns.Add(ID,typeof(string));
						_VenuesExecutionDT.Columns.Add(ORDER_ID,typeof(string));
						_VenuesExecutionDT.Columns.Add(NO_FIELD,typeof(int));
						_VenuesExecutionDT.Columns.Add(STATUS_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(VENUES_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(FIRMFLAG_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(ISOCO_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(SIDE_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(SECURITYID_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(SYMBOL_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(PX_FIELD,typeof(decimal));
						_VenuesExecutionDT.Columns.Add(QTY_FIELD,typeof(long));
						_VenuesExecutionDT.Columns.Add(QTY__PARTY_FIELD, typeof(long));
						_VenuesExecutionDT.Columns.Add(LASTQTY__PARTY_FIELD, typeof(long));
						_VenuesExecutionDT.Columns.Add(SETTLTYPE_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(PARTYSUBID_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(STCCODE_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(QUOTETIME_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(LASTOPERATOR_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(OPERATIONTIME_FIELD, typeof(string));
						_VenuesExecutionDT.Columns.Add(ClORDID, typeof(string));
						_VenuesExecutionDT.Columns.Add(BUTTON_STATUS, typeof(string));
						_VenuesExecutionDT.Columns.Add(BUTTON_STATUS_POINT, typeof(string));
						_VenuesExecutionDT.Columns.Add(FAIL_REASON, typeof(string));
						_VenuesExecutionDT.Columns.Add(COUNTERPARTYSUBNAME, typeof(string));
						_VenuesExecutionDT.Columns.Add(COUNTERPARTYNAME, typeof(string));
						_VenuesExecutionDT.Columns.Add(DEAL_STATUS_SORT, typeof(string));
						_VenuesExecutionDT.Columns.Add(LAST_PX, typeof(string));
						_VenuesExecutionDT.Columns.Add(NONFIRM_TIME_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(REMAINING_TIME_FIELD,typeof(string));
						_VenuesExecutionDT.Columns.Add(TIME_IN_FORCE,typeof(string));
						_VenuesExecutionDT.Columns.Add(REMIAN_TIME_VISIBILITY, typeof(string));
						_VenuesExecutionDT.Columns.Add(IOC_TIME_OUT, typeof(string));
						_VenuesExecutionDT.Columns.Add(INFO3, typeof(string));
						_VenuesExecutionDT.Columns.Add(BOND_INFO, typeof(string));
						_VenuesExecutionDT.Columns.Add(ORDER_PREFIX, typeof(string));
						_VenuesExecutionDT.Columns.Add(ORDER_SUFFIX, typeof(string));
						_VenuesExecutionDT.Columns.Add(SETTLEDATE_FIELD, typeof(string));
						_VenuesExecutionDT.Columns.Add(SIDE_BRUSH, typeof(SolidColorBrush));

						//指定ID为主键
						_VenuesExecutionDT.PrimaryKey = new DataColumn[] { _VenuesExecutionDT.Columns[ID] };
					}
				}
				return _VenuesExecutionDT;
			}
		}
		private DataView _VenuesExecutionDV;
		/// <summary>
		/// Created on first read over VenuesExecutionDT and sorted by No ascending. Rows with
		/// DBNull in No sort ahead of numbered rows.
		/// </summary>
		public DataView VenuesExecutionDV
		{
			get
			{
				lock (lockObject)
				{
					if (null == _VenuesExecutionDV)
					{
						_VenuesExecutionDV = new DataView(VenuesExecutionDT);
						_VenuesExecutionDV.Sort = string.Format("{0}", "No ASC");
						OnPropertyChanged("VenuesExecutionDV");
					}
					return _VenuesExecutionDV;
				}
			}
		}
		/// <summary>
		/// Holds the conditions from the filter dialog, rebuilt by ProcessMyOrdersFilterCondition.
		/// FilterOrderData ANDs it with the search-text and dealer conditions.
		/// </summary>
		StringBuilder filter_VenuesExe = new StringBuilder();
        private CollectionViewSource filteredMarketExecutions = new CollectionViewSource();
		public VenuesExecutionViewModel()
		{
			// Reads VenuesExecutionDV, which creates the table and view. Binding collection
			// changes are synchronized on LockObj_MyExecutions, the same lock that row updates
			// take.
			BindingOperations.EnableCollectionSynchronization(VenuesExecutionDV, LockObj_MyExecutions);
		}
		
		/// <summary>
		/// Runs on the finalizer thread, so Clear is posted to the dispatcher and runs later on the
		/// UI thread. Nothing is done when no Application exists.
		/// </summary>
		~VenuesExecutionViewModel()
		{
			if(Application.Current != null)
			{
			    Application.Current.Dispatcher.BeginInvoke(new Action(() => { Clear(); }));
			}
		}

		/// <summary>
		/// Exposed as LockObj_MyExecutions. Row writers and FilterOrderData take it, and the
		/// constructor registers it for binding synchronization.
		/// </summary>
		object lockObj_MyExecutions = new object();
		
		/// <summary>
		/// Expects the keys Venues, Status and MyOperation, with IsOCO optional; a missing required
		/// key throws KeyNotFoundException. Each list is enumerated as ListBoxItem. Items within a
		/// group are ORed and wrapped in parentheses, and the groups are joined with and. For
		/// example, venues 中诚 and 国际 plus one status S give "(Venues = 'CCTB' or Venues = 'CNEX')
		/// and (Status = 'S')".
		/// </summary>
		public void ProcessMyOrdersFilterCondition( Dictionary<string, IList> filterDic)

		{
			// Empties the previous dialog conditions so each call rebuilds them from scratch.
			filter_VenuesExe.Remove(0, filter_VenuesExe.Length);

			//交易平台
            IList inters = filterDic[VENUES_FIELD];
            StringBuilder sbInters = new StringBuilder();
            if (inters.Count > 0)
            {
                foreach (ListBoxItem item in inters)
                {
                    // The "全部" item is skipped. Selecting only that item leaves the group empty,
                    // so no venue condition is added.
                    if (item.Content.ToString()=="全部")
                        continue;
                    if (sbInters.Length > 0)
                    {
                        sbInters.Append(" or ");
                    }
                    // Maps each display label to the venue code stored in the Venues column. A
                    // label outside these five cases appends no condition.
                    switch (item.Content.ToString())
                    {
                        case "中诚":
                            sbInters.Append("Venues = 'CCTB'");
                            break;
                        case "国际":
                            sbInters.Append("Venues = 'CNEX'");
                            break;
                        case "信唐":
                            sbInters.Append("Venues = 'CTTJ'");
                            break;
                        case "国利":
	                        sbInters.Append("Venues = 'TPSC'");
	                        break;
                        case "平安":
	                        sbInters.Append("Venues = 'PTCN'");
	                        break;
                    }
                }
            }

            if (sbInters.Length > 0)
            {
                filter_VenuesExe.Append(string.Format("({0})", sbInters));
            }
          
            //状态
            IList statusDic = filterDic[STATUS_FIELD];
            StringBuilder sbStauts = new StringBuilder();
            if (statusDic.Count > 0)
            {
                foreach (ListBoxItem item in statusDic)
                {
                    if (item.Content.ToString() == "全部")
                        continue;

                    if (sbStauts.Length > 0)
                    {
                        sbStauts.Append(" or ");
                    }

                    // Uses the label text itself as the Status value. It is escaped so that an
                    // apostrophe cannot end the quoted literal.
                    sbStauts.Append("Status = '" + EscapeFilterValue(item.Content.ToString()) + "'");
                }
            }

            if (sbStauts.Length > 0)
            {
                if (filter_VenuesExe.Length > 0)
                {
                    filter_VenuesExe.Append(" and ");
                }
                filter_VenuesExe.Append(string.Format("({0})", sbStauts));
            }
            
            //Firm/非Firm
            if (filterDic.ContainsKey(ISOCO_FIELD))
            {
	            IList othersDic = filterDic[ISOCO_FIELD];
	            StringBuilder sbOthers = new StringBuilder();
	            if (othersDic.Count > 0)
	            {
	                foreach (ListBoxItem item in othersDic)
	                {
	                    if (item.Content.ToString() == "全部")
	                        continue;
	
	                    if (sbOthers.Length > 0)
	                    {
	                        sbOthers.Append(" or ");
	                    }
	
	                    switch (item.Content.ToString())
	                    {
	                        case "独家Firm":
	                            sbOthers.Append("IsOCO = '1'");
	                            break;
	                        case "非独家Firm":
	                            sbOthers.Append("IsOCO = '0'");
	                            break;
	                    }
	                }
	            }
	            if (sbOthers.Length > 0)
	            {
	                if (filter_VenuesExe.Length > 0)
	                {
	                    filter_VenuesExe.Append(" and ");
	                }
	                filter_VenuesExe.Append(string.Format("({0})", sbOthers));
	            }
            }
            
            //仅我的操作
            IList filler_MyOpeType = filterDic["MyOperation"];
            StringBuilder sbFiller_MyOpeType = new StringBuilder();
            if (filler_MyOpeType.Count > 0)
            {
                // Unlike the other groups, "全部" here empties this group and stops the loop, so any
                // other items selected with it are dropped.
                foreach (ListBoxItem item in filler_MyOpeType)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        sbFiller_MyOpeType.Clear();
                        break;
                    }

                    if (sbFiller_MyOpeType.Length > 0)
                    {
                        sbFiller_MyOpeType.Append(" or ");
                    }

                    switch (item.Content.ToString())
                    {
                        case "我的":
                            // 我的 matches rows whose LastOperator equals the current user's full
                            // name. 未指定 matches an empty LastOperator; the row writers store an
                            // empty string, not DBNull, when UpdateUser is missing.
                            sbFiller_MyOpeType.Append("LastOperator = '" + EscapeFilterValue(FENRARA.Frame.Utils.LocalEnv.UserInfo.FullName) + "'");
                            break;
                        case "未指定":
                            sbFiller_MyOpeType.Append("LastOperator = '" + string.Empty + "'");
                            break;
                    }
                }
            }

            if (sbFiller_MyOpeType.Length > 0)
            {
                if (filter_VenuesExe.Length > 0)
                {
                    filter_VenuesExe.Append(" and ");
                }
                filter_VenuesExe.Append(string.Format("({0})", sbFiller_MyOpeType));
            }
            
			
			FilterOrderData();
		}
		
		/// <summary>
		/// 按状态统计委托数量
		/// </summary>
		private void ComputeOrderByStatus()
		{
			int countTotal=0;
			int countWaitDeal = 0;
			int countDealing = 0;
			int countWaitCancel = 0;
			foreach (DataRowView dr in VenuesExecutionDV)
			{
				countTotal++;
				var status = dr[STATUS_FIELD] as string;
				if (status.Equals("待处理") || status.Equals("0"))
				{
					countWaitDeal++;
				}
				else if (status.Equals("处理中") || status.Equals("3"))
				{
					countDealing++;
				}
				else if (status.Equals("待撤销") || status.Equals("6"))
				{
					countWaitCancel++;
				}
			}
			TotalOrder = countTotal ;
			WaitDealOrder = countWaitDeal;
			DealingOrder = countDealing;
			WaitCancelOrder = countWaitCancel;
		}
		
		/// <summary>
		/// 过滤表达式中的字符串值转义
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			return value == null ? string.Empty : value.Replace("'", "''");
		}
		
		/// <summary>
		/// like表达式中的字符串值转义
		/// </summary>
		private static string EscapeLikeValue(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in EscapeFilterValue(value))
			{
				if (c == '[' || c == ']' || c == '*' || c == '%')
				{
					sb.Append('[').Append(c).Append(']');
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// 条件过滤
		/// </summary>
		private void FilterOrderData()
		{
			StringBuilder filter = new StringBuilder();
			if (SearchText.Length > 0)
			{
    			filter.Append("SecurityID like '%"+EscapeLikeValue(SearchText)+"%'");
			}
			if (filter_VenuesExe.Length > 0)
			{
				if (filter.Length > 0)
				{
				    filter.Append(" and ");
				}
				filter.Append(filter_VenuesExe);
			}
			if (_selectedUser != null && !string.IsNullOrEmpty(_selectedUser))
			{
				if (filter.Length > 0)
				{
				    filter.Append(" and ");
				}
				
				String[] sPartySubID = _selectedUser.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				filter.Append(" (");
			    StringBuilder sbFiller =new StringBuilder();
    			foreach (string userName in sPartySubID)
				{
				    sbFiller.Append("PartySubID = '" + EscapeFilterValue(userName) + "' or ");
				}
				string sFiller = sbFiller.ToString() ;
				// Every name is appended with a trailing "or ", and Substring drops the last three
				// characters so the final "or " is removed.
				filter.Append(sFiller.Substring(0,sFiller.Length-3)+")");
			}
			// The filter is set and the counts are taken under the same lock the row writers hold,
			// so the counts match the filtered rows at that moment.
			lock (LockObj_MyExecutions)
			{
				VenuesExecutionDV.RowFilter = filter.ToString();
			
				ComputeOrderByStatus();
			}
		}
		public CollectionViewSource FilteredMarketExecutions
		{
			get { return filteredMarketExecutions; }
			set
			{
				filteredMarketExecutions = value;
			}
		}
		
		/// <summary>
		/// Adds 4000 identical rows keyed ID:0 to ID:3999, with No running from 0 to 3999. Running
		/// it while those Ids are already present throws on the primary key.
		/// </summary>
		private void GenterateData()
		{
			for(int i=0;i<4000;i++)
			{
				DataRow dr = VenuesExecutionDT.NewRow();
				dr[ID] = "ID:"+i.ToString();
				dr[NO_FIELD] = i;
				dr[STATUS_FIELD] = "已成交";
				dr[VENUES_FIELD] = "CNEX";
				dr[FIRMFLAG_FIELD] = "0";
				dr[ISOCO_FIELD] = "1";
				dr[SIDE_FIELD] = "1";
				dr[SECURITYID_FIELD] = "180024.IB";
				dr[SYMBOL_FIELD] = "18国债24";
				dr[PX_FIELD] = 3.19;
				dr[QTY_FIELD] = 4000;
				dr[SETTLTYPE_FIELD] = "1";
				dr[PARTYSUBID_FIELD] = "demo";
				dr[STCCODE_FIELD] = "STC040201";
				dr[LASTOPERATOR_FIELD] = "09:50:00";
				dr[QUOTETIME_FIELD] = "";
				dr[OPERATIONTIME_FIELD] = "";
				dr[DEAL_STATUS_SORT] = "1";
				VenuesExecutionDT.Rows.Add(dr);
			}
		}
		
		#region 初始化
		
		public object LockObj_MyExecutions
		{
			get
			{
				return lockObj_MyExecutions;
			}
		}
		
		/// <summary>
		/// Queue whose worker calls UpdateVenueOrder for each pushed report; OnOrder feeds it. It
		/// is null after Clear until Init runs again.
		/// </summary>
		AsyncThreadQueue<ExecutionReport> _orderTask;
		/// <summary>
		/// Registers the clear callback, creates the queue or empties an existing one, and then
		/// starts the history load. The queue must exist before InitData subscribes OnOrder,
		/// because OnOrder enqueues into it.
		/// </summary>
		public void Init(UserControl owe )
		{
			_myOwn = owe;
			BaseHandler.Instance.Init(Instance_OnClear);
			if (_orderTask == null)
			{
				_orderTask = new AsyncThreadQueue<ExecutionReport>(UpdateVenueOrder);
			}
			else
			{
				_orderTask.Clear();
			}
			InitData();
		}

		/// <summary>
		/// Acts only when IsClear is "Y". On the UI thread it clears everything and re-runs Init
		/// with the same control, which reloads the day's orders.
		/// </summary>
		void Instance_OnClear(ClearPo obj)
		{
			LogHandler.Info("VenuesExecutionViewModel Clear");
			if (obj != null && "Y".Equals(obj.IsClear))
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() => {Clear();Init(_myOwn);}));
				
			}
		}

		/// <summary>
		/// Unsubscribes first so no new reports arrive during teardown, empties the table under the
		/// row lock, and disposes the queue. It also removes named dealers and resets SelectedUser,
		/// which unchecks the remaining entry and refilters. SearchText and the dialog conditions
		/// are kept.
		/// </summary>
		public void Clear()
		{
			InnerHandler.Instance.UnSubscribeOrder(OnOrder);
			lock (LockObj_MyExecutions)
			{

				if(_VenuesExecutionDT != null)
				{
			   		_VenuesExecutionDT.Clear();
			   	}
		   	}
			if(_orderTask != null)
			{
				_orderTask.Dispose();
				_orderTask = null;
			}
			if (UserDatas != null)
			{
				// Named dealers are collected first and removed afterwards, because removing from
				// an ObservableCollection while enumerating it throws InvalidOperationException.
				List<TDealer> dels = new List<TDealer>();
				foreach (TDealer td in UserDatas)
				{
					if (!string.IsNullOrEmpty(td.Name))
					{
						dels.Add(td);
					}
				}
				if (dels.Count > 0)
				{
					foreach (TDealer td in dels)
					{
						UserDatas.Remove(td);
					}
				}
			}
			SelectedUser = string.Empty;
		}
		
		/// <summary>
		/// On a pool thread, queries the current server date up to the next day, 2000 orders per
		/// page starting at page 0. Paging stops on a null result or a short page; for example,
		/// 4500 orders arrive as pages of 2000, 2000 and 500, and the short third page ends the
		/// loop.
		/// </summary>
		void InitData()
		{
			ThreadPool.QueueUserWorkItem(delegate(object o)
			                             {
			                             	try
			                             	{
			                             		QueryOrderReq req = new QueryOrderReq();
					                             var beginTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
					                             req.dealTimeBegin = beginTime;
					                             req.dealTimeEnd = DateTimeEx.ServerTime.AddDays(1).ToString("yyyy-MM-dd");
					                             int pageNum = 0;
					                             req.pageSize = 2000;
					                             var isError = true;
					                             while (isError)
					                             {
					                             	req.pageNum = pageNum;
					                             	var lstDeals = InnerHandler.Instance.QueryInnerOrderForInner(req);
					                             	if (lstDeals == null)
					                             	{
					                             		isError = false;
					                             		break;
					                             	}
					                             	
													// Each page is written into the table on this worker
													// thread.
													InitTableData(lstDeals);
													if (lstDeals.Count < req.pageSize)
													{
														isError = false;
														break;
													}
													pageNum++;
					                             }
			                             		
			                             	}
			                             	catch (Exception ex)
			                             	{
											    LogHelper.Error("RequestOrders", ex);
			                             	}
											finally
											{
												// In finally, so pushed reports are subscribed even
												// when the query throws. Subscribing only after the
												// history load means later pushes for loaded orders
												// are merged by key in UpdateVenueOrder.
												InnerHandler.Instance.Init(OnOrder);
											}
			                             	
			                             });
		}

		/// <summary>
		/// VenueQQ状态推送
		/// </summary>
		/// <param name="mq"></param>
		private void OnMessage_OnVenueQQStatusMsg(VenueQQStatusMQ mq)
		{
			if (null != mq)
			{
				Application.Current.Dispatcher.InvokeAsync(new Action(() => {
		                                                               	
		                                                               	
		                                                               	try
		                                                               	{
		                                                               		lock (LockObj_MyExecutions)
		                                                               		{
		                                                               			var key = string.Format("{0}{1}", mq.OrderID, mq.ClOrdID);
		                                                               			DataRow dr = VenuesExecutionDT.Rows.Find(key);
		                                                               			if (dr != null)
		                                                               			{
		                                                               				dr[STATUS_FIELD] = CommonMapUtil.FindEnum("3", "venueOrdStatus");
		                                                               				dr[BUTTON_STATUS] = "001100";
		                                                               				
		                                                               				dr[BUTTON_STATUS_POINT] = "01";
		                                                               				dr[OPERATIONTIME_FIELD] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		                                                               			}
		                             
		                                                               			VenuesExecutionDT.AcceptChanges();
		                                                               			ComputeOrderByStatus();
		                                                               		}
		                                                               	}
		                                                               	catch (Exception ex)
		                                                               	{
		                                                               		LogHelper.Error("OnMessage_OnVenueQQStatusMsg Method Exception", ex);
		                                                               	}
		                                                               		
		                                                               			                                     }));
			}
		}
		
		/// <summary>
		/// Only enqueues; the queue's worker does the table update in UpdateVenueOrder.
		/// </summary>
		void OnOrder(ExecutionReport order)
		{
			_orderTask.Enqueue(order);
		}

		/// <summary>
		/// Adds one new row per report without looking up its key. A report whose key is already in
		/// the table throws ConstraintException, which the catch in InitData logs, and no further
		/// pages are loaded.
		/// </summary>
		private void InitTableData(List<ExecutionReport> orders)
	   	{
			foreach(var t in orders)
			{
				DataRow dr = VenuesExecutionDT.NewRow();
				dr[ID] = GetKey(t);
				dr[ClORDID] = t.ClOrdID;
				// Assigning AllocID to the int No column converts the string. An empty AllocID
				// leaves it DBNull; any other non-numeric AllocID throws, which escapes to the
				// catch in InitData and stops the remaining pages.
				dr[NO_FIELD] = string.IsNullOrEmpty(t.AllocID) ? (object)DBNull.Value : t.AllocID;
				dr[ORDER_ID] = t.OrderID;
				// Status holds what FindEnum returns for ExecType under "venueOrdStatus", not the
				// raw code.
				dr[STATUS_FIELD] = CommonMapUtil.FindEnum(t.ExecType, "venueOrdStatus");
				dr[VENUES_FIELD] = t.Venues;
				dr[FIRMFLAG_FIELD] = t.FirmFlag;
				dr[SIDE_FIELD] = t.Side;
				dr[SECURITYID_FIELD] = t.SecurityID;
				dr[SYMBOL_FIELD] = t.Symbol;
				// The decimal values are converted to the column types on assignment: decimal for
				// Px and long for the quantity columns.
				dr[PX_FIELD] = t.Price.ConvertToDecimal();
				dr[QTY_FIELD] = t.OrderQty.ConvertToDecimal();
				dr[QTY__PARTY_FIELD] = t.LeavesQty.ConvertToDecimal();
				dr[LASTQTY__PARTY_FIELD] = t.LastQty.ConvertToDecimal();
				dr[SETTLTYPE_FIELD] = t.SettlType;
				// PartySubID holds PartySubName; FilterOrderData matches dealer names against this
				// column.
				dr[PARTYSUBID_FIELD] = t.PartySubName;
				// STCCode also holds OrderID, and DataRowToExecutionReport reads OrderID back from
				// it.
				dr[STCCODE_FIELD] = t.OrderID;
				dr[QUOTETIME_FIELD] = t.TransactTime.ConvertTimeFormat();
				dr[LASTOPERATOR_FIELD] = string.IsNullOrEmpty(t.UpdateUser) ? string.Empty : t.UpdateUser;
				dr[OPERATIONTIME_FIELD] = t.UpdateTime;
				dr[FAIL_REASON] = t.RejectText;
				dr[COUNTERPARTYNAME] = t.CounterPartyName;
				dr[COUNTERPARTYSUBNAME] = t.CounterPartySubName;
				dr[LAST_PX] = t.LastPx;
				var NonfirmTime = t.FirmToNonTime == null ? string.Empty : t.FirmToNonTime;
				dr[NONFIRM_TIME_FIELD] = NonfirmTime;
				// TimeInForce "0" is shown as 报价 and every other value as 点价. The raw value is
				// kept in RemainTimeVisibility.
				dr[TIME_IN_FORCE] = t.TimeInForce.Equals("0") ? "报价" : "点价";
				// DealStatusSort is "0" for ExecType "0" or "6" and "1" for every other value.
				dr[DEAL_STATUS_SORT] = (t.ExecType.Equals("0") || t.ExecType.Equals("6")) ? "0" : "1";
				// IsOCO is "1" only when OCOFlag is empty or "0" and FirmFlag is "1". For example,
				// OCOFlag "1" with FirmFlag "1" gives "0".
				if (string.IsNullOrEmpty(t.OCOFlag) || t.OCOFlag.Equals("0"))
				{
					if (!string.IsNullOrEmpty(t.FirmFlag) && t.FirmFlag.Equals("1"))
					{
						dr[ISOCO_FIELD] = "1";
					}
					else
					{
						dr[ISOCO_FIELD] = "0";
					}
				}
				else
				{
					dr[ISOCO_FIELD] = "0";
				}
				dr[REMIAN_TIME_VISIBILITY] = t.TimeInForce;
				dr[IOC_TIME_OUT] = t.IocTimeOut;
				dr[INFO3] = t.Info3;
				// The last four characters of OrderID become the suffix and the rest the prefix;
				// for example, "ABC12345" gives "ABC1" and "2345". An OrderID shorter than four
				// characters throws ArgumentOutOfRangeException.
				dr[ORDER_PREFIX] = t.OrderID.Substring(0, t.OrderID.Length - 4);
				dr[ORDER_SUFFIX] = t.OrderID.Substring(t.OrderID.Length - 4, 4);
				dr[SETTLEDATE_FIELD] = t.SettlDate;
				// Posted to the dispatcher, so the dealer appears in UserDatas asynchronously.
				AddOrUpdateDealer(t.PartySubName);
				VenuesExecutionDT.Rows.Add(dr);

				// Runs after the row is added to the table, and needs ExecType as the raw code.
				SetBtnVisibility(dr, t.ExecType,t.Venues, t.TimeInForce);
				
			}
			// Changes are committed once per page, and the counts are recomputed.
			VenuesExecutionDT.AcceptChanges();
			ComputeOrderByStatus();
	   	}

		/// <summary>
		/// 新增/覆盖交易员
		/// </summary>
		/// <param name="name"></param>
		private void AddOrUpdateDealer(string name)
		{
			if (!string.IsNullOrEmpty(name) && (Application.Current !=null))
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                 {
                 	List<TDealer> find = UserDatas.Where(user => !string.IsNullOrEmpty(user.Name) && user.Name.ToUpper().Equals(name.ToUpper())).ToList();
					if (find == null || find.Count <= 0)
					{
						TDealer u = new TDealer();
						u.Name = name;
						UserDatas.Add(u);
					}
				}));
			}
		}

		/// <summary>
		/// OrderID and ClOrdID are concatenated with no separator; for example, "A1" and "B2" give
		/// "A1B2".
		/// </summary>
		private string GetKey(ExecutionReport order)
		{
			return string.Format("{0}{1}", order.OrderID, order.ClOrdID);
		}
		/// <summary>
		/// 更新委托表
		/// </summary>
		/// <param name="order"></param>
		private void UpdateVenueOrder(ExecutionReport order)
		{
		   	
			try
			{
				lock (LockObj_MyExecutions)
	   			{
			   		//根据主键查找记录是否已存在
			   		DataRow dr = VenuesExecutionDT.Rows.Find(GetKey(order));
			   		if (dr != null)	//如果已存在
					{
						// String comparison: if the stored OperationTime sorts after the incoming
						// UpdateTime, the report is discarded. For example, stored "10:05:00" and
						// incoming "10:04:59" are skipped, while equal times proceed.
						if (dr[OPERATIONTIME_FIELD].ConvertToString().CompareTo(order.UpdateTime) > 0)
						{
							return;
						}
					}else
					{
	   					dr = VenuesExecutionDT.NewRow();
	   					dr[ORDER_ID] = order.OrderID;
	   					dr[ClORDID] = order.ClOrdID;
	   					dr[ID] = GetKey(order);
	   					VenuesExecutionDT.Rows.Add(dr);
					}
			   		dr[INFO3] = order.Info3;
					dr[IOC_TIME_OUT] = order.IocTimeOut;
					dr[REMIAN_TIME_VISIBILITY] = order.TimeInForce;
					dr[TIME_IN_FORCE] = order.TimeInForce.Equals("0") ? "报价" : "点价";
					// An empty AllocID leaves the int No column as DBNull.
					dr[NO_FIELD] = string.IsNullOrEmpty(order.AllocID) ? (object)DBNull.Value : order.AllocID;
					dr[STATUS_FIELD] = CommonMapUtil.FindEnum(order.ExecType,"venueOrdStatus");
					dr[VENUES_FIELD] = order.Venues;
					dr[FIRMFLAG_FIELD] = order.FirmFlag;
					dr[SIDE_FIELD] = order.Side;
					dr[SECURITYID_FIELD] = order.SecurityID;
					dr[SYMBOL_FIELD] = order.Symbol;
					dr[PX_FIELD] = order.Price.ConvertToDecimal();
					dr[QTY_FIELD] = order.OrderQty.ConvertToDecimal();
					dr[QTY__PARTY_FIELD] = order.LeavesQty.ConvertToDecimal();
					dr[LASTQTY__PARTY_FIELD] = order.LastQty.ConvertToDecimal();
					dr[SETTLTYPE_FIELD] = order.SettlType;
					dr[PARTYSUBID_FIELD] = order.PartySubName;
					dr[STCCODE_FIELD] = order.OrderID;
					dr[QUOTETIME_FIELD] = order.TransactTime.ConvertTimeFormat();
					dr[LASTOPERATOR_FIELD] = string.IsNullOrEmpty(order.UpdateUser) ? string.Empty : order.UpdateUser;
					dr[OPERATIONTIME_FIELD] = order.UpdateTime;
					dr[FAIL_REASON] = order.RejectText;
					dr[COUNTERPARTYNAME] = order.CounterPartyName;
					dr[COUNTERPARTYSUBNAME] = order.CounterPartySubName;
					dr[LAST_PX] = order.LastPx;
					var NonfirmTime = order.FirmToNonTime == null ? string.Empty:order.FirmToNonTime;
					dr[NONFIRM_TIME_FIELD] = NonfirmTime;
					if (string.IsNullOrEmpty(order.OCOFlag) || order.OCOFlag.Equals("0"))
					{
						if (!string.IsNullOrEmpty(order.FirmFlag) && order.FirmFlag.Equals("1"))
						{
							dr[ISOCO_FIELD] = "1";
						}
						else
						{
							dr[ISOCO_FIELD] = "0";
						}
					}
					else
					{
						dr[ISOCO_FIELD] = "0";
					}
					dr[DEAL_STATUS_SORT] = (order.ExecType.Equals("0") || order.ExecType.Equals("6"))? "0" : "1";
					// ExecType codes that are not listed in SetBtnVisibility leave the button
					// strings from the previous update.
					SetBtnVisibility(dr, order.ExecType,order.Venues,order.TimeInForce);
					dr[ORDER_PREFIX] = order.OrderID.Substring(0, order.OrderID.Length - 4);
			   		dr[ORDER_SUFFIX] = order.OrderID.Substring(order.OrderID.Length - 4, 4);
			   		dr[SETTLEDATE_FIELD] = order.SettlDate;

					// Commits the row, adds the dealer on the UI thread, and recomputes the counts
					// while the lock is still held.
					VenuesExecutionDT.AcceptChanges();
					AddOrUpdateDealer(order.PartySubName);
					ComputeOrderByStatus();
					}
			   	}
			catch (Exception ex)
			{
				LogHelper.Error("UpdateVenueOrder Method Exception", ex);
			}

		}
		
		/// <summary>
		/// True only when timeInForce is exactly "3"; null or empty gives false.
		/// </summary>
		private bool IsPointOrder(string timeInForce)
		{
			return !(string.IsNullOrEmpty(timeInForce) || !timeInForce.Equals("3"));
		}

		/// <summary>
		/// Checks permission first, using MODULEID and the code that the venue maps to under
		/// "dealpermission". Without permission, only BUTTON_STATUS is written and the point string
		/// is left as it was. Otherwise fixed strings are written per ExecType; case "0" leaves the
		/// point string unchanged, and an unlisted code changes neither column.
		/// </summary>
		private void SetBtnVisibility(DataRow myExecution, string status,string venues, string timeInForce)
		{

			var dealVisibility = CommonMapUtil.FindEnum(venues, "dealpermission");
			if(!AdminHandler.Instance.CheckPermission(MODULEID, dealVisibility))
			{
				myExecution[BUTTON_STATUS] = "00000";
				return;
			}
			switch (status)
			{
				case "0":// 待处理
					myExecution[BUTTON_STATUS] = "110000";
					break;
				case "3":// 自动匹配
					myExecution[BUTTON_STATUS] = "001100";
					myExecution[BUTTON_STATUS_POINT] = "01";
					break;
				case "2":// 已忽略
					myExecution[BUTTON_STATUS] = "000010";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
				case "7":
				{
					myExecution[BUTTON_STATUS] = "000001";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
				}
				case "6":// 撤销待处理
					myExecution[BUTTON_STATUS] = "100000";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
				case "1":
					myExecution[BUTTON_STATUS] = "000010";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
				
				case "4":
					myExecution[BUTTON_STATUS] = "000010";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
				case "8":// 拒绝
					myExecution[BUTTON_STATUS] = "000010";
					myExecution[BUTTON_STATUS_POINT] = "00";
					break;
			}
		}

		#endregion
		
		#region 选中行

		private System.Data.DataRowView _currentSelectItem;
		/// <summary>
		/// Set from the bound selection. Every command reads _currentSelectItem, so each action
		/// applies to the row selected at the moment of the click.
		/// </summary>
		public System.Data.DataRowView CurrentSelectItem
		{
			get
			{
				return _currentSelectItem;
			}
			set
			{
				_currentSelectItem = value;
			}
		}
		
		#endregion
		
		#region 命令
		
		#region 【开始】按钮
        /// <summary>
        /// 经纪人马上买入卖出
        /// </summary>
		public ICommand ExecuteCommand 
		{
			// Each command property builds a new RelayCommand on every read.
			get
			{ 
				return new RelayCommand(OnExecuteClick);
			}
		}

		#endregion
		#region 【处理】按钮
        /// <summary>
        /// 经纪人处理报价/点价申请
        /// </summary>
		public ICommand DealCommand 
		{
			get
			{ 
				return new RelayCommand(OnDealClick);
			}
		}
		#region 【查看】按钮
        /// <summary>
        /// 经纪人查看玩家申请
        /// </summary>
		public ICommand LookCommand 
		{
			get
			{ 
				return new RelayCommand(OnLookClick);
			}
		}
		#endregion
		#endregion
		#region 【撤单】按钮
        /// <summary>
        /// 经纪人撤销玩家行情
        /// </summary>
		public ICommand CancelCommand 
		{
			get
			{ 
				return new RelayCommand(OnCancelClick);
			}
		}
		#endregion

		#region 【忽略】按钮
        /// <summary>
        /// 平台方忽略
        /// </summary>
		public ICommand IgnoreCommand 
		{
			get
			{ 
				return new RelayCommand(IgnoreClick);
			}
		}

		#endregion
		
		#region 【失败】按钮
        /// <summary>
        /// 平台方报价失败
        /// </summary>
		public ICommand FailCommand 
		{
			get
			{ 
				return new RelayCommand(FailClick);
			}
		}
		#endregion
		#region 【拒绝】按钮
        /// <summary>
        /// 拒绝
        /// </summary>
		public ICommand RefuseCommand 
		{
			get
			{ 
				return new RelayCommand(RefuseClick);
			}
		}
		#endregion

		#region 【发送QQ】按钮
		/// <summary>
		/// 发送QQ
		/// </summary>
		public ICommand SendQQCommand
		{
			get
			{
				return new RelayCommand(OnSendQQClick);
			}
		}
		#endregion

		#region 【暂不发送QQ】按钮
		/// <summary>
		/// 暂不发送QQ
		/// </summary>
		public ICommand NoSendQQCommand
		{
			get
			{
				return new RelayCommand(OnNoSendQQClick);
			}
		}
		#endregion

		#endregion
		
		#region 函数实现
		
		/// <summary>
		/// Builds space-separated text from the side label, security ID, price, quantity, settle
		/// type label and Info3 when present, then sends it synchronously on the UI thread. A
		/// message is shown only when the response code is not "0000" and an error text is present.
		/// </summary>
		private void OnSendQQClick()
		{
			if (this._currentSelectItem != null)
			{
				var clOrdId = this._currentSelectItem[ClORDID] as string;
				var orderId = this._currentSelectItem[ORDER_ID] as string;
				var venue = this._currentSelectItem[VENUES_FIELD] as string;
				var side = this._currentSelectItem[SIDE_FIELD].ConvertToString();
				side = ComboSourceUtil.Instance.FindEnum(side, "side");
				
				var securityId = this._currentSelectItem[SECURITYID_FIELD].ConvertToString();
				var px = this._currentSelectItem[PX_FIELD].ConvertToString();

				decimal pxDecimal;
				// A parse failure leaves 0, so the price text becomes 0.0000%. N4 formats 3.19 as
				// 3.1900 before % is appended, using the current culture.
				decimal.TryParse(px, out pxDecimal);
				
				string pxStr = pxDecimal.ToString("N4") + "%";
				var qty = this._currentSelectItem[QTY_FIELD].ConvertToString();
				var settleType = this._currentSelectItem[SETTLTYPE_FIELD].ConvertToString();
				var info3 = this._currentSelectItem[INFO3].ConvertToString();

				settleType = ComboSourceUtil.Instance.FindEnum(settleType, "settletype");

				string content;
				if (string.IsNullOrEmpty(info3))
				{
					content = side + " " + securityId + " " + pxStr + " " + qty + " " + settleType;
				}
				else
				{
					content = side + " " + securityId + " " + pxStr + " " + qty + " " + settleType + " " + info3;
				}

				VenueQQMQ vqq = new VenueQQMQ();
				vqq.Venue = venue;
				vqq.Content = content;
				vqq.OrderID = orderId;
				vqq.ClOrdID = clOrdId;
				BaseResp resp = HcItyHandler.Instance.ManualSendQQ(vqq);
				if (null != resp && !"0000".Equals(resp.Code) && null != resp.Errormsg)
				{
					this.showMessage(resp.Errormsg);
				}
			}
		}

		private void showMessage(string message)
		{
			// Shows a modal warning, which blocks until it is closed.
			MessageBoxGUI _waring = new MessageBoxGUI();
			_waring.setWarnMsg(message);
			_waring.ShowDialog();
		}
		
		private void OnNoSendQQClick()
		{
			// Same path as the deal button: sends the deal or cancel request and copies the row.
			OnDealClick();
		}
		
		private void RefuseClick()
		{
			// If nothing is selected, GetInnerOrder returns null and nothing is sent.
			InnerOrderReq req = GetInnerOrder(this._currentSelectItem,"8");//将状态设置成拒绝
			if (req == null)
			{
				return;
			}
			// Sets the same reason that GetInnerOrder already chose for status "8".
			req.Rejecterreason = CommonMapUtil.FindEnum("8", "rejecterreason");
			ThreadPoolHelper.InvokeThreadPool(IgnoreOrder, req);
		}
		private void IgnoreClick()
		{
			// Sends ExecType "4". GetInnerOrder maps "4" to reason code "5", and this path keeps
			// that reason.
			ThreadPoolHelper.InvokeThreadPool(IgnoreOrder, GetInnerOrder(this._currentSelectItem, "4"));
		}
		/// <summary>
		/// 报价失败请求
		/// </summary>
		private void FailClick()
		{
			// Same ExecType "4" as ignore, but the reason is replaced by the one for code "7".
			InnerOrderReq req = GetInnerOrder(this._currentSelectItem,"4");
			if (req == null)
			{
				return;
			}
			req.Rejecterreason = CommonMapUtil.FindEnum("7", "rejecterreason");
			ThreadPoolHelper.InvokeThreadPool(IgnoreOrder, req);
		}

		/// <summary>
		/// Shared by Refuse, Ignore and Fail. It runs on a pool thread, sends a cancel request, and
		/// reports failures through DealReply.
		/// </summary>
		private void IgnoreOrder(object orderReq)
		{
			try
			{
				
				var result = InnerHandler.Instance.CancelOrder(orderReq as InnerOrderReq);
		        DealReply(result);
			}
			catch (Exception ex)
			{
				FENRARA.Common.Utils.LogHelper.Error(ex);
			}
		}
		
		/// <summary>
		/// 经纪人马上买入卖出
		/// </summary>
		private void OnExecuteClick()
		{
			if (this._currentSelectItem != null)
			{
				// Opens the entry view modelessly for the selected row, with both flags false.
				var view = new VenuesExecutionEntryView(DataRowToExecutionReport(this._currentSelectItem), false, false);
				view.Show();
			}
		}
		
		/// <summary>
		/// Returns null when no row is selected. The reason code equals status, except that "4"
		/// uses "5"; for example, "6" looks up reason "6". The current user's full name is recorded
		/// as the last party.
		/// </summary>
		private InnerOrderReq GetInnerOrder(DataRowView dr, string status)
		{
			if (this._currentSelectItem != null)
			{
				InnerOrderReq innerOrder = new InnerOrderReq();
				innerOrder.ClOrdID = dr[ClORDID] as string;
				innerOrder.ExecType = status;
				innerOrder.OrderID = dr[ORDER_ID] as string;
				innerOrder.Lastpartyname = FENRARA.Frame.Utils.LocalEnv.UserInfo.FullName;
				innerOrder.Rejecterreason = !string.IsNullOrEmpty(status) ? CommonMapUtil.FindEnum((status.Equals("4") ? "5" : status),"rejecterreason") : status;
				return innerOrder;
			}
			return null;
		}
		/// <summary>
		/// 处理回复
		/// </summary>
		/// <param name="result"></param>
		void DealReply(PResult result)
		{
			// The result comes back on a pool thread, so the warning is shown on the UI thread,
			// and only when IsSuccess is false.
			Application.Current.Dispatcher.BeginInvoke(new Action(() => {
			                                                      	   	if (!((result.IsSuccess())))
			                                                      	   	{
			                                                      	   		View.Component.CustomMessageBox.Warning(result.Msg);
			                                                      	   	}
			                                                      	   }));
		}
		/// <summary>
		/// 处理
		/// </summary>
		private void OnDealClick()
		{
			if (this._currentSelectItem != null)
			{
				// Maps the row's Status label back to a code with "venuestatus". Code "6" sends a
				// cancel request with ExecType "6"; anything else sends TransactionOrder with
				// ExecType "0".
				if (CommonMapUtil.FindEnum(this._currentSelectItem[STATUS_FIELD] as string, "venuestatus").Equals("6"))
				{
					ThreadPoolHelper.InvokeThreadPool(CancelOrder, GetInnerOrder(this._currentSelectItem, "6"));
				}
				else
				{
					ThreadPoolHelper.InvokeThreadPool(DealOrder, GetInnerOrder(this._currentSelectItem, "0"));
				}
				// The requests run on the pool, so the row is copied in the grid before any reply
				// arrives.
				if (_myOwn != null)
				{
					CustomDataGrid dg = _myOwn.FindName("dg_VenuesExecution") as CustomDataGrid;
					if (dg != null)
					{
						dg.CopyOneData(dg);
					}
				}
			}
		}
		
		private void DealOrder(object orderReq)
		{
			try
			{
				
				var result = InnerHandler.Instance.TransactionOrder(orderReq as InnerOrderReq);
		        DealReply(result);
			}
			catch (Exception ex)
			{
				FENRARA.Common.Utils.LogHelper.Error(ex);
			}
		}
		private void CancelOrder(object orderReq)
		{
			try
			{
				
				var result = InnerHandler.Instance.CancelOrder(orderReq as InnerOrderReq);
		        DealReply(result);
			}
			catch (Exception ex)
			{
				FENRARA.Common.Utils.LogHelper.Error(ex);
			}
		}
		/// <summary>
		/// 查看
		/// </summary>
		private void OnLookClick()
		{
			// Like the other actions, nothing happens when no item is selected.
			if (this._currentSelectItem == null)
			{
				return;
			}
			var view = new VenuesLookView(DataRowToExecutionReport(this._currentSelectItem));
			view.Show();
		}
		
		private void OnCancelClick()
		{
			if (this._currentSelectItem != null)
			{
				if (_myOwn != null)
				{
					CustomDataGrid dg = _myOwn.FindName("dg_VenuesExecution") as CustomDataGrid;
					if (dg != null)
					{
						// Copies the row with the second argument true, then opens the entry view
						// with the first flag true.
						dg.CopyOneData(dg,true);
					}
				}
				var view = new VenuesExecutionEntryView(DataRowToExecutionReport(this._currentSelectItem), true, false);
				view.Show();
			}
		}
		
		/// <summary>
		/// Rebuilds an ExecutionReport from the row for the entry and detail views. ExecType
		/// receives the Status label, not the raw code, and OrderID is overwritten by the STCCode
		/// value, which the row writers fill from OrderID.
		/// </summary>
		private ExecutionReport DataRowToExecutionReport(DataRowView dr)
		{
			ExecutionReport myExecution = new ExecutionReport();
			myExecution.AllocID = dr[NO_FIELD] as string;
            myExecution.OrderID = dr[ORDER_ID] as string;
            myExecution.ClOrdID = dr[ClORDID] as string;
            myExecution.ExecType = dr[STATUS_FIELD] as string;
            myExecution.Venues = dr[VENUES_FIELD] as string;
            myExecution.FirmFlag = dr[FIRMFLAG_FIELD] as string;
            myExecution.Side = dr[SIDE_FIELD] as string;
            myExecution.SecurityID = dr[SECURITYID_FIELD] as string;
            myExecution.Symbol = dr[SYMBOL_FIELD] as string;
            if (dr[PX_FIELD] != null)
            {
            	myExecution.Price = string.Format("{0:N4}", dr[PX_FIELD]);
            }
            if(dr[QTY_FIELD] !=null)
            {
            	var status = CommonMapUtil.FindEnum(myExecution.ExecType, "venuestatus");
            	if (status.Equals("1") || status.Equals("7"))
            	{
            		// For statuses "1" and "7", LastQty is used unless it is zero. For example,
            		// LastQty 2000 with Qty 5000 gives 2,000.00, while LastQty 0 gives Qty.
            		myExecution.OrderQty = string.Format("{0:N2}", ((long)dr [LASTQTY__PARTY_FIELD]==0)? dr [QTY_FIELD]:dr [LASTQTY__PARTY_FIELD]);
            	}
            	else
            	{
            		myExecution.OrderQty = string.Format("{0:N2}", dr[QTY_FIELD]);
            	}
            }
            myExecution.SettlType = dr[SETTLTYPE_FIELD] as string;

            myExecution.UserName = dr[PARTYSUBID_FIELD] as string;
            myExecution.OrderID = dr[STCCODE_FIELD] as string;
            // QuoteTime is already stored after ConvertTimeFormat, and here it is converted again.
            myExecution.TransactTime = (dr[QUOTETIME_FIELD] as string).ConvertTimeFormat();
            myExecution.UpdateUser = dr[LASTOPERATOR_FIELD] as string;
            myExecution.UpdateTime = dr[OPERATIONTIME_FIELD] as string;
            myExecution.RejectText = dr[FAIL_REASON] as string;
            myExecution.CounterPartySubName = dr[COUNTERPARTYSUBNAME] as string;
            myExecution.CounterPartyName = dr[COUNTERPARTYNAME] as string;
            myExecution.LastPx = dr[LAST_PX] as string;
			myExecution.SettlType = dr[SETTLTYPE_FIELD] as string;
			myExecution.SettlDate = dr[SETTLEDATE_FIELD] as string;
            return myExecution;
		}
		
		#endregion
	}
}

/*
 * Keeps one favorites group's bonds in a DataView bound by a WPF list, with each row's best
 * bid/offer, last trade, own-order tags and static bond info kept current. Price snapshots from a
 * per-bond callback are coalesced in _LastCTPriceDic and folded every 500 ms by a background
 * thread into per-bond depth views, whose best prices are written on the UI thread. A second
 * polling thread fills static info, and order and trade events reach rows through ThreadQueue
 * handlers. All row access takes lockObj; groupID must be set before Init, and Clear must precede
 * a repeated Init.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Model.HomePage;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.View.HomePage;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace FENRARA.XBond.Plugin.ViewModel.HomePage
{
    /// <summary>
    /// 债券按组存储,每个组展示的是一个DataView
    /// </summary>
    public class FavoriteBondsListBoxViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// Read by the market-data thread without a lock, hence volatile. While it is false,
        /// CalcMdData returns at once, so snapshots keep collecting in _LastCTPriceDic (one per
        /// security) and are applied on the first tick after it turns true again.
        /// </summary>
        public volatile bool isSelected = true;
        /// <summary>
        /// Identifies the favorites group this instance shows. BindSecurtitiesFirst, SyncBonds and
        /// the favorites-changed handler compare against it, and AddAndUpdateBond and DelBond copy
        /// it into their requests, so it must be set before Init.
        /// </summary>
        public string groupID = string.Empty;

        /// <summary>
        /// Guards BondView's table. It is also handed to
        /// BindingOperations.EnableCollectionSynchronization, so WPF takes the same lock when it
        /// reads the view, and every writer here must hold it.
        /// </summary>
        private object lockObj = new object();
        #region Key字段
        /// <summary>
        /// Primary-key column of the bond table. UpdateBond fills it with the same value as
        /// securityID, and Rows.Find and the Select in AsyncUpdateBestPrice look rows up by it.
        /// </summary>
        private const string KEY_FIELD = "Key";
        #endregion
        #region 债券列表字段
        /// <summary>
        /// Column names of the bond table. FilterData, FilterRating and the depth-view filters
        /// embed several of them in DataView filter expressions, so a rename must also be made in
        /// those strings, including the literal IssuerRatingCurrentNPY written out in FilterRating.
        /// </summary>
        private const string SECURITY_ID_FIELD = "securityID";
        private const string SYMBOL_FIELD = "symbol";
        private const string EXEC_VALUE_FIELD = "ExecValue";
        private const string BEST_BID_PRICE_FIELD = "BestBidPrice";
        private const string BEST_BID_PRICE_LEFT_FIELD = "BestBidPx_Left";
        private const string BEST_BID_PRICE_RIGHT_FIELD = "BestBidPx_Right";
        private const string BEST_BID_QTY_FIELD = "BestBidQty";
        private const string BEST_OFR_PRICE_FIELD = "BestOfrPrice";
        private const string BEST_OFR_PRICE_LEFT_FIELD = "BestOfrPx_Left";
        private const string BEST_OFR_PRICE_RIGHT_FIELD = "BestOfrPx_Right";
        private const string BEST_OFR_QTY_FIELD = "BestOfrQty";
        private const string LAST_ACTION_STATUS_FIELD = "LastActionStatus";
        private const string LAST_ACTION_TIME_FIELD = "LastActionTime";
        private const string CREATETIME_FIELD = "CreateTime";

        /// <summary>
        /// RemainingTime holds the term text as received. The _convert column holds the same period
        /// as a day count from ConvertRemainingTime, which the tenor filter and the header sort
        /// compare numerically.
        /// </summary>
        private const string REMAINGING_TIME_FIELD = "RemainingTime";
        private const string REMAINGING_TIME_CONVERT_FIELD = "RemaingingTime_convert";
        private const string ISSUER_RATING_CURRENT_NPY_FIELD = "IssuerRatingCurrentNPY";
        private const string ID_FIELD = "id";
        private const string BOND_TYPE_FIELD = "BondType";
        private const string BOND_SUB_TYPE_FIELD = "BondSubType";
        private const string GOODS_TYPE_FIELD = "GoodsType";
        private const string ENT_COR_FIELD = "Ent_Cor";
        private const string BOND_CATEGORY_FIELD = "bond_category";

        /// <summary>
        /// Last-trade columns, filled from LastExecutionProcesser when a row is created and again
        /// on each last-execution event.
        /// </summary>
        private const string LAST_MARKET_PX_VENUES_FIELD = "LastMarketPx_Venues";
        private const string DISPLAY_LAST_MARKET_PX_FIELD = "Display_LastMarketPx";
        private const string LAST_MARKET_PX_FIELD = "LastMarketPx";
        private const string VALUATION_FIELD = "Valuation";
        /// <summary>
        /// Set to "1" by BindIsSameTagToUI when the user's own order price equals the displayed
        /// best price on that side, otherwise "0".
        /// </summary>
        private const string IS_BID_SAME_FIELD = "IsBidSame";
        private const string IS_OFR_SAME_FIELD = "IsOfrSame";

        /// <summary>
        /// Per-side settlement tags copied from BestPrice1.bestT0 and bestYuan. LastSettlTypeTag is
        /// different: it comes from ComboSourceUtil for the last trade.
        /// </summary>
        private const string BEST_BID_SETTLTYPE_TAG_FIELD = "BestBidSettlTypeTag";
        private const string BEST_BID_SETTLTYPE_YUAN_TAG_FIELD = "BestBidYuanSettlTypeTag";
        private const string BEST_OFR_SETTLTYPE_TAG_FIELD = "BestOfrSettlTypeTag";
        private const string BEST_OFR_SETTLTYPE_YUAN_TAG_FIELD = "BestOfrYuanSettlTypeTag";
        private const string LAST_SETTLTYPE_TAG_FIELD = "LastSettlTypeTag";
        /// <summary>
        /// FlagType columns take "0" to "3" from GenerateFlagType. The IsAllFirm columns take "1"
        /// only when every counted depth row at the best price was firm.
        /// </summary>
        private const string BEST_BID_FLAGTYPE_FIELD = "BestBidFlagType";
        private const string BEST_OFR_FLAGTYPE_FIELD = "BestOfrFlagType";
        private const string ISALLFIRM_BID = "IsAllFirm_Bid";
        private const string ISALLFIRM_OFR = "IsAllFirm_Ofr";
        #endregion
        /// <summary>
        /// Backing field for BondView. It is created lazily under lockObj and set back to null by
        /// Dispose, after which the getter would build a fresh empty table.
        /// </summary>
        private DataView _BondView;
        /// <summary>
        /// Latest snapshot per security since the last tick. Instance_OnMDPrice overwrites entries
        /// and CalcMdData copies and empties the dictionary, so when one bond gets several
        /// snapshots within 500 ms only the newest is processed. The dictionary itself is the lock.
        /// </summary>
        private Dictionary<string, MarketDataSnapshotFullRefresh> _LastCTPriceDic = new Dictionary<string, MarketDataSnapshotFullRefresh>();
        /// <summary>
        /// Per-security depth view from CreateBaseDataView. It is created on the first snapshot in
        /// CalcMdData and disposed when the bond leaves the group or on Clear. Each view is locked
        /// on itself while its Sort and RowFilter are changed, because CalcBestPrice reuses one
        /// view for both sides.
        /// </summary>
        private ConcurrentDictionary<string, DataView> baseCTPriceDataViewDic = new ConcurrentDictionary<string, DataView>();
        /// <summary>
        /// Background loop running RefreshMDData. The constructor starts it, not Init, so snapshots
        /// are processed as soon as any bond registers.
        /// </summary>
        private Thread RefreshDataThread;
        /// <summary>
        /// Passes incoming group security entries, one at a time, to UpdateBondAsync. Init creates
        /// it once; Clear empties it but does not recreate it.
        /// </summary>
        private ThreadQueue<HomeGroupSecurityIDsInfo> _ProcessBondsThreadQueue;
        /// <summary>
        /// Carries own-order reports to UpdateMyOrdersAsync.
        /// </summary>
        private ThreadQueue<ExecutionReport> _ProcessMyOrdersThreadQueue;
        /// <summary>
        /// Carries last-execution reports to UpdateLastExecutionsAsync.
        /// </summary>
        private ThreadQueue<ExecutionReport> _ProcessLastExecutionsThreadQueue;
        /// <summary>
        /// Background loop running RefreshBaseData. Init starts it once and Dispose aborts it.
        /// </summary>
        private Thread _RefreshBaseDataThread;
        private volatile bool _NeedUpdate;
        /// <summary>
        /// Security IDs of rows whose static columns are still empty. UpdateBond adds each new row
        /// here, and onloadData removes an entry once its bond info can be found. Clear does not
        /// empty the bag, so it can hold the same ID more than once.
        /// </summary>
        private ConcurrentBag<string> bondWithOutInfoList = new ConcurrentBag<string>();
        #endregion

        #region 外部属性、数据源

        /// <summary>
        /// Builds the bond table on first access. It adds every column, sets a default sort on
        /// CreateTime descending so the newest entries come first, and makes Key the primary key so
        /// Rows.Find works. Later reads return the same view; SortDv and FilterData change its Sort
        /// and RowFilter in place.
        /// </summary>
        public DataView BondView
        {
            get
            {
                lock (lockObj)
                {
                    if (this._BondView == null)
                    {
                        this._BondView = new DataTable().DefaultView;

                        this._BondView.Table.Columns.Add(KEY_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(SYMBOL_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(EXEC_VALUE_FIELD, typeof(decimal));
                        this._BondView.Table.Columns.Add(BEST_BID_PRICE_FIELD, typeof(decimal));
                        this._BondView.Table.Columns.Add(BEST_BID_PRICE_LEFT_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_BID_PRICE_RIGHT_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_BID_QTY_FIELD, typeof(long));
                        this._BondView.Table.Columns.Add(BEST_OFR_PRICE_FIELD, typeof(decimal));
                        this._BondView.Table.Columns.Add(BEST_OFR_PRICE_LEFT_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_OFR_PRICE_RIGHT_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_OFR_QTY_FIELD, typeof(long));
                        this._BondView.Table.Columns.Add(LAST_ACTION_STATUS_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(LAST_ACTION_TIME_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(CREATETIME_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(REMAINGING_TIME_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(REMAINGING_TIME_CONVERT_FIELD, typeof(int));
                        this._BondView.Table.Columns.Add(ISSUER_RATING_CURRENT_NPY_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(ID_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BOND_TYPE_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BOND_SUB_TYPE_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(GOODS_TYPE_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(ENT_COR_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BOND_CATEGORY_FIELD, typeof(string));

                        this._BondView.Table.Columns.Add(LAST_MARKET_PX_VENUES_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(DISPLAY_LAST_MARKET_PX_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(LAST_MARKET_PX_FIELD, typeof(decimal));
                        this._BondView.Table.Columns.Add(VALUATION_FIELD, typeof(decimal));
                        this._BondView.Table.Columns.Add(IS_BID_SAME_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(IS_OFR_SAME_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_BID_SETTLTYPE_TAG_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_BID_SETTLTYPE_YUAN_TAG_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_OFR_SETTLTYPE_TAG_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_OFR_SETTLTYPE_YUAN_TAG_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(LAST_SETTLTYPE_TAG_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_BID_FLAGTYPE_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(BEST_OFR_FLAGTYPE_FIELD, typeof(string));
                        this._BondView.Table.Columns.Add(ISALLFIRM_BID, typeof(string));
                        this._BondView.Table.Columns.Add(ISALLFIRM_OFR, typeof(string));

                        this._BondView.Sort = CREATETIME_FIELD + " desc";
                        this._BondView.Table.PrimaryKey = new DataColumn[] { this._BondView.Table.Columns[KEY_FIELD] };

                        // Raised while lockObj is still held, so handlers run inside the lock.
                        OnPropertyChanged("BondView");
                    }
                    return this._BondView;
                }
            }
        }

        private string _searchText = string.Empty;
        /// <summary>
        /// Setting a different value re-runs FilterData immediately. DelBond resets it to empty
        /// after a delete, which also drops the search part of the row filter.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this._searchText;
            }
            set
            {
                if (this._searchText != value)
                {
                    this._searchText = value;
                    OnPropertyChanged("SearchText");
                    this.FilterData();
                }
            }
        }

        /// <summary>
        /// Static, and reassigned by every constructor, so all views share the commands of the most
        /// recently constructed instance. That instance's SelectedItem is the fallback when the
        /// command parameter is null.
        /// </summary>
        public static ICommand CopyBidCommand { get; set; }

        public static ICommand CopyOfrCommand { get; set; }

        public static ICommand CopyDoubleCommand { get; set; }
        #endregion
        #region 数字类型编码获取、字段过滤
        /// <summary>
        /// Reduces CommonUtils' category name to a one-letter code stored in bond_category, which
        /// the type filters match with IN lists. Names outside the twelve listed give an empty
        /// string; the 其他 label in FilterCreditBondType matches exactly that value as ''.
        /// </summary>
        public static string GetBondCategory(string bond_subType, string ent_cor)
        {
            var cate = CommonUtils.GetBondCategoryName(bond_subType, ent_cor);
            switch (cate)
            {
                case "国债":
                    return "A";
                case "央票":
                    return "B";
                case "金融债":
                    return "C";
                case "地方政府债":
                    return "D";
                case "短融":
                    return "E";
                case "中票":
                    return "F";
                case "企业债":
                    return "G";
                case "公司债":
                    return "H";
                case "NCD":
                    return "I";
                case "PPN":
                    return "J";
                case "ABS":
                    return "K";
                case "CRM":
                    return "L";
                default:
                    return string.Empty;
            }

        }
        /// <summary>
        /// Per-dimension filter fragments. Each Filter method rebuilds only its own fragment and
        /// then calls FilterData, which joins the current fragments, so changing one selection
        /// keeps the others. _rowFilterStr is separate: it filters depth quotes inside
        /// CalcBestPrice, not bond rows.
        /// </summary>
        private StringBuilder filterSB = new StringBuilder();
        private StringBuilder filterBondType = new StringBuilder();
        private StringBuilder filterCreditBondType = new StringBuilder();
        private StringBuilder filterRemainingTime = new StringBuilder();
        private StringBuilder filterRating = new StringBuilder();
        private string _rowFilterStr = string.Empty;
        /// <summary>
        /// Builds the rate-bond fragment from the selected items. The 利率债 label stops the loop and
        /// stands for every rate bond (GoodsType = 'BNC'). Otherwise the four sub-type labels
        /// become an IN list on bond_category, with GoodsType = 'BNC' appended. For example, 国债
        /// plus 央票 gives bond_category in ('A','B') and GoodsType = 'BNC'. A null or empty
        /// selection leaves the fragment empty.
        /// </summary>
        public void FilterBondType(IList selectedItems)
        {
            // Reset first, so a call with no selection removes this dimension from the filter.
            this.filterBondType.Remove(0, this.filterBondType.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder filterSB = new StringBuilder();
                string filterRateStr = string.Empty;
                foreach (ListBoxItem item in selectedItems)
                {

                    if (item.Content.ToString() == "利率债")
                    {
                        // Drops any sub-type codes already collected, because the whole rate-bond
                        // class covers them.
                        filterSB.Remove(0, filterSB.Length);
                        filterRateStr = GOODS_TYPE_FIELD + " = 'BNC'";
                        break;
                    }
                    else if (item.Content.ToString() == "国债")
                    {
                        AddListFilter(filterSB, "'A'");
                    }
                    else if (item.Content.ToString() == "央票")
                    {
                        AddListFilter(filterSB, "'B'");
                    }
                    else if (item.Content.ToString() == "金融债")
                    {
                        AddListFilter(filterSB, "'C'");
                    }
                    else if (item.Content.ToString() == "地方政府债")
                    {
                        AddListFilter(filterSB, "'D'");
                    }
                }
                if (filterSB.Length > 0)
                {
                    if (this.filterBondType.Length > 0)
                    {
                        this.filterBondType.Append(" or ");
                    }
                    this.filterBondType.Append(string.Format("{0} in ({1})", BOND_CATEGORY_FIELD, filterSB));
                }
                if (filterRateStr.Length > 0)
                {
                    if (this.filterBondType.Length > 0)
                    {
                        this.filterBondType.Append(" or ");
                    }
                    this.filterBondType.Append(filterRateStr);
                }
                // Skipped when 利率债 was chosen, because that fragment already is the BNC test.
                if (this.filterBondType.Length > 0 && !this.filterBondType.ToString().Contains("BNC"))
                {
                    this.filterBondType.Append(" and " + GOODS_TYPE_FIELD + " = 'BNC'");
                }
            }
            this.FilterData();
        }

        /// <summary>
        /// Counterpart of FilterBondType for credit bonds. 信用债 overrides the other labels with
        /// GoodsType &lt;&gt; 'BNC'; the other labels map to letters E to L, and 其他 maps to '' for
        /// bonds whose category got no letter. No GoodsType clause is added here, so the letter
        /// codes alone select rows. For example, 短融 plus NCD gives bond_category in ('E','I').
        /// </summary>
        public void FilterCreditBondType(IList selectedItems)
        {
            this.filterCreditBondType.Remove(0, this.filterCreditBondType.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder filterSB = new StringBuilder();
                string filterRateStr = string.Empty;
                foreach (ListBoxItem item in selectedItems)
                {
                    if (item.Content.ToString() == "信用债")
                    {
                        filterSB.Remove(0, filterSB.Length);
                        filterRateStr = "(" + GOODS_TYPE_FIELD + " <> 'BNC')";
                        break;
                    }
                    else if (item.Content.ToString() == "短融")
                    {
                        AddListFilter(filterSB, "'E'");
                    }
                    else if (item.Content.ToString() == "中票")
                    {
                        AddListFilter(filterSB, "'F'");
                    }
                    else if (item.Content.ToString() == "企业债")
                    {
                        AddListFilter(filterSB, "'G'");
                    }
                    else if (item.Content.ToString() == "公司债")
                    {
                        AddListFilter(filterSB, "'H'");
                    }
                    else if (item.Content.ToString() == "NCD")
                    {
                        AddListFilter(filterSB, "'I'");
                    }
                    else if (item.Content.ToString() == "PPN")
                    {
                        AddListFilter(filterSB, "'J'");
                    }
                    else if (item.Content.ToString() == "ABS")
                    {
                        AddListFilter(filterSB, "'K'");
                    }
                    else if (item.Content.ToString() == "CRM")
                    {
                        AddListFilter(filterSB, "'L'");
                    }
                    else if (item.Content.ToString() == "其他")
                    {
                        AddListFilter(filterSB, "''");
                    }
                }
                if (filterSB.Length > 0)
                {
                    if (this.filterCreditBondType.Length > 0)
                    {
                        this.filterCreditBondType.Append(" or ");
                    }
                    this.filterCreditBondType.Append(string.Format("{0} in ({1})", BOND_CATEGORY_FIELD, filterSB));
                }
                if (filterRateStr.Length > 0)
                {
                    if (this.filterCreditBondType.Length > 0)
                    {
                        this.filterCreditBondType.Append(" or ");
                    }
                    this.filterCreditBondType.Append(filterRateStr);
                }
            }
            this.FilterData();
        }
        /// <summary>
        /// Appends one quoted code to an IN list, with a comma before every code except the first:
        /// 'A' then 'B' yields 'A','B'.
        /// </summary>
        private void AddListFilter(StringBuilder filterSB, string listFilterItems)
        {
            if (filterSB.Length > 0)
            {
                filterSB.Append(",");
            }
            filterSB.Append(listFilterItems);
        }

        /// <summary>
        /// Turns each tenor label into a day range on RemaingingTime_convert at 365 days per year
        /// and ORs the ranges together. 1~3Y becomes (RemaingingTime_convert &gt;= 365 and
        /// RemaingingTime_convert &lt; 1095); adding &gt;10Y appends or (RemaingingTime_convert
        /// &gt;= 3650). Ranges are half-open, so a bond at exactly 1095 days falls in 3~5Y.
        /// </summary>
        public void FilterRemainingTime(IList selectedItems)
        {
            this.filterRemainingTime.Remove(0, this.filterRemainingTime.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                foreach (ListBoxItem item in selectedItems)
                {

                    // 全部 discards anything already built and stops, leaving no tenor restriction.
                    if (item.Content.ToString() == "全部")
                    {
                        this.filterRemainingTime.Remove(0, this.filterRemainingTime.Length);
                        break;
                    }
                    if (this.filterRemainingTime.Length > 0)
                    {
                        this.filterRemainingTime.Append(" or ");
                    }
                    if (item.Content.ToString() == "0~1Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= 0 and {1} < {2})", REMAINGING_TIME_CONVERT_FIELD,
                               REMAINGING_TIME_CONVERT_FIELD, 365));
                    }
                    else if (item.Content.ToString() == "1~3Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= {1} and {2} < {3})", REMAINGING_TIME_CONVERT_FIELD,
                             365, REMAINGING_TIME_CONVERT_FIELD, 365 * 3));
                    }
                    else if (item.Content.ToString() == "3~5Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= {1} and {2} < {3})", REMAINGING_TIME_CONVERT_FIELD,
                              365 * 3, REMAINGING_TIME_CONVERT_FIELD, 365 * 5));
                    }
                    else if (item.Content.ToString() == "5~7Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= {1} and {2} < {3})", REMAINGING_TIME_CONVERT_FIELD,
                              365 * 5, REMAINGING_TIME_CONVERT_FIELD, 365 * 7));
                    }
                    else if (item.Content.ToString() == "7~10Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= {1} and {2} < {3})", REMAINGING_TIME_CONVERT_FIELD,
                               365 * 7, REMAINGING_TIME_CONVERT_FIELD, 365 * 10));
                    }
                    else if (item.Content.ToString() == ">10Y")
                    {
                        this.filterRemainingTime.Append(string.Format("({0} >= {1})", REMAINGING_TIME_CONVERT_FIELD,
                             365 * 10));
                    }
                }
            }
            this.FilterData();
        }

        /// <summary>
        /// Listed ratings form an IN list on IssuerRatingCurrentNPY, and 其他 adds a clause for any
        /// other rating or a null one, ORed with the list. AA plus 其他 gives IssuerRatingCurrentNPY
        /// in ('AA') or IssuerRatingCurrentNPY not in (...) or IssuerRatingCurrentNPY is null.
        /// FilterData wraps the whole fragment in parentheses before ANDing it. Labels not listed
        /// are ignored.
        /// </summary>
        public void FilterRating(IList selectedItems)
        {
            this.filterRating.Remove(0, this.filterRating.Length);
            if (selectedItems != null && selectedItems.Count > 0)
            {
                StringBuilder filterSB = new StringBuilder();
                string filterOtherRatingStr = string.Empty;

                foreach (ListBoxItem item in selectedItems)
                {
                    switch (item.Content.ToString())
                    {
                        case "AAA+":
                        case "AAA":
                        case "AA+":
                        case "AA":
                        case "AA-":
                        case "A+":
                            AddListFilter(filterSB, string.Format("'{0}'", item.Content));
                            break;
                        case "其他":
                            filterOtherRatingStr = "IssuerRatingCurrentNPY not in ('AAA+','AAA','AA+','AA','AA-','A+') or IssuerRatingCurrentNPY is null";
                            break;
                        default:
                            break;
                    }
                }
                if (filterSB.Length > 0)
                {
                    if (this.filterRating.Length > 0)
                    {
                        this.filterRating.Append(" or ");
                    }
                    this.filterRating.Append(string.Format("{0} in ({1})", ISSUER_RATING_CURRENT_NPY_FIELD, filterSB));
                }
                if (filterOtherRatingStr.Length > 0)
                {
                    if (this.filterRating.Length > 0)
                    {
                        this.filterRating.Append(" or ");
                    }
                    this.filterRating.Append(filterOtherRatingStr);
                }
            }
            FilterData();
        }

        /// <summary>
        /// Filters depth quotes, not bond rows. It builds FirmFlag, Source and SettlType
        /// expressions from the keyed selections, ANDs the three groups and stores the result in
        /// _rowFilterStr for CalcBestPrice. It then recomputes each row's best price from its
        /// existing depth view. Choosing firm and 国际 yields (FirmFlag like '%1%') and (Source =
        /// 'CNEX'). A null dictionary or a missing key leaves that group out; if all are empty,
        /// every quote counts again.
        /// </summary>
        public void FilterData(Dictionary<string, IList> filterDic)
        {
            StringBuilder sbR = new StringBuilder();
            if (filterDic != null && filterDic.ContainsKey("FirmFlag"))
            {
                var firmSelectedItems = filterDic["FirmFlag"];
                if (firmSelectedItems.Count > 0)
                {
                    foreach (ListBoxItem item in firmSelectedItems)
                    {
                        if (sbR.Length > 0)
                        {
                            sbR.Append(" or ");
                        }
                        if (item.Content.ToString() == "firm")
                        {
                            // LIKE is used rather than equality, so a FirmFlag holding several
                            // characters matches if any of them is 1.
                            sbR.Append("FirmFlag like '%1%'");
                        }
                        else if (item.Content.ToString() == "nonfirm")
                        {
                            sbR.Append("FirmFlag like '%0%'");
                        }
                    }
                }
            }

            StringBuilder venueSB = new StringBuilder();//交易场所筛选
            if (filterDic != null && filterDic.ContainsKey("Venues"))
            {
                var venuesSelectedItems = filterDic["Venues"];
                if (venuesSelectedItems.Count > 0)
                {
                    foreach (ListBoxItem item in venuesSelectedItems)
                    {
                        if (venueSB.Length > 0)
                        {
                            venueSB.Append(" or ");
                        }
                        switch (item.Content.ToString())
                        {
                            case "IDB":
                                venueSB.Append("Source = 'IDB'");
                                break;
                            case "量化":
                                venueSB.Append("Source = 'QUANT'");
                                break;
                            case "人工":
                                venueSB.Append("Source = 'MANUAL'");
                                break;
                            case "内部":
                                // 内部 covers the three internal sources. 全部 below covers only the
                                // five listed broker sources, not the internal ones or ODM.
                                venueSB.Append("(Source = 'IDB' or Source = 'QUANT' or Source = 'MANUAL')");
                                break;
                            case "X-Bond":
                                venueSB.Append("Source = 'ODM'");
                                break;
                            case "全部":
                                venueSB.Append("(Source = 'CNEX' or Source = 'TPSC' or Source = 'CCTB' or Source = 'CTTJ' or Source = 'PTCN')");
                                break;
                            case "国际":
                                venueSB.Append("Source = 'CNEX'");
                                break;
                            case "国利":
                                venueSB.Append("Source = 'TPSC'");
                                break;
                            case "中诚":
                                venueSB.Append("Source = 'CCTB'");
                                break;
                            case "信唐":
                                venueSB.Append("Source = 'CTTJ'");
                                break;
                            case "平安":
                                venueSB.Append("Source = 'PTCN'");
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            StringBuilder settleSB = new StringBuilder();//结算方式筛选
            if (filterDic != null && filterDic.ContainsKey("SettlType"))
            {
                var settlTypeSelectedItems = filterDic["SettlType"];
                if (settlTypeSelectedItems.Count > 0)
                {
                    foreach (ListBoxItem item in settlTypeSelectedItems)
                    {
                        if (settleSB.Length > 0)
                        {
                            settleSB.Append(" or ");
                        }
                        if (item.Content.ToString() == "T+1")
                        {
                            // T+1 accepts a SettlType containing 2 or 3, and T+0 one containing 1.
                            // Any other label is treated as the yuan settlement choice and keeps
                            // quotes whose SettlType_yuan is non-empty.
                            settleSB.Append("(SettlType like '%2%' or SettlType like '%3%')");
                        }
                        else if (item.Content.ToString() == "T+0")
                        {
                            settleSB.Append("SettlType like '%1%'");
                        }
                        else
                        {
                            settleSB.Append("SettlType_yuan <> ''");
                        }
                    }
                }
            }



            StringBuilder rowFilterSB = new StringBuilder();

            if (sbR.Length > 0)
            {
                if (rowFilterSB.Length > 0)
                {
                    rowFilterSB.Append(string.Format(" and ({0})", sbR));
                }
                else
                {
                    rowFilterSB.Append(string.Format("({0})", sbR));
                }
            }
            if (venueSB.Length > 0)
            {
                if (rowFilterSB.Length > 0)
                {
                    rowFilterSB.Append(string.Format(" and ({0})", venueSB));
                }
                else
                {
                    rowFilterSB.Append(string.Format("({0})", venueSB));
                }
            }
            if (settleSB.Length > 0)
            {
                if (rowFilterSB.Length > 0)
                {
                    rowFilterSB.Append(string.Format(" and ({0})", settleSB));
                }
                else
                {
                    rowFilterSB.Append(string.Format("({0})", settleSB));
                }
            }

            this._rowFilterStr = rowFilterSB.ToString();
            this._NeedUpdate = true;

            // PriceHandler's cached snapshot is used here only to name the security; the depth
            // view already holds the quotes. Bonds that have no depth view yet are skipped inside
            // CalculateBestPrice.
            foreach (DataRowView cur in this.BondView)
            {
                string bondId = CommonUtils.ConvertToString(cur[SECURITY_ID_FIELD]);
                MarketDataSnapshotFullRefresh ctPrice = PriceHandler.Instance.GetCacheCTPrice(bondId);
                this.CalculateBestPrice(ctPrice, cur.Row);
            }
        }

        #endregion

        private DataRowView _selectedItem;
        /// <summary>
        /// Row picked in the list, read by DelBond, OpenTradeBook and the copy commands. The setter
        /// raises no change notification.
        /// </summary>
        public DataRowView SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
            }
        }

        private List<Bond> _bondList = new List<Bond>();

        /// <summary>
        /// Starts the market-data loop, installs the shared copy commands, registers
        /// Instance_OnClear with BaseHandler and enables WPF collection synchronization on
        /// BondView, which that call also creates. Bonds are not loaded and row events are not
        /// subscribed here; Init does that.
        /// </summary>
        public FavoriteBondsListBoxViewModel()
        {
            if (RefreshDataThread == null)
            {
                RefreshDataThread = new Thread(this.RefreshMDData);
                RefreshDataThread.IsBackground = true;//设置为后台线程
                RefreshDataThread.Start();
            }

            CopyBidCommand = new RelayCommand<DataRowView>(CopyBid);
            CopyOfrCommand = new RelayCommand<DataRowView>(CopyOfr);
            CopyDoubleCommand = new RelayCommand<DataRowView>(CopyDouble);

            BaseHandler.Instance.Init(Instance_OnClear);

            BindingOperations.EnableCollectionSynchronization(this.BondView, this.lockObj);
        }

        /// <summary>
        /// Reacts only to a ClearPo whose IsClear is "Y". On the UI thread it drops all rows and
        /// subscriptions with Clear, then reloads and resubscribes with Init. The order matters,
        /// because Init on its own would attach a second handler to each event.
        /// </summary>
        private void Instance_OnClear(ClearPo obj)
        {
            if (obj != null && "Y".Equals(obj.IsClear) && Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Clear();
                    this.Init();
                }));
            }
        }

        /// <summary>
        /// Runs Dispose on the finalizer thread when the object is collected without an explicit
        /// call.
        /// </summary>
        ~FavoriteBondsListBoxViewModel()
        {
            this.Dispose();
        }

        /// <summary>
        /// Declared with new, so it runs only through a reference of this type; a call through a
        /// ViewModelBase reference reaches the base method instead. It unsubscribes and empties
        /// through Clear, aborts both background threads, clears and disposes the bond view and the
        /// three queues, and then calls base.Dispose.
        /// </summary>
        public new void Dispose()
        {
            this.Clear();

            if (_RefreshBaseDataThread != null)
            {
                _RefreshBaseDataThread.Abort();
                _RefreshBaseDataThread = null;
            }
            if (RefreshDataThread != null)
            {
                LogHandler.Info("QuotationListViewModel Dispose RefreshDataThread:");
                RefreshDataThread.Abort();
                RefreshDataThread = null;
            }

            lock (lockObj)
            {
                if (this._BondView != null)
                {
                    this._BondView.Table.Clear();
                    this._BondView.Dispose();
                    this._BondView = null;
                }
            }

            lock (_LastCTPriceDic)
            {
                if (this._LastCTPriceDic != null)
                {
                    this._LastCTPriceDic.Clear();
                    this._LastCTPriceDic = null;
                }
            }

            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Clear();
                _ProcessMyOrdersThreadQueue.Dispose();
                _ProcessMyOrdersThreadQueue = null;
            }
            if (_ProcessBondsThreadQueue != null)
            {
                _ProcessBondsThreadQueue.Clear();
                _ProcessBondsThreadQueue.Dispose();
                _ProcessBondsThreadQueue = null;
            }
            if (_ProcessLastExecutionsThreadQueue != null)
            {
                _ProcessLastExecutionsThreadQueue.Clear();
                _ProcessLastExecutionsThreadQueue.Dispose();
                _ProcessLastExecutionsThreadQueue = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Undoes Init's subscriptions and each bond's price and EMS registrations, disposes the
        /// per-bond depth views, empties the bond table under lockObj, and empties the snapshot
        /// dictionary and the queues. Threads and queues stay alive, so Init can be called again
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            HomePageDataHandler.OnFavoritesChanged -= new Action<HomePageDataHandler.FavoriteTypeEnum, string, string>(this.HomePageDataHandler_OnFavoritesChanged);

            EmsOrderProcesser.Processer.DetailDT.TableNewRow -= this.DetailDT_TableNewRow;
            EmsOrderProcesser.Processer.DetailDT.RowDeleted -= this.DetailDT_RowDeleted;

            LastExecutionProcesser.Processer.OnLastExecutions -= Processer_OnLastExecutions;


            // Each row's securityID drives the unregistration, matching the IDs that UpdateBond
            // registered.
            foreach (object item in this._BondView)
            {
                string bondKey = CommonUtils.ConvertToString(((DataRowView)item)[SECURITY_ID_FIELD]);
                PriceHandler.Instance.UnregisterCTPrice(bondKey, this.Instance_OnMDPrice);
                DataView retDv;
                this.baseCTPriceDataViewDic.TryRemove(bondKey, out retDv);
                if (retDv != null)
                {
                    // Locked the same way CalcMdData locks it, so a tick in progress finishes with
                    // the view before it is cleared.
                    lock (retDv)
                    {
                        retDv.Table.Clear();
                        retDv.Dispose();
                    }
                }
                EmsOrdersHandler.Instance.UnregistEMSOrderBySecurityID(bondKey, EmsOrderProcesser.Processer.Instance_OnEmsOrders);
            }
            MyOrderProcesser.Processer.OnOwnOrders -= Instance_OnOrder;
            lock (this.lockObj)
            {
                if (this._BondView != null)
                {
                    this._BondView.Table.Rows.Clear();
                }
            }
            lock (_LastCTPriceDic)
            {
                if (this._LastCTPriceDic != null)
                {
                    this._LastCTPriceDic.Clear();
                }
            }
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Clear();
            }
            if (_ProcessBondsThreadQueue != null)
            {
                _ProcessBondsThreadQueue.Clear();
            }
            if (_ProcessLastExecutionsThreadQueue != null)
            {
                _ProcessLastExecutionsThreadQueue.Clear();
            }
        }

        /// <summary>
        /// Loads this group's bonds from the locally cached group data (RequestGroups(false)) and
        /// adds them synchronously through UpdateBond before any queue exists. Entries for other
        /// groups are ignored, and a null result adds nothing.
        /// </summary>
        public void BindSecurtitiesFirst()
        {
            var data = HomePageDataHandler.RequestGroups(false);
            if (data != null)
            {
                foreach (KeyValuePair<string, HomeGroupInfo> item in data)
                {
                    if (item.Key == this.groupID)
                    {
                        foreach (HomeGroupSecurityIDsInfo bond in item.Value.securityids)
                        {
                            this.UpdateBond(bond);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the cached bonds are bound first, then the favorites event is hooked, the
        /// three queues and the static-info thread are created if missing, and last the order,
        /// EMS-detail and last-execution events are subscribed. The queues exist before the
        /// handlers that enqueue into them are attached.
        /// </summary>
        public void Init()
        {
            // 先从本地获取关注列表绑定
            this.BindSecurtitiesFirst();

            HomePageDataHandler.OnFavoritesChanged += new Action<HomePageDataHandler.FavoriteTypeEnum, string, string>(HomePageDataHandler_OnFavoritesChanged);

            if (_ProcessBondsThreadQueue == null)
            {
                _ProcessBondsThreadQueue = new ThreadQueue<HomeGroupSecurityIDsInfo>(UpdateBondAsync);
            }

            if (_ProcessMyOrdersThreadQueue == null)
            {
                _ProcessMyOrdersThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMyOrdersAsync);
            }
            if (_ProcessLastExecutionsThreadQueue == null)
            {
                _ProcessLastExecutionsThreadQueue = new ThreadQueue<ExecutionReport>(this.UpdateLastExecutionsAsync);
            }
            if (_RefreshBaseDataThread == null)
            {
                _RefreshBaseDataThread = new Thread(this.RefreshBaseData);
                _RefreshBaseDataThread.IsBackground = true;//设置为后台线程
                _RefreshBaseDataThread.Start();
            }


            MyOrderProcesser.Processer.OnOwnOrders += new Action<ExecutionReport>(Instance_OnOrder);
            EmsOrderProcesser.Processer.DetailDT.TableNewRow += this.DetailDT_TableNewRow;
            EmsOrderProcesser.Processer.DetailDT.RowDeleted += this.DetailDT_RowDeleted;
            LastExecutionProcesser.Processer.OnLastExecutions += Processer_OnLastExecutions;
        }

        /// <summary>
        /// Polls every 500 ms. Once CommonUtils.IsEndofLoadFromDB returns true, each pass tries to
        /// resolve pending bonds. An error inside a pass is logged and the loop continues; the
        /// abort from Dispose ends it through the outer ThreadAbortException catch.
        /// </summary>
        private void RefreshBaseData()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        if (CommonUtils.IsEndofLoadFromDB())
                        {
                            this.onloadData(true);
                        }
                        Thread.Sleep(500);
                    }
                    catch (Exception ex)
                    {
                        LogHandler.Error(ex);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Looks up bond info for every pending ID and posts each one found to Sub_OnLoadData. It
        /// then drains the bag and puts back each ID not resolved in this pass. removeList.Remove
        /// takes one occurrence per resolved lookup, so if ID X is in the bag twice and both
        /// lookups succeed, both copies are dropped.
        /// </summary>
        private void onloadData(bool flag)
        {
            List<string> removeList = new List<string>();
            foreach (var item in bondWithOutInfoList)
            {
                var bondsInfoPo = CommonUtils.GetBondsInfoPoBySecurityID(item);
                if (bondsInfoPo != null)
                {
                    removeList.Add(item);
                    this.Sub_OnLoadData(bondsInfoPo);
                }
            }

            List<string> keepList = new List<string>();
            string temp = string.Empty;
            // IDs added by UpdateBond while this runs are not in removeList, so they are put back
            // and tried on the next pass.
            while (bondWithOutInfoList.TryTake(out temp))
            {
                if (!removeList.Remove(temp))
                {
                    keepList.Add(temp);
                }
            }
            foreach (string item in keepList)
            {
                bondWithOutInfoList.Add(item);
            }
        }
        /// <summary>
        /// Copies static bond info, on the UI thread and under lockObj, into the row found by
        /// Bond_ID. BondType gets the category name and bond_category its one-letter code, so the
        /// type filters match a bond only after this has run; RemaingingTime_convert is derived for
        /// tenor filtering. A row removed in the meantime is skipped because Find returns null.
        /// </summary>
        private void Sub_OnLoadData(BondsInfoPo bondsInfoPo)
        {
            if (Application.Current != null && bondsInfoPo != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lock (this.lockObj)
                    {
                        var dr = this.BondView.Table.Rows.Find(bondsInfoPo.Bond_ID);
                        if (dr != null)
                        {
                            if (bondsInfoPo != null)
                            {
                                dr[SYMBOL_FIELD] = bondsInfoPo.Short_Name;
                                dr[REMAINGING_TIME_FIELD] = bondsInfoPo.RemaingingTime;
                                dr[REMAINGING_TIME_CONVERT_FIELD] = ConvertRemainingTime(bondsInfoPo.RemaingingTime);
                                dr[ISSUER_RATING_CURRENT_NPY_FIELD] = bondsInfoPo.Issuer_Rating_Current_NPY;
                                dr[BOND_TYPE_FIELD] = CommonUtils.GetBondCategoryName(bondsInfoPo.Bond_Subtype, bondsInfoPo.Ent_Cor);
                                dr[BOND_SUB_TYPE_FIELD] = bondsInfoPo.Bond_Subtype;
                                dr[GOODS_TYPE_FIELD] = bondsInfoPo.SECURITY_TYPE;
                                dr[ENT_COR_FIELD] = bondsInfoPo.Ent_Cor;
                                dr[BOND_CATEGORY_FIELD] = GetBondCategory(bondsInfoPo.Bond_Subtype, bondsInfoPo.Ent_Cor);
                            }
                            else
                            {
                                dr[SYMBOL_FIELD] = string.Empty;
                                dr[REMAINGING_TIME_FIELD] = string.Empty;
                                dr[REMAINGING_TIME_CONVERT_FIELD] = 0;
                                dr[ISSUER_RATING_CURRENT_NPY_FIELD] = string.Empty;
                                dr[BOND_TYPE_FIELD] = string.Empty;
                                dr[BOND_SUB_TYPE_FIELD] = string.Empty;
                                dr[GOODS_TYPE_FIELD] = string.Empty;
                                dr[ENT_COR_FIELD] = string.Empty;
                                dr[BOND_CATEGORY_FIELD] = string.Empty;
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Resyncs from the local cache when a bond add, bond delete, group delete or batch import
        /// concerns this group. The DelGroup cleanup of the stored display mode runs in every
        /// subscribed instance whatever its group, and is written out each time.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum favorityType, string groupID, string securityID)
        {
            if (favorityType == HomePageDataHandler.FavoriteTypeEnum.AddBond ||
                favorityType == HomePageDataHandler.FavoriteTypeEnum.DelBond ||
                favorityType == HomePageDataHandler.FavoriteTypeEnum.DelGroup ||
                favorityType == HomePageDataHandler.FavoriteTypeEnum.BatchImport
                )
            {
                if (groupID == this.groupID)
                {
                    this.SyncBonds(false);
                }
                if (favorityType == HomePageDataHandler.FavoriteTypeEnum.DelGroup)
                {
                    var temp = string.Empty;
                    HomePageDataHandler.CatchHomePageDisplayModeDic.TryRemove(groupID, out temp);
                    HomePageDataHandler.WriteHomePageDisplayMode();
                }
            }
        }

        /// <summary>
        /// Only enqueues; events that arrive while the queue is null are dropped.
        /// </summary>
        private void Processer_OnLastExecutions(ExecutionReport obj)
        {
            if (_ProcessLastExecutionsThreadQueue != null)
            {
                _ProcessLastExecutionsThreadQueue.Enqueue(obj);
            }
        }

        /// <summary>
        /// Combines the search text and the four fragments into BondView.RowFilter. Dimensions are
        /// ANDed, while the two type fragments are ORed together, so choosing both a rate and a
        /// credit category shows bonds from either. Search text 12 with rating AA gives securityID
        /// like '%12%' and (IssuerRatingCurrentNPY in ('AA')).
        /// </summary>
        private void FilterData()
        {
            this.filterSB.Remove(0, filterSB.Length);
            if (this.SearchText.Length > 0)
            {
                this.filterSB.Append("securityID like '%" + EscapeLikeValue(this.SearchText) + "%'");
            }
            if (this.filterBondType.Length > 0 || this.filterCreditBondType.Length > 0)
            {
                if (this.filterSB.Length > 0)
                {
                    this.filterSB.Append(" and ");
                }
                string link = (this.filterBondType.Length > 0 && this.filterCreditBondType.Length > 0) ? " or " : string.Empty;
                // The or joiner is inserted only when both type fragments are non-empty, so a
                // single fragment is wrapped in parentheses on its own.
                this.filterSB.Append(string.Format("({0}{1}{2})", this.filterBondType, link, this.filterCreditBondType));
            }
            if (this.filterRemainingTime.Length > 0)
            {
                if (this.filterSB.Length > 0)
                {
                    this.filterSB.Append(" and ");
                }
                this.filterSB.Append(string.Format("({0})", this.filterRemainingTime));
            }
            if (this.filterRating.Length > 0)
            {
                if (this.filterSB.Length > 0)
                {
                    this.filterSB.Append(" and ");
                }
                this.filterSB.Append(string.Format("({0})", this.filterRating));
            }
            this.BondView.RowFilter = this.filterSB.ToString();
        }

        /// <summary>
        /// Escapes text for a DataView LIKE pattern. The wildcards * and %, and the brackets
        /// themselves, are wrapped in brackets so they are taken literally, and a single quote is
        /// doubled so it stays inside the string literal. For example, a%b' becomes a[%]b''.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// bondList 为null时，会清除其中所有的债券
        /// </summary>
        /// <param name="bondList"></param>
        private void Instance_OnBondList(List<HomeGroupSecurityIDsInfo> bondList)
        {
            // Reconciles rows with the group's list. Rows whose Key is absent are unregistered
            // from prices and EMS orders, and their depth views are disposed under lockObj; the
            // rows are then removed on the UI thread. Every listed bond, old or new, is queued to
            // UpdateBondAsync, where an existing row is only refreshed if its updatetime changed.
            List<DataRow> removeList = new List<DataRow>();
            lock (lockObj)
            {
                foreach (DataRowView item in this.BondView)
                {
                    var securityID = CommonUtils.ConvertToString(item[KEY_FIELD]);
                    if (bondList == null || !bondList.Any(bond => bond.securityid == securityID))
                    {
                        // Rows are only gathered here; deleting them while the view is being
                        // enumerated would change it mid-loop, so removal happens later on the UI
                        // thread.
                        removeList.Add(item.Row);

                        PriceHandler.Instance.UnregisterCTPrice(securityID, this.Instance_OnMDPrice);
                        DataView retDv;
                        this.baseCTPriceDataViewDic.TryRemove(securityID, out retDv);
                        if (retDv != null)
                        {
                            lock (retDv)
                            {
                                retDv.Table.Clear();
                                retDv.Dispose();
                            }
                        }

                        EmsOrdersHandler.Instance.UnregistEMSOrderBySecurityID(securityID, EmsOrderProcesser.Processer.Instance_OnEmsOrders);
                    }
                }
            }

            // Posted before the listed bonds are queued, so on the dispatcher the removals come
            // ahead of the updates that follow.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (lockObj)
                {
                    foreach (DataRow item in removeList)
                    {
                        this.BondView.Table.Rows.Remove(item);

                        string temp = string.Empty;
                        this.bondWithOutInfoList.TryTake(out temp);
                    }
                }
            }));

            if (bondList != null && bondList.Count > 0)
            {
                foreach (var item in bondList)
                {
                    if (_ProcessBondsThreadQueue != null)
                    {
                        _ProcessBondsThreadQueue.Enqueue(item);
                    }
                }
            }
        }

        private void Instance_OnOrder(ExecutionReport obj)
        {
            if (_ProcessMyOrdersThreadQueue != null)
            {
                _ProcessMyOrdersThreadQueue.Enqueue(obj);
            }
        }

        /// <summary>
        /// Only stores the snapshot under the dictionary lock, replacing any unprocessed one for
        /// the same security; all processing is left to the refresh thread.
        /// </summary>
        private void Instance_OnMDPrice(MarketDataSnapshotFullRefresh obj)
        {
            lock (_LastCTPriceDic)
            {
                _LastCTPriceDic[obj.SecurityID] = obj;
            }
        }

        /// <summary>
        /// One refresh tick. Snapshots are copied out and the dictionary emptied in one locked
        /// step, so callbacks wait only briefly. Each snapshot is merged into its security's depth
        /// view by CTPriceControler, the bid (side 0) and offer (side 1) are computed under that
        /// view's lock, and the results go to the row through UpdateBestPrice.
        /// </summary>
        private void CalcMdData()
        {
            if (!this.isSelected)
            {
                return;
            }
            KeyValuePair<string, MarketDataSnapshotFullRefresh>[] hzArray;
            lock (_LastCTPriceDic)
            {
                // 复制一个价格列表
                hzArray = _LastCTPriceDic.ToArray();
                _LastCTPriceDic.Clear();
            }
            if (hzArray != null && hzArray.Length > 0)
            {
                foreach (var ctPrice in hzArray)
                {
                    // The first snapshot for a security creates its depth view. TryGetValue still
                    // follows, because Clear or Instance_OnBondList can remove the entry from
                    // another thread in between.
                    if (!this.baseCTPriceDataViewDic.ContainsKey(ctPrice.Key))
                    {
                        this.baseCTPriceDataViewDic[ctPrice.Key] = this.CreateBaseDataView();
                    }
                    DataView priceBaseData = null;
                    if (this.baseCTPriceDataViewDic.TryGetValue(ctPrice.Key, out priceBaseData) && priceBaseData != null)
                    {
                        BestPrice1 retBid = null;
                        BestPrice1 retOfr = null;
                        lock (priceBaseData)
                        {
                            CTPriceControler.UpdateDataToBaseDV(priceBaseData, ctPrice.Value);
                            retBid = CalcBestPrice(priceBaseData, "0");
                            retOfr = CalcBestPrice(priceBaseData, "1");
                        }
                        this.UpdateBestPrice(retBid, retOfr, ctPrice.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the refresh thread in Dispatcher.Invoke until the row update has run on the UI
        /// thread. With no Application.Current, nothing is written.
        /// </summary>
        private void UpdateBestPrice(BestPrice1 bestBid, BestPrice1 bestOfr, MarketDataSnapshotFullRefresh obj)
        {
            string securityId = CommonUtils.ConvertToString(obj.SecurityID);
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() => {
                    AsyncUpdateBestPrice(bestBid, bestOfr, obj, securityId);
                }, DispatcherPriority.Normal);
            }
        }
        /// <summary>
        /// Runs on the UI thread and writes valuation, best prices, own-order tags and flag tags to
        /// each row whose Key equals the security. The part before the await runs inside
        /// Dispatcher.Invoke; await Dispatcher.Yield then hands control back, so the Invoke call
        /// completes once the lock has been released.
        /// </summary>
        private async void AsyncUpdateBestPrice(BestPrice1 bestBid, BestPrice1 bestOfr, MarketDataSnapshotFullRefresh obj, string securityId)
        {
            lock (lockObj)
            {
                // Looked up with a Key equality filter rather than Rows.Find; every match is
                // updated, and the primary key allows at most one.
                DataRow[] rowCollection = this.BondView.Table.Select(string.Format("{0} = '{1}'", KEY_FIELD, securityId));
                if (rowCollection != null && rowCollection.Length > 0)
                {
                    DataRow item;
                    foreach (DataRow curRow in rowCollection)
                    {
                        item = curRow;
                        if (item != null)
                        {
                            // Valuation is taken from the newest snapshot on every tick, even when
                            // neither best price changed.
                            item[VALUATION_FIELD] = CommonUtils.ConvertToDecimal(obj.CCDCValuation);

                            BindBestPriceToUI(item, bestBid, bestOfr);
                            BindIsSameTagToUI(securityId, item);
                            GenerateFlagType(item);
                        }
                    }                   
                }
            }
            await Dispatcher.Yield();
        }

        /// <summary>
        /// Restricts the shared depth view to one side plus _rowFilterStr and treats the first
        /// row's EntryPx as the best price. It then sums Qty over the leading rows at exactly that
        /// price, or over all leading non-numeric rows when the best is non-numeric, and sets the
        /// flags from those rows. Callers must hold the view's lock, because Sort and RowFilter are
        /// changed in place. An empty view gives an empty bestPx and a bestQty of 0.
        /// </summary>
        private BestPrice1 CalcBestPrice(DataView priceBaseData, string side)
        {
            string resultPx = string.Empty;
            int resultQty = 0;
            string resultT0 = string.Empty;
            string isUseYuan = string.Empty;
            string isAllFirm = "0";
            string isNotFirm = "0";

            // Both sides use the same order. Within a side, rows sort by the IsIncomplete string
            // first and price level second.
            const string firstSortRule = "Side,IsIncomplete,MDPriceLevel";
            const string otherSortRule = "Side,IsIncomplete,MDPriceLevel";
            string filter = string.Empty;

            if (side == "0")
            {
                priceBaseData.Sort = firstSortRule;
                filter = "Side = '0'";
                if (this._rowFilterStr.Length > 0)
                {
                    // The depth filter from FilterData(Dictionary) is ANDed in, so the best price
                    // considers only the quotes that pass the firm, venue and settlement choices.
                    filter += " and (" + this._rowFilterStr + ")";
                }
                priceBaseData.RowFilter = filter;
            }
            else if (side == "1")
            {
                priceBaseData.Sort = otherSortRule;
                filter = "Side = '1'";
                if (this._rowFilterStr.Length > 0)
                {
                    filter += " and (" + this._rowFilterStr + ")";
                }
                priceBaseData.RowFilter = filter;
            }

            #region 最新的计算最优价格的处理
            if (priceBaseData.Count > 0)
            {
                resultPx = CommonUtils.ConvertToString(priceBaseData[0]["EntryPx"]);
                decimal reference = CommonUtils.ConvertToDecimal(resultPx);//最优价 基准值

                if (CommonUtils.IsNumeric(resultPx))
                {
                    // Example: leading rows 2.50/1000 firm 1, 2.50/2000 firm 0 and 2.55/500 give
                    // bestPx 2.50, bestQty 3000 and isAllFirm 0; without the 2000 row the result
                    // is 1000 and 1.
                    foreach (DataRowView dv in priceBaseData)
                    {
                        string tempPx = CommonUtils.ConvertToString(dv["EntryPx"]);
                        if (!CommonUtils.IsNumeric(tempPx))
                        {
                            // Stops at the first non-numeric price, so numeric and non-numeric
                            // quotes are never summed together.
                            break;
                        }
                        decimal temp = CommonUtils.ConvertToDecimal(tempPx);
                        int tempQty = CommonUtils.ConvertToInt(CommonUtils.ConvertToString(dv["Qty"]));
                        string tempT0 = CommonUtils.ConvertToString(dv["SettlType"]);
                        string tempYuan = CommonUtils.ConvertToString(dv["SettlType_yuan"]);
                        string tempFirm = CommonUtils.ConvertToString(dv["FirmFlag"]);
                        // Rows come in level order, so the first different price ends the best
                        // level.
                        if (reference != temp)
                        {
                            break;
                        }
                        resultQty += tempQty;
                        // resultT0 becomes 1 when any counted row's SettlType contains 1, the same
                        // value the T+0 depth filter tests for.
                        if (tempT0.Contains("1"))
                        {
                            resultT0 = "1";
                        }
                        if(tempYuan == "4" || tempYuan.Length > 1)
                        {
                            isUseYuan = "1";
                        }
                        if(tempFirm == "1")
                        {
                            isAllFirm = "1";
                        }
                        if(tempFirm == "0")
                        {
                            isNotFirm = "1";
                        }
                    }
                }
                else
                {
                    // Non-numeric best: every leading non-numeric row is summed whatever its text,
                    // because no price comparison is made.
                    foreach (DataRowView dv in priceBaseData)
                    {
                        string tempPx = CommonUtils.ConvertToString(dv["EntryPx"]);
                        if (CommonUtils.IsNumeric(tempPx))
                        {
                            break;
                        }
                        int tempQty = CommonUtils.ConvertToInt(CommonUtils.ConvertToString(dv["Qty"]));
                        string tempT0 = CommonUtils.ConvertToString(dv["SettlType"]);
                        string tempYuan = CommonUtils.ConvertToString(dv["SettlType_yuan"]);
                        string tempFirm = CommonUtils.ConvertToString(dv["FirmFlag"]);
                        resultQty += tempQty;
                        if (tempT0.Contains("1"))
                        {
                            resultT0 = "1";
                        }
                        if (tempYuan == "4" || tempYuan.Length > 1)   //这个地方存五档时，isUseYuan会是一个..170405，所以此处判断为>1
                        {
                            isUseYuan = "1";
                        }
                        if (tempFirm == "1")
                        {
                            isAllFirm = "1";
                        }
                        if (tempFirm == "0")
                        {
                            isNotFirm = "1";
                        }
                    }
                }

            }
            #endregion

            // isAllFirm is 1 only when some counted row had FirmFlag 1 and none had 0; rows with
            // any other flag value change neither.
            return new BestPrice1
            {
                bestPx = resultPx,
                bestQty = resultQty,
                bestT0 = resultT0,
                bestYuan = isUseYuan,
                isAllFirm = (isAllFirm == "1" && isNotFirm == "0") ? "1" : "0"
            };
        }

        /// <summary>
        /// mdData计算线程
        /// </summary>
        private void RefreshMDData()
        {
            // Endless loop with a 500 ms pause. An exception from a tick is logged and the loop
            // continues; Dispose ends it with Thread.Abort.
            while (true)
            {
                try
                {
                    this.CalcMdData();
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            }
        }

        /// <summary>
        /// Creates an empty depth table for one security, holding the columns that CalcBestPrice
        /// and the depth filters read, such as EntryPx, Qty, Side, SettlType, SettlType_yuan,
        /// FirmFlag, Source, MDPriceLevel and IsIncomplete. EntryPx is a string, so non-numeric
        /// quotes can be held, and Key is the primary key.
        /// </summary>
        private DataView CreateBaseDataView()
        {
            DataView priceBaseData = new DataTable().DefaultView;
            priceBaseData.Table.Columns.Add(KEY_FIELD, typeof(string));
            priceBaseData.Table.Columns.Add("SecurityID", typeof(string));
            priceBaseData.Table.Columns.Add("TotalQty", typeof(long));
            priceBaseData.Table.Columns.Add("Time", typeof(DateTime));
            priceBaseData.Table.Columns.Add("Source", typeof(string));
            priceBaseData.Table.Columns.Add("Qty", typeof(long));
            priceBaseData.Table.Columns.Add("EntryPx", typeof(string));
            priceBaseData.Table.Columns.Add("NetPrice", typeof(string));
            priceBaseData.Table.Columns.Add("SettlType", typeof(string));
            priceBaseData.Table.Columns.Add("SettlType_yuan", typeof(string));
            priceBaseData.Table.Columns.Add("Side", typeof(string));

            priceBaseData.Table.Columns.Add("IsBest", typeof(bool));
            priceBaseData.Table.Columns["IsBest"].DefaultValue = false;

            priceBaseData.Table.Columns.Add("FlagType", typeof(string));
            priceBaseData.Table.Columns.Add("DeleteFlag", typeof(string));
            priceBaseData.Table.Columns.Add("FirmFlag", typeof(string));
            priceBaseData.Table.Columns.Add("VenueTypeGW", typeof(string));
            priceBaseData.Table.Columns.Add("Text", typeof(string));

            priceBaseData.Table.Columns.Add("MDPriceLevel", typeof(int));
            priceBaseData.Table.Columns.Add("PartySubName", typeof(string));

            priceBaseData.Table.Columns.Add("BargainFlag", typeof(string));
            priceBaseData.Table.Columns.Add("WholeFlag", typeof(string));
            priceBaseData.Table.Columns.Add("InstitutionName", typeof(string));
            priceBaseData.Table.Columns.Add("ShowTrader", typeof(string));
            priceBaseData.Table.Columns.Add("IsMe", typeof(bool));
            priceBaseData.Table.Columns.Add("IsIncomplete", typeof(string));
            priceBaseData.Table.Columns.Add("TraderName", typeof(string));

            priceBaseData.Sort = "Side,MDPriceLevel";//为空串时,NEW行会出现在最前面,插入时会报错

            priceBaseData.Table.PrimaryKey = new DataColumn[] { priceBaseData.Table.Columns[KEY_FIELD] };
            return priceBaseData;
        }

        /// <summary>
        /// Queue handler that posts the entry to the UI thread, where UpdateBond adds or refreshes
        /// the row.
        /// </summary>
        private void UpdateBondAsync(HomeGroupSecurityIDsInfo obj)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateBond(obj);
            }));
        }
        /// <summary>
        /// Adds the bond if its Key is not present: it sets id, Key and securityID, copies any
        /// known last trade, marks the row as waiting for static info, and registers price and EMS
        /// callbacks. For new and existing rows alike, status, update time and create time are then
        /// written unless updatetime equals the stored LastActionTime. Errors are logged.
        /// </summary>
        private void UpdateBond(HomeGroupSecurityIDsInfo obj)
        {
            try
            {
                lock (lockObj)
                {
                    var dr = this.BondView.Table.Rows.Find(obj.securityid);
                    if (dr == null)
                    {
                        dr = this.BondView.Table.NewRow();
                        dr[ID_FIELD] = obj.id;
                        dr[KEY_FIELD] = obj.securityid;
                        dr[SECURITY_ID_FIELD] = obj.securityid;
                        var executionsInfo = LastExecutionProcesser.Processer.GetLastExecutionsItem(obj.securityid);
                        if (executionsInfo != null)
                        {
                            dr[LAST_MARKET_PX_VENUES_FIELD] = executionsInfo.SourceTrader;
                            dr[DISPLAY_LAST_MARKET_PX_FIELD] = executionsInfo.ExecutePricePercent_Display;
                            dr[LAST_MARKET_PX_FIELD] = executionsInfo.ExecutePricePercent;
                            var tag = ComboSourceUtil.Instance.FindEnum(executionsInfo.SettlType, "settletype");
                            dr[LAST_SETTLTYPE_TAG_FIELD] = tag;
                        }
                        this.BondView.Table.Rows.Add(dr);

                        // Registration happens only for a new row, so a repeated entry never
                        // registers a second callback for the same bond.
                        this.bondWithOutInfoList.Add(obj.securityid);

                        PriceHandler.Instance.RegisterCTPrice(obj.securityid, this.Instance_OnMDPrice);

                        EmsOrdersHandler.Instance.RegistEMSOrdersBySecurityID(obj.securityid, EmsOrderProcesser.Processer.Instance_OnEmsOrders);
                    }
                    if (dr != null)
                    {
                        // An unchanged updatetime means there is nothing to refresh. The return
                        // also skips AcceptChanges and leaves the lock.
                        if (CommonUtils.ConvertToString(dr[LAST_ACTION_TIME_FIELD]) == obj.updatetime)
                        {
                            return;
                        }

                        dr[LAST_ACTION_STATUS_FIELD] = obj.remark;
                        dr[LAST_ACTION_TIME_FIELD] = obj.updatetime;
                        // CreateTime drives the default descending sort, compared as text, so a
                        // row moves when its createtime changes.
                        dr[CREATETIME_FIELD] = obj.createtime;
                    }
                    this.BondView.Table.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Recomputes one row from the security's existing depth view without merging new data,
        /// after the depth filter has changed. It returns quietly when the snapshot or the row is
        /// null or when no depth view exists yet.
        /// </summary>
        private void CalculateBestPrice(MarketDataSnapshotFullRefresh obj, DataRow item)
        {
            if (obj == null || item == null || !this.baseCTPriceDataViewDic.ContainsKey(obj.SecurityID))
            {
                return;
            }
            DataView priceBaseData = null;
            if (this.baseCTPriceDataViewDic.TryGetValue(obj.SecurityID, out priceBaseData))
            {
                BestPrice1 resultBid = null;
                BestPrice1 resultOfr = null;
                lock (priceBaseData)
                {
                    resultBid = CalcBestPrice(priceBaseData, "0");
                    resultOfr = CalcBestPrice(priceBaseData, "1");
                }
                BindBestPriceToUI(item, resultBid, resultOfr);
                BindIsSameTagToUI(obj.SecurityID, item);
                GenerateFlagType(item);
            }
        }

        /// <summary>
        /// Writes each side's best price, quantity, settlement tags and firm flag. A numeric price
        /// is formatted with N4 and split at the decimal point into the two display parts: 3.125
        /// gives 3.1250, stored as 3 and .1250. A non-numeric or empty price stores -1 with 0 and
        /// .0000. A null side leaves its columns as they were.
        /// </summary>
        private void BindBestPriceToUI(DataRow item, BestPrice1 bidBP, BestPrice1 ofrBP)
        {
            if (ofrBP != null)
            {
                if (CommonUtils.IsNumeric(ofrBP.bestPx))
                {
                    decimal tempO = CommonUtils.ConvertToDecimal(ofrBP.bestPx);
                    item[BEST_OFR_PRICE_FIELD] = tempO;
                    var subDataOfr = tempO.ToString("N4");
                    int pointIndexOfr = subDataOfr.IndexOf(".");
                    item[BEST_OFR_PRICE_LEFT_FIELD] = subDataOfr.Substring(0, pointIndexOfr);
                    item[BEST_OFR_PRICE_RIGHT_FIELD] = subDataOfr.Substring(pointIndexOfr);
                }
                else
                {
                    item[BEST_OFR_PRICE_FIELD] = -1;
                    item[BEST_OFR_PRICE_LEFT_FIELD] = "0";
                    item[BEST_OFR_PRICE_RIGHT_FIELD] = ".0000";
                }
                
                item[BEST_OFR_QTY_FIELD] = ofrBP.bestQty;
                item[BEST_OFR_SETTLTYPE_TAG_FIELD] = ofrBP.bestT0;
                item[BEST_OFR_SETTLTYPE_YUAN_TAG_FIELD] = ofrBP.bestYuan;
                item[ISALLFIRM_OFR] = ofrBP.isAllFirm;
            }
            if (bidBP != null)
            {
                if (CommonUtils.IsNumeric(bidBP.bestPx))
                {
                    decimal tempB = CommonUtils.ConvertToDecimal(bidBP.bestPx);
                    item[BEST_BID_PRICE_FIELD] = tempB;
                    var subDataBid = tempB.ToString("N4");
                    int pointIndexBid = subDataBid.IndexOf(".");
                    item[BEST_BID_PRICE_LEFT_FIELD] = subDataBid.Substring(0, pointIndexBid);
                    item[BEST_BID_PRICE_RIGHT_FIELD] = subDataBid.Substring(pointIndexBid);
                }
                else
                {
                    item[BEST_BID_PRICE_FIELD] = -1;
                    item[BEST_BID_PRICE_LEFT_FIELD] = "0";
                    item[BEST_BID_PRICE_RIGHT_FIELD] = ".0000";
                }
                item[BEST_BID_QTY_FIELD] = bidBP.bestQty;
                item[BEST_BID_SETTLTYPE_TAG_FIELD] = bidBP.bestT0;
                item[BEST_BID_SETTLTYPE_YUAN_TAG_FIELD] = bidBP.bestYuan;
                item[ISALLFIRM_BID] = bidBP.isAllFirm;
            }
        }

        /// <summary>
        /// Compares the user's last order on each side, queried with "1" for bid and "2" for offer,
        /// with the row's current best price. A tag becomes 1 only when both values are numeric and
        /// equal as decimals, so a best bid of 2.5000 matches an order price of 2.5. No order, or a
        /// mismatch, gives 0.
        /// </summary>
        private void BindIsSameTagToUI(string securityID, DataRow item)
        {
            DataRowView myBidOrder = MyOrderProcesser.Processer.GetLstOrderBySecurityID(securityID, "1");
            if (myBidOrder != null)
            {
                decimal tempBid = CommonUtils.ConvertToDecimal(item[BEST_BID_PRICE_FIELD].ToString());
                var tempMy = CommonUtils.ConvertToString(myBidOrder["Price"]);
                decimal my = CommonUtils.ConvertToDecimal(tempMy);
                if (tempBid == my && CommonUtils.IsNumeric(item[BEST_BID_PRICE_FIELD].ToString()) && CommonUtils.IsNumeric(tempMy))
                {
                    item[IS_BID_SAME_FIELD] = "1";
                }
                else
                {
                    item[IS_BID_SAME_FIELD] = "0";
                }
            }
            else
            {
                item[IS_BID_SAME_FIELD] = "0";
            }
            DataRowView myOfrOrder = MyOrderProcesser.Processer.GetLstOrderBySecurityID(securityID, "2");
            if (myOfrOrder != null)
            {
                decimal tempOfr = CommonUtils.ConvertToDecimal(item[BEST_OFR_PRICE_FIELD].ToString());
                var tempMy = CommonUtils.ConvertToString(myOfrOrder["Price"]);
                decimal my = CommonUtils.ConvertToDecimal(tempMy);
                if (tempOfr == my && CommonUtils.IsNumeric(item[BEST_OFR_PRICE_FIELD].ToString())
                    && CommonUtils.IsNumeric(tempMy))
                {
                    item[IS_OFR_SAME_FIELD] = "1";
                }
                else
                {
                    item[IS_OFR_SAME_FIELD] = "0";
                }
            }
            else
            {
                item[IS_OFR_SAME_FIELD] = "0";
            }
        }

        /// <summary>
        /// Converts the term text to days using the first piece before Constants.PLUS_CHAR. A Y
        /// suffix means years times 365, truncated by the int cast, and a D suffix means days. If
        /// ConvertToDecimal reads 2.5 from 2.5Y, the result is 912; 30D gives 30. Empty text or any
        /// other suffix gives 0, which falls inside the 0~1Y filter.
        /// </summary>
        private int ConvertRemainingTime(string remainingTime)
        {
            int convertTime = 0;
            if (!string.IsNullOrEmpty(remainingTime))
            {
                var strings = remainingTime.Split(Constants.PLUS_CHAR, StringSplitOptions.RemoveEmptyEntries);
                if (strings != null && strings.Length > 0)
                {
                    string beforePlus = strings[0].Trim();
                    if (beforePlus.EndsWith("Y"))
                    {
                        decimal temp = CommonUtils.ConvertToDecimal(beforePlus.Replace("Y", ""));
                        convertTime = (int)(365 * temp);
                    }
                    else if (beforePlus.EndsWith("D"))
                    {
                        convertTime = CommonUtils.ConvertToInt(beforePlus.Replace("D", ""));
                    }
                }

            }

            return convertTime;
        }


        /// <summary>
        /// Passes the selected securityID through PluginData to the plugin registered under key 22
        /// and enables it through the plugin manager. It then sets Enabled to false on that
        /// instance when its PluginKey matches. Nothing happens without a selection or when the
        /// manager returns no plugin.
        /// </summary>
        public void OpenTradeBook()
        {
            if (this.SelectedItem != null)
            {
                string securityID = CommonUtils.ConvertToString(this.SelectedItem[SECURITY_ID_FIELD]);
                int key = 22;
                IPlugin plugin = FENRARA.Frame.Common.AppUtils.Application.PluginManager.GetPlugin(key);
                if (plugin != null)
                {
                    plugin.PluginData = securityID;
                    FENRARA.Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(key);

                    if (plugin.PluginKey == key)
                    {
                        plugin.Enabled = false;
                    }
                }
            }
        }

        private void UpdateMyOrdersAsync(ExecutionReport obj)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpdateMyOrders(obj);
                }));
            }
        }
        /// <summary>
        /// Refreshes only the IsBidSame and IsOfrSame tags of the report's bond. The report
        /// supplies just the security ID; the order prices come from MyOrderProcesser. A security
        /// not in this group is ignored, and errors are logged.
        /// </summary>
        private void UpdateMyOrders(ExecutionReport obj)
        {
            try
            {
                lock (lockObj)
                {
                    DataRow dr = this.BondView.Table.Rows.Find(obj.SecurityID);
                    if (dr != null)
                    {
                        BindIsSameTagToUI(obj.SecurityID, dr);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        private void UpdateLastExecutionsAsync(ExecutionReport obj)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpdateLastExecutions(obj);
                }));
            }
        }

        /// <summary>
        /// Re-reads the latest trade for the report's security and copies it into the row under
        /// lockObj. Nothing changes if the bond is not in this group or no trade is known.
        /// </summary>
        private void UpdateLastExecutions(ExecutionReport obj)
        {
            lock (lockObj)
            {
                var executionsInfo = LastExecutionProcesser.Processer.GetLastExecutionsItem(obj.SecurityID);
                var dr = this.BondView.Table.Rows.Find(obj.SecurityID);
                if (dr != null && executionsInfo != null)
                {
                    dr[LAST_MARKET_PX_VENUES_FIELD] = executionsInfo.SourceTrader;
                    dr[DISPLAY_LAST_MARKET_PX_FIELD] = executionsInfo.ExecutePricePercent_Display;
                    dr[LAST_MARKET_PX_FIELD] = executionsInfo.ExecutePricePercent;
                    var tag = ComboSourceUtil.Instance.FindEnum(executionsInfo.SettlType, "settletype");
                    dr[LAST_SETTLTYPE_TAG_FIELD] = tag;
                }
            }
        }

        /// <summary>
        /// Any row deletion in the shared EMS detail table recomputes the flag tags of every bond
        /// here, because the handler does not look at which row changed.
        /// </summary>
        private void DetailDT_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            lock (lockObj)
            {
                foreach (DataRow dr in this.BondView.Table.Rows)
                {
                    this.GenerateFlagType(dr);
                }
            }
        }

        /// <summary>
        /// The same recomputation runs when the EMS detail table creates a row; DataTable raises
        /// TableNewRow from NewRow, before that row is added to the table.
        /// </summary>
        private void DetailDT_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            lock (lockObj)
            {
                foreach (DataRow dr in this.BondView.Table.Rows)
                {
                    this.GenerateFlagType(dr);
                }
            }
        }

        /// <summary>
        /// Reads four counts for the security from EmsOrderProcesser: indexes 0 and 1 drive the bid
        /// tag, and 2 and 3 the offer tag. Counts [2,0,0,1] give a bid tag of 2 and an offer tag of
        /// 3. A null list sets both tags to 0, and a list shorter than four throws inside the try
        /// and is only logged.
        /// </summary>
        private void GenerateFlagType(DataRow dr)
        {
            try
            {
                string securityID = CommonUtils.ConvertToString(dr[SECURITY_ID_FIELD]);
                List<int> tempList = EmsOrderProcesser.Processer.GetMyPartyCountBySecurityID(securityID);
                if (tempList != null)
                {
                    if (tempList[0] > 0 && tempList[1] > 0)
                    {
                        dr[BEST_BID_FLAGTYPE_FIELD] = "1";//显示自己代表机构订单标签
                    }
                    else if (tempList[0] > 0)
                    {
                        dr[BEST_BID_FLAGTYPE_FIELD] = "2";//显示自己订单标签
                    }
                    else if (tempList[1] > 0)
                    {
                        dr[BEST_BID_FLAGTYPE_FIELD] = "3";//显示代表机构订单标签
                    }
                    else
                    {
                        dr[BEST_BID_FLAGTYPE_FIELD] = "0";//不显示
                    }

                    if (tempList[2] > 0 && tempList[3] > 0)
                    {
                        dr[BEST_OFR_FLAGTYPE_FIELD] = "1";//显示自己代表机构订单标签
                    }
                    else if (tempList[2] > 0)
                    {
                        dr[BEST_OFR_FLAGTYPE_FIELD] = "2";//显示自己订单标签
                    }
                    else if (tempList[3] > 0)
                    {
                        dr[BEST_OFR_FLAGTYPE_FIELD] = "3";//显示代表机构订单标签
                    }
                    else
                    {
                        dr[BEST_OFR_FLAGTYPE_FIELD] = "0";//不显示
                    }
                }
                else
                {
                    dr[BEST_BID_FLAGTYPE_FIELD] = "0";//不显示
                    dr[BEST_OFR_FLAGTYPE_FIELD] = "0";//不显示
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// 增加和修改债券，默认按增加处理
        /// </summary>
        /// <param name="req"></param>
        public async void AddAndUpdateBond(HomeGroupSecurityidsUpdateReq req)
        {
            // Because it is async void, callers cannot await it, and failures show up only in the
            // log. The request is forced into this group. On code 0000 it shows a confirmation,
            // reloads the groups from the server, resyncs rows from that refreshed cache and calls
            // Notify with AddBond; any other result shows its Msg as a warning.
            try
            {
                req.groupid = this.groupID;
                PResult result = await HomePageDataHandler.AsyncUpdateSecurityids(req);
                if (result != null && result.Code == "0000")
                {
                    CustomMessageBox.Info(req.remark + "\r\n 关注债券新增成功！", "新增债券");

                    await HomePageDataHandler.AsyncRequestGroups(true);

                    SyncBonds(false);

                    HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.AddBond, groupID, req.securityid);
                }
                else
                {
                    CustomMessageBox.Warning(result.Msg, "新增债券");
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }

        }

        /// <summary>
        /// 根据组信息从本地缓存同步债券信息
        /// </summary>
        /// <param name="isUpdateFromServer">是否强制从服务器更新</param>
        public async void SyncBonds(bool isUpdateFromServer)
        {
            // Fetches the groups, from the server when asked and otherwise from the cache, finds
            // this group and reconciles the rows with its list. If the group is missing, nothing
            // changes and the current rows stay.
            var lstGroup = await HomePageDataHandler.AsyncRequestGroups(isUpdateFromServer);
            HomeGroupInfo groupInfo = HomePageDataHandler.GetHomeGroupInfo(lstGroup, this.groupID);
            if (groupInfo != null)
            {
                this.Instance_OnBondList(groupInfo.securityids);
            }
        }

        /// <summary>
        /// Sends a request with action "3" for the selected row's id. On code 0000 it reloads the
        /// groups from the server and calls Notify with DelBond; the method does not remove the row
        /// itself. Clearing SearchText also resets the search filter.
        /// </summary>
        public async void DelBond()
        {
            if (this.SelectedItem == null)
            {
                return;
            }
            string id = CommonUtils.ConvertToString(this.SelectedItem[ID_FIELD]);
            string securityID = CommonUtils.ConvertToString(this.SelectedItem[SECURITY_ID_FIELD]);
            HomeGroupSecurityidsUpdateReq req = new HomeGroupSecurityidsUpdateReq()
            {
                groupid = this.groupID,
                id = id,
                action = "3"
            };
            var result = await HomePageDataHandler.AsyncUpdateSecurityids(req);
            if (result != null && result.Code == "0000")
            {
                await HomePageDataHandler.AsyncRequestGroups(true);
                HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.DelBond, groupID, securityID);
                this.SearchText = string.Empty;
            }
        }

        /// <summary>
        /// Replaces the view's sort, including the default CreateTime order. columnName must be a
        /// BondView column, such as one returned by ConvertColumnNameFromHeader.
        /// </summary>
        public void SortDv(string columnName, MyListSortDirection sortDirection)
        {
            var sortType = sortDirection == MyListSortDirection.Descending ? "desc" : "asc";
            this.BondView.Sort = columnName + " " + sortType;
        }

        /// <summary>
        /// Maps a column header to the column to sort on. The remaining-term header maps to the day
        /// count, so terms sort numerically by days rather than alphabetically. Unknown headers
        /// return null.
        /// </summary>
        public string ConvertColumnNameFromHeader(string header)
        {
            switch (header)
            {
                case "债券基本信息":
                case "债券代码":
                    return SECURITY_ID_FIELD;
                case "剩余期限":
                    return REMAINGING_TIME_CONVERT_FIELD;
            }
            return null;
        }

        #region 快捷报价复制
        /// <summary>
        /// Copies the best bid to the clipboard as an HTML paragraph and as a plain tab-separated
        /// line through ClipboardHelper, then shows a readable version in a HomePageCopyWindow. A
        /// bid of 2.5 with quantity 3000 gives 2.5000% and 3000w, and the window reads 【复制bid】 code
        /// name bid 2.5000% 3000w. With no parameter and no selection, only a prompt is shown.
        /// </summary>
        private void CopyBid(DataRowView item)
        {
            try
            {
                if (item == null)
                {
                    if (this.SelectedItem == null)
                    {
                        CustomMessageBox.Info("请先选择债券！", "复制bid");
                        return;
                    }
                    item = this.SelectedItem;
                }
                string bondCode = CommonUtils.ConvertToString(item[SECURITY_ID_FIELD]);
                string bondName = CommonUtils.ConvertToString(item[SYMBOL_FIELD]);
                decimal decPrice = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(item[BEST_BID_PRICE_FIELD]));
                // A negative price is the missing-price placeholder (-1) and a quantity of "0"
                // means no size. Both are copied as "--". The HTML form uses &#9; tabs so
                // spreadsheets split the fields into cells.
                string price = decPrice < 0 ? "--" : decPrice.ToString("N4") + "%";
                string quantity = CommonUtils.ConvertToString(item[BEST_BID_QTY_FIELD]);
                quantity = quantity == "0" ? "--" : quantity;
                StringBuilder referSB = new StringBuilder();
                referSB.Append("【复制bid】 ");
                referSB.Append(bondCode);referSB.Append(" ");
                referSB.Append(bondName);referSB.Append(" ");
                referSB.Append("bid ");referSB.Append(price);
                referSB.Append(" ");referSB.Append(quantity);
                referSB.Append("w ");
                StringBuilder excelSB = new StringBuilder();
                excelSB.Append("<p>" + bondCode + "&#9;" + bondName + "&#9;bid&#9;" + price + "&#9;" + quantity + "w&#9;</p>");
                StringBuilder plainSB = new StringBuilder();
                plainSB.Append(bondCode + "\t" + bondName + "\tbid\t" + price + "\t" + quantity + "w\t");
                ClipboardHelper.CopyToClipboard(excelSB.ToString(), plainSB.ToString());
                var win = new HomePageCopyWindow();
                win.tbRefer.Text = referSB.ToString();
                win.Show();
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Same steps as CopyBid, reading the offer price and quantity columns and labelling the
        /// text ofr.
        /// </summary>
        private void CopyOfr(DataRowView item)
        {
            try
            {
                if (item == null)
                {
                    if (this.SelectedItem == null)
                    {
                        CustomMessageBox.Info("请先选择债券！", "复制ofr");
                        return;
                    }
                    item = this.SelectedItem;
                }
                string bondCode = CommonUtils.ConvertToString(item[SECURITY_ID_FIELD]);
                string bondName = CommonUtils.ConvertToString(item[SYMBOL_FIELD]);
                decimal decPrice = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(item[BEST_OFR_PRICE_FIELD]));
                string price = decPrice < 0 ? "--" : decPrice.ToString("N4") + "%";
                string quantity = CommonUtils.ConvertToString(item[BEST_OFR_QTY_FIELD]);
                quantity = quantity == "0" ? "--" : quantity;
                StringBuilder referSB = new StringBuilder();
                referSB.Append("【复制ofr】 ");
                referSB.Append(bondCode);referSB.Append(" ");
                referSB.Append(bondName);referSB.Append(" ");
                referSB.Append("ofr ");referSB.Append(price);
                referSB.Append(" ");referSB.Append(quantity);
                referSB.Append("w ");
                StringBuilder excelSB = new StringBuilder();
                excelSB.Append("<p>" + bondCode + "&#9;" + bondName + "&#9;ofr&#9;" + price + "&#9;" + quantity + "w&#9;</p>");
                StringBuilder plainSB = new StringBuilder();
                plainSB.Append(bondCode + "\t" + bondName + "\tofr\t" + price + "\t" + quantity + "w\t");
                ClipboardHelper.CopyToClipboard(excelSB.ToString(), plainSB.ToString());
                var win = new HomePageCopyWindow();
                win.tbRefer.Text = referSB.ToString();
                win.Show();
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Puts both sides on one line separated by /, each side formatted as in CopyBid, so a
        /// missing side shows -- while the other keeps its values.
        /// </summary>
        private void CopyDouble(DataRowView item)
        {
            try
            {
                if (item == null)
                {
                    if (this.SelectedItem == null)
                    {
                        CustomMessageBox.Info("请先选择债券！", "复制双边");
                        return;
                    }
                    item = this.SelectedItem;
                }
                string bondCode = CommonUtils.ConvertToString(item[SECURITY_ID_FIELD]);
                string bondName = CommonUtils.ConvertToString(item[SYMBOL_FIELD]);
                decimal decPrice_b = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(item[BEST_BID_PRICE_FIELD]));
                string price_b = decPrice_b < 0 ? "--" : decPrice_b.ToString("N4") + "%";
                string quantity_b = CommonUtils.ConvertToString(item[BEST_BID_QTY_FIELD]);
                quantity_b = quantity_b == "0" ? "--" : quantity_b;
                decimal decPrice_o = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(item[BEST_OFR_PRICE_FIELD]));
                string price_o = decPrice_o < 0 ? "--" : decPrice_o.ToString("N4") + "%";
                string quantity_o = CommonUtils.ConvertToString(item[BEST_OFR_QTY_FIELD]);
                quantity_o = quantity_o == "0" ? "--" : quantity_o;
                StringBuilder referSB = new StringBuilder();
                referSB.Append("【复制双边】 ");
                referSB.Append(bondCode);referSB.Append(" ");
                referSB.Append(bondName);referSB.Append(" ");
                referSB.Append("bid ");referSB.Append(price_b);
                referSB.Append(" ");referSB.Append(quantity_b);
                referSB.Append("w / ofr ");referSB.Append(price_o);
                referSB.Append(" ");referSB.Append(quantity_o);
                referSB.Append("w ");
                StringBuilder excelSB = new StringBuilder();
                excelSB.Append("<p>" + bondCode + "&#9;" + bondName + "&#9;bid&#9;" + price_b + "&#9;" + quantity_b + "w&#9;/&#9;ofr&#9;" + price_o + "&#9;" + quantity_o + "w&#9;</p>");
                StringBuilder plainSB = new StringBuilder();
                plainSB.Append(bondCode + "\t" + bondName + "\tbid\t" + price_b + "\t" + quantity_b + "w\t/\tofr\t" + price_o + "\t" + quantity_o + "w\t");
                ClipboardHelper.CopyToClipboard(excelSB.ToString(), plainSB.ToString());
                var win = new HomePageCopyWindow();
                win.tbRefer.Text = referSB.ToString();
                win.Show();
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }
        #endregion

        #region 测试
        /// <summary>
        /// 模拟生成假数据用于测试
        /// </summary>
        private void GenerateTestData()
        {
            // Runs without end on a thread-pool thread, building a two-entry snapshot and two
            // own-order reports for one fixed security every second. The snapshot is written into
            // a new DataView from CreateBaseDataView that nothing else holds, so it never reaches
            // BondView; the reports go straight to UpdateMyOrders on the pool thread.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                while (true)
                {
                    MarketDataSnapshotFullRefresh priceObj = new MarketDataSnapshotFullRefresh();
                    priceObj.MDBookType = "0";
                    priceObj.MDReqID = "";
                    priceObj.MarketIndicator = "4";
                    priceObj.NoMDEntries = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
                    var noMDEntries = new MarketDataSnapshotFullRefresh.GNoMDEntries();
                    noMDEntries.MDEntryDate = DateTime.Now.ToString("yyyyMMdd");
                    noMDEntries.MDEntryID = "679733511237750784";
                    noMDEntries.MDEntryPx = "5.25";
                    noMDEntries.NetPrice = "5.25";
                    noMDEntries.MDEntrySize = "1000";
                    noMDEntries.MDEntryTime = DateTime.Now.ToString("hh:mm:ss.fff");
                    noMDEntries.MDEntryType = "1";//0:Bid，1:Ofr
                    noMDEntries.MDReqID = "R20191125160231709";
                    noMDEntries.MDPriceLevel = "1";
                    noMDEntries.SettlType = "2";
                    noMDEntries.Text = "1000(*)";
                    noMDEntries.VenueTypeGW = "SOR";
                    noMDEntries.Venues = "TPSC";
                    noMDEntries.Yield = "5.25";
                    priceObj.NoMDEntries.Add(noMDEntries);
                    var noMDEntries2 = new MarketDataSnapshotFullRefresh.GNoMDEntries();
                    noMDEntries2.MDEntryDate = DateTime.Now.ToString("yyyyMMdd");
                    noMDEntries2.MDEntryID = "679733511237750784";
                    noMDEntries2.MDEntryPx = "5.25";
                    noMDEntries2.NetPrice = "5.25";
                    noMDEntries2.MDEntrySize = "1000";
                    noMDEntries2.MDEntryTime = DateTime.Now.ToString("hh:mm:ss.fff");
                    noMDEntries2.MDEntryType = "0";//0:Bid，1:Ofr
                    noMDEntries2.MDReqID = "R20191125160231709";
                    noMDEntries2.MDPriceLevel = "1";
                    noMDEntries2.SettlType = "2";
                    noMDEntries2.Text = "1000(*)";
                    noMDEntries2.VenueTypeGW = "SOR";
                    noMDEntries2.Venues = "TPSC";
                    noMDEntries2.Yield = "5.25";
                    priceObj.NoMDEntries.Add(noMDEntries2);
                    priceObj.SecurityID = "155116.SH";
                    priceObj.StandardHeader.MsgType = "W";
                    priceObj.VenueTypeGW = "SOR";
                    priceObj.Venues = "TPSC";
                    CTPriceControler.UpdateDataToBaseDV(this.CreateBaseDataView(), priceObj);

                    ExecutionReport executionReport = new ExecutionReport();
                    executionReport.AvgPx = "0";
                    executionReport.ClOrdID = string.Format("c1");
                    executionReport.CumQty = "0";
                    executionReport.LeavesQty = "1000";
                    executionReport.OrdStatus = "0";
                    executionReport.OrdType = "2";
                    executionReport.OrderID = string.Format("s1");
                    executionReport.OrderQty = "1000";
                    executionReport.Price = "5.2";
                    executionReport.Side = "1";
                    executionReport.StandardHeader.MsgType = "8";
                    executionReport.SecurityID = "155116.SH";
                    executionReport.Symbol = "155116.SH";
                    executionReport.TimeInForce = "0";
                    executionReport.VenueTypeGW = "SOR";
                    executionReport.Venues = "TPSC";
                    this.UpdateMyOrders(executionReport);

                    ExecutionReport executionReport2 = new ExecutionReport();
                    executionReport2.AvgPx = "0";
                    executionReport2.ClOrdID = string.Format("c1");
                    executionReport2.CumQty = "0";
                    executionReport2.LeavesQty = "1000";
                    executionReport2.OrdStatus = "0";
                    executionReport2.OrdType = "2";
                    executionReport2.OrderID = string.Format("s1");
                    executionReport2.OrderQty = "1000";
                    executionReport2.Price = "5.2";
                    executionReport2.Side = "2";
                    executionReport2.StandardHeader.MsgType = "8";
                    executionReport2.SecurityID = "155116.SH";
                    executionReport2.Symbol = "155116.SH";
                    executionReport2.TimeInForce = "0";
                    executionReport2.VenueTypeGW = "SOR";
                    executionReport2.Venues = "TPSC";
                    this.UpdateMyOrders(executionReport2);

                    Thread.Sleep(1000);
                }
            });
        }
        #endregion
    }
}

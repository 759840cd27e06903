/*
 * Keeps a live bid and offer quote book for one bond and exposes it as DataViews for WPF grids.
 * Price snapshots for the current SecurityID are queued by Instance_OnCTPrice. RefreshQueue drains
 * that queue on a background thread, merging each snapshot into the private BaseDV table keyed by
 * entry id. UpdateData then splits a copy of BaseDV by side, CDH venue type, completeness and the
 * user's filter, and posts the six pieces to the UI thread. There UpdatePrice2 mark-and-sweeps
 * them into the public views, and AdjustData derives best row, running totals, repeated-price
 * flags and the one-row frozen headers. Each view has its own lock, shared with WPF in Init, and
 * ClearData must precede Init so event handlers are attached once.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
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

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// Each instance starts two endless background threads in its constructor, and only Dispose
    /// stops them, so an instance that is dropped without Dispose keeps polling and posting to the
    /// dispatcher.
    /// </summary>
    public class QuotationListViewModel : ViewModelBase
    {
        private WindowManager m_windowManager = WindowManager.Instance;

        #region constant

        /// <summary>
        /// Module id passed to AdminHandler.CheckPermission in SetPermission; the result alone
        /// decides whether ShowOrderBtn is visible.
        /// </summary>
        readonly string MODULEID = "1003";

        #endregion

        #region properties

        /// <summary>
        /// Favorite state as the string returned by HomePageDataHandler.IsFavorite; it starts as
        /// "0" and is refreshed when SecurityID changes or a favorites event concerns this bond.
        /// </summary>
        private string _isFavorite = "0";
        public string IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if (_isFavorite == value) return;
                _isFavorite = value;
                OnPropertyChanged("IsFavorite");
            }
        }

        private string _SecurityID = String.Empty;

        public string SecurityID
        {
            get { return _SecurityID; }
            set
            {
                // Order matters here: ClearData runs while _SecurityID still holds the old bond,
                // so it unregisters the old bond's price and order callbacks. Assigning the field
                // first would unregister the new id and leave the old feed attached. Init then
                // re-adds the event handlers that ClearData removed, and only afterwards is the
                // new bond registered.
                if (_SecurityID != value)
                {
                    ClearData();
                    Init();
                    _SecurityID = value;
                    OnPropertyChanged(SECURITY_ID_FIELD);

                    // Favorite state belongs to the bond, so it is looked up again for the new id.
                    IsFavorite = HomePageDataHandler.IsFavorite(value);
                    // The panel stays hidden until UpdatePrice2 finds incomplete rows for the new
                    // bond.
                    ShowImcompletePanel = Visibility.Collapsed;

                    // Registers the shared order processer for this bond; changes to its DetailDT
                    // table raise DetailDT_TableNewRow/RowDeleted, which drive the flag icon
                    // refresh.
                    EmsOrdersHandler.Instance.RegistEMSOrdersBySecurityID(value, EmsOrderProcesser.Processer.Instance_OnEmsOrders);

                    // From here on, snapshots for this bond arrive in Instance_OnCTPrice;
                    // ClearData removes the registration again.
                    PriceHandler.Instance.RegisterCTPrice(value, Instance_OnCTPrice);
                }
            }
        }

        private string _Symbol = String.Empty;

        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        private string _FullName = String.Empty;
        public string FullName
        {
            get { return _FullName; }
            set
            {
                if (_FullName != value)
                {
                    _FullName = value;
                    OnPropertyChanged("FullName");
                }
            }
        }

        /// <summary>
        /// Read by AdjustData on every pass to choose which price column the repeated-price flag
        /// compares.
        /// </summary>
        private volatile bool _isShowNetPrice = false;

        public bool IsShowNetPrice
        {
            get { return _isShowNetPrice; }
            set
            {
                if (_isShowNetPrice == value) return;
                _isShowNetPrice = value;

                // Default order is side, then the feed's price level. Net-price mode sorts bids by
                // net price descending and offers ascending, so in both views the best net price
                // comes first. AdjustData marks that first row IsBest and copies it into the
                // frozen view.
                string bidSort = "Side,MDPriceLevel";
                string ofrSort = "Side,MDPriceLevel";
                if (_isShowNetPrice)
                {
                    bidSort = "Side,NetPrice desc,MDPriceLevel";
                    ofrSort = "Side,NetPrice,MDPriceLevel";
                }
                // BaseDV takes the bid ordering. Its row order becomes the order of the tables
                // copied in UpdateData, which decides which two incomplete rows per side are kept.
                BaseDV.Sort = bidSort;
                BidQuotations.Sort = bidSort;
                OfrQuotations.Sort = ofrSort;
                BidQuotations_Frozen.Sort = bidSort;
                OfrQuotations_Frozen.Sort = ofrSort;
                BidIncompleteQuotations.Sort = bidSort;
                OfrIncompleteQuotations.Sort = ofrSort;
                // Sorting changes row order, so best row, running totals, hide flags and frozen
                // rows are recomputed right away instead of waiting for the next snapshot.
                AdjustData(BidQuotations, BidQuotations_Frozen, bidLockObj, bidLockObj_Frozen);
                AdjustData(OfrQuotations, OfrQuotations_Frozen, ofrLockObj, ofrLockObj_Frozen);
                // Exactly one of the two price columns is visible, matching the active sort mode.
                EntryPxColumnVisiblity = _isShowNetPrice ? Visibility.Collapsed : Visibility.Visible;
                NetPriceColumnVisibility = _isShowNetPrice ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("IsShowNetPrice");
            }
        }

        private Visibility _EntryPxColumnVisiblity;
        public Visibility EntryPxColumnVisiblity
        {
            get { return _EntryPxColumnVisiblity; }
            set
            {
                if (_EntryPxColumnVisiblity == value) return;
                _EntryPxColumnVisiblity = value;
                OnPropertyChanged("EntryPxColumnVisiblity");
            }
        }

        private Visibility _NetPriceColumnVisibility;
        public Visibility NetPriceColumnVisibility
        {
            get { return _NetPriceColumnVisibility; }
            set
            {
                if (_NetPriceColumnVisibility == value) return;
                _NetPriceColumnVisibility = value;
                OnPropertyChanged("NetPriceColumnVisibility");
            }
        }

        private Visibility _ShowImcompletePanel = Visibility.Collapsed;
        public Visibility ShowImcompletePanel
        {
            get { return _ShowImcompletePanel; }
            set
            {
                if (_ShowImcompletePanel != value)
                {
                    _ShowImcompletePanel = value;
                    OnPropertyChanged("ShowImcompletePanel");
                }
            }
        }

        private Visibility _ShowOrderBtn = Visibility.Collapsed;
        public Visibility ShowOrderBtn
        {
            get { return _ShowOrderBtn; }
            set
            {
                if (_ShowOrderBtn != value)
                {
                    _ShowOrderBtn = value;
                    OnPropertyChanged("ShowOrderBtn");
                }
            }
        }

        /// <summary>
        /// Column names shared by every table. The RowFilter and Select expressions further down
        /// spell these names as literals ("Side", "VenueTypeGW", "IsIncomplete", "DeleteFlag",
        /// "FirmFlag", "Source", "SettlType"), so renaming a constant also requires editing those
        /// strings.
        /// </summary>
        public const string KEY_FIELD = "Key";
        public const string SECURITY_ID_FIELD = "SecurityID";
        public const string TOTAL_QTY_FIELD = "TotalQty";
        public const string TIME_FIELD = "Time";
        public const string SOURCE_FIELD = "Source";
        public const string QTY_FIELD = "Qty";
        public const string ENTRY_PX_FIELD = "EntryPx";
        public const string NET_PRICE_FIELD = "NetPrice";
        public const string SETTL_TYPE_FIELD = "SettlType";
        public const string SETTL_TYPE_YUAN_FIELD = "SettlType_yuan";
        public const string SIDE_FIELD = "Side";
        public const string IS_BEST_FIELD = "IsBest";
        public const string FLAG_TYPE_FIELD = "FlagType";
        public const string FIRM_TYPE_FIELD = "FirmFlag";
        public const string DELETE_FLAG_FIELD = "DeleteFlag";
        public const string VENUE_TYPE_GW_FIELD = "VenueTypeGW";
        public const string TEXT_FIELD = "Text";
        public const string MD_PRICE_LEVEL_FIELD = "MDPriceLevel";
        public const string PARTY_SUB_NAME_FIELD = "PartySubName";
        public const string BARGAIN_FLAG_FIELD = "BargainFlag";
        public const string HIDE_PX_FLAG_FIELD = "HidePxFlag";
        public const string HIDE_NETPRICE_FLAG_FIELD = "HideNetPriceFlag";
        public const string WHOLE_FLAG_FIELD = "WholeFlag";
        public const string INSTITUTION_NAME_FIELD = "InstitutionName";
        public const string SHOWTRADER_FIELD = "ShowTrader";
        public const string ISME_FIELD = "IsMe";
        public const string ISINCOMPLETE_FIELD = "IsIncomplete";


        /// <summary>
        /// Seven lazily created views, each guarded by its own lock object declared in the variable
        /// region below.
        /// </summary>
        private DataView _BaseDV;
        private DataView _BidQuotations;
        private DataView _OfrQuotations;
        private DataView _BidQuotations_Frozen;
        private DataView _OfrQuotations_Frozen;
        private DataView _BidIncompleteQuotations;
        private DataView _OfrIncompleteQuotations;

        /// <summary>
        /// Private merge table holding every entry of the latest snapshot, keyed by MDEntryID.
        /// Prices are kept as strings so non-numeric values survive until the split. It is the only
        /// table with the IsIncomplete column, and FeedData writes that column only when it exists.
        /// </summary>
        private DataView BaseDV
        {
            get
            {
                lock (baseLockObj)
                {
                    if (_BaseDV == null)
                    {

                        // DefaultView ties the view to a fresh table; from then on the table is
                        // reached only through the view's Table property.
                        _BaseDV = new DataTable().DefaultView;
                        _BaseDV.Table.Columns.Add(KEY_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(TOTAL_QTY_FIELD, typeof(long));
                        _BaseDV.Table.Columns.Add(TIME_FIELD, typeof(DateTime));
                        _BaseDV.Table.Columns.Add(SOURCE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _BaseDV.Table.Columns.Add(ENTRY_PX_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(NET_PRICE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(SETTL_TYPE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(SETTL_TYPE_YUAN_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(IS_BEST_FIELD, typeof(bool));
                        _BaseDV.Table.Columns.Add(FLAG_TYPE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(DELETE_FLAG_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(FIRM_TYPE_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(VENUE_TYPE_GW_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(TEXT_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(MD_PRICE_LEVEL_FIELD, typeof(int));
                        _BaseDV.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(BARGAIN_FLAG_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(INSTITUTION_NAME_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(SHOWTRADER_FIELD, typeof(string));
                        _BaseDV.Table.Columns.Add(ISME_FIELD, typeof(bool));
                        _BaseDV.Table.Columns.Add(ISINCOMPLETE_FIELD, typeof(string));
                        // Initial order before IsShowNetPrice changes it; ToTable in UpdateData
                        // follows this sort.
                        _BaseDV.Sort = "Side,MDPriceLevel";
                        // The primary key on Key lets FeedData find existing entries with
                        // Rows.Find and update them in place. Two entries with the same MDEntryID
                        // in one snapshot therefore end up as one row holding the later entry's
                        // values.
                        _BaseDV.Table.PrimaryKey = new DataColumn[]
                        {
                            _BaseDV.Table.Columns[KEY_FIELD]
                        };
                        OnPropertyChanged("BaseDV");
                    }

                    return _BaseDV;
                }
            }
        }


        /// <summary>
        /// Displayed bid book. Unlike BaseDV, EntryPx and NetPrice are decimal here, so the
        /// net-price sort orders numerically. The HidePxFlag/HideNetPriceFlag columns exist for
        /// AdjustData, and there is no IsIncomplete column.
        /// </summary>
        public DataView BidQuotations
        {
            get
            {
                // Created on first access inside bidLockObj. The same lock guards every later edit
                // of this table and is handed to WPF in Init.
                lock (bidLockObj)
                {
                    if (_BidQuotations == null)
                    {
                        _BidQuotations = new DataTable().DefaultView;
                        _BidQuotations.Table.Columns.Add(KEY_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(TOTAL_QTY_FIELD, typeof(long));
                        _BidQuotations.Table.Columns.Add(TIME_FIELD, typeof(DateTime));
                        _BidQuotations.Table.Columns.Add(SOURCE_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _BidQuotations.Table.Columns.Add(ENTRY_PX_FIELD, typeof(decimal));
                        _BidQuotations.Table.Columns.Add(NET_PRICE_FIELD, typeof(decimal));
                        _BidQuotations.Table.Columns.Add(SETTL_TYPE_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(SETTL_TYPE_YUAN_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(IS_BEST_FIELD, typeof(bool));
                        _BidQuotations.Table.Columns.Add(FLAG_TYPE_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(DELETE_FLAG_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(FIRM_TYPE_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(VENUE_TYPE_GW_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(TEXT_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(MD_PRICE_LEVEL_FIELD, typeof(int));
                        _BidQuotations.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(BARGAIN_FLAG_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(HIDE_PX_FLAG_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(HIDE_NETPRICE_FLAG_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(INSTITUTION_NAME_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(SHOWTRADER_FIELD, typeof(string));
                        _BidQuotations.Table.Columns.Add(ISME_FIELD, typeof(bool));
                        _BidQuotations.Sort = "Side,MDPriceLevel";
                        _BidQuotations.Table.PrimaryKey = new DataColumn[]
                        {
                            _BidQuotations.Table.Columns[KEY_FIELD]
                        };
                        OnPropertyChanged("BidQuotations");
                    }

                    return _BidQuotations;
                }
            }
        }

        /// <summary>
        /// Offer counterpart with the same schema as BidQuotations; OfrQuotations_Frozen clones it.
        /// </summary>
        public DataView OfrQuotations
        {
            get
            {
                lock (ofrLockObj)
                {
                    if (_OfrQuotations == null)
                    {
                        _OfrQuotations = new DataTable().DefaultView;
                        _OfrQuotations.Table.Columns.Add(KEY_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(TOTAL_QTY_FIELD, typeof(long));
                        _OfrQuotations.Table.Columns.Add(TIME_FIELD, typeof(DateTime));
                        _OfrQuotations.Table.Columns.Add(SOURCE_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _OfrQuotations.Table.Columns.Add(ENTRY_PX_FIELD, typeof(decimal));
                        _OfrQuotations.Table.Columns.Add(NET_PRICE_FIELD, typeof(decimal));
                        _OfrQuotations.Table.Columns.Add(SETTL_TYPE_FIELD, typeof(string));

                        _OfrQuotations.Table.Columns.Add(SETTL_TYPE_YUAN_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(IS_BEST_FIELD, typeof(bool));
                        _OfrQuotations.Table.Columns.Add(FLAG_TYPE_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(DELETE_FLAG_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(FIRM_TYPE_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(VENUE_TYPE_GW_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(TEXT_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(MD_PRICE_LEVEL_FIELD, typeof(int));
                        _OfrQuotations.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(BARGAIN_FLAG_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(HIDE_PX_FLAG_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(HIDE_NETPRICE_FLAG_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(INSTITUTION_NAME_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(SHOWTRADER_FIELD, typeof(string));
                        _OfrQuotations.Table.Columns.Add(ISME_FIELD, typeof(bool));
                        _OfrQuotations.Sort = "Side,MDPriceLevel";
                        _OfrQuotations.Table.PrimaryKey = new DataColumn[]
                        {
                            _OfrQuotations.Table.Columns[KEY_FIELD]
                        };
                        OnPropertyChanged("OfrQuotations");
                    }

                    return _OfrQuotations;
                }
            }
        }

        /// <summary>
        /// Holds at most one row, a copy of the first row of BidQuotations written by AdjustData.
        /// </summary>
        public DataView BidQuotations_Frozen
        {
            get
            {
                lock (bidLockObj_Frozen)
                {
                    if (_BidQuotations_Frozen == null)
                    {
                        // Clone copies the schema and primary key of the live bid table, so the
                        // ItemArray copy in AdjustData lines up column for column. Evaluating
                        // BidQuotations here takes bidLockObj while bidLockObj_Frozen is held.
                        _BidQuotations_Frozen = BidQuotations.Table.Clone().DefaultView;
                        _BidQuotations_Frozen.Sort = "Side,MDPriceLevel";
                        OnPropertyChanged("BidQuotations_Frozen");
                    }

                    return _BidQuotations_Frozen;
                }
            }
        }

        public DataView OfrQuotations_Frozen
        {
            get
            {
                lock (ofrLockObj_Frozen)
                {
                    if (_OfrQuotations_Frozen == null)
                    {
                        _OfrQuotations_Frozen = OfrQuotations.Table.Clone().DefaultView;
                        _OfrQuotations_Frozen.Sort = "Side,MDPriceLevel";
                        OnPropertyChanged("OfrQuotations_Frozen");
                    }

                    return _OfrQuotations_Frozen;
                }
            }
        }

        /// <summary>
        /// Bid entries that IsIncomplete flagged. Prices are strings so a non-numeric price can
        /// still be shown after FormatPrice. There are no hide flag columns, and
        /// UpdateBidOfrView_Incomplete keeps at most two rows.
        /// </summary>
        public DataView BidIncompleteQuotations
        {
            get
            {
                lock (bidIncompleteLockObj)
                {
                    if (_BidIncompleteQuotations == null)
                    {
                        _BidIncompleteQuotations = new DataTable().DefaultView;
                        _BidIncompleteQuotations.Table.Columns.Add(KEY_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(TOTAL_QTY_FIELD, typeof(long));
                        _BidIncompleteQuotations.Table.Columns.Add(TIME_FIELD, typeof(DateTime));
                        _BidIncompleteQuotations.Table.Columns.Add(SOURCE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _BidIncompleteQuotations.Table.Columns.Add(ENTRY_PX_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(NET_PRICE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(SETTL_TYPE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(SETTL_TYPE_YUAN_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(IS_BEST_FIELD, typeof(bool));
                        _BidIncompleteQuotations.Table.Columns.Add(FLAG_TYPE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(DELETE_FLAG_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(FIRM_TYPE_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(VENUE_TYPE_GW_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(TEXT_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(MD_PRICE_LEVEL_FIELD, typeof(int));
                        _BidIncompleteQuotations.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(BARGAIN_FLAG_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(INSTITUTION_NAME_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(SHOWTRADER_FIELD, typeof(string));
                        _BidIncompleteQuotations.Table.Columns.Add(ISME_FIELD, typeof(bool));
                        _BidIncompleteQuotations.Sort = "Side,MDPriceLevel";
                        _BidIncompleteQuotations.Table.PrimaryKey = new DataColumn[]
                        {
                            _BidIncompleteQuotations.Table.Columns[KEY_FIELD]
                        };
                        OnPropertyChanged("BidIncompleteQuotations");
                    }

                    return _BidIncompleteQuotations;
                }
            }
        }

        public DataView OfrIncompleteQuotations
        {
            get
            {
                lock (ofrIncompleteLockObj)
                {
                    if (_OfrIncompleteQuotations == null)
                    {
                        _OfrIncompleteQuotations = new DataTable().DefaultView;
                        _OfrIncompleteQuotations.Table.Columns.Add(KEY_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(SECURITY_ID_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(TOTAL_QTY_FIELD, typeof(long));
                        _OfrIncompleteQuotations.Table.Columns.Add(TIME_FIELD, typeof(DateTime));
                        _OfrIncompleteQuotations.Table.Columns.Add(SOURCE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(QTY_FIELD, typeof(long));
                        _OfrIncompleteQuotations.Table.Columns.Add(ENTRY_PX_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(NET_PRICE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(SETTL_TYPE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(SETTL_TYPE_YUAN_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(SIDE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(IS_BEST_FIELD, typeof(bool));
                        _OfrIncompleteQuotations.Table.Columns.Add(FLAG_TYPE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(DELETE_FLAG_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(FIRM_TYPE_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(VENUE_TYPE_GW_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(TEXT_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(MD_PRICE_LEVEL_FIELD, typeof(int));
                        _OfrIncompleteQuotations.Table.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(BARGAIN_FLAG_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(INSTITUTION_NAME_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(SHOWTRADER_FIELD, typeof(string));
                        _OfrIncompleteQuotations.Table.Columns.Add(ISME_FIELD, typeof(bool));
                        _OfrIncompleteQuotations.Sort = "Side,MDPriceLevel";
                        _OfrIncompleteQuotations.Table.PrimaryKey = new DataColumn[]
                        {
                            _OfrIncompleteQuotations.Table.Columns[KEY_FIELD]
                        };
                        OnPropertyChanged("OfrIncompleteQuotations");
                    }

                    return _OfrIncompleteQuotations;
                }
            }
        }
        #endregion properties

        #region 变量定义
        /// <summary>
        /// One lock per table, so the merge, the bid side, the offer side and the incomplete views
        /// can be edited without blocking one another. Init registers each public view's lock with
        /// WPF.
        /// </summary>
        private object baseLockObj = new object();
        private object bidLockObj = new object();
        private object ofrLockObj = new object();
        private object bidLockObj_Frozen = new object();
        private object ofrLockObj_Frozen = new object();
        private object bidIncompleteLockObj = new object();
        private object ofrIncompleteLockObj = new object();
        /// <summary>
        /// User filter expression built by FilterData. Empty means no filter; otherwise it is
        /// ANDed, in parentheses, onto each of the six split filters.
        /// </summary>
        private string _rowFilterStr = String.Empty;

        private const string CDH = "CDH";

        /// <summary>
        /// Producer/consumer pair. Instance_OnCTPrice enqueues and sets the event; RefreshQueue
        /// drains the queue and blocks on the event when it is empty. An AutoResetEvent releases
        /// one waiter per Set and then resets itself.
        /// </summary>
        private ConcurrentQueue<MarketDataSnapshotFullRefresh> _ctPriceQueue = new ConcurrentQueue<MarketDataSnapshotFullRefresh>();
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        private object _queueLock = new object();

        private object cacheStackLock = new object();
        /// <summary>
        /// Pending snapshots for CalcData. Only the top, the newest, is used and the rest are
        /// cleared.
        /// </summary>
        private Stack<MarketDataSnapshotFullRefresh> _CacheStack = new Stack<MarketDataSnapshotFullRefresh>();

        private object stackLock = new object();
        /// <summary>
        /// Prepared six-table results pushed by CalcData and consumed by RefreshData, which applies
        /// only the newest.
        /// </summary>
        private Stack<CTPriceClass> _Stack = new Stack<CTPriceClass>();
        /// <summary>
        /// Guards _isDetailDtChange between the order-table event handlers and the flag-type check
        /// in RefreshAdjustFlagType.
        /// </summary>
        private object _adjustFlagTypeLock = new object();
        private System.Threading.Thread CalcDataThread;
        private System.Threading.Thread RefreshDataThread;
        /// <summary>
        /// Set when the order detail table gains or loses a row, and cleared once flag types have
        /// been recomputed.
        /// </summary>
        private volatile bool _isDetailDtChange = false;
        /// <summary>
        /// Set when BaseDV has been merged but the split tables and views have not yet been rebuilt
        /// from it.
        /// </summary>
        private volatile bool _NeedUpdate = false;
        /// <summary>
        /// True while a dispatcher update posted by RefreshData is pending, so RefreshData does not
        /// post another.
        /// </summary>
        private volatile bool _UIProcessing = false;
        /// <summary>
        /// Creation time of the last applied CTPriceClass; RefreshData skips results that are not
        /// newer.
        /// </summary>
        private DateTime LastUpdateTime = DateTime.MinValue;
        #endregion 变量定义

        #region 构造

        /// <summary>
        /// Starts both worker threads as background threads, which do not keep the process alive on
        /// exit. It then subscribes to load-status and clear notifications, applies permissions and
        /// calls Init. SecurityID is still empty at this point, so no price feed is registered
        /// until the setter runs.
        /// </summary>
        public QuotationListViewModel()
        {
            if (CalcDataThread == null)
            {
                // This thread runs RefreshAdjustFlagType, the 200 ms poll that refreshes flag
                // icons after order changes.
                CalcDataThread = new System.Threading.Thread(RefreshAdjustFlagType);
                CalcDataThread.IsBackground = true;
                CalcDataThread.Start();
            }

            if (RefreshDataThread == null)
            {
                // This thread runs RefreshQueue, which turns queued price snapshots into UI
                // updates.
                RefreshDataThread = new System.Threading.Thread(RefreshQueue);
                RefreshDataThread.IsBackground = true;
                RefreshDataThread.Start();
            }

            BaseHandler.Instance.SubscribeLoadDataStatus(onloadData);
            // Registers Instance_OnClear for clear messages; Dispose unsubscribes it.
            BaseHandler.Instance.Init(Instance_OnClear);
            SetPermission();
            Init();
        }

        private void onloadData(bool flag)
        {
            // Fills Symbol from bond reference data only while Symbol is still empty, so a later
            // load notification does not overwrite it.
            if (this.Symbol.Length > 0) return;
            // Lookup by the current SecurityID. A null result leaves Symbol empty, so a later load
            // notification can try again.
            FENRARA.Common.Model.Base.BondsInfoPo bond = CommonUtils.GetBondsInfoPoBySecurityID(this.SecurityID);
            if (bond != null)
            {
                this.Symbol = bond.Short_Name;
            }
        }

        /// <summary>
        /// Only a clear message with IsClear "Y" resets the book. The reset runs on the UI thread
        /// because it touches bound views, and it re-registers the price feed and the order handler
        /// for the current bond.
        /// </summary>
        private void Instance_OnClear(FENRARA.Common.Model.Base.ClearPo obj)
        {
            LogHandler.Info("QuotationListViewModel Clear");
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ClearData();
                    Init();
                    // An empty SecurityID means no bond is shown yet, so there is nothing to
                    // re-register.
                    if (!string.IsNullOrEmpty(SecurityID))
                    {
                        EmsOrdersHandler.Instance.RegistEMSOrdersBySecurityID(SecurityID, EmsOrderProcesser.Processer.Instance_OnEmsOrders);
                        PriceHandler.Instance.RegisterCTPrice(SecurityID, Instance_OnCTPrice);
                    }
                }));
            }
        }

        /// <summary>
        /// Finalizer fallback that calls Dispose on the finalizer thread.
        /// </summary>
        ~QuotationListViewModel()
        {
            LogHelper.Debug("析构QuotationListViewModel ");
            this.Dispose();
        }

        /// <summary>
        /// Stops both worker threads with Thread.Abort and wakes a blocked RefreshQueue wait. It
        /// then detaches from clear notifications and runs ClearData. Finally it disposes every
        /// view and nulls the stacks. A getter touched afterwards would build a fresh empty table.
        /// </summary>
        public void Dispose()
        {
            if (RefreshDataThread != null)
            {
                LogHelper.Info("QuotationListViewModel Dispose RefreshDataThread:" + this._SecurityID);
                RefreshDataThread.Abort();
                RefreshDataThread = null;
            }
            if (CalcDataThread != null)
            {
                LogHelper.Info("QuotationListViewModel Dispose CalcDataThread:" + this._SecurityID);
                CalcDataThread.Abort();
                CalcDataThread = null;
            }
            // Set releases RefreshQueue if it is blocked in WaitOne.
            _autoResetEvent.Set();
            BaseHandler.Instance.UnSubscribe(Instance_OnClear);
            LogHelper.Info("QuotationListViewModel Dispose:" + this._SecurityID);
            // ClearData unregisters the price and order callbacks for _SecurityID before the
            // tables are torn down.
            ClearData();
            lock (stackLock)
            {
                if (_Stack != null)
                {
                    _Stack.Clear();
                    _Stack = null;
                }
            }
            lock (cacheStackLock)
            {
                if (_CacheStack != null)
                {
                    _CacheStack.Clear();
                    _CacheStack = null;
                }
            }
            // For each view: clear its rows, dispose it and null the field, each under the view's
            // own lock so no worker is mid-edit.
            lock (baseLockObj)
            {
                if (_BaseDV != null)
                {
                    _BaseDV.Table.Clear();
                    _BaseDV.Dispose();
                    _BaseDV = null;
                }
            }
            lock (bidLockObj)
            {
                if (_BidQuotations != null)
                {
                    _BidQuotations.Table.Clear();
                    _BidQuotations.Dispose();
                    _BidQuotations = null;
                }
            }
            lock (ofrLockObj)
            {
                if (_OfrQuotations != null)
                {
                    _OfrQuotations.Table.Clear();
                    _OfrQuotations.Dispose();
                    _OfrQuotations = null;
                }
            }
            lock (bidLockObj_Frozen)
            {
                if (_BidQuotations_Frozen != null)
                {
                    _BidQuotations_Frozen.Table.Clear();
                    _BidQuotations_Frozen.Dispose();
                    _BidQuotations_Frozen = null;
                }
            }
            lock (ofrLockObj_Frozen)
            {
                if (_OfrQuotations_Frozen != null)
                {
                    _OfrQuotations_Frozen.Table.Clear();
                    _OfrQuotations_Frozen.Dispose();
                    _OfrQuotations_Frozen = null;
                }
            }

            lock (bidIncompleteLockObj)
            {
                if (_BidIncompleteQuotations != null)
                {
                    _BidIncompleteQuotations.Table.Clear();
                    _BidIncompleteQuotations.Dispose();
                    _BidIncompleteQuotations = null;
                }
            }

            lock (ofrIncompleteLockObj)
            {
                if (_OfrIncompleteQuotations != null)
                {
                    _OfrIncompleteQuotations.Table.Clear();
                    _OfrIncompleteQuotations.Dispose();
                    _OfrIncompleteQuotations = null;
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// The order detail table gained a row. Only a flag is set here; the FlagType recomputation
        /// is batched by RefreshAdjustFlagType on the UI thread.
        /// </summary>
        private void DetailDT_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            lock (_adjustFlagTypeLock)
            {
                _isDetailDtChange = true;
            }
        }

        private void DetailDT_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            lock (_adjustFlagTypeLock)
            {
                _isDetailDtChange = true;
            }
        }

        /// <summary>
        /// Recomputes the order flag icon for every displayed bid and offer row, each side under
        /// its own lock. A cell is written only when its value changed, which avoids needless
        /// change notifications to bound grids. Exceptions are logged so the calling loop keeps
        /// running.
        /// </summary>
        private void AdjustFlagType()
        {
            try
            {
                lock (bidLockObj)
                {
                    foreach (DataRowView drv in BidQuotations)
                    {
                        // A DBNull cell is not null, so it goes through ToString and becomes the
                        // empty string.
                        string venue = drv[FLAG_TYPE_FIELD] == null ? String.Empty : drv[FLAG_TYPE_FIELD].ToString();
                        string newVenue = GenerateFlagType(drv);
                        if (venue != newVenue)
                        {
                            drv[FLAG_TYPE_FIELD] = newVenue;
                        }
                    }
                }
                lock (ofrLockObj)
                {
                    foreach (DataRowView drv in OfrQuotations)
                    {
                        string venue = drv[FLAG_TYPE_FIELD] == null ? String.Empty : drv[FLAG_TYPE_FIELD].ToString();
                        string newVenue = GenerateFlagType(drv);
                        if (venue != newVenue)
                        {
                            drv[FLAG_TYPE_FIELD] = newVenue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Detaches every subscription for the current _SecurityID and empties all tables while
        /// keeping their schemas. The SecurityID setter and Instance_OnClear follow it with Init,
        /// which re-adds the handlers removed here.
        /// </summary>
        public void ClearData()
        {
            ShowImcompletePanel = Visibility.Collapsed;
            // Removing the handlers here, before Init adds them, keeps exactly one subscription of
            // each. Calling Init twice without ClearData in between would attach every handler
            // twice.
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            EmsOrderProcesser.Processer.DetailDT.TableNewRow -= DetailDT_TableNewRow;
            EmsOrderProcesser.Processer.DetailDT.RowDeleted -= DetailDT_RowDeleted;
            EmsOrdersHandler.Instance.UnregistEMSOrderBySecurityID(this._SecurityID, EmsOrderProcesser.Processer.Instance_OnEmsOrders);
            LogHelper.Info("QuotationListViewModel ClearData UnregisterCTPrice:" + this._SecurityID);
            PriceHandler.Instance.UnregisterCTPrice(SecurityID, Instance_OnCTPrice);
            // Drops snapshots still queued for the previous bond, so RefreshQueue does not merge
            // them into the emptied tables.
            MarketDataSnapshotFullRefresh staleSnapshot;
            while (_ctPriceQueue.TryDequeue(out staleSnapshot))
            {
            }
            // Wakes RefreshQueue; with the queue now empty it finds nothing and waits again.
            _autoResetEvent.Set();
            lock (stackLock)
            {
                if (_Stack != null)
                {
                    _Stack.Clear();
                }
            }
            lock (cacheStackLock)
            {
                if (_CacheStack != null)
                {
                    _CacheStack.Clear();
                }
            }
            // Rows.Clear keeps columns, sort and primary key, unlike the Dispose path, so the
            // views stay usable for the next bond.
            lock (baseLockObj)
            {
                if (_BaseDV != null)
                {
                    _BaseDV.Table.Rows.Clear();
                }
            }
            lock (bidLockObj)
            {
                if (_BidQuotations != null)
                {
                    _BidQuotations.Table.Rows.Clear();
                }
            }
            lock (ofrLockObj)
            {
                if (_OfrQuotations != null)
                {
                    _OfrQuotations.Table.Rows.Clear();
                }
            }
            lock (bidLockObj_Frozen)
            {
                if (_BidQuotations_Frozen != null)
                {
                    _BidQuotations_Frozen.Table.Rows.Clear();
                }
            }
            lock (ofrLockObj_Frozen)
            {
                if (_OfrQuotations_Frozen != null)
                {
                    _OfrQuotations_Frozen.Table.Rows.Clear();
                }
            }

            lock (bidIncompleteLockObj)
            {
                if (_BidIncompleteQuotations != null)
                {
                    _BidIncompleteQuotations.Table.Rows.Clear();
                }
            }

            lock (ofrIncompleteLockObj)
            {
                if (_OfrIncompleteQuotations != null)
                {
                    _OfrIncompleteQuotations.Table.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Shows the order button only when the user has permission on MODULEID. This is evaluated
        /// once, in the constructor.
        /// </summary>
        private void SetPermission()
        {
            if (AdminHandler.Instance.CheckPermission(MODULEID, string.Empty))
            {
                ShowOrderBtn = Visibility.Visible;
            }
            else
            {
                ShowOrderBtn = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Registers each public view with its lock, so WPF can read collections that other threads
        /// modify under that same lock. Evaluating the getters here also creates the tables. BaseDV
        /// is private and is not registered.
        /// </summary>
        public void Init()
        {
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;

            BindingOperations.EnableCollectionSynchronization(BidQuotations, bidLockObj);
            BindingOperations.EnableCollectionSynchronization(OfrQuotations, ofrLockObj);
            BindingOperations.EnableCollectionSynchronization(BidQuotations_Frozen, bidLockObj_Frozen);
            BindingOperations.EnableCollectionSynchronization(OfrQuotations_Frozen, ofrLockObj_Frozen);
            BindingOperations.EnableCollectionSynchronization(BidIncompleteQuotations, bidIncompleteLockObj);
            BindingOperations.EnableCollectionSynchronization(OfrIncompleteQuotations, ofrIncompleteLockObj);

            // Order detail table events feed _isDetailDtChange; ClearData removes them again.
            EmsOrderProcesser.Processer.DetailDT.TableNewRow += DetailDT_TableNewRow;
            EmsOrderProcesser.Processer.DetailDT.RowDeleted += DetailDT_RowDeleted;
        }

        /// <summary>
        /// Adding or removing a single bond matters only when it is this bond. Deleting a group or
        /// a batch import can affect any bond, so the state is always recomputed.
        /// </summary>
        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum favoriteTypeEnum, string groupID, string securityID)
        {
            if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.AddBond ||
                favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.DelBond)
            {
                if (SecurityID == securityID)
                {
                    IsFavorite = HomePageDataHandler.IsFavorite(SecurityID);
                }
            }
            else if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.DelGroup ||
                favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.BatchImport)
            {
                IsFavorite = HomePageDataHandler.IsFavorite(SecurityID);
            }
        }

        /// <summary>
        /// Price feed callback. It keeps only snapshots for the current bond, queues them and
        /// signals, so the caller returns without touching any table. Errors are logged rather than
        /// thrown back into the feed.
        /// </summary>
        private void Instance_OnCTPrice(MarketDataSnapshotFullRefresh obj)
        {
            try
            {
                if (obj != null && obj.SecurityID == SecurityID)
                {
                    if (ClientApi.Instance.EnabledMsgLog == "1")
                    {
                        LogHelper.Debug("QuotationListViewModel onCTPrice:" + obj.SecurityID);
                    }
                    // Enqueue comes before Set. A RefreshQueue woken by this Set therefore always
                    // finds the item, instead of finding the queue empty and waiting again.
                    _ctPriceQueue.Enqueue(obj);
                    _autoResetEvent.Set();
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Returns "1" for an entry that cannot be shown as a normal quote: size or price missing,
        /// price not numeric after trimming, or size converting to zero. Example: size "0" with
        /// price "100.25" gives "1", while size "1000" with the same price gives "0". The result
        /// goes into BaseDV's IsIncomplete column and routes the entry to the incomplete views.
        /// </summary>
        private string IsIncomplete(MarketDataSnapshotFullRefresh.GNoMDEntries obj)
        {
            if (obj.MDEntrySize == null ||
                obj.MDEntryPx == null ||
                !CommonUtils.IsNumeric(obj.MDEntryPx.Trim()) ||
                CommonUtils.ConvertToLong(obj.MDEntrySize.Trim()) == 0)
            {
                return "1";
            }

            return "0";
        }

        /// <summary>
        /// Merges a snapshot into BaseDV under baseLockObj and only raises _NeedUpdate. It neither
        /// splits nor posts anything, leaving that to a loop that polls the flag, such as CalcData.
        /// </summary>
        private void UptPrice(MarketDataSnapshotFullRefresh obj)
        {
            if (ClientApi.Instance.EnabledMsgLog == "1")
            {
                LogHandler.Info("TBook行情" + obj.SecurityID);
            }

            lock (baseLockObj)
            {
                try
                {
                    UpdateDataToBaseDV(BaseDV, obj.NoMDEntries);
                    _NeedUpdate = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// Applies the six split tables to the public views; it is called on the UI thread from the
        /// dispatcher actions in UpdateData and RefreshData. Normal and CDH rows share one side
        /// view, but each pass marks and sweeps only its own venue type, so their order does not
        /// matter. The finally block recomputes derived columns, frozen rows and the incomplete
        /// panel even when an update threw.
        /// </summary>
        private void UpdatePrice2(DataTable bidNormalDt, DataTable bidCDHDt, DataTable bidIncompleteDt, DataTable ofrNormalDt, DataTable ofrCDHDt, DataTable ofrIncompleteDt)
        {
            try
            {
                lock (bidLockObj)
                {
                    // Side "0" selects the bid views and "1" the offer views throughout.
                    UpdateBidOfrView_Normal("0", bidNormalDt);
                    UpdateBidOfrView_CDH("0", bidCDHDt);
                }

                lock (ofrLockObj)
                {
                    UpdateBidOfrView_Normal("1", ofrNormalDt);
                    UpdateBidOfrView_CDH("1", ofrCDHDt);
                }

                lock (bidIncompleteLockObj)
                {
                    UpdateBidOfrView_Incomplete("0", bidIncompleteDt);
                }

                lock (ofrIncompleteLockObj)
                {
                    UpdateBidOfrView_Incomplete("1", ofrIncompleteDt);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                AdjustData(BidQuotations, BidQuotations_Frozen, bidLockObj, bidLockObj_Frozen);
                AdjustData(OfrQuotations, OfrQuotations_Frozen, ofrLockObj, ofrLockObj_Frozen);
                // The panel is visible while either side has at least one incomplete row.
                if (this.BidIncompleteQuotations.Count > 0 || this.OfrIncompleteQuotations.Count > 0)
                {
                    ShowImcompletePanel = Visibility.Visible;
                }
                else
                {
                    ShowImcompletePanel = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Filters through the source table's DefaultView and returns a detached copy, so callers
        /// can consume and dispose the result without affecting tempBaseDt. Each call replaces the
        /// previous filter on dt's DefaultView.
        /// </summary>
        private DataTable getDataTable(DataTable dt, string filter)
        {
            dt.DefaultView.RowFilter = filter;
            return dt.DefaultView.ToTable().Copy();
        }

        /// <summary>
        /// Runs on the RefreshQueue thread, or on the caller's thread from FilterData with a null
        /// snapshot. A null snapshot skips the merge and only re-splits the current BaseDV under
        /// the new filter. The split works on a copy taken under baseLockObj, so that lock is held
        /// only for the copy and not during filtering.
        /// </summary>
        private void UpdateData(MarketDataSnapshotFullRefresh marketDataSnapshotFullRefresh)
        {
            if (marketDataSnapshotFullRefresh != null)
            {
                // This write happens inside baseLockObj, as the same kind of write in UptPrice.
                lock (baseLockObj)
                {
                    UpdateDataToBaseDV(BaseDV, marketDataSnapshotFullRefresh.NoMDEntries);
                }
            }
            // Clearing _NeedUpdate tells polling consumers that the split below already covers
            // this merge.
            _NeedUpdate = false;

            DataTable tempBaseDt = null;
            lock (baseLockObj)
            {
                // ToTable follows BaseDV's sort, so the copied rows are in side and price-level
                // (or net-price) order. Every split table inherits that order.
                tempBaseDt = BaseDV.ToTable().Copy();
            }
            if (tempBaseDt == null)
            {
                LogHandler.Info("tempBaseDt == null");
            }

            DataTable bidNormalDt = null;
            DataTable bidCDHDt = null;
            DataTable ofrNormalDt = null;
            DataTable ofrCDHDt = null;
            DataTable bidIncompleteDt = null;
            DataTable ofrIncompleteDt = null;

            // Bid normal quotes: side "0", not CDH, complete. The five filters below differ only
            // in side, CDH inclusion and completeness; incomplete entries are split by side alone,
            // so CDH incomplete entries land there too. Example: with user filter "(FirmFlag like
            // '%1%')" this becomes "Side = '0' and VenueTypeGW not in ('CDH') and IsIncomplete =
            // '0' and ((FirmFlag like '%1%'))".
            string rowFilter = "Side = '0' and VenueTypeGW not in ('CDH') and IsIncomplete = '0'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            bidNormalDt = getDataTable(tempBaseDt, rowFilter);

            rowFilter = "Side = '0' and VenueTypeGW in ('CDH') and IsIncomplete = '0'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            bidCDHDt = getDataTable(tempBaseDt, rowFilter);

            rowFilter = "Side = '1' and VenueTypeGW not in ('CDH') and IsIncomplete = '0'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            ofrNormalDt = getDataTable(tempBaseDt, rowFilter);

            rowFilter = "Side = '1' and VenueTypeGW in ('CDH') and IsIncomplete = '0'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            ofrCDHDt = getDataTable(tempBaseDt, rowFilter);

            rowFilter = "Side = '0' and IsIncomplete = '1'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            bidIncompleteDt = getDataTable(tempBaseDt, rowFilter);

            rowFilter = "Side = '1' and IsIncomplete = '1'";
            if (this._rowFilterStr.Length > 0)
            {
                rowFilter += " and (" + this._rowFilterStr + ")";
            }
            ofrIncompleteDt = getDataTable(tempBaseDt, rowFilter);

            // The public views are changed only on the UI thread. BeginInvoke returns immediately,
            // so this worker goes back to the queue while the update waits on the dispatcher.
            // _UIProcessing is reset in finally whether or not the update succeeded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (ClientApi.Instance.EnabledMsgLog == "1")
                    {
                        LogHelper.Info("Into UpdateData, security:" + (marketDataSnapshotFullRefresh == null ? String.Empty : marketDataSnapshotFullRefresh.SecurityID));
                    }
                    UpdatePrice2(bidNormalDt, bidCDHDt, bidIncompleteDt, ofrNormalDt, ofrCDHDt, ofrIncompleteDt);
                    if (ClientApi.Instance.EnabledMsgLog == "1")
                    {
                        LogHelper.Info("UpdateData end, security:" + (marketDataSnapshotFullRefresh == null ? String.Empty : marketDataSnapshotFullRefresh.SecurityID));
                    }
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
                finally
                {
                    _UIProcessing = false;
                }
            }));
        }

        /// <summary>
        /// Endless worker loop. It processes queued snapshots one by one, each through a full merge
        /// and split, and blocks on _autoResetEvent when the queue is empty. Instance_OnCTPrice,
        /// ClearData and Dispose set that event. Other exceptions are logged per iteration, but the
        /// ThreadAbortException raised by Dispose is re-raised at the end of the catch and ends the
        /// loop.
        /// </summary>
        private void RefreshQueue()
        {
            MarketDataSnapshotFullRefresh snapshot = null;
            while (true)
            {
                try
                {
                    if (this._ctPriceQueue.TryDequeue(out snapshot))
                    {
                        if (ClientApi.Instance.EnabledMsgLog == "1")
                        {
                            LogHelper.Info("Into refreshQueue, security:" + snapshot.SecurityID);
                        }

                        UpdateData(snapshot);
                    }
                    else
                    {
                        _autoResetEvent.WaitOne();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(String.Format("RefreshQueue exception:"), ex);
                }
            }
        }

        /// <summary>
        /// Every 200 ms, posts a check to the UI thread that recomputes flag icons only if the
        /// order detail table changed since the last check. The check and reset run under
        /// _adjustFlagTypeLock. An order change arriving during the recompute therefore waits for
        /// the lock and sets the flag again afterwards, and it is picked up on the next tick rather
        /// than lost.
        /// </summary>
        private void RefreshAdjustFlagType()
        {
            while (true)
            {
                // Application.Current is null when no WPF Application exists, and then this tick
                // posts nothing.
                if (Application.Current != null)
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        try
                        {
                            lock (_adjustFlagTypeLock)
                            {
                                if (_isDetailDtChange)
                                {
                                    this.AdjustFlagType();
                                    _isDetailDtChange = false;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LogHandler.Error(e);
                        }
                    }));

                try
                {
                    // The 200 ms period bounds how long a flag icon can lag behind an order
                    // change.
                    System.Threading.Thread.Sleep(200);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Polling producer for RefreshData. It takes the newest cached snapshot, merges it into
        /// BaseDV, splits a copy into the six tables and pushes them with a timestamp onto _Stack.
        /// It also runs when only _NeedUpdate is set, rebuilding from BaseDV without a new
        /// snapshot, and otherwise sleeps 10 ms.
        /// </summary>
        private void CalcData()
        {
            try
            {
                MarketDataSnapshotFullRefresh tempMDSFR = null;
                while (true)
                {
                    try
                    {
                        tempMDSFR = null;
                        lock (cacheStackLock)
                        {
                            if (_CacheStack != null && _CacheStack.Count > 0)
                            {
                                // Pop followed by Clear keeps only the latest snapshot. The older
                                // ones add nothing, because UpdateDataToBaseDV removes every entry
                                // a snapshot does not contain, so each snapshot replaces the whole
                                // book.
                                tempMDSFR = _CacheStack.Pop();
                                _CacheStack.Clear();
                            }
                        }

                        if (tempMDSFR != null || this._NeedUpdate)
                        {
                            if (tempMDSFR != null)
                            {
                                UpdateDataToBaseDV(this.BaseDV, tempMDSFR.NoMDEntries);
                            }

                            this._NeedUpdate = false;
                            // The order-change flag is reset as well, since the pushed result goes
                            // through UpdatePrice2, whose AdjustData recomputes FlagType for every
                            // displayed row.
                            this._isDetailDtChange = false;

                            DataTable tempBaseDt = null;
                            lock (baseLockObj)
                            {
                                tempBaseDt = this.BaseDV.ToTable().Copy();
                            }

                            if (tempBaseDt == null)
                            {
                                LogHandler.Info("tempBaseDt == null");
                                continue;
                            }

                            DataTable bidNormalDt = null;
                            DataTable bidCDHDt = null;
                            DataTable ofrNormalDt = null;
                            DataTable ofrCDHDt = null;
                            DataTable bidIncompleteDt = null;
                            DataTable ofrIncompleteDt = null;
                            string rowFilter = "Side = '0' and VenueTypeGW not in ('CDH') and IsIncomplete = '0'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            bidNormalDt = getDataTable(tempBaseDt, rowFilter);


                            rowFilter = "Side = '0' and VenueTypeGW in ('CDH') and IsIncomplete = '0'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            bidCDHDt = getDataTable(tempBaseDt, rowFilter);

                            rowFilter = "Side = '1' and VenueTypeGW not in ('CDH') and IsIncomplete = '0'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            ofrNormalDt = getDataTable(tempBaseDt, rowFilter);

                            rowFilter = "Side = '1' and VenueTypeGW in ('CDH') and IsIncomplete = '0'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            ofrCDHDt = getDataTable(tempBaseDt, rowFilter);

                            rowFilter = "Side = '0' and IsIncomplete = '1'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            bidIncompleteDt = getDataTable(tempBaseDt, rowFilter);

                            rowFilter = "Side = '1' and IsIncomplete = '1'";
                            if (this._rowFilterStr.Length > 0)
                            {
                                rowFilter += " and (" + this._rowFilterStr + ")";
                            }
                            ofrIncompleteDt = getDataTable(tempBaseDt, rowFilter);

                            // This array order is the contract with RefreshData, which reads
                            // indices 0 to 5 as bid normal, bid CDH, bid incomplete, offer normal,
                            // offer CDH and offer incomplete. That is also UpdatePrice2's
                            // parameter order.
                            DataTable[] datas = new DataTable[] { bidNormalDt, bidCDHDt, bidIncompleteDt, ofrNormalDt, ofrCDHDt, ofrIncompleteDt };

                            CTPriceClass ctp = new CTPriceClass();
                            // The timestamp lets RefreshData skip results older than the last one
                            // it applied.
                            ctp.updateTime = System.DateTime.Now;
                            ctp.datas = datas;
                            if (tempBaseDt.Rows.Count > 0)
                            {
                                string id = CommonUtils.ConvertToString(tempBaseDt.Rows[0][SECURITY_ID_FIELD]);
                                if (ClientApi.Instance.EnabledMsgLog == "1")
                                {
                                    LogHelper.Debug(string.Format("QuotationListViewModel CalcData:{0}; tempBaseDt.Rows.Count :{1}", id, tempBaseDt.Rows.Count));
                                }
                            }
                            else if (ClientApi.Instance.EnabledMsgLog == "1")
                            {
                                LogHelper.Debug("QuotationListViewModel CalcData 无数据");
                            }
                            lock (stackLock)
                            {
                                _Stack.Push(ctp);
                            }
                            // continue skips the sleep, so a backlog is worked through without
                            // pauses.
                            continue;
                        }

                        System.Threading.Thread.Sleep(10);
                    }
                    catch (Exception ex)
                    {
                        LogHandler.Error(ex);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException e)
            {
                LogHandler.Error(e);
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Polls every 100 ms for prepared results or an order change, and posts one UI update when
        /// none is pending. _UIProcessing is set before BeginInvoke and cleared in the posted
        /// action's finally. At most one such action is therefore queued at a time, and a slow UI
        /// thread is not flooded.
        /// </summary>
        private void RefreshData()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        if (this._Stack.Count > 0 || (this._isDetailDtChange))
                        {
                            if (!_UIProcessing)
                            {
                                if (ClientApi.Instance.EnabledMsgLog == "1")
                                {
                                    LogHelper.Debug(string.Format("QuotationListViewModel RefreshData: _Stack.Count > 0 {0}  _isDetailDtChange {1}  _UIProcessing  {2}", this._Stack.Count > 0, this._isDetailDtChange, this._UIProcessing));
                                }
                                _UIProcessing = true;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        CTPriceClass last = null;
                                        lock (stackLock)
                                        {
                                            // Applies only the newest result, and only if it is
                                            // newer than the last applied one; the older results
                                            // beneath it are discarded with Clear.
                                            if (_Stack != null && _Stack.Count > 0)
                                            {
                                                CTPriceClass ctp = _Stack.Peek();
                                                if (ctp != null && ctp.updateTime.CompareTo(LastUpdateTime) > 0)
                                                {
                                                    LastUpdateTime = ctp.updateTime;
                                                    last = _Stack.Pop();
                                                    _Stack.Clear();
                                                }
                                            }
                                        }
                                        if (last != null)
                                        {
                                            DataTable bidNormalDt = last.datas[0]; ;
                                            DataTable bidCDHDt = last.datas[1];
                                            DataTable bidOtherDt = last.datas[2];
                                            DataTable ofrNormalDt = last.datas[3];
                                            DataTable ofrCDHDt = last.datas[4];
                                            DataTable ofrOtherDt = last.datas[5];

                                            UpdatePrice2(bidNormalDt, bidCDHDt, bidOtherDt, ofrNormalDt, ofrCDHDt, ofrOtherDt);
                                        }
                                        else if (_isDetailDtChange)
                                        {
                                            // Reached only when no newer price result was applied.
                                            // A price update already recomputes FlagType through
                                            // AdjustData, so this separate pass covers order
                                            // changes alone.
                                            this.AdjustFlagType();
                                            _isDetailDtChange = false;
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        LogHandler.Error(ex);
                                    }
                                    finally
                                    {
                                        _UIProcessing = false;
                                    }
                                }));
                                // continue skips the sleep so the next check follows at once;
                                // _UIProcessing keeps a second post from being queued until this
                                // one finishes.
                                continue;
                            }
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                    catch (Exception ex)
                    {
                        LogHandler.Error(ex);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException e)
            {
                LogHandler.Error(e);
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        /// <summary>
        /// Mark-and-sweep update of one side's non-CDH rows. Every such row is flagged DeleteFlag
        /// '1', each row of tempDt is upserted by Key through FeedData (which sets the flag back to
        /// '0'), and rows still flagged are removed. CDH rows in the same view are untouched.
        /// Example: the view holds keys A and B and tempDt holds B and C, so B is updated, C is
        /// added and A is removed.
        /// </summary>
        private void UpdateBidOfrView_Normal(string side, DataTable tempDt)
        {
            DataView dv = this.BidQuotations;
            if (side == "1")
            {
                dv = this.OfrQuotations;
            }

            // Select returns an array, so rows can be edited while iterating; the second argument
            // only sorts that array.
            foreach (DataRow row in dv.Table.Select("VenueTypeGW not in ('CDH')", VENUE_TYPE_GW_FIELD))
            {
                row[DELETE_FLAG_FIELD] = "1";
            }

            if (tempDt != null && tempDt.Rows.Count > 0)
            {
                foreach (DataRow row in tempDt.Rows)
                {
                    // Values come from the split copy of BaseDV. Prices are parsed here from
                    // BaseDV's strings into decimals for this view's typed columns.
                    int mdPriceLevel = CommonUtils.ConvertToInt(row[MD_PRICE_LEVEL_FIELD] == null ? String.Empty : row[MD_PRICE_LEVEL_FIELD].ToString());
                    string key = row[KEY_FIELD] == null ? String.Empty : row[KEY_FIELD].ToString();
                    string venueType = row[VENUE_TYPE_GW_FIELD] == null ? String.Empty : row[VENUE_TYPE_GW_FIELD].ToString();
                    string tt = row[TIME_FIELD] == null ? String.Empty : row[TIME_FIELD].ToString();
                    string firm = row[FIRM_TYPE_FIELD] == null ? String.Empty : row[FIRM_TYPE_FIELD].ToString();
                    string text = row[TEXT_FIELD] == null ? String.Empty : row[TEXT_FIELD].ToString();
                    decimal px = CommonUtils.ConvertToDecimal(row[ENTRY_PX_FIELD] == null ? String.Empty : row[ENTRY_PX_FIELD].ToString());
                    decimal netPrice = CommonUtils.ConvertToDecimal(row[NET_PRICE_FIELD] == null ? String.Empty : row[NET_PRICE_FIELD].ToString());
                    long qty = CommonUtils.ConvertToLong(row[QTY_FIELD] == null ? String.Empty : row[QTY_FIELD].ToString());
                    string settleType = row[SETTL_TYPE_FIELD] == null ? String.Empty : row[SETTL_TYPE_FIELD].ToString();
                    string settleType_yuan = row[SETTL_TYPE_YUAN_FIELD] == null ? String.Empty : row[SETTL_TYPE_YUAN_FIELD].ToString();
                    string ss = row[SOURCE_FIELD] == null ? String.Empty : row[SOURCE_FIELD].ToString();
                    string partySubName = row[PARTY_SUB_NAME_FIELD] == null ? String.Empty : row[PARTY_SUB_NAME_FIELD].ToString();
                    string bargainFlag = row[BARGAIN_FLAG_FIELD] == null ? String.Empty : row[BARGAIN_FLAG_FIELD].ToString();
                    string wholeFlag = row[WHOLE_FLAG_FIELD] == null ? String.Empty : row[WHOLE_FLAG_FIELD].ToString();
                    string institutionName = row[INSTITUTION_NAME_FIELD] == null ? String.Empty : row[INSTITUTION_NAME_FIELD].ToString();
                    string showTrader = row[SHOWTRADER_FIELD] == null ? String.Empty : row[SHOWTRADER_FIELD].ToString();
                    bool isme = (bool)row[ISME_FIELD];
                    FeedData(dv, key, ss, venueType, side, settleType, settleType_yuan, firm, text, px, netPrice, qty, tt, mdPriceLevel, partySubName, bargainFlag, wholeFlag, institutionName, showTrader, isme, null);
                }
                // tempDt is a per-update copy from getDataTable, so clearing and disposing it does
                // not touch BaseDV.
                tempDt.Clear();
                tempDt.Dispose();
                tempDt = null;
            }

            foreach (DataRow row in dv.Table.Select("DeleteFlag = '1'", DELETE_FLAG_FIELD))
            {
                dv.Table.Rows.Remove(row);
            }
            // AcceptChanges commits the edits and leaves every remaining row Unchanged, so row
            // states do not pile up between updates.
            dv.Table.AcceptChanges();
        }

        /// <summary>
        /// Same mark-and-sweep as the normal pass, but over the whole incomplete view. Only the
        /// first two rows of tempDt are kept, in BaseDV's sort order, and prices stay strings run
        /// through FormatPrice instead of being parsed. Example: five incomplete bids arrive, two
        /// rows are upserted and the other three are never added.
        /// </summary>
        private void UpdateBidOfrView_Incomplete(string side, DataTable tempDt)
        {
            DataView dv = this.BidIncompleteQuotations;
            if (side == "1")
            {
                dv = this.OfrIncompleteQuotations;
            }

            foreach (DataRow row in dv.Table.Rows)
            {
                row[DELETE_FLAG_FIELD] = "1";
            }

            if (tempDt != null && tempDt.Rows.Count > 0)
            {
                // count = min(rows, 2), so three rows give 2 and one row gives 1.
                int count = tempDt.Rows.Count > 2 ? 2 : tempDt.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    DataRow row = tempDt.Rows[i];
                    int mdPriceLevel = CommonUtils.ConvertToInt(row[MD_PRICE_LEVEL_FIELD] == null ? String.Empty : row[MD_PRICE_LEVEL_FIELD].ToString());
                    string key = row[KEY_FIELD] == null ? String.Empty : row[KEY_FIELD].ToString();
                    string venueType = row[VENUE_TYPE_GW_FIELD] == null ? String.Empty : row[VENUE_TYPE_GW_FIELD].ToString();
                    string tt = row[TIME_FIELD] == null ? String.Empty : row[TIME_FIELD].ToString();
                    string firm = row[FIRM_TYPE_FIELD] == null ? String.Empty : row[FIRM_TYPE_FIELD].ToString();
                    string text = row[TEXT_FIELD] == null ? String.Empty : row[TEXT_FIELD].ToString();
                    string px = CommonUtils.ConvertToString(row[ENTRY_PX_FIELD]);
                    px = CommonUtils.FormatPrice(px);
                    string netPrice = CommonUtils.ConvertToString(row[NET_PRICE_FIELD]);
                    netPrice = CommonUtils.FormatPrice(netPrice);
                    long qty = CommonUtils.ConvertToLong(row[QTY_FIELD] == null ? String.Empty : row[QTY_FIELD].ToString());
                    string settleType = row[SETTL_TYPE_FIELD] == null ? String.Empty : row[SETTL_TYPE_FIELD].ToString();
                    string settleType_yuan = row[SETTL_TYPE_YUAN_FIELD] == null ? String.Empty : row[SETTL_TYPE_YUAN_FIELD].ToString();
                    string ss = row[SOURCE_FIELD] == null ? String.Empty : row[SOURCE_FIELD].ToString();
                    string partySubName = row[PARTY_SUB_NAME_FIELD] == null ? String.Empty : row[PARTY_SUB_NAME_FIELD].ToString();
                    string bargainFlag = row[BARGAIN_FLAG_FIELD] == null ? String.Empty : row[BARGAIN_FLAG_FIELD].ToString();
                    string wholeFlag = row[WHOLE_FLAG_FIELD] == null ? String.Empty : row[WHOLE_FLAG_FIELD].ToString();
                    string institutionName = row[INSTITUTION_NAME_FIELD] == null ? String.Empty : row[INSTITUTION_NAME_FIELD].ToString();
                    string showTrader = row[SHOWTRADER_FIELD] == null ? String.Empty : row[SHOWTRADER_FIELD].ToString();
                    bool isme = (bool)row[ISME_FIELD];
                    FeedData(dv, key, ss, venueType, side, settleType, settleType_yuan, firm, text, px, netPrice, qty, tt, mdPriceLevel, partySubName, bargainFlag, wholeFlag, institutionName, showTrader, isme, null);
                }
                tempDt.Clear();
                tempDt.Dispose();
                tempDt = null;
            }

            foreach (DataRow row in dv.Table.Select("DeleteFlag = '1'", DELETE_FLAG_FIELD))
            {
                dv.Table.Rows.Remove(row);
            }
            dv.Table.AcceptChanges();
        }

        /// <summary>
        /// CDH rows are aggregated rather than kept one per entry. The key joins venue type, source
        /// and price with '#', so all CDH entries quoting the same price from the same source
        /// collapse into one row, whose fields FeedData_CDH merges. Only CDH rows of the view are
        /// marked for deletion here.
        /// </summary>
        private void UpdateBidOfrView_CDH(string side, DataTable tempDt)
        {
            DataView dv = this.BidQuotations;
            if (side == "1")
            {
                dv = this.OfrQuotations;
            }

            foreach (DataRow row in dv.Table.Select("VenueTypeGW in ('CDH')", VENUE_TYPE_GW_FIELD))
            {
                row[DELETE_FLAG_FIELD] = "1";
            }

            if (tempDt != null && tempDt.Rows.Count > 0)
            {
                foreach (DataRow row in tempDt.Rows)
                {
                    int mdPriceLevel = CommonUtils.ConvertToInt(row[MD_PRICE_LEVEL_FIELD] == null ? String.Empty : row[MD_PRICE_LEVEL_FIELD].ToString());
                    string venueType = row[VENUE_TYPE_GW_FIELD] == null ? String.Empty : row[VENUE_TYPE_GW_FIELD].ToString();
                    string tt = row[TIME_FIELD] == null ? String.Empty : row[TIME_FIELD].ToString();
                    decimal px = CommonUtils.ConvertToDecimal(row[ENTRY_PX_FIELD] == null ? String.Empty : row[ENTRY_PX_FIELD].ToString());
                    decimal netPrice = CommonUtils.ConvertToDecimal(row[NET_PRICE_FIELD] == null ? String.Empty : row[NET_PRICE_FIELD].ToString());
                    string ss = row[SOURCE_FIELD] == null ? String.Empty : row[SOURCE_FIELD].ToString();
                    // Example: venue type CDH, source S and price 100.25 give the key
                    // "CDH#S#100.25". A second entry from S at 100.25 in the same pass updates
                    // that same row instead of adding one.
                    string venue = string.Format("{0}#{1}#{2}", venueType, ss, px);
                    string firm = row[FIRM_TYPE_FIELD] == null ? String.Empty : row[FIRM_TYPE_FIELD].ToString();
                    string text = row[TEXT_FIELD] == null ? String.Empty : row[TEXT_FIELD].ToString();
                    long qty = CommonUtils.ConvertToLong(row[QTY_FIELD] == null ? String.Empty : row[QTY_FIELD].ToString());
                    string settleType = row[SETTL_TYPE_FIELD] == null ? String.Empty : row[SETTL_TYPE_FIELD].ToString();
                    string settleType_yuan = row[SETTL_TYPE_YUAN_FIELD] == null ? String.Empty : row[SETTL_TYPE_YUAN_FIELD].ToString();
                    string bargainFlag = row[BARGAIN_FLAG_FIELD] == null ? String.Empty : row[BARGAIN_FLAG_FIELD].ToString();
                    string wholeFlag = row[WHOLE_FLAG_FIELD] == null ? String.Empty : row[WHOLE_FLAG_FIELD].ToString();
                    string institutionName = row[INSTITUTION_NAME_FIELD] == null ? String.Empty : row[INSTITUTION_NAME_FIELD].ToString();
                    string showTrader = row[SHOWTRADER_FIELD] == null ? String.Empty : row[SHOWTRADER_FIELD].ToString();
                    bool isme = (bool)row[ISME_FIELD];
                    FeedData_CDH(dv, venue, ss, venueType, side, settleType, settleType_yuan, firm, text, px, netPrice, qty, tt, mdPriceLevel, bargainFlag, wholeFlag, institutionName, showTrader, isme);
                }
                tempDt.Clear();
                tempDt.Dispose();
                tempDt = null;
            }

            foreach (DataRow row in dv.Table.Select("DeleteFlag = '1'", DELETE_FLAG_FIELD))
            {
                dv.Table.Rows.Remove(row);
            }
            dv.Table.AcceptChanges();
        }

        /// <summary>
        /// Rebuilds BaseDV from one full snapshot. It marks every row, upserts each entry keyed by
        /// MDEntryID, then removes the rows the snapshot did not contain, so an entry missing from
        /// a snapshot disappears. UpdateData and UptPrice hold baseLockObj around this call.
        /// </summary>
        private void UpdateDataToBaseDV(DataView dv, List<MarketDataSnapshotFullRefresh.GNoMDEntries> dataList)
        {
            foreach (DataRow row in dv.Table.Rows)
            {
                row[DELETE_FLAG_FIELD] = "1";
            }

            foreach (MarketDataSnapshotFullRefresh.GNoMDEntries gno in dataList)
            {
                string mdEntryID = gno.MDEntryID;
                string venues = gno.Venues;
                string venueTypeGW = gno.VenueTypeGW;
                string mdEntryTime = gno.MDEntryTime;
                string firmFlag = gno.FirmFlag;
                string text = gno.Text;
                // Prices stay as text in BaseDV; each display view converts them to its own column
                // type.
                string mdPx = CommonUtils.ConvertToString(gno.MDEntryPx);
                string mdNetPrice = CommonUtils.ConvertToString(gno.NetPrice);
                long mdSize = CommonUtils.ConvertToLong(gno.MDEntrySize);
                // isme is true when the entry's PartySubID equals the logged-in user's id; it
                // later marks the user's own quotes.
                bool isme = (FENRARA.Frame.Utils.LocalEnv.UserInfo.UserId == gno.PartySubID);
                // For internal venue codes the display name is role and sub-name joined by '-'.
                // For QDMESP entries it is replaced by PartyName.
                string source = GenerateSourceByVenues(venues, gno.PartySubName, gno.RoleName);
                if (venues != null && venues.ToUpper() == "QDMESP")
                {
                    source = gno.PartyName;
                }
                string side = gno.MDEntryType;
                string settleType = string.Empty;
                string settleType_yuan = string.Empty;
                // SettlType values "1", "2" and "3" go to SettlType, and any other value goes to
                // SettlType_yuan, so a non-empty input fills exactly one of the two. FilterData
                // relies on this split: T+0 and T+1 match SettlType, and any other choice tests
                // SettlType_yuan <> ''.
                if (gno.SettlType == "1" || gno.SettlType == "2" || gno.SettlType == "3")
                {
                    settleType = gno.SettlType;
                }
                else
                {
                    settleType_yuan = gno.SettlType;
                }
                int mdPriceLevel = CommonUtils.ConvertToInt(gno.MDPriceLevel);
                string bargainFlag = gno.BargainFlag;
                string wholeFlag = gno.WholeFlag;
                string institutionName = gno.InstitutionName;
                string showTrader = gno.ShowTrader;
                string isimcomplete = IsIncomplete(gno);
                // Argument order matters here. venues goes into FeedData's source parameter and
                // the generated display name into partySubName. BaseDV's Source column thus holds
                // the raw venue code that FilterData matches, while PartySubName holds the display
                // text.
                FeedData(dv, mdEntryID, venues, venueTypeGW, side, settleType, settleType_yuan, firmFlag, text, mdPx, mdNetPrice, mdSize, mdEntryTime, mdPriceLevel, source, bargainFlag, wholeFlag, institutionName, showTrader, isme, isimcomplete);
            }

            foreach (DataRow row in dv.Table.Select("DeleteFlag = '1'", DELETE_FLAG_FIELD))
            {
                dv.Table.Rows.Remove(row);
            }
            dv.Table.AcceptChanges();
        }

        /// <summary>
        /// Upserts one row by primary key. Key, SecurityID, PartySubName, Source, VenueTypeGW, Side
        /// and IsMe are written only when the row is created, so a later entry with the same key
        /// cannot change them. All other columns are overwritten on every call. price and netPrice
        /// are objects because BaseDV and the incomplete views store strings, while the normal
        /// views store decimals.
        /// </summary>
        private void FeedData(DataView dv, string key, string source, string venueTypeGW, string side, string settlType, string settleType_yuan, string firmFlag, string text, object price, object netPrice, long qty, string time, int mdPirceLevel, string partySubName, string bargainFlag, string wholeFlag, string institutionName, string showTrader, bool isMe, string IsIncomplete)
        {
            DataRow row = dv.Table.Rows.Find(key);
            if (row == null)
            {
                row = dv.Table.NewRow();
                row[KEY_FIELD] = key;
                row[SECURITY_ID_FIELD] = this.SecurityID;
                row[PARTY_SUB_NAME_FIELD] = partySubName;
                row[SOURCE_FIELD] = source;
                row[VENUE_TYPE_GW_FIELD] = venueTypeGW;
                row[SIDE_FIELD] = side;
                // Set to '0' a few lines below, so a row fed here always survives the sweep that
                // follows.
                row[DELETE_FLAG_FIELD] = "1";
                row[ISME_FIELD] = isMe;
                dv.Table.Rows.Add(row);
            }
            row[SETTL_TYPE_FIELD] = settlType;
            row[SETTL_TYPE_YUAN_FIELD] = settleType_yuan;
            row[FIRM_TYPE_FIELD] = firmFlag;
            row[BARGAIN_FLAG_FIELD] = bargainFlag;
            row[TEXT_FIELD] = text;
            row[MD_PRICE_LEVEL_FIELD] = mdPirceLevel;
            row[ENTRY_PX_FIELD] = price;
            row[NET_PRICE_FIELD] = netPrice;
            row[QTY_FIELD] = qty;
            row[TIME_FIELD] = time;
            row[DELETE_FLAG_FIELD] = "0";
            row[WHOLE_FLAG_FIELD] = wholeFlag;
            // Institution name and trader visibility are copied only for IDB sources. For other
            // sources these columns keep whatever they held before.
            if (source != null && source.ToUpper() == "IDB")
            {
                row[INSTITUTION_NAME_FIELD] = institutionName;
                row[SHOWTRADER_FIELD] = showTrader;
            }
            // Only BaseDV has this column; the display views are split on it and do not store it.
            if (dv.Table.Columns.Contains(ISINCOMPLETE_FIELD))
            {
                row[ISINCOMPLETE_FIELD] = IsIncomplete;
            }
        }

        /// <summary>
        /// Upserts an aggregated CDH row. A row whose DeleteFlag is still '1' has not yet received
        /// an entry in this pass, because it is new or was marked by UpdateBidOfrView_CDH, so the
        /// entry overwrites its fields. A row already at '0' is receiving another entry for the
        /// same key, so the values are merged instead. Price, level and time come from the latest
        /// entry in either case.
        /// </summary>
        private void FeedData_CDH(DataView dv, string key, string source, string venueTypeGW, string side, string settlType, string settleType_yuan, string firmFlag, string text, decimal price, decimal netPrice, long qty, string time, int mdPriceLevel, string barginFlag, string wholeFlag, string institutionName, string showTrader, bool isMe)
        {
            DataRow row = dv.Table.Rows.Find(key);
            if (row == null)
            {
                row = dv.Table.NewRow();
                row[KEY_FIELD] = key;
                row[SECURITY_ID_FIELD] = this.SecurityID;
                row[SOURCE_FIELD] = source;
                row[PARTY_SUB_NAME_FIELD] = source;
                row[VENUE_TYPE_GW_FIELD] = venueTypeGW;
                row[SIDE_FIELD] = side;
                // Starting a new row at '1' sends its first entry down the overwrite branch.
                row[DELETE_FLAG_FIELD] = "1";
                // IsMe starts false and becomes true if any entry merged into the row is the
                // user's own.
                row[ISME_FIELD] = false;
                dv.Table.Rows.Add(row);
            }

            string deleteFlag = row[DELETE_FLAG_FIELD] == null ? "1" : row[DELETE_FLAG_FIELD].ToString();
            if (deleteFlag == "1")
            {
                row[SETTL_TYPE_FIELD] = settlType;
                row[SETTL_TYPE_YUAN_FIELD] = settleType_yuan;
                row[FIRM_TYPE_FIELD] = firmFlag;
                row[BARGAIN_FLAG_FIELD] = barginFlag;
                row[TEXT_FIELD] = text;
                row[QTY_FIELD] = qty;
                row[WHOLE_FLAG_FIELD] = wholeFlag;
                row[INSTITUTION_NAME_FIELD] = string.Empty;
                row[SHOWTRADER_FIELD] = "0";

                if (isMe)
                {
                    row[ISME_FIELD] = true;
                }
            }
            else
            {
                // Merge branch. Settle types and firm flags become comma-separated lists without
                // repeats, text is joined with '+', quantities are added, BargainFlag keeps the
                // greater string and WholeFlag becomes '1' if any entry has '1'. Example: entries
                // with qty 1000 and settle '1', then qty 2000 and settle '2', give qty 3000 and
                // SettlType "1,2".
                string oldSettleType = row[SETTL_TYPE_FIELD].ToString();
                string oldSettleType_Yuan = row[SETTL_TYPE_YUAN_FIELD].ToString();
                if (!string.IsNullOrEmpty(settlType))
                {
                    if (string.IsNullOrEmpty(oldSettleType))
                    {
                        oldSettleType = settlType;
                    }
                    else
                    {
                        // Contains is a substring test; for SettlType the values are the
                        // single-character codes 1, 2 or 3 from UpdateDataToBaseDV.
                        if (!oldSettleType.Contains(settlType))
                        {
                            oldSettleType = oldSettleType + "," + settlType;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(settleType_yuan))
                {
                    if (string.IsNullOrEmpty(oldSettleType_Yuan))
                    {
                        oldSettleType_Yuan = settleType_yuan;
                    }
                    else
                    {
                        if (!oldSettleType_Yuan.Contains(settleType_yuan))
                        {
                            oldSettleType_Yuan = oldSettleType_Yuan + "," + settleType_yuan;
                        }
                    }
                }
                row[SETTL_TYPE_FIELD] = oldSettleType;
                row[SETTL_TYPE_YUAN_FIELD] = oldSettleType_Yuan;
                string oldFirmFlag = row[FIRM_TYPE_FIELD].ToString();
                if (!oldFirmFlag.Contains(firmFlag) && !string.IsNullOrEmpty(firmFlag))
                {
                    if (string.IsNullOrEmpty(oldFirmFlag))
                    {
                        oldFirmFlag = firmFlag;
                    }
                    else
                    {
                        oldFirmFlag = oldFirmFlag + "," + firmFlag;
                    }

                }
                row[FIRM_TYPE_FIELD] = oldFirmFlag;

                string oldBargainFlag = CommonUtils.ConvertToString(row[BARGAIN_FLAG_FIELD]);
                if (barginFlag != null)
                {
                    // String CompareTo keeps the greater value; for example, old "0" and new "1"
                    // compare as greater, so "1" is stored.
                    if (barginFlag.CompareTo(oldBargainFlag) > 0)
                    {
                        row[BARGAIN_FLAG_FIELD] = barginFlag;
                    }
                }
                string oldText = row[TEXT_FIELD].ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    if (string.IsNullOrEmpty(oldText))
                    {
                        oldText = text;
                    }
                    else
                    {
                        oldText = oldText + "+" + text;
                    }
                }
                row[TEXT_FIELD] = oldText;
                // The row's quantity accumulates across all entries merged into it during this
                // pass.
                long oldqty = CommonUtils.ConvertToLong(row[QTY_FIELD].ToString());
                row[QTY_FIELD] = oldqty + qty;
                if (wholeFlag == "1")
                {
                    row[WHOLE_FLAG_FIELD] = wholeFlag;
                }
                row[INSTITUTION_NAME_FIELD] = string.Empty;
                row[SHOWTRADER_FIELD] = "0";
                if (isMe)
                {
                    row[ISME_FIELD] = true;
                }
            }

            // Whichever entry is fed last sets these fields, whether it was overwritten or merged.
            row[MD_PRICE_LEVEL_FIELD] = mdPriceLevel;
            row[ENTRY_PX_FIELD] = price;
            row[NET_PRICE_FIELD] = netPrice;
            row[TIME_FIELD] = time;
            row[DELETE_FLAG_FIELD] = "0";
        }

        #endregion 更新方法

        #region 过滤 暂时定义为行过滤

        /// <summary>
        /// filterDic["Venues"]
        ///  Key=="Venues"
        /// </summary>
        /// <param name="filterDic"></param>
        public void FilterData(Dictionary<string, System.Collections.IList> filterDic)
        {
            // Builds one RowFilter expression from three groups of ListBox selections: choices
            // within a group are ORed, and groups are ANDed, each wrapped in parentheses. Example:
            // "firm" plus "T+0" selected gives "(FirmFlag like '%1%') and (SettlType like '%1%')".
            // LIKE is used because aggregated CDH rows can hold comma lists such as "1,0" or
            // "1,2".
            StringBuilder sbRowFilter = new StringBuilder();
            // 持仓方: firm
            StringBuilder sbHoldStatus = new StringBuilder();
            if (filterDic != null && filterDic.ContainsKey(FIRM_TYPE_FIELD))
            {
                System.Collections.IList holdStatusList = filterDic[FIRM_TYPE_FIELD];
                if (holdStatusList.Count > 0)
                {
                    // Items are cast to ListBoxItem and matched on their exact Content text; an
                    // element of another type throws InvalidCastException.
                    foreach (ListBoxItem li in holdStatusList)
                    {
                        if (sbHoldStatus.Length > 0)
                        {
                            sbHoldStatus.Append(" or ");
                        }

                        if (li.Content.ToString() == "firm")
                        {
                            sbHoldStatus.Append("FirmFlag like '%1%'");
                        }
                        else if (li.Content.ToString() == "nonfirm")
                        {
                            sbHoldStatus.Append("FirmFlag like '%0%'");
                        }
                    }
                }
            }

            // 渠道
            StringBuilder sbVenue = new StringBuilder();
            if (filterDic != null && filterDic.ContainsKey("Venues"))
            {
                System.Collections.IList venueList = filterDic["Venues"];
                if (venueList.Count > 0)
                {
                    // Each venue label maps to one or more Source codes, the raw venue values
                    // stored in BaseDV's Source column; some labels select a whole group of codes
                    // at once.
                    foreach (ListBoxItem li in venueList)
                    {
                        if (sbVenue.Length > 0)
                        {
                            sbVenue.Append(" or ");
                        }

                        if (li.Content.ToString() == "IDB")
                        {
                            sbVenue.Append("Source = 'IDB'");
                        }
                        else if (li.Content.ToString() == "量化")
                        {
                            sbVenue.Append("Source = 'QUANT'");
                        }
                        else if (li.Content.ToString() == "人工")
                        {
                            sbVenue.Append("Source = 'MANUAL'");
                        }
                        else if (li.Content.ToString() == "内部")
                        {
                            sbVenue.Append("(Source = 'IDB' or Source = 'QUANT' or Source = 'MANUAL')");
                        }
                        else if (li.Content.ToString() == "X-Bond")
                        {
                            sbVenue.Append("Source = 'ODM'");
                        }
                        else if (li.Content.ToString() == "全部")
                        {
                            sbVenue.Append("(Source = 'CNEX' or Source = 'TPSC' or Source = 'CCTB' or Source = 'CTTJ' or Source = 'PTCN')");
                        }
                        else if (li.Content.ToString() == "国际")
                        {
                            sbVenue.Append("Source = 'CNEX'");
                        }
                        else if (li.Content.ToString() == "国利")
                        {
                            sbVenue.Append("Source = 'TPSC'");
                        }
                        else if (li.Content.ToString() == "中诚")
                        {
                            sbVenue.Append("Source = 'CCTB'");
                        }
                        else if (li.Content.ToString() == "信唐")
                        {
                            sbVenue.Append("Source = 'CTTJ'");
                        }
                        else if (li.Content.ToString() == "平安")
                        {
                            sbVenue.Append("Source = 'PTCN'");
                        }
                    }
                }
            }

            // 结算速度: SettlType
            StringBuilder sbSettlType = new StringBuilder();
            if (filterDic != null && filterDic.ContainsKey(SETTL_TYPE_FIELD))
            {
                System.Collections.IList settlTypeList = filterDic[SETTL_TYPE_FIELD];
                if (settlTypeList.Count > 0)
                {
                    foreach (ListBoxItem li in settlTypeList)
                    {
                        if (sbSettlType.Length > 0)
                        {
                            sbSettlType.Append(" or ");
                        }

                        // T+1 matches settle codes 2 or 3 and T+0 matches code 1; any other label
                        // selects entries that carry a SettlType_yuan value.
                        if (li.Content.ToString() == "T+1")
                        {
                            sbSettlType.Append("(SettlType like '%2%' or SettlType like '%3%')");
                        }
                        else if (li.Content.ToString() == "T+0")
                        {
                            sbSettlType.Append("SettlType like '%1%'");
                        }
                        else
                        {
                            sbSettlType.Append("SettlType_yuan <> ''");
                        }
                    }
                }
            }

            if (sbHoldStatus.Length > 0)
            {
                if (sbRowFilter.Length > 0)
                {
                    sbRowFilter.Append(string.Format(" and ({0})", sbHoldStatus));
                }
                else
                {
                    sbRowFilter.Append(string.Format("({0})", sbHoldStatus));
                }
            }

            if (sbVenue.Length > 0)
            {
                if (sbRowFilter.Length > 0)
                {
                    sbRowFilter.Append(string.Format(" and ({0})", sbVenue));
                }
                else
                {
                    sbRowFilter.Append(string.Format("({0})", sbVenue));
                }
            }

            if (sbSettlType.Length > 0)
            {
                if (sbRowFilter.Length > 0)
                {
                    sbRowFilter.Append(string.Format(" and ({0})", sbSettlType));
                }
                else
                {
                    sbRowFilter.Append(string.Format("({0})", sbSettlType));
                }
            }

            // Storing the filter and calling UpdateData(null) re-splits the existing BaseDV right
            // away, on the caller's thread, without waiting for a new price snapshot.
            this._rowFilterStr = sbRowFilter.ToString();
            this._NeedUpdate = true;
            this.UpdateData(null);
        }
        #endregion

        /// <summary>
        /// Walks one side's view in display order and fills per-row display columns: IsBest only on
        /// the first row, TotalQty as the running sum of Qty, a hide flag when a row repeats the
        /// previous row's price and firm flag, and FlagType. It then copies the first row into the
        /// frozen view. Example: prices 100.10, 100.10, 100.05 with Qty 1000, 2000, 500 and equal
        /// firm flags give hide flags 0, 1, 0 and TotalQty 1000, 3000, 3500.
        /// </summary>
        private void AdjustData(DataView dv, DataView dv_Frozen, object normalLock, object frozenLock)
        {
            object[] firstRow = null;
            lock (normalLock)
            {
                int index = 0;
                long TotalQty = 0;
                // Starting at -1 makes the first comparison fail for any price other than -1, so
                // the first row's price is always shown.
                decimal lastEntryPx = -1;
                decimal lastNetPrice = -1;
                string lastFirmFlag = string.Empty;
                foreach (DataRowView rowView in dv)
                {
                    string newFirmFlag = CommonUtils.ConvertToString(rowView[FIRM_TYPE_FIELD].ToString());
                    // Only the hide flag of the active price mode is written; the other flag keeps
                    // its last value until the mode switches and IsShowNetPrice calls this again.
                    if (IsShowNetPrice)
                    {
                        decimal target = CommonUtils.ConvertToDecimal(rowView[NET_PRICE_FIELD].ToString());
                        rowView[HIDE_NETPRICE_FLAG_FIELD] = (target == lastNetPrice && lastFirmFlag == newFirmFlag) ? "1" : "0";
                        lastNetPrice = target;
                    }
                    else
                    {
                        decimal target = CommonUtils.ConvertToDecimal(rowView[ENTRY_PX_FIELD].ToString());
                        rowView[HIDE_PX_FLAG_FIELD] = (target == lastEntryPx && lastFirmFlag == newFirmFlag) ? "1" : "0";
                        lastEntryPx = target;

                    }

                    lastFirmFlag = newFirmFlag;

                    if (index == 0)
                    {
                        rowView[IS_BEST_FIELD] = true;
                    }
                    else
                    {
                        rowView[IS_BEST_FIELD] = false;
                    }
                    index++;
                    long qty = CommonUtils.ConvertToLong(rowView[QTY_FIELD] == null ? String.Empty : rowView[QTY_FIELD].ToString());
                    TotalQty += qty;
                    rowView[TOTAL_QTY_FIELD] = TotalQty;

                    //为减少刷新Table
                    string oldFlag = rowView[FLAG_TYPE_FIELD] == null ? String.Empty : rowView[FLAG_TYPE_FIELD].ToString();
                    string newFlag = GenerateFlagType(rowView);
                    if (oldFlag != newFlag)
                    {
                        rowView[FLAG_TYPE_FIELD] = newFlag;
                    }
                }
                if (dv.Count > 0)
                {
                    // ItemArray copies the values. The frozen row is therefore captured inside the
                    // normal lock and written under the frozen lock afterwards, and the two locks
                    // are never held together here.
                    firstRow = dv[0].Row.ItemArray;
                }
            }

            lock (frozenLock)
            {
                // 调整冻结行数据
                if (firstRow != null)
                {
                    if (dv_Frozen.Count == 0)
                    {
                        // On first use the frozen view is empty, so the row is added. Afterwards
                        // row 0 is overwritten in place, which keeps the frozen view at one row.
                        dv_Frozen.Table.Rows.Add(firstRow);
                    }
                    else
                    {
                        dv_Frozen[0].Row.ItemArray = firstRow;
                    }
                }
                else
                {
                    // An empty side leaves its frozen header empty too.
                    dv_Frozen.Table.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Display name for an entry. For the internal venue codes INNER, QUANT, MANUAL and IDB,
        /// compared after ToUpper, it is role and party sub-name joined by '-': role R and name N
        /// give "R-N". Any other venue, including null or empty, is returned as given.
        /// </summary>
        private string GenerateSourceByVenues(string venues, string partSubName, string roleName)
        {
            if (!string.IsNullOrEmpty(venues))
            {
                if (venues.ToUpper() == "INNER" || venues.ToUpper() == "QUANT" || venues.ToUpper() == "MANUAL" || venues.ToUpper() == "IDB")
                {
                    return roleName + "-" + partSubName;
                }
            }
            return venues;
        }

        #region 调价图标
        /// <summary>
        /// Returns the flag icon code for a row. It is "1" when the order cache reports at least
        /// one order matching any of the row's settle types at this price, source, venue type and
        /// side. It is "0" when there is no match but the row has text, and empty otherwise. Side
        /// '0' is passed to the lookup as '1', and any other side as '2'.
        /// </summary>
        private string GenerateFlagType(DataRowView drv)
        {
            #region 备注通话
            string text = CommonUtils.ConvertToString(drv[TEXT_FIELD]);
            string venueType = CommonUtils.ConvertToString(drv[VENUE_TYPE_GW_FIELD]);
            string ss = CommonUtils.ConvertToString(drv[SOURCE_FIELD]);
            string securityID = CommonUtils.ConvertToString(drv[SECURITY_ID_FIELD]);
            string side = CommonUtils.ConvertToString(drv[SIDE_FIELD]) == "0" ? "1" : "2";
            string settType = CommonUtils.ConvertToString(drv[SETTL_TYPE_FIELD]);
            string settType_yuan = CommonUtils.ConvertToString(drv[SETTL_TYPE_YUAN_FIELD]);
            decimal price = CommonUtils.ConvertToDecimal(drv[ENTRY_PX_FIELD] == null ? "0" : drv[ENTRY_PX_FIELD].ToString());

            // Side effect: for venues other than IDB and INNER, an empty Text is replaced by the
            // quantity and written into the row, so such rows get at least "0" rather than an
            // empty code.
            if (String.IsNullOrEmpty(text) && !String.IsNullOrEmpty(venueType) && venueType != "IDB" && venueType != "INNER")
            {
                string qty = CommonUtils.ConvertToString(drv[QTY_FIELD]);
                text = qty;
                drv[TEXT_FIELD] = qty;
            }

            string result = String.Empty;
            int ires = 0;
            if (!string.IsNullOrEmpty(venueType) && venueType != "IDB" && venueType != "INNER")
            {
                // Each comma-separated settle code is looked up on its own, so an aggregated CDH
                // row with SettlType "1,2" sums the counts for '1' and '2'; a single match is
                // enough for "1".
                foreach (string element in settType.Split(Constants.COMMA_CHAR, StringSplitOptions.RemoveEmptyEntries))
                {
                    ires += EmsOrderProcesser.Processer.GetCacheEmsOrders(securityID, element, ss, venueType, price, side);
                }

                foreach (string element in settType_yuan.Split(Constants.COMMA_CHAR, StringSplitOptions.RemoveEmptyEntries))
                {
                    ires += EmsOrderProcesser.Processer.GetCacheEmsOrders(securityID, element, ss, venueType, price, side);
                }
            }

            if (ires > 0)
            {
                result = "1";
            }
            else
            {
                result = string.IsNullOrEmpty(text) ? string.Empty : "0";
            }
            return result;
            #endregion
        }
        #endregion

        #region 图表定义

        /// <summary>
        /// One prepared update: the six split tables in the order written by CalcData, plus the
        /// time they were prepared, which RefreshData compares with LastUpdateTime.
        /// </summary>
        private class CTPriceClass
        {
            public DataTable[] datas = null;
            public DateTime updateTime = DateTime.MinValue;
        }

        #endregion

    }

}

/*
 * Keeps an in-memory bond list, refreshes it from the server and the local SQLite store, and
 * answers text searches over it. Start runs on a thread-pool thread. When bond loading is enabled,
 * it builds the dtBond schema and replays stored bonds through AddBondRow. Then, if the stored
 * trade date is not today, it wipes the SQLite bond table, calls LoadAllBonds and records today's
 * date. SyncBond does a similar rebuild whenever the server's bond total differs from bondDic's
 * count, and both paths then mark data as loaded in BaseHandler. The single instance and its
 * collections are shared, so dictionary writes lock the dictionary itself and searches lock
 * dtBond's rows.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Utils;
using FENRARA.Data.Plugin.Sqlite;
using FENRARA.Data.Plugin.Utils;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace FENRARA.Data.Plugin.Handler
{
    public partial class DataHandler
    {
        /// <summary>
        /// Used by bondDic, so its keys sort by the bond-ID part before the first '-'.
        /// </summary>
        private static BondComparer bondComparer = new BondComparer();

        private static DataHandler instance = new DataHandler();

        /// <summary>
        /// Set while SearchBonds runs so that an overlapping call returns at once instead of
        /// starting a second load; it is cleared in a finally block.
        /// </summary>
        private bool IsSearching;

        private int maxCount;

        private int pageNum;

        /// <summary>
        /// A one-element list rather than a bool, so the reference returned by GetEndOfLoadFromDB
        /// sees element 0 turn true once InitBondData has replayed the stored bonds.
        /// </summary>
        private List<bool> isEndOfLoadFromDB = new List<bool>(new bool[1]);

        private int PageSize = 1000;

        private bool IsStart = true;

        /// <summary>
        /// Keyed by GetBondKey, so a bond is replaced only when ID, short name and both pinyin
        /// forms all match; bonds with an empty tenor are never stored here.
        /// </summary>
        private readonly SortedDictionary<string, BondsInfoPo> bondDic = new SortedDictionary<string, BondsInfoPo>(bondComparer);

        /// <summary>
        /// Maps Bond_ID to bond and keeps the first bond seen for each ID.
        /// </summary>
        private readonly Dictionary<string, BondsInfoPo> bondCodeDic = new Dictionary<string, BondsInfoPo>();

        private readonly DataTable dtBond = new DataTable();

        private readonly DataTable dt = new DataTable();

        private readonly DataTable dtContact = new DataTable();

        private readonly DataTable dtInst = new DataTable();

        private readonly DataTable dtContactInst = new DataTable();

        private DataHandler()
        {
        }

        public static DataHandler Instance => instance;

        public void Start()
        {
            // Start returns immediately; an exception anywhere in this work is logged, and
            // SetLoadDataStatus is then not reached.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (LoadConfig.LoadBond)
                    {
                        InitBondData();
                    }
                    string tradeDate = DateTime.Now.ToString("yyyyMMdd");
                    string maxTradeDate = SqliteManager.Instance.GetTradeDate();
                    LogHelper.Info("DataHandler Start Today:{0},Max TradeDate:{1}", tradeDate, maxTradeDate);
                    // A stored trade date other than today's yyyyMMdd string means the local copy
                    // is stale, so it is dropped and reloaded, with LoadBondDB true for the
                    // duration.
                    if (!DateTime.Now.ToString("yyyyMMdd").Equals(maxTradeDate))
                    {
                        LoadConfig.LoadBondDB = true;
                        LogHelper.Info("Start synchronizing data:{0}", tradeDate);
                        LogHelper.Debug("Clear Bond db.");
                        SqliteManager.Instance.DeleteBond();
                        LoadAllBonds();
                        SqliteManager.Instance.InsertTradeDate(tradeDate);
                        LoadConfig.LoadBondDB = false;
                    }
                    BaseHandler.Instance.SetLoadDataStatus(true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            });
        }

        /// <summary>
        /// A failure while clearing rows is logged rather than thrown, so the caller carries on.
        /// </summary>
        private void ClearDataTable(DataTable dt)
        {
            try
            {
                dt.Rows.Clear();
            }
            catch (Exception ex)
            {
                LogHelper.Error("ClearDataTable exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the live table, not a copy, so readers share it with the search methods that
        /// lock on its rows.
        /// </summary>
        public DataTable GetAllBondData()
        {
            return dtBond;
        }

        public List<bool> GetEndOfLoadFromDB()
        {
            return isEndOfLoadFromDB;
        }

        /// <summary>
        /// Adds the columns each time it runs, so a second call fails on duplicate column names and
        /// lands in the catch without setting the end flag.
        /// </summary>
        private void InitBondData()
        {
            try
            {
                dtBond.Columns.Add(new DataColumn("BondID", typeof(string)));
                dtBond.Columns.Add(new DataColumn("BondListInfoModifyDate", typeof(string)));
                dtBond.Columns.Add(new DataColumn("BondModifyDate", typeof(string)));
                dtBond.Columns.Add(new DataColumn("Delflag", typeof(string)));
                dtBond.Columns.Add(new DataColumn("ShortName", typeof(string)));
                dtBond.Columns.Add(new DataColumn("RemaingingTime", typeof(string)));
                dtBond.Columns.Add(new DataColumn("MaturityDate", typeof(string)));
                dtBond.Columns.Add(new DataColumn("ListedMarket", typeof(string)));
                dtBond.Columns.Add(new DataColumn("pinYin", typeof(string)));
                dtBond.Columns.Add(new DataColumn("pinYinFull", typeof(string)));
                dtBond.Columns.Add(new DataColumn("goodstype", typeof(string)));
                dtBond.Columns.Add(new DataColumn("BondSubtype", typeof(string)));
                dtBond.Columns.Add(new DataColumn("OptionDate", typeof(string)));
                dtBond.Columns.Add(new DataColumn("OptionType", typeof(string)));
                // BondID is the primary key, so rows need unique, non-null IDs, and the default
                // view lists them by ID.
                dtBond.PrimaryKey = new DataColumn[1] { dtBond.Columns["BondID"] };
                dtBond.DefaultView.Sort = "BondID ASC";
                List<BondsInfoPo> boList = SqliteManager.Instance.GetAllBonds();
                if (boList != null && boList.Count > 0)
                {
                    LogHandler.Info("SqliteManager GetAllBonds Old Total:{0}", boList.Count);
                    foreach (BondsInfoPo item in boList)
                    {
                        AddBondRow(item);
                    }
                }
                // Reached only when the schema setup and replay succeed; on an exception the flag
                // stays false.
                isEndOfLoadFromDB[0] = true;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex);
            }
        }

        /// <summary>
        /// Splits the comma-separated Termids, dropping empty entries, and checks for an exact
        /// goodstype match: "1,,3" with "3" gives true, and an empty list gives false.
        /// </summary>
        private bool IsContain(string goodstype)
        {
            List<string> termIds = LocalEnv.UserInfo.Termids.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (termIds != null && termIds.Count > 0)
            {
                return termIds.Contains(goodstype);
            }
            return false;
        }

        /// <summary>
        /// Example: "123-ABC-abc-abcd"; BondComparer sorts such keys by the "123" part.
        /// </summary>
        private string GetBondKey(BondsInfoPo info)
        {
            return $"{info.Bond_ID}-{info.Short_Name}-{info.pinYin}-{info.pinyin_full}";
        }

        public SortedDictionary<string, BondsInfoPo> GetAllBondDic()
        {
            return bondDic;
        }

        public Dictionary<string, BondsInfoPo> GetAllBondCodeDic()
        {
            return bondCodeDic;
        }

        /// <summary>
        /// Fills both dictionaries but not dtBond. It computes the displayed tenor first, and a
        /// bond whose tenor is empty is left out of bondDic yet still indexed by ID in bondCodeDic.
        /// </summary>
        private bool AddBondRow(BondsInfoPo bond)
        {
            bool isAdd = false;
            
            lock (bondDic)
            {
                bond.RemaingingTime = STCHelper.SetShowTenor(bond);
                if (!string.IsNullOrEmpty(bond.RemaingingTime))
                {
                    string key = GetBondKey(bond);
                    if (bondDic.ContainsKey(key))
                    {
                        bondDic[key] = bond;
                    }
                    else
                    {
                        bondDic.Add(key, bond);
                    }
                }
            }
            lock (bondCodeDic)
            {
                if (!bondCodeDic.ContainsKey(bond.Bond_ID))
                {
                    bondCodeDic.Add(bond.Bond_ID, bond);
                }
            }
            return isAdd;
        }

        /// <summary>
        /// Loads all bonds and flags data as loaded; a failure is logged as a warning and the
        /// status is not set.
        /// </summary>
        private void SearchBonds()
        {
            if (IsSearching)
            {
                return;
            }
            IsSearching = true;
            try
            {
                LoadAllBonds();
                BaseHandler.Instance.SetLoadDataStatus(true);
            }
            catch (Exception error)
            {
                LogHelper.Warn("Search Bonds failed!", error);
            }
            finally
            {
                IsSearching = false;
            }
        }

        private void ClearDic()
        {
            bondDic.Clear();
            bondCodeDic.Clear();
        }

        public void SyncBond()
        {
            // Asks for a single one-row page only to read the server's Total.
            BondsSearchRequestPo request = new BondsSearchRequestPo();
            request.PageSize = 1;
            request.PageNum = 1;
            BondsSearchReplyPo dataReply = ClientApi.Instance.SearchBonds(request);
            if (dataReply != null && "0000".Equals(dataReply.Code))
            {
                int count = dataReply.Total;
                LogHelper.Debug("Bond maxCount:" + count + ", bondDic.Rows:" + bondDic.Count);
                // A zero total, or one equal to bondDic's count, leaves everything as is;
                // otherwise both dictionaries and the SQLite table are cleared before InsertPages
                // refills from the request and total.
                if (count > 0 && count != bondDic.Count)
                {
                    LogHelper.Debug("Clear Bond dictionary.");
                    ClearDic();
                    LogHelper.Debug("Clear Bond db.");
                    SqliteManager.Instance.DeleteBond();
                    LogHelper.Debug("Start sync bond: reply count:" + count + ", db count:" + bondDic.Count);
                    InsertPages(request, count);
                    string tradeDate = DateTime.Now.ToString("yyyyMMdd");
                    SqliteManager.Instance.InsertTradeDate(tradeDate);
                }
            }
            // Set whether or not a rebuild happened, including when the reply code is not "0000".
            BaseHandler.Instance.SetLoadDataStatus(true);
        }

        /// <summary>
        /// Returns at most 20 matches in a new table with dtBond's schema, matching the text as a
        /// substring of ID, short name or either pinyin column. A null or empty condition gives the
        /// pattern '%%' and so returns the first 20 rows.
        /// </summary>
        public DataTable SearchBond2(string condition)
        {
            DataTable dataTable = dtBond.Clone();
            string value = EscapeLikeValue(condition);
            // The lock covers both the select and the copy, so other code holding this lock cannot
            // change rows midway.
            lock (dtBond.Rows.SyncRoot)
            {
                foreach (DataRow dr in dtBond.Select($"BondID like '%{value}%' or ShortName like '%{value}%' or pinYin like '%{value}%' or pinYinFull like '%{value}%'").Take(20))
                {
                    dataTable.ImportRow(dr);
                }
                return dataTable;
            }
        }

        /// <summary>
        /// Same search as SearchBond2 but with a caller-chosen cap; a resultNum of zero or below
        /// returns an empty table.
        /// </summary>
        public DataTable SearchBond3(string condition, int resultNum)
        {
            DataTable dataTable = dtBond.Clone();
            string value = EscapeLikeValue(condition);
            lock (dtBond.Rows.SyncRoot)
            {
                foreach (DataRow dr in dtBond.Select($"BondID like '%{value}%' or ShortName like '%{value}%' or pinYin like '%{value}%' or pinYinFull like '%{value}%'").Take(resultNum))
                {
                    dataTable.ImportRow(dr);
                }
                return dataTable;
            }
        }

        /// <summary>
        /// Makes user text literal inside a DataTable LIKE pattern: wildcard and bracket characters
        /// are wrapped in brackets, and single quotes are doubled so they cannot close the string
        /// literal. Example: "5%'A" becomes "5[%]''A". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder sb = new StringBuilder(value.Length);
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
    }
}

/*
 * Static helpers that merge a market data snapshot into the DataTable behind a DataView, one row
 * per entry key, and that filter such tables into copies. UpdateDataToBaseDV runs a mark-and-sweep
 * pass. It sets DeleteFlag "1" on every existing row, derives display values for each snapshot
 * entry and hands them to FeedData. FeedData inserts or updates the row by primary key and resets
 * its flag to "0". Rows still flagged at the end are removed and the changes are accepted.
 * FeedData_CDH is a second upsert that folds several entries sharing one key into a single row,
 * and it uses the same DeleteFlag marking to tell the first entry of a pass from later ones. The
 * table needs a primary key on the Key column, because every upsert looks rows up with Rows.Find.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// The constants below are the column names of the caller's DataTable. FeedData_CDH indexes
    /// rows by these names directly, so the columns it touches must exist. IsIncomplete is optional
    /// and is written only when the table has that column.
    /// </summary>
    public class CTPriceControler
    {
        public const string CDH = "CDH";

        /// <summary>
        /// 键
        /// </summary>
        public const string KEY_FIELD = "Key";

        /// <summary>
        /// 产品ID
        /// </summary>
        public const string SECURITY_ID_FIELD = "SecurityID";

        /// <summary>
        /// 资源类型带报价数量
        /// </summary>
        public const string TOTAL_QTY_FIELD = "TotalQty";

        /// <summary>
        /// 报价时间
        /// </summary>
        public const string TIME_FIELD = "Time";

        /// <summary>
        /// 资源
        /// </summary>
        public const string SOURCE_FIELD = "Source";

        /// <summary>
        /// 规模
        /// </summary>
        public const string QTY_FIELD = "Qty";

        /// <summary>
        /// 全价
        /// </summary>
        public const string ENTRY_PX_FIELD = "EntryPx";

        /// <summary>
        /// 净价
        /// </summary>
        public const string NET_PRICE_FIELD = "NetPrice";

        /// <summary>
        /// 交割方式
        /// </summary>
        public const string SETTL_TYPE_FIELD = "SettlType";

        /// <summary>
        /// 交割方式YUAN
        /// </summary>
        public const string SETTL_TYPE_YUAN_FIELD = "SettlType_yuan";

        /// <summary>
        /// 方向
        /// </summary>
        public const string SIDE_FIELD = "Side";

        /// <summary>
        /// 最优
        /// </summary>
        public const string IS_BEST_FIELD = "IsBest";

        /// <summary>
        /// 报价方式
        /// </summary>
        public const string FLAG_TYPE_FIELD = "FlagType";

        /// <summary>
        /// 是否实盘
        /// </summary>
        public const string FIRM_TYPE_FIELD = "FirmFlag";

        /// <summary>
        /// 是否删除
        /// </summary>
        public const string DELETE_FLAG_FIELD = "DeleteFlag";

        /// <summary>
        /// 场所类型
        /// </summary>
        public const string VENUE_TYPE_GW_FIELD = "VenueTypeGW";

        /// <summary>
        /// 文本信息
        /// </summary>
        public const string TEXT_FIELD = "Text";

        /// <summary>
        /// 深度类型 1：Level1,排序 ，其他
        /// </summary>
        public const string MD_PRICE_LEVEL_FIELD = "MDPriceLevel";

        /// <summary>
        /// 报价者
        /// </summary>
        public const string PARTY_SUB_NAME_FIELD = "PartySubName";

        /// <summary>
        /// 是否议价
        /// </summary>
        public const string BARGAIN_FLAG_FIELD = "BargainFlag";

        /// <summary>
        /// 是否要隐藏价格
        /// </summary>
        public const string HIDE_PX_FLAG_FIELD = "HidePxFlag";

        /// <summary>
        /// 是否要隐藏
        /// </summary>
        public const string HIDE_NETPRICE_FLAG_FIELD = "HideNetPriceFlag";

        /// <summary>
        /// 是否做整份报价
        /// </summary>
        public const string WHOLE_FLAG_FIELD = "WholeFlag";

        /// <summary>
        /// IDB报价机构名称
        /// </summary>
        public const string INSTITUTION_NAME_FIELD = "InstitutionName";

        /// <summary>
        /// IDB报价交易员名称
        /// </summary>
        public const string SHOWTRADER_FIELD = "ShowTrader";

        /// <summary>
        /// 是否是自已
        /// </summary>
        public const string ISME_FIELD = "IsMe";

        /// <summary>
        /// 是否报价完整
        /// </summary>
        public const string ISINCOMPLETE_FIELD = "IsIncomplete";

        /// <summary>
        /// Written only for rows whose source is "IDB" (case-insensitive), alongside
        /// InstitutionName and ShowTrader.
        /// </summary>
        public const string TRADERNAME_FIELD = "TraderName";

        /// <summary>
        /// Replaces the table contents with the entries of one full snapshot while keeping rows
        /// whose key reappears, so existing DataRow objects (and anything bound to them) survive
        /// the refresh. Every entry's key must be unique within the snapshot, or later entries
        /// overwrite earlier ones in the same row.
        /// </summary>
        public static void UpdateDataToBaseDV(DataView dv, MarketDataSnapshotFullRefresh obj)
        {
            //更新数据前将现有数据进行标记
            foreach (DataRow dr in dv.Table.Rows)
            {
                // Pessimistically marks every row as stale; FeedData clears the mark on each row
                // the snapshot still contains, and the sweep below removes the rest.
                dr[DELETE_FLAG_FIELD] = "1";
            }
            foreach (MarketDataSnapshotFullRefresh.GNoMDEntries gNoMDEntries in obj.NoMDEntries)
            {
                string key = gNoMDEntries.MDEntryID;
                // The security ID comes from the snapshot header, so all entries of one call land
                // under the same security.
                string securityID = obj.SecurityID;
                string venue = gNoMDEntries.Venues;
                string venueTypeGW = gNoMDEntries.VenueTypeGW;
                string time = gNoMDEntries.MDEntryTime;
                string firmFlag = gNoMDEntries.FirmFlag;
                string text = gNoMDEntries.Text;
                // Price and net price are kept as strings here and passed to FeedData as objects;
                // the size is converted to a long for the Qty column.
                string price = CommonUtils.ConvertToString(gNoMDEntries.MDEntryPx);
                string netPrice = CommonUtils.ConvertToString(gNoMDEntries.NetPrice);
                long qty = CommonUtils.ConvertToLong(gNoMDEntries.MDEntrySize);
                // True when the entry was quoted by the logged-in user.
                bool isMe = LocalEnv.UserInfo.UserId == gNoMDEntries.PartySubID;
                // A display label: for internal venues it becomes "role-name", otherwise the venue
                // itself (see GenerateSourceByVenues).
                string source = GenerateSourceByVenues(venue, gNoMDEntries.PartySubName, gNoMDEntries.RoleName);
                string side = gNoMDEntries.MDEntryType;
                string settlType = string.Empty;
                string settlType_yuan = string.Empty;
                // Only the exact values "1", "2", "3" and "2,3" go to the SettlType column.
                // Anything else, including empty or null, goes to SettlType_yuan, so exactly one
                // of the two is filled from this entry. For example, "2" gives SettlType="2" and
                // SettlType_yuan="", while "3,4" gives SettlType="" and SettlType_yuan="3,4".
                if (gNoMDEntries.SettlType == "1" || gNoMDEntries.SettlType == "2" || gNoMDEntries.SettlType == "3" || gNoMDEntries.SettlType == "2,3")
                {
                    settlType = gNoMDEntries.SettlType;
                }
                else
                {
                    settlType_yuan = gNoMDEntries.SettlType;
                }
                int mdPriceLevel = CommonUtils.ConvertToInt(gNoMDEntries.MDPriceLevel);
                string bargainFlag = gNoMDEntries.BargainFlag;
                string wholeFlag = gNoMDEntries.WholeFlag;
                string institutionName = gNoMDEntries.InstitutionName;
                string showTrader = gNoMDEntries.ShowTrader;
                string traderName = gNoMDEntries.TraderName;
                // "1" when price or size is missing, the price is not numeric, or the size
                // converts to zero; otherwise "0".
                string IsIncomplete = CTPriceControler.IsIncomplete(gNoMDEntries);
                // The raw venue is passed into FeedData's source parameter and the generated label
                // into its partySubName parameter. As a result, the Source column holds the venue
                // and PartySubName holds the "role-name" label.
                FeedData(dv, key, securityID, venue, venueTypeGW, side, settlType, settlType_yuan, firmFlag, text, price, netPrice, qty, time, mdPriceLevel, source, bargainFlag, wholeFlag, institutionName, showTrader, isMe, IsIncomplete, traderName);
            }
            // Selecting first yields an array, so rows can be removed in the loop without
            // modifying the Rows collection being enumerated.
            DataRow[] drs = dv.Table.Select("DeleteFlag = '1'", CTPriceControler.DELETE_FLAG_FIELD);
            foreach (DataRow dr in drs)
            {
                dv.Table.Rows.Remove(dr);
            }
            // Commits the inserts, edits and deletions so every remaining row is in the Unchanged
            // state before the next snapshot.
            dv.Table.AcceptChanges();
        }
        /// <summary>
        /// Writes every field onto a row the caller already holds, with no lookup, insert or sweep.
        /// Unlike FeedData, it also overwrites the identity fields (key, security, source, side,
        /// IsMe) on each call.
        /// </summary>
        public static void FeedDataRow(DataRow findDr, string key, string securityID, string source, string venueTypeGW, string side, string settlType, string settleType_yuan, string firmFlag, string text, object price, object netPrice, long qty, string time, int mdPirceLevel, string partySubName, string bargainFlag, string wholeFlag, string institutionName, string showTrader, bool isMe, string IsIncomplete, string traderName)
        {
            findDr.SetValue(KEY_FIELD, key);
            findDr.SetValue(SECURITY_ID_FIELD, securityID);
            findDr.SetValue(PARTY_SUB_NAME_FIELD, partySubName);//交易机构
            findDr.SetValue(SOURCE_FIELD, source);
            findDr.SetValue(VENUE_TYPE_GW_FIELD, venueTypeGW);
            findDr.SetValue(SIDE_FIELD, side);
            // The flag is set to "1" here and back to "0" further down, so the row ends the call
            // marked as current.
            findDr.SetValue(DELETE_FLAG_FIELD, "1");
            findDr.SetValue(ISME_FIELD, isMe);
            findDr.SetValue(SETTL_TYPE_FIELD, settlType);
            findDr.SetValue(SETTL_TYPE_YUAN_FIELD, settleType_yuan);
            findDr.SetValue(FIRM_TYPE_FIELD, firmFlag);
            findDr.SetValue(BARGAIN_FLAG_FIELD, bargainFlag);
            findDr.SetValue(TEXT_FIELD, text);
            findDr.SetValue(MD_PRICE_LEVEL_FIELD, mdPirceLevel);

            findDr.SetValue(ENTRY_PX_FIELD, price);
            findDr.SetValue(NET_PRICE_FIELD, netPrice);
            findDr.SetValue(QTY_FIELD, qty);
            findDr.SetValue(TIME_FIELD, time);
            findDr.SetValue(DELETE_FLAG_FIELD, "0");
            findDr.SetValue(WHOLE_FLAG_FIELD, wholeFlag);
            // Institution and trader details are kept only for IDB quotes; for other sources these
            // columns keep whatever they held before.
            if (source.ToUpper() == "IDB")
            {
                findDr.SetValue(INSTITUTION_NAME_FIELD, institutionName);
                findDr.SetValue(SHOWTRADER_FIELD, showTrader);
                findDr.SetValue(TRADERNAME_FIELD, traderName);
            }
            if (findDr.Table.Columns.Contains(ISINCOMPLETE_FIELD))
            {
                findDr.SetValue(ISINCOMPLETE_FIELD, IsIncomplete);
            }
        }

        /// <summary>
        /// Upsert by primary key, used per entry by UpdateDataToBaseDV. The table must have a
        /// primary key on Key, since Rows.Find throws when no primary key is defined.
        /// </summary>
        public static void FeedData(DataView dv, string key, string securityID, string source, string venueTypeGW, string side, string settlType, string settleType_yuan, string firmFlag, string text, object price, object netPrice, long qty, string time, int mdPirceLevel, string partySubName, string bargainFlag, string wholeFlag, string institutionName, string showTrader, bool isMe, string IsIncomplete, string traderName)
        {
            DataRow dr = dv.Table.Rows.Find(key);

            // Identity fields (key, security, party label, source, venue type, side, IsMe) are
            // written only when the row is created. A later entry with the same key does not
            // change them.
            if (dr == null)
            {
                //insert
                dr = dv.Table.NewRow();
                dr.SetValue(KEY_FIELD, key);
                dr.SetValue(SECURITY_ID_FIELD, securityID);
                dr.SetValue(PARTY_SUB_NAME_FIELD, partySubName);//交易机构
                dr.SetValue(SOURCE_FIELD, source);
                dr.SetValue(VENUE_TYPE_GW_FIELD, venueTypeGW);
                dr.SetValue(SIDE_FIELD, side);
                dr.SetValue(DELETE_FLAG_FIELD, "1");
                dr.SetValue(ISME_FIELD, isMe);
                dv.Table.Rows.Add(dr);
            }
            // The fields from here on are refreshed on every call, whether the row is new or
            // existing.
            dr.SetValue(SETTL_TYPE_FIELD, settlType);
            dr.SetValue(SETTL_TYPE_YUAN_FIELD, settleType_yuan);
            dr.SetValue(FIRM_TYPE_FIELD, firmFlag);
            dr.SetValue(BARGAIN_FLAG_FIELD, bargainFlag);
            dr.SetValue(TEXT_FIELD, text);
            dr.SetValue(MD_PRICE_LEVEL_FIELD, mdPirceLevel);

            dr.SetValue(ENTRY_PX_FIELD, price);
            dr.SetValue(NET_PRICE_FIELD, netPrice);
            dr.SetValue(QTY_FIELD, qty);
            dr.SetValue(TIME_FIELD, time);
            // Marks the row as present in the current snapshot so the sweep in UpdateDataToBaseDV
            // keeps it.
            dr.SetValue(DELETE_FLAG_FIELD, "0");
            dr.SetValue(WHOLE_FLAG_FIELD, wholeFlag);
            // A null source skips the IDB-only columns instead of failing on ToUpper.
            if (source != null && source.ToUpper() == "IDB")
            {
                dr.SetValue(INSTITUTION_NAME_FIELD, institutionName);
                dr.SetValue(SHOWTRADER_FIELD, showTrader);
                dr.SetValue(TRADERNAME_FIELD, traderName);
            }
            // The IsIncomplete column is optional in the caller's table.
            if (dv.Table.Columns.Contains(ISINCOMPLETE_FIELD))
            {
                dr.SetValue(ISINCOMPLETE_FIELD, IsIncomplete);
            }
        }

        /// <summary>
        /// Aggregating upsert: the first entry for a key in a pass overwrites the row, and later
        /// entries with the same key are merged into it. The caller must set DeleteFlag to "1" on
        /// existing rows before the pass. Otherwise a row left at "0" by a previous pass would keep
        /// accumulating instead of being reset.
        /// </summary>
        public static void FeedData_CDH(DataView dv, string key, string securityID, string source, string venueTypeGW, string side, string settlType, string settleType_yuan, string firmFlag, string text, decimal price, decimal netPrice, long qty, string time, int mdPriceLevel, string barginFlag, string wholeFlag, string institutionName, string showTrader, bool isMe)
        {
            DataRow dr = dv.Table.Rows.Find(key);

            if (dr == null)
            {
                //insert
                dr = dv.Table.NewRow();
                dr[KEY_FIELD] = key;
                dr[SECURITY_ID_FIELD] = securityID;
                dr[SOURCE_FIELD] = source;
                // The party column receives the source value on creation, not a separate party
                // name.
                dr[PARTY_SUB_NAME_FIELD] = source;//交易机构
                dr[VENUE_TYPE_GW_FIELD] = venueTypeGW;
                dr[SIDE_FIELD] = side;
                dr[DELETE_FLAG_FIELD] = "1";
                // Starts false and only ever turns true below once any merged entry belongs to the
                // user.
                dr[ISME_FIELD] = false;
                dv.Table.Rows.Add(dr);
            }
            // A flag of "1" means either a freshly created row or a row not yet touched in this
            // pass. In that case, the entry's values replace the old ones outright.
            if ((dr[DELETE_FLAG_FIELD] == null ? "1" : dr[DELETE_FLAG_FIELD].ToString()) == "1")
            {
                dr[SETTL_TYPE_FIELD] = settlType;
                dr[SETTL_TYPE_YUAN_FIELD] = settleType_yuan;
                dr[FIRM_TYPE_FIELD] = firmFlag;
                dr[BARGAIN_FLAG_FIELD] = barginFlag;
                dr[TEXT_FIELD] = text;
                dr[QTY_FIELD] = qty;
                dr[WHOLE_FLAG_FIELD] = wholeFlag;
                // Institution and trader display are always blanked for aggregated rows, in both
                // branches.
                dr[INSTITUTION_NAME_FIELD] = string.Empty;
                dr[SHOWTRADER_FIELD] = "0";

                if (isMe)
                {
                    dr[ISME_FIELD] = true;
                }
            }
            else
            {
                //累计数量
                string strSettlType = dr[SETTL_TYPE_FIELD].ToString();
                string strSettlType_yuan = dr[SETTL_TYPE_YUAN_FIELD].ToString();
                // The settlement types are unioned as a comma-separated list. The membership test
                // is a substring check, so "2" is not appended to an existing "2,3". For example,
                // "1" followed by "2" gives "1,2".
                if (!string.IsNullOrEmpty(settlType))
                {
                    if (string.IsNullOrEmpty(strSettlType))
                    {
                        strSettlType = settlType;
                    }
                    else if (!strSettlType.Contains(settlType))
                    {
                        strSettlType = strSettlType + "," + settlType;
                    }
                }
                if (!string.IsNullOrEmpty(settleType_yuan))
                {
                    if (string.IsNullOrEmpty(strSettlType_yuan))
                    {
                        strSettlType_yuan = settleType_yuan;
                    }
                    else if (!strSettlType_yuan.Contains(settleType_yuan))
                    {
                        strSettlType_yuan = strSettlType_yuan + "," + settleType_yuan;
                    }
                }
                dr[SETTL_TYPE_FIELD] = strSettlType;
                dr[SETTL_TYPE_YUAN_FIELD] = strSettlType_yuan;
                string firmTypes = dr[FIRM_TYPE_FIELD].ToString();
                // Firm flags are unioned the same way, by substring membership joined with commas.
                if (!string.IsNullOrEmpty(firmFlag) && !firmTypes.Contains(firmFlag))
                {
                    if (string.IsNullOrEmpty(firmTypes))
                    {
                        firmTypes = firmFlag;
                    }
                    else
                    {
                        firmTypes = firmTypes + "," + firmFlag;
                    }
                }
                dr[FIRM_TYPE_FIELD] = firmTypes;
                string oldBarginFlag = CommonUtils.ConvertToString(dr[BARGAIN_FLAG_FIELD]);
                // Keeps the larger bargain flag by string comparison, so a merged row shows the
                // highest flag seen among its entries.
                if (barginFlag != null && barginFlag.CompareTo(oldBarginFlag) > 0)
                {
                    dr[BARGAIN_FLAG_FIELD] = barginFlag;
                }
                string strText = dr[TEXT_FIELD].ToString();
                // Non-empty texts are concatenated with "+", so entries "a" then "b" give "a+b".
                if (!string.IsNullOrEmpty(text))
                {
                    if (string.IsNullOrEmpty(strText))
                    {
                        strText = text;
                    }
                    else
                    {
                        strText = strText + "+" + text;
                    }
                }
                dr[TEXT_FIELD] = strText;
                // Quantities add up across merged entries: 1000 then 2000 under one key leaves Qty
                // 3000.
                long tempQty = CommonUtils.ConvertToLong(dr[QTY_FIELD].ToString());
                dr[QTY_FIELD] = tempQty + qty;
                // WholeFlag is sticky: once any merged entry has "1", later entries cannot clear
                // it.
                if (wholeFlag == "1")
                {
                    dr[WHOLE_FLAG_FIELD] = wholeFlag;
                }
                dr[INSTITUTION_NAME_FIELD] = string.Empty;
                dr[SHOWTRADER_FIELD] = "0";
                if (isMe)
                {
                    dr[ISME_FIELD] = true;
                }
            }
            // Price level, prices and time are not merged, so the row shows the values of the last
            // entry fed for the key.
            dr[MD_PRICE_LEVEL_FIELD] = mdPriceLevel;

            dr[ENTRY_PX_FIELD] = price;
            dr[NET_PRICE_FIELD] = netPrice;
            dr[TIME_FIELD] = time;
            // Setting the flag to "0" here is what makes the next entry with this key take the
            // merge branch above.
            dr[DELETE_FLAG_FIELD] = "0";
        }

        /// <summary>
        /// Builds the Source label. For the venues INNER, QUANT, MANUAL and IDB (any case), it
        /// returns roleName + "-" + partSubName, so role "R1" with name "D1" yields "R1-D1". Any
        /// other venue, including null or empty, is returned unchanged.
        /// </summary>
        public static string GenerateSourceByVenues(string venues, string partSubName, string roleName)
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

        /// <summary>
        /// Returns "1" when the entry has no usable price or size: either one is null, the trimmed
        /// price fails the numeric check, or the trimmed size converts to 0. Otherwise it returns
        /// "0".
        /// </summary>
        public static string IsIncomplete(MarketDataSnapshotFullRefresh.GNoMDEntries obj)
        {
            if (obj.MDEntryPx == null || obj.MDEntrySize == null ||
                !CommonUtils.IsNumeric(obj.MDEntryPx.Trim()) ||
                CommonUtils.ConvertToLong(obj.MDEntrySize.Trim()) == 0)
            {
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Sets the table's default view filter and returns a new table holding only the matching
        /// rows. The filter stays applied to DefaultView after the call, so views bound to it are
        /// filtered too.
        /// </summary>
        public static DataTable getDataTable(DataTable dt, string filter)
        {
            dt.DefaultView.RowFilter = filter;
            return dt.DefaultView.ToTable();
        }

        /// <summary>
        /// Same as the overload above, but filters the given view; that view keeps the new
        /// RowFilter afterwards.
        /// </summary>
        public static DataTable getDataTable(DataView dv, string filter)
        {
            dv.RowFilter = filter;
            return dv.ToTable();
        }
    }
}

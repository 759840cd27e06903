/*
 * Keeps a local copy of the bond list in SQLite, with the columns of table Bond taken by
 * reflection from BondsInfoPo's public properties. The same property array sets the schema, the
 * INSERT column and parameter lists, and how rows are read back. That keeps writes and reads in
 * step. The single instance builds the folder and tables when it is constructed. Each public
 * method then opens its own connection and disposes it before returning. MatchBondByFavorites
 * builds a parameterised WHERE clause through In and hands the SQL and values to Query, which
 * turns rows back into BondsInfoPo objects.
 */
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.HcIty;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FENRARA.Data.Plugin.Sqlite
{
    /// <summary>
    /// Local bond store in data/bond.db beside the program: table Bond holds one column per
    /// BondsInfoPo property (Bond_ID is the key), table TradeDate the days of full downloads.
    /// </summary>
    public class SqliteManager
    {
        /// <summary>
        /// CREATE TABLE IF NOT EXISTS leaves an existing Bond table unchanged, so its columns are
        /// the properties BondsInfoPo had when the file was first made.
        /// </summary>
        private static readonly PropertyInfo[] bondProps = typeof(BondsInfoPo).GetProperties();

        private static readonly SqliteManager instance = new SqliteManager();

        private readonly string connectionString;

        public static SqliteManager Instance => instance;

        private SqliteManager()
        {
            // The SQLite provider has to be set before the first connection opens, which is why
            // this comes first in the constructor.
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            Directory.CreateDirectory(dir);
            connectionString = "Data Source=" + Path.Combine(dir, "bond.db");
            Execute("CREATE TABLE IF NOT EXISTS TradeDate (TradeDate TEXT)");
            // Every column except Bond_ID is declared with no type, so SQLite stores each value in
            // the form it was bound, e.g. decimals as text.
            Execute("CREATE TABLE IF NOT EXISTS Bond (" + string.Join(", ", bondProps.Select(p => p.Name == "Bond_ID" ? "Bond_ID TEXT PRIMARY KEY" : p.Name)) + ")");
        }

        /// <summary>
        /// The latest stored trade date (yyyyMMdd), or null when none is stored.
        /// </summary>
        public string GetTradeDate()
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT MAX(TradeDate) FROM TradeDate";
                // TradeDate is text, so MAX compares strings; for yyyyMMdd that order is also date
                // order. An empty table gives NULL (DBNull), which the as cast turns into null.
                return cmd.ExecuteScalar() as string;
            }
        }

        public void InsertTradeDate(string tradeDate)
        {
            Execute("INSERT INTO TradeDate (TradeDate) VALUES (@d)", tradeDate);
        }

        public void DeleteBond()
        {
            // Only bonds are removed; stored trade dates stay.
            Execute("DELETE FROM Bond");
        }

        /// <summary>
        /// Stores the bonds in one transaction; a bond already stored under the same Bond_ID is
        /// replaced.
        /// </summary>
        public void Insert(List<BondsInfoPo> bonds)
        {
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.Transaction = tran;
                // The column list and the parameter list come from the same bondProps order, so
                // the nth column gets the nth value.
                cmd.CommandText = "INSERT OR REPLACE INTO Bond (" + string.Join(", ", bondProps.Select(p => p.Name))
                    + ") VALUES (" + string.Join(", ", bondProps.Select(p => "@" + p.Name)) + ")";
                foreach (PropertyInfo p in bondProps)
                {
                    // The parameters are created once and their values are overwritten for each
                    // bond. Every bond is written through the same prepared command.
                    cmd.Parameters.Add(new SqliteParameter("@" + p.Name, DBNull.Value));
                }
                foreach (BondsInfoPo bond in bonds)
                {
                    foreach (PropertyInfo p in bondProps)
                    {
                        // Decimals are kept as their own text ("20300615", not "20300615.0"), so a
                        // Maturity_Date read back still formats as yyyyMMdd.
                        object v = p.GetValue(bond);
                        // A null property is bound as DBNull; Query skips NULL columns, so that
                        // property stays at its default when read back.
                        cmd.Parameters["@" + p.Name].Value = v is decimal d ? d.ToString(CultureInfo.InvariantCulture) : v ?? DBNull.Value;
                    }
                    cmd.ExecuteNonQuery();
                }
                // If any row throws, Commit is not reached and disposing the transaction rolls it
                // back, so none of the batch is kept.
                tran.Commit();
            }
        }

        public List<BondsInfoPo> GetAllBonds()
        {
            return Query("SELECT * FROM Bond ORDER BY Bond_ID", new Dictionary<string, object>());
        }

        /// <summary>
        /// The favourite bonds (listCode, in that order) that pass the filter's lists, each read
        /// against the bond field the quote views fill it from; an empty list sets no limit.
        /// </summary>
        public List<BondsInfoPo> MatchBondByFavorites(BondDiscernParam param, List<string> listCode)
        {
            // Without this, an empty code list would leave no Bond_ID limit and every bond passing
            // the other filters would be returned.
            if (listCode.Count == 0)
            {
                return new List<BondsInfoPo>();
            }
            Dictionary<string, object> values = new Dictionary<string, object>();
            List<string> where = new List<string>
            {
                // All clauses share one values dictionary, so parameter names run on across
                // columns: two codes give @p0 and @p1, then one BondType gives @p2.
                In("Bond_ID", listCode, values),
                In("BondType", param.BondType, values),
                In("localBond", param.LocalBond, values),
                In("Is_Municipal", param.Municipal, values),
                In("Enterprise", param.Enterprise, values),
                In("register", param.Register, values),
                In("Issuer_Rating_Current_NPY", param.MainRating, values)
            };
            // Unset filters give null clauses and are dropped; the Bond_ID clause is always there,
            // so the WHERE is never empty.
            string sql = "SELECT * FROM Bond WHERE " + string.Join(" AND ", where.Where(w => w != null));
            // Rows come back in listCode order. A code that is listed twice is returned once, at
            // its first position. A code with no stored bond is simply absent.
            return Query(sql, values).OrderBy(b => listCode.IndexOf(b.Bond_ID)).ToList();
        }

        private static string In(string column, List<string> list, Dictionary<string, object> values)
        {
            if (list == null || list.Count == 0)
            {
                return null;
            }
            List<string> names = new List<string>();
            foreach (string v in list)
            {
                // Numbering from values.Count keeps names unique across every In call that shares
                // the dictionary.
                string name = "@p" + values.Count;
                values.Add(name, v);
                names.Add(name);
            }
            return column + " IN (" + string.Join(", ", names) + ")";
        }

        private List<BondsInfoPo> Query(string sql, Dictionary<string, object> values)
        {
            List<BondsInfoPo> list = new List<BondsInfoPo>();
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (KeyValuePair<string, object> v in values)
                {
                    cmd.Parameters.AddWithValue(v.Key, v.Value);
                }
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        BondsInfoPo bond = new BondsInfoPo();
                        foreach (PropertyInfo p in bondProps)
                        {
                            object v = reader[p.Name];
                            if (v != DBNull.Value)
                            {
                                // Stored values are converted to the property's type, unwrapping
                                // Nullable first: text "20300615" becomes decimal 20300615, and an
                                // integer read as long becomes int.
                                p.SetValue(bond, Convert.ChangeType(v, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType, CultureInfo.InvariantCulture));
                            }
                        }
                        list.Add(bond);
                    }
                }
            }
            return list;
        }

        private void Execute(string sql, string value = null)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                if (value != null)
                {
                    cmd.Parameters.AddWithValue("@d", value);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The returned connection is open and the caller must dispose it.
        /// </summary>
        private SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(connectionString);
            conn.Open();
            return conn;
        }
    }
}

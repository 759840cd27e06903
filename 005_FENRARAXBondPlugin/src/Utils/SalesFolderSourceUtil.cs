/*
 * Keeps two process-wide caches filled from one TBookHandler query: sales ids grouped under each
 * main related user id, and folder short names. OnLoad is what fills them. The single shared
 * instance reads them back through GetSales and GetFolder.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Handler.TBook;
using System.Collections.Concurrent;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// folder 和fire源处理 。只初始化一次缓存
    /// </summary>
    public class SalesFolderSourceUtil
    {
        private static List<string> FolderSourceCache = new List<string>();
        /// <summary>
        /// Keyed by main related user id; each list holds that user's sales ids in the order the
        /// query returned them.
        /// </summary>
        private static ConcurrentDictionary<string, List<string>> SalesSourceCache = new ConcurrentDictionary<string, List<string>>();

        /// <summary>
        /// Created eagerly with the type; the private constructor keeps it the only instance.
        /// </summary>
        private static SalesFolderSourceUtil instance = new SalesFolderSourceUtil();
        private SalesFolderSourceUtil()
        {

        }

        public static SalesFolderSourceUtil Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// 获取Fire 源
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public List<string> GetSales(string username)
        {
            // A fresh list is returned, so callers can change it without touching the cache; an
            // unknown user gives an empty list.
            List<string> sales = new List<string>();

            if (SalesSourceCache.ContainsKey(username))
            {
                sales.AddRange(SalesSourceCache[username]);
            }
            return sales;
        }

        /// <summary>
        /// 获取正式folder 源
        /// </summary>
        /// <returns></returns>
        public List<string> GetFolder()
        {
            // Returns the cached list itself, not a copy, so changes made by one caller are seen
            // by every later caller.
            return FolderSourceCache;
        }

        private void OnLoad()
        {
            // Nothing clears the caches first, so each run appends to what is already held,
            // duplicates included.
            var tbookSalesRele = TBookHandler.Instance.QuerySalesReleAndFolder("All");
            if (tbookSalesRele != null && tbookSalesRele.sales != null)
            {
                foreach (var item in tbookSalesRele.sales)
                {
                    //存缓存
                    if (SalesSourceCache.ContainsKey(item.Mainreleuserid))
                    {
                        SalesSourceCache[item.Mainreleuserid].Add(item.Salesid);
                    }
                    else
                    {
                        List<string> temp = new List<string>();
                        temp.Add(item.Salesid);
                        // The update delegate swaps in the new one-item list if the key appeared
                        // between the check above and this call.
                        SalesSourceCache.AddOrUpdate(item.Mainreleuserid, temp, (key, value) => temp);
                    }
                }
            }

            if (tbookSalesRele != null && tbookSalesRele.folder != null)
            {
                foreach (var foldeItem in tbookSalesRele.folder)
                {
                    FolderSourceCache.Add(foldeItem.Shortname);
                }
            }
        }
    }
}

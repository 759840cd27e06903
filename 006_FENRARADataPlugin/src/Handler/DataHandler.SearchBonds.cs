using FENRARA.Common.Api;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Utils;
using FENRARA.Data.Plugin.Sqlite;

namespace FENRARA.Data.Plugin.Handler
{
    public partial class DataHandler
    {
        /// <summary>
        /// Pulls every bond from the server into the dictionaries and the local store, page by
        /// page. A first one-row request learns the total; clearing the store and stamping the
        /// trade date are left to the caller.
        /// </summary>
        private void LoadAllBonds()
        {
            BondsSearchRequestPo request = new BondsSearchRequestPo();
            request.PageSize = 1;
            request.PageNum = 1;
            BondsSearchReplyPo dataReply = ClientApi.Instance.SearchBonds(request);
            if (dataReply != null && "0000".Equals(dataReply.Code))
            {
                maxCount = dataReply.Total;
                LogHelper.Debug("Bond maxCount:" + maxCount);
                InsertPages(request, maxCount);
            }
        }

        /// <summary>
        /// Fetches the count bonds page by page into the dictionaries and the local store; an
        /// empty or failed page is skipped.
        /// </summary>
        private void InsertPages(BondsSearchRequestPo request, int count)
        {
            // Ceiling division, e.g. 2500 bonds with a page size of 1000 gives 3 pages.
            int pageCount = ((count % PageSize != 0) ? (count / PageSize + 1) : (count / PageSize));
            for (int i = 0; i < pageCount; i++)
            {
                request.PageNum = i + 1;
                request.PageSize = PageSize;
                BondsSearchReplyPo re = ClientApi.Instance.SearchBonds(request);
                if (re != null && re.datas != null && re.datas.Count > 0)
                {
                    foreach (BondsInfoPo item in re.datas)
                    {
                        AddBondRow(item);
                    }
                    LogHelper.Info("Insert BondsInfoPo PageNum:" + request.PageNum);
                    SqliteManager.Instance.Insert(re.datas);
                }
            }
        }
    }
}

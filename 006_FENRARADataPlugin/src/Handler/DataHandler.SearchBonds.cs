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
        private void SearchBonds1()
        {
            BondsSearchRequestPo todo = new BondsSearchRequestPo();
            todo.PageSize = 1;
            todo.PageNum = 1;
            BondsSearchReplyPo dataReply = ClientApi.Instance.SearchBonds(todo);
            if (dataReply != null && "0000".Equals(dataReply.Code))
            {
                maxCount = dataReply.Total;
                LogHelper.Debug("Bond maxCount:" + maxCount);
                InsertPages(todo, maxCount);
            }
        }

        /// <summary>
        /// Fetches the count bonds page by page into the dictionaries and the local store; an
        /// empty or failed page is skipped.
        /// </summary>
        private void InsertPages(BondsSearchRequestPo todo, int count)
        {
            // Ceiling division, e.g. 2500 bonds with a page size of 1000 gives 3 pages.
            int num = ((count % PageSize != 0) ? (count / PageSize + 1) : (count / PageSize));
            for (int i = 0; i < num; i++)
            {
                todo.PageNum = i + 1;
                todo.PageSize = PageSize;
                BondsSearchReplyPo re = ClientApi.Instance.SearchBonds(todo);
                if (re != null && re.datas != null && re.datas.Count > 0)
                {
                    foreach (BondsInfoPo item in re.datas)
                    {
                        AddBondRow(item);
                    }
                    LogHelper.Info("Insert BondsInfoPo PageNum:" + todo.PageNum);
                    SqliteManager.Instance.Insert(re.datas);
                }
            }
        }
    }
}

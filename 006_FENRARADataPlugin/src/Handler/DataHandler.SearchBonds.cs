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
                int num = ((maxCount % PageSize != 0) ? (maxCount / PageSize + 1) : (maxCount / PageSize));
                for (pageNum = 1; pageNum <= num; pageNum++)
                {
                    todo.PageNum = pageNum;
                    todo.PageSize = PageSize;
                    BondsSearchReplyPo re = ClientApi.Instance.SearchBonds(todo);
                    if (re != null && re.datas != null && re.datas.Count > 0)
                    {
                        foreach (BondsInfoPo item in re.datas)
                        {
                            AddBondRow(item);
                        }
                        LogHelper.Info("SearchBonds1 Insert BondsInfoPo PageNum:" + todo.PageNum);
                        SqliteManager.Instance.Insert(re.datas);
                    }
                }
            }
        }
    }
}

/*
 * Fills an observable list with four fixed sample backlog entries when Init is called. Each
 * message is built with string.Format, where every {0} becomes Environment.NewLine, so the text
 * spans several lines. Because BackLogs is an ObservableCollection, bound views see each Add as it
 * happens.
 */
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.ObjectModel;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class BackLogListBoxViewModel : ViewModelBase
    {
        public ObservableCollection<BackLogItem> BackLogs { get { return _backLogs; } }
        /// <summary>
        /// Only the getter is public, so callers can add or remove entries but never replace the
        /// collection that views bind to.
        /// </summary>
        private ObservableCollection<BackLogItem> _backLogs = new ObservableCollection<BackLogItem>();

        /// <summary>
        /// The list is not cleared here, so calling Init twice appends another four entries.
        /// </summary>
        public void Init()
        {
            GenerateData();
        }

        private void GenerateData()
        {
            var item1 = new BackLogItem();
            item1.Message = string.Format("[成交回报]{0}170215 KTN 3.9400 5000万", Environment.NewLine);
            item1.LogTime = "10:32:21";
            BackLogs.Add(item1);

            var item2 = new BackLogItem();
            // {0} appears twice, so this message spans three lines.
            item2.Message = string.Format("[询价RFQ]{0}王明（示例银行）{0}170007 Ofr 待确认价格 2000万", Environment.NewLine);
            item2.LogTime = "10:32:21";
            item2.Status = "正常"; item2.StatusDescritption = "有效时间 3分20秒";
            BackLogs.Add(item2);

            var item3 = new BackLogItem();
            item3.Message = string.Format("[询价RFQ]{0}王明（示例银行）{0}170007 Ofr 待确认价格 2000万", Environment.NewLine);
            item3.LogTime = "10:32:21";
            // Sets only a description and no Status, unlike the previous entry.
            item3.StatusDescritption = "已过期";
            BackLogs.Add(item3);

            var item = new BackLogItem();
            item.LogTime = "10:32:21";
            item.Message = string.Format("[成交回报]{0}170215 KTN 3.9400 5000万", Environment.NewLine);
            BackLogs.Add(item);
        }
    }


}

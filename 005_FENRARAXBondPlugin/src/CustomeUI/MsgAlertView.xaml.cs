/*
 * Alert card for a single MsgPo that shows its header title and content. The detail button routes
 * on that title. Two titles open other plugin screens through PluginOpenHelper. A third opens an
 * ExecuteReplyView for the message, keyed by the report's ExecID.
 */
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.Utils;
using Ats.Foundation.Message;
using FENRARA.XBond.Plugin.CustomUI;
using System;
using System.Windows;
using System.Windows.Controls;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// MsgAlertView.xaml 的交互逻辑
    /// </summary>
    public partial class MsgAlertView : UserControl
    {
        MsgPo msgPo = null;
        /// <summary>
        /// Kept apart from the displayed text so btnDetail_Click compares against the title as
        /// received.
        /// </summary>
        string Tital = "";
        public MsgAlertView(MsgPo _msgPo)
        {
            InitializeComponent();
            this.msgPo = _msgPo;
            this.Tital = _msgPo.HeaderTitle;
            uiTitle.Text = _msgPo.HeaderTitle;
            uiMsg.Text = _msgPo.Content;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            if ("[异动新闻]".Equals(Tital))
            {
                PluginOpenHelper.OpenOtherUI(12001, "财联社资讯");
            }
            else if ("[市场倒挂]".Equals(Tital))
            {
                PluginOpenHelper.OpenOtherUI(13003, "市场异动");
            }
            else if ("[成交回报]".Equals(Tital))
            {
                if (msgPo != null)
                {
                    ExecutionReport er = null;
                    // An empty Detail leaves er null, so the window key is built from an empty
                    // string. All such messages then share one window.
                    if (!string.IsNullOrEmpty(msgPo.Detail))
                    {
                        er = MsgHelper.Deserialize<ExecutionReport>(msgPo.Detail);
                    }
                    // IsExist guards against opening a second reply window for the same execution
                    // report.
                    if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetExecBackWinKey(er != null ? er.ExecID : string.Empty)))
                    {
                        ExecuteReplyView view = new ExecuteReplyView(msgPo);
                        WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(er != null ? er.ExecID : string.Empty), view, null);
                    }
                }
            }
        }

      
    }
}

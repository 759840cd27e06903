using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.CustomUI
{
    /// <summary>
    /// The message centre: the system messages of type "1" (notices) and "2" (to-do) in two
    /// MsgDetailUI lists, fed by AdminHandler's system-message subscription; the subscribing one
    /// also loads the first page of each type, and the next page when a list is scrolled to its
    /// end (OnScrollChanged, pages from 0 as the other SearchSysMsg callers count). As the floating
    /// window (Init(_, true)) it starts folded to its "消息" button, raises OnSiseChange when it
    /// unfolds or folds, and shows the messages not yet popped in the MsgFloatView popup beside it
    /// (MsgFloatView closes that popup when its list empties).
    /// </summary>
    public partial class MsgUI : UserControl
    {
        public event Action<object> OnDragMove;
        public event Action<double, double> OnSiseChange;
        public event Action<bool> OnEventClose;

        private const double FoldedWidth = 65;
        private const double FoldedHeight = 65;
        private const double ExpandedWidth = 360;
        private const double ExpandedHeight = 500;

        private bool _isFloat;
        private bool _isExpand = true;

        public MsgUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// isSubscribe: listen to the system messages; isFloat: the floating window form.
        /// </summary>
        public void Init(bool isSubscribe, bool isFloat)
        {
            _isFloat = isFloat;
            uiNotice.SetCurrentType("1");
            uiAgency.SetCurrentType("2");
            if (isFloat)
            {
                btnClose.Visibility = Visibility.Collapsed;
                btnExpand.Visibility = Visibility.Visible;
                SetExpand(false, false);
            }
            if (isSubscribe)
            {
                AdminHandler.Instance.Init(OnAdminMsg);
                uiNotice.OnScrollChanged += (type, updateTime, pageNum) => LoadPage(uiNotice, type, pageNum);
                uiAgency.OnScrollChanged += (type, updateTime, pageNum) => LoadPage(uiAgency, type, pageNum);
                LoadPage(uiNotice, "1", 0);
                LoadPage(uiAgency, "2", 0);
            }
        }

        private void LoadPage(MsgDetailUI ui, string type, int pageNo)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                TQueryMessage reply = null;
                try
                {
                    var request = new SystemMessageReq { username = LocalEnv.UserInfo.UserName, type = type, pageSize = 1000, pageNo = pageNo, sort = "1" };
                    reply = AdminHandler.Instance.SearchSysMsg(request);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (reply != null && reply.Datas != null)
                    {
                        ui.OnMsg(reply.Datas, false);
                    }
                    ui.IsLoad = false;
                }));
            });
        }

        private void OnAdminMsg(List<TTbookSystemMessage> sysMsg)
        {
            if (sysMsg == null)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                uiNotice.OnMsg(sysMsg, !_isFloat);
                uiAgency.OnMsg(sysMsg, false);
                if (_isFloat)
                {
                    foreach (var msgPo in uiNotice.GetRealNotShowData())
                    {
                        msgPo.IsPopShow = true;
                        uiFloat.OnMsg(msgPo);
                        popFloat.IsOpen = true;
                    }
                }
            }));
        }

        public void HiddenClose()
        {
            btnClose.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The float popup is placed in screen coordinates: nudging its offset makes it follow the
        /// window after a move.
        /// </summary>
        public void RefreshPopupPostion()
        {
            if (popFloat.IsOpen)
            {
                popFloat.HorizontalOffset += 1;
                popFloat.HorizontalOffset -= 1;
            }
        }

        private void SetExpand(bool isExpand, bool notify)
        {
            _isExpand = isExpand;
            tabMsg.Visibility = isExpand ? Visibility.Visible : Visibility.Collapsed;
            tbTitle.Visibility = tabMsg.Visibility;
            btnExpand.Content = isExpand ? "›" : "消息";
            if (notify)
            {
                OnSiseChange?.Invoke(isExpand ? ExpandedWidth : FoldedWidth, isExpand ? ExpandedHeight : FoldedHeight);
            }
        }

        private void titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnDragMove?.Invoke(this);
        }

        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            SetExpand(!_isExpand, true);
            RefreshPopupPostion();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            AdminHandler.Instance.UnSubscribeOrder(OnAdminMsg);
            popFloat.IsOpen = false;
            OnEventClose?.Invoke(false);
        }
    }
}

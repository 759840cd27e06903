/*
 * Hosts the window that shows one execution report. Each data constructor takes or deserializes an
 * ExecutionReport, makes a new ExecuteReplyViewModel the DataContext and calls its Init with a
 * content type, and that content type decides whether the IDB quote path runs. Both Unloaded and
 * Closed call the view model's Clear, which stops its market-data queue and subscription. Each of
 * the two handlers also detaches both events.
 */
using Ats.Foundation.Message;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    ///     ExecuteReplyView.xaml 的交互逻辑
    /// </summary>
    public partial class ExecuteReplyView : Window
    {
        /// <summary>
        /// Null after the parameterless constructor, which is why both teardown handlers check it
        /// before calling Clear.
        /// </summary>
        ExecuteReplyViewModel _executeReplyViewModel;
        public ExecuteReplyView()
        {
            InitializeComponent();
            this.Unloaded += ExecuteReplyView_Unloaded;
            this.Closed += ExecuteReplyView_Closed;
        }

        /// <summary>
        /// Detaching both handlers here, and again in the Unloaded handler, keeps the two events
        /// from running Clear a second time.
        /// </summary>
        private void ExecuteReplyView_Closed(object sender, EventArgs e)
        {
            if(_executeReplyViewModel != null)
            {
                _executeReplyViewModel.Clear();
            }
            this.Unloaded -= ExecuteReplyView_Unloaded;
            this.Closed -= ExecuteReplyView_Closed;
        }

        private void ExecuteReplyView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_executeReplyViewModel != null)
            {
                _executeReplyViewModel.Clear();
            }
            this.Unloaded -= ExecuteReplyView_Unloaded;
            this.Closed -= ExecuteReplyView_Closed;
        }

        /// <summary>
        /// An empty Detail leaves the report null, so Init fills no fields. ContentType still picks
        /// between the IDB layout and the plain layout.
        /// </summary>
        public ExecuteReplyView(MsgPo msgPo)
        {
            InitializeComponent();
            this.Unloaded += ExecuteReplyView_Unloaded;
            this.Closed += ExecuteReplyView_Closed;
            Icon = LocalEnv.ServerInfo.AppImage;
            this._executeReplyViewModel = new ExecuteReplyViewModel();
            this.DataContext = _executeReplyViewModel;
            ExecutionReport er = null;
            if (!string.IsNullOrEmpty(msgPo.Detail))
            {
                er = MsgHelper.Deserialize<ExecutionReport>(msgPo.Detail);
            }

            _executeReplyViewModel.Init(this, er, msgPo.ContentType);
        }

        /// <summary>
        /// Differs from the constructor above only by passing an empty content type. Init therefore
        /// takes the non-IDB path, sets the window height to 256 and skips market data.
        /// </summary>
        public ExecuteReplyView(MsgPo msgPo,bool isLook)
        {
            InitializeComponent();
            this.Unloaded += ExecuteReplyView_Unloaded;
            this.Closed += ExecuteReplyView_Closed;
            Icon = LocalEnv.ServerInfo.AppImage;
            this._executeReplyViewModel = new ExecuteReplyViewModel();
            this.DataContext = _executeReplyViewModel;
            ExecutionReport er = null;
            if (!string.IsNullOrEmpty(msgPo.Detail))
            {
                er = MsgHelper.Deserialize<ExecutionReport>(msgPo.Detail);
            }

            _executeReplyViewModel.Init(this, er, string.Empty);
        }
        /// <summary>
        /// The report's Venues value is the content type, so any non-empty venue turns on the IDB
        /// path. er must be non-null because er.Venues is read here.
        /// </summary>
        public ExecuteReplyView(ExecutionReport er)
        {
            InitializeComponent();
            this.Unloaded += ExecuteReplyView_Unloaded;
            this.Closed += ExecuteReplyView_Closed;
            Icon = LocalEnv.ServerInfo.AppImage;
            this._executeReplyViewModel = new ExecuteReplyViewModel();
            this.DataContext = _executeReplyViewModel;
            _executeReplyViewModel.Init(this, er, er.Venues);
        }


        /// <summary>
        ///     拖动窗口
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is pressed, which holds inside this
            // handler.
            DragMove();
        }

        /// <summary>
        ///     Message右键选中操作
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}

/*
 * Shows a modal message dialog of one of four kinds and reports which button closed it. The static
 * helpers Error, Info, Warning, Question and ShowDialog all go through a private Show. That Show
 * builds the window on the UI thread with Dispatcher.Invoke, picks a title, sets the owner and
 * blocks in ShowDialog. The private constructors set the message text or inline runs and choose
 * which icon and buttons are visible. OK and Cancel set Result and close the window, and Question
 * hands that Result back to the caller.
 */
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// CustomMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBox : WindowBase
    {
        /// <summary>
        /// The Description texts on these members serve as default dialog titles when no title is
        /// passed.
        /// </summary>
        public enum EnumNotifyType
        {
            [System.ComponentModel.Description("错误")]
            Error,

            [System.ComponentModel.Description("警告")]
            Warning,

            [System.ComponentModel.Description("提示信息")]
            Info,

            [System.ComponentModel.Description("询问信息")]
            Question
        }

        /// <summary>
        /// Defaults to false, so closing the window without pressing either button reads as false.
        /// </summary>
        public bool Result { get; private set; }

        private CustomMessageBox(EnumNotifyType type, string mes)
        {
            InitializeComponent();

            this.txtMessage.Text = mes;

            // Cancel starts hidden and is shown only for Question. Error and Warning share the
            // same ErroIcon.
            this.btnCancel.Visibility = Visibility.Collapsed;
            switch (type)
            {
                case EnumNotifyType.Error:
                    this.ErroIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Warning:
                    this.ErroIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Info:
                    this.InfoIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Question:
                    this.QuestionIcon.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        private CustomMessageBox(EnumNotifyType type, List<Run> runLines)
        {
            InitializeComponent();

            // The runs are added as given, so callers can style each part of the message
            // separately.
            this.txtMessage.Inlines.AddRange(runLines);

            this.btnCancel.Visibility = Visibility.Collapsed;
            switch (type)
            {
                case EnumNotifyType.Error:
                    this.ErroIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Warning:
                    this.ErroIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Info:
                    this.InfoIcon.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.Question:
                    this.QuestionIcon.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Result is set before Close so that Show can read it after ShowDialog returns. Setting
        /// Handled stops the click from routing further.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = true;

            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;

            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Despite returning void, this blocks until the dialog closes, like the others; the Result
        /// is discarded.
        /// </summary>
        public static void ShowDialog(EnumNotifyType type, List<Run> runLines, string title = null, Window owner = null)
        {
            Show(type, runLines, title, owner);
        }

        public static void Error(string mes, string title = null, Window owner = null)
        {
            Show(EnumNotifyType.Error, mes, title, owner);
        }

        public static void Info(string mes, string title = null, Window owner = null)
        {
            Show(EnumNotifyType.Info, mes, title, owner);
        }

        public static void Warning(string mes, string title = null, Window owner = null)
        {
            Show(EnumNotifyType.Warning, mes, title, owner);
        }

        /// <summary>
        /// Returns true only when OK was pressed. Cancel, or closing the window any other way,
        /// gives false.
        /// </summary>
        public static bool Question(string mes, string title = null, Window owner = null)
        {
            return Show(EnumNotifyType.Question, mes, title, owner);
        }

        private static bool Show(EnumNotifyType type, string mes, string title = null, Window owner = null)
        {
            bool res = true;
            // Invoke runs synchronously on the UI thread, so callers on worker threads also wait
            // for the dialog, and res is assigned before the return.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var msgBox = new CustomMessageBox(type, mes);
                if (string.IsNullOrEmpty(title))
                {
                    // A null or empty title falls back to the type's description.
                    msgBox.Title = type.GetDescription();
                }
                else
                {
                    msgBox.Title = title;
                }
                // With no owner given, the main window owns the dialog.
                msgBox.Owner = owner ?? Application.Current.MainWindow;
                msgBox.ShowDialog();
                res = msgBox.Result;
            });

            return res;
        }

        private static bool Show(EnumNotifyType type, List<Run> runLines, string title = null, Window owner = null)
        {
            bool res = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var msgBox = new CustomMessageBox(type, runLines);
                if (string.IsNullOrEmpty(title))
                {
                    msgBox.Title = type.GetDescription();
                }
                else
                {
                    msgBox.Title = title;
                }
                msgBox.Owner = owner ?? Application.Current.MainWindow;
                msgBox.ShowDialog();
                res = msgBox.Result;
            });

            return res;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
        }

        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}

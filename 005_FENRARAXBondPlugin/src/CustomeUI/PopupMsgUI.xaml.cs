/*
 * Window showing a message control; once the window has loaded, it calls uiMsg.Init with true and
 * false and then calls uiMsg.HiddenClose.
 */
using System.Windows;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// Interaction logic for PopupMsgUI.xaml
    /// </summary>
    public partial class PopupMsgUI : WindowBase
    {
        public PopupMsgUI()
        {
            InitializeComponent();
            this.Loaded += PopupMsgUI_Loaded;
        }

        void PopupMsgUI_Loaded(object sender, RoutedEventArgs e)
        {
            uiMsg.Init(true, false);
            uiMsg.HiddenClose();
        }
    }
}

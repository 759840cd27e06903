/*
 * Shows a status label inside a border. It lets callers set the background and text colours and
 * the text, and test whether the border currently has a given background brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.CustomUI
{
    /// <summary>
    /// ServerStatusUI.xaml 的交互逻辑
    /// </summary>
    public partial class ServerStatusUI : UserControl
    {
        public ServerStatusUI()
        {
            InitializeComponent();
        }

        public void SetShowBg(Brush bgColor, Brush forbgColor)
        {
            bdStatus.Background = bgColor;
            tbStatus.Foreground = forbgColor;
        }

        public bool CheckStatus(Brush brush)
        {
            // Uses the brush's Equals to compare the current background with the given brush; a
            // null Background throws.
            return bdStatus.Background.Equals(brush);
        }

        public void SetShowTxt(string txt)
        {
            tbStatus.Text = txt;
        }
    }
}

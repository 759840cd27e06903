/*
 * A single status tile made of a bordered background and a text label; LogoInfoGrid colours it
 * through SetShowBg and later reads its state back through CheckStatus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
namespace FENRARA.Frame.CustomUI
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
            // Brush equality is reference equality, so only the very same brush object matches.
            return bdStatus.Background.Equals(brush);
        }

        public void SetShowTxt(string txt)
        {
            tbStatus.Text = txt;
        }
    }
}

/*
 * Code-behind for a window with an empty Init method; its one handler, raised when a
 * ChannelCheckUI's check value changes, writes that control's CheckValue as text to the console
 * output.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// TestChannelWin.xaml 的交互逻辑
    /// </summary>
    public partial class TestChannelWin : Window
    {
        public TestChannelWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="security"></param>
        /// <param name="bgColor"></param>
        public void Init(string security, Brush bgColor)
        {

        }

        private void ChannelCheckUI_CheckValueChanged(object sender, RoutedEventArgs e)
        {
            Console.WriteLine((sender as Component.ChannelCheckUI).CheckValue.ToString());
        }
    }
}

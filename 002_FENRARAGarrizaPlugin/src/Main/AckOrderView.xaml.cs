/*
 * Shows a confirmation dialog for an inquiry order. The caller fills its labels through
 * OrderSigle, shows the window, and then reads BtnOkAck after it closes to learn whether the user
 * confirmed.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using FENRARA.Frame.Utils;
using System;
using System.Windows;
using System.Windows.Input;

namespace FENRARA.Garriza.Plugin.Main {
	//需要询价下单询价成功的弹窗提示
	public partial class AckOrderView : Window {
		/// <summary>
		/// Stays false unless the OK button is pressed. Cancel, the other close button and closing
		/// the window all leave it false.
		/// </summary>
		public bool BtnOkAck;
		public AckOrderView() {
			InitializeComponent();
		}

		/// <summary>
		/// Settlement codes "2", "3" and "5" become display text, and any other code is shown
		/// unchanged. When TimeInForce is "3", the dialog shows the market-order wording and the
		/// order's own FirmToNonTime. Otherwise it shows the limit-order wording and the
		/// firmToNonTime argument.
		/// </summary>
		public void OrderSigle(NewOrderSingle sendPricePo, string settlement, string firmToNonTime) {

            if (settlement == "2") {
                settlement = "T+1";
            } else if (settlement == "3") {
                settlement = "明+0";
            } else if (settlement == "5") {
                settlement = "远";
            }

            if (sendPricePo.TimeInForce == "3") {
				lab1.Content = sendPricePo.SecurityID + " " + sendPricePo.Symbol;
				// Side "1" shows as our buy. Any other value, null included, shows as our sell.
				lab2.Content = sendPricePo.Side == "1" ? "我方买" : "我方卖";
				lab3.Content = "按照指定价格成交或撤销 (市价单)";
				lab4.Content = sendPricePo.Price;
				lab5.Content = sendPricePo.FirmToNonTime + "bp";
				// The quantity is shown with a 万 suffix and is not scaled.
				lab6.Content = sendPricePo.OrderQty + "万";
				lab7.Content = settlement;
				lab8.Content = sendPricePo.CounterPartyName;
				return;
			}
			lab1.Content = sendPricePo.SecurityID + " " + sendPricePo.Symbol;
			lab2.Content = sendPricePo.Side == "1" ? "我方买" : "我方卖";
			lab3.Content = "按照指定价格成交或撤销 (限价单)";
			lab4.Content = sendPricePo.Price;
			lab5.Content = firmToNonTime + "bp";
			lab6.Content = sendPricePo.OrderQty + "万";
			lab7.Content = settlement;
			lab8.Content = sendPricePo.CounterPartyName;
		}

        //点击关闭窗口，关闭消息通知
        private void Window_Closed(object sender, EventArgs e) {
			this.Close();
		}

		//按住鼠标拖动窗口
		private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (e.ButtonState == MouseButtonState.Pressed) {
				try {
					// DragMove throws when the left button is no longer down. The exception is
					// ignored so a quick click does not break the dialog.
					DragMove();
				} catch {
				}
			}
		}
		private void BtnOk_Click(object sender, RoutedEventArgs e) {
			BtnOkAck = true;
			Close();
		}

	    //取消
		private void BtnCan_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			Close();
		}

    }
}

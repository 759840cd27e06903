/*
 * Lets the user pick one settlement entry for a point price, then opens the send window with that
 * entry. Init must run first: it stores the dialog window and the PriceMatchParam, shows the price
 * text and splits the comma-separated settlement text into list items with the first one selected.
 * OK builds a SendPointPriceView from the stored parameters plus the selected entry's name and
 * closes this dialog; Cancel only closes it.
 */
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class PointPriceSettleViewModel : Common.Model.BaseViewModel
    {
        private Window _myWindow;
        /// <summary>
        /// -1 means no selection until Init selects the first item.
        /// </summary>
        private int _selectListBoxIndex = -1;
        private PriceMatchParam _priceMatchParam;

        private string _pointPriceInfo;
        /// <summary>
        /// 挂价后期限信息
        /// </summary>
        public string PointPriceInfo
        {
            get { return _pointPriceInfo; }
            set { _pointPriceInfo = value; OnPropertyChanged("PointPriceInfo"); }
        }

        private List<ListBoxItemData> _settleItems;
        public List<ListBoxItemData> SettleItems
        {
            get { return _settleItems; }
            set { _settleItems = value; OnPropertyChanged("SettleItems"); }
        }

        public int SelectListBoxIndex
        {
            get { return _selectListBoxIndex; }
            set
            {
                _selectListBoxIndex = value;
                OnPropertyChanged("SelectListBoxIndex");
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(OnCancel);

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        public ICommand OkCommand => new RelayCommand(OnOk);

        private void OnCancel()
        {
            _myWindow.Close();
        }

        private void OnOk()
        {
            // Side is passed as a flag that is true when Side equals "1"; the other parameter
            // values are passed unchanged.
            var win = new SendPointPriceView(this._priceMatchParam.Symbol, this._priceMatchParam.Side.Equals("1"), this._priceMatchParam.Price,
                this._priceMatchParam.CustomFirmAmount, GetSelectSettle(), this._priceMatchParam.NetPrice, this._priceMatchParam.Terminal, this._priceMatchParam.WholeFlag, this._priceMatchParam.IsFirm);

            //监听关闭事件，清除焦点
            win.Closed += SendPointPriceView_Closed;

            // Owned by the main window rather than by this dialog, so it stays open when OnCancel
            // closes the dialog on the next lines.
            win.Owner = Application.Current.MainWindow;
            win.Show();
            OnCancel();
        }

        private void SendPointPriceView_Closed(object sender, System.EventArgs e)
        {
            // The handler relies on being attached only to SendPointPriceView windows.
            var window = sender as SendPointPriceView;
            //移除监听
            window.Closed -= SendPointPriceView_Closed;

            //清除父窗口焦点
            if (window.Owner != null)
            {
                window.Owner.Focus();
            }
        }

        private string GetSelectSettle()
        {
            string settle = string.Empty;
            // Reads the entry at the selected index; a null entry yields an empty settlement
            // string.
            var listboxItem = this.SettleItems[this.SelectListBoxIndex];
            if (listboxItem != null)
            {
                settle = listboxItem.Name;
            }
            return settle;
        }

        /// <summary>
        /// 初始化数据绑定
        /// </summary>
        /// <param name="myWindow"></param>
        public void Init(Window myWindow, string priceInfo, string settle, PriceMatchParam priceMatchParam)
        {
            this._myWindow = myWindow;
            this._priceMatchParam = priceMatchParam;

            this.PointPriceInfo = priceInfo;

            var settleList = new List<ListBoxItemData>();
            // Example: "A,B" gives two items, and "" gives one item with an empty name, so the
            // list always has at least one item and index 0 is selected.
            foreach (var item in settle.Split(','))
            {
                ListBoxItemData itemData = new ListBoxItemData()
                {
                    Name = item,
                };
                settleList.Add(itemData);
            }

            this.SettleItems = settleList;
            if (this.SettleItems.Count > 0)
            {
                this.SelectListBoxIndex = 0;
            }
        }
    }
}

/*
 * Shows a list of historical quote snapshots in a grid, one row per snapshot. RefreshData keeps
 * the response and a check flag, then InitData rebuilds the bound ObservableCollection in place.
 * For each snapshot it fills the short name, the maturity and the bond type from a bond lookup,
 * and it splits market entries into bid and offer columns, mapping each venue through a channel
 * map. That channel map is loaded once, on the first Loaded event. SetDicBondType should run
 * before RefreshData so bond types resolve, and venues get names only if Loaded fired before the
 * rows were built. A checkbox click opens a favorites dialog; on confirmation the list is rebuilt
 * and EventCheckedChange is raised.
 */
using Ats.Foundation.Utils;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Utils;
using FENRARA.Garriza.Plugin.AllQuote.Model;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.AllQuote
{
    /// <summary>
    /// 历史报价
    /// </summary>
    public partial class HistoryListView : UserControl
    {
        /// <summary>
        /// One flag shared by the whole list: InitData copies it into every row's IsCheck, so the
        /// rows never keep separate states.
        /// </summary>
        public bool HisChecked = false;
        /// <summary>
        /// Primary map from a bond type code to its display name; dicBondType2 is the fallback used
        /// when this one gives an empty result.
        /// </summary>
        private BidirectionalMapping<string, string> dicBondType = new BidirectionalMapping<string, string>();
        private BidirectionalMapping<string, string> dicBondType2 = new BidirectionalMapping<string, string>();

        /// <summary>
        /// The last non-null response, kept so the rows can be rebuilt later without new data.
        /// </summary>
        public FENRARA.Common.Model.Garriza.QQHistoryResp resultOld = new FENRARA.Common.Model.Garriza.QQHistoryResp();//历史报价
        private BidirectionalMapping<string, string> dicChannel = new BidirectionalMapping<string, string>(); //价格渠道
        /// <summary>
        /// Bound to the grid in Init; it is cleared and refilled rather than replaced, so the
        /// binding keeps pointing at the same collection.
        /// </summary>
        private ObservableCollection<QuoteListPo> ListSourceData = new ObservableCollection<QuoteListPo>();

        public HistoryListView()
        {
            InitializeComponent();
            Init();
        }

        public HistoryListView(string type)
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            this.uiGrid1.DataContext = this.ListSourceData;
            // Loaded can fire again when the control is re-attached to the visual tree, which is
            // why the handler checks isLoad.
            this.Loaded += new System.Windows.RoutedEventHandler(HistoryListView_Loaded);
        }

        /// <summary>
        /// Keeps the caller's mapping objects by reference; later changes to them show up on the
        /// next rebuild.
        /// </summary>
        public void SetDicBondType(BidirectionalMapping<string, string> _dicBondType, BidirectionalMapping<string, string> _dicBondType2)
        {
            this.dicBondType = _dicBondType;
            this.dicBondType2 = _dicBondType2;
        }

        /// <summary>
        /// hisCheck is the clicked row's new check state and hisCode is its security ID.
        /// </summary>
        public delegate void CheckedChange(bool hisCheck,string hisCode);
        public event CheckedChange EventCheckedChange;

        private static Random rd = new Random();
        public void RefreshData(FENRARA.Common.Model.Garriza.QQHistoryResp result, bool checkeds)
        {
            // A null response is ignored, leaving the previous flag and rows as they were.
            if (null != result)
            {
                HisChecked = checkeds;
                resultOld = result;
                InitData(result);
            }
        }

        public void RefreshDataChecked()
        {
            // Rebuilds from the stored response using whatever HisChecked is now.
            InitData(resultOld);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoryListView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isLoad)
            {//已经加载过了
                return;
            }
            isLoad = true;

            BindPriceChannel();
        }

        /// <summary>
        /// 价格渠道
        /// </summary>
        private void BindPriceChannel()
        {
            dicChannel.Clear();
            // Each choice maps its Internalvalue (the venue code in quote entries) to its
            // Itemdisplayname.
            List<Adbchoicesvalues> values = GetIAdbChoicesByName("PriceChannel");
            foreach (var choice in values)
            {
                this.dicChannel.Add(choice.Internalvalue, choice.Itemdisplayname);
            }
        }

        /// <summary>
        /// 根据name 获取adb choice data
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private List<Adbchoicesvalues> GetIAdbChoicesByName(string name)
        {
            return AdbChoicesCache.GetInstance().GetAdbchoicesvalues(name);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="result"></param>
        private void InitData(FENRARA.Common.Model.Garriza.QQHistoryResp result)
        {
            ListSourceData.Clear();
            foreach (var snapshot in result.Datas)
            {
                QuoteListPo row = new QuoteListPo();
                row.Code = snapshot.SecurityID;
                row.IsCheck = HisChecked;

                //显示简称,期限
                BondsInfoPo bondsInfoPo = CommonUtils.GetBondsInfoPoBySecurityID(snapshot.SecurityID);
                if (null != bondsInfoPo)
                {
                    row.ShortName = bondsInfoPo.Short_Name;
                    row.MaturityTerm = bondsInfoPo.RemaingingTime;
                    // The primary map is tried first; for example, a code missing from dicBondType
                    // but present in dicBondType2 still gets a name.
                    if (!string.IsNullOrEmpty(bondsInfoPo.BondType))
                    {
                        row.BondType = this.dicBondType.GetT2(bondsInfoPo.BondType);
                        if (string.IsNullOrEmpty(row.BondType))
                        {
                            row.BondType = this.dicBondType2.GetT2(bondsInfoPo.BondType);
                        }
                    }
                }

                // When a snapshot has several entries for the same side, the last one overwrites
                // the earlier ones.
                foreach (var entry in snapshot.NoMDEntries)
                {
                    if (!string.IsNullOrEmpty(entry.MDEntryType))
                    {
                        // Follows the FIX MDEntryType convention, where "0" means bid; every other
                        // non-empty type is treated as an offer.
                        if ("0".Equals(entry.MDEntryType))
                        {
                            row.VolBid = entry.MDEntrySize;
                            row.Bid = entry.MDEntryPx;

                            // An empty venue, or one not in the channel map, gives an empty source
                            // instead of the raw code.
                            if (!string.IsNullOrEmpty(entry.Venues) && dicChannel.ContainsT1(entry.Venues))
                            {
                                row.BidSource = dicChannel.GetT2(entry.Venues);
                            }
                            else
                            {
                                row.BidSource = "";
                            }

                        }
                        else
                        {
                            row.VolOfr = entry.MDEntrySize;
                            row.Ofr = entry.MDEntryPx;

                            if (!string.IsNullOrEmpty(entry.Venues) && dicChannel.ContainsT1(entry.Venues))
                            {
                                row.OfrSource = dicChannel.GetT2(entry.Venues);
                            }
                            else
                            {
                                row.OfrSource = "";
                            }
                        }
                    }

                    // These placeholder checks run after each entry, and a later entry for that
                    // side overwrites the "--". The match is on the exact string "0", so "0.00" is
                    // shown as it is. A snapshot with no entries never reaches these checks.
                    if (string.IsNullOrEmpty(row.Bid) || "0".Equals(row.Bid))
                    {
                        row.Bid = "--";
                    }
                    if (string.IsNullOrEmpty(row.Ofr) || "0".Equals(row.Ofr))
                    {
                        row.Ofr = "--";
                    }
                    if (string.IsNullOrEmpty(row.VolBid) || "0".Equals(row.VolBid))
                    {
                        row.VolBid = "--";
                    }
                    if (string.IsNullOrEmpty(row.VolOfr) || "0".Equals(row.VolOfr))
                    {
                        row.VolOfr = "--";
                    }
                }

                // The snapshot's SendingTime is used as the row's update time.
                row.UpdateTime = snapshot.SendingTime;
                ListSourceData.Add(row);
            }
        }

        /// <summary>
        /// 自选托管
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The box is read through the clicked cell's DataContext, not the grid's selected row;
            // if it carries no row, the click does nothing and the box keeps its new state.
            var data = sender is FrameworkElement ? ((FrameworkElement)sender).DataContext as QuoteListPo : null;
            if (null != data)
            {
                // The favorites dialog is modal, so the code below runs only after it closes.
                var view = new AddFavoritesView() { SecurityID = data.Code, SecurityName = data.ShortName };
                view.ShowDialog();
                // DialogResult2 being true means the user confirmed the dialog.
                if (view.DialogResult2)
                { 
                    // The clicked row's state becomes the flag for every row once InitData
                    // rebuilds the list.
                    this.HisChecked = data.IsCheck;
                    InitData(resultOld);
                    if (null != EventCheckedChange)
                    {
                        EventCheckedChange(data.IsCheck,data.Code);
                    }
                }
                else
                {
                    // On cancel, IsCheck is flipped back, undoing the toggle the click made.
                    data.IsCheck = !data.IsCheck;
                }
            }
        }

        /// <summary>
        /// 查看报价申请
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Always shows the same credit-relationship warning and does no other work.
            ShowMessage("您未和对方开通授信关系，无法查看");
        }

        /// <summary>
        /// 弹窗失败原因
        /// </summary>
        /// <param name="message"></param>
        private void ShowMessage(string message)
        {
            // Opens a modal warning dialog with the given text.
            var view = new FENRARA.Frame.UI.MessageBoxGUI2();
            view.setWarnMsg(message, true);
            view.ShowDialog();
        }

        /// <summary>
        /// 加载标记
        /// </summary>
        private bool isLoad;
    }
}

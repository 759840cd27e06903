/*
 * Shows a list of favorite bonds and keeps it in sync with outside data. FilterData looks the
 * bonds up on a worker thread and passes them through the dispatcher to InitGarrizaBondInfo, which
 * rebuilds the bound ObservableCollection sorted by code. UpdataGarriza and UpdataListGarrizaKerb
 * replace or drop rows that match by code. Selecting a row notifies EventChangedBond subscribers
 * and TransactionRecordProcesser, and clicking the selected row again clears that selection.
 * InitBondType should run before loading, because type mapping happens only while rows are built.
 */
using Ats.Foundation.Utils;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Utils;
using FENRARA.Data.Plugin.Handler;
using FENRARA.Data.Plugin.Sqlite;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace FENRARA.Garriza.Plugin.Main
{
    /// <summary>
    /// ListBondView.xaml 的交互逻辑
    /// </summary>
    public partial class ListBondView : UserControl
    {
        /// <summary>
        /// Set on the first Loaded event, so later Loaded events (WPF raises one each time the
        /// control re-enters the visual tree) return early.
        /// </summary>
        private bool isLoad;
        /// <summary>
        /// Identifies the favorites group that btnDelete_Click removes securities from.
        /// </summary>
        public string GroupId { get; set; }

        public ListBondView()
        {
            InitializeComponent();
            Loaded += ListBondView_Loaded;
            // Field initializers run before this body, so the collection already exists. The grid
            // binds to this one instance for the control's lifetime; later code mutates it but
            // never replaces it.
            uiGrid1.DataContext = ListGarrizaKerbExchange;
        }
        private void ListBondView_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
                return;

            isLoad = true;
        }
        #region 收藏匹配 
        /// <summary>
        /// dicBondType maps a raw bond type to its display value. dicBondType2 is only tested for
        /// membership, and its matches display dicBondType's "3" entry.
        /// </summary>
        BidirectionalMapping<string, string> dicBondType = new BidirectionalMapping<string, string>();
        BidirectionalMapping<string, string> dicBondType2 = new BidirectionalMapping<string, string>();
        ObservableCollection<GarrizaKerbExchange> ListGarrizaKerbExchange = new ObservableCollection<GarrizaKerbExchange>();
        /// <summary>
        /// 初始化 债券类型对应关系
        /// </summary>
        public void InitBondType(BidirectionalMapping<string, string> _dicBondType, BidirectionalMapping<string, string> _dicBondType2)
        {
            // Replaces the mappings by reference; rows built earlier keep the BondType they
            // already have.
            dicBondType = _dicBondType;
            dicBondType2 = _dicBondType2;
        }
        /// <summary>
        /// 收藏-进去收藏加载
        /// </summary>
        public void FilterData(BondDiscernParam param, List<string> listCode)
        {
            // Waiting happens on a pool thread so the UI stays responsive. Results go back through
            // Dispatcher.InvokeAsync because the collection is bound to the grid.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    LogHandler.Info($"LoadConfig.LoadBondDB:{LoadConfig.LoadBondDB}");
                    // While a bulk DB load is flagged, the list is shown twice: first from the
                    // in-memory code dictionary once loading ends, then from the Sqlite favorites
                    // match after LoadBondDB clears.
                    if (LoadConfig.LoadBondDB)
                    {
                        LogHandler.Info($"CommonUtils.IsEndofLoadFromDB:{CommonUtils.IsEndofLoadFromDB()}");
                        // Polls every 500 ms with no timeout, so a load that never finishes keeps
                        // this pool thread blocked.
                        while (!CommonUtils.IsEndofLoadFromDB())
                            Thread.Sleep(500);
                        List<BondsInfoPo> listInfo = GetBondsInfoByCode(listCode);
                        Dispatcher.InvokeAsync(() =>
                        {
                            try
                            {
                                InitGarrizaBondInfo(listInfo);
                            }
                            catch (Exception ex)
                            {
                                LogHandler.Error(ex);
                            }
                        });
                        // The Sqlite query below waits for the flag to clear.
                        while (LoadConfig.LoadBondDB)
                            Thread.Sleep(500);
                    }
                    // Runs whether or not the DB load branch ran, and its result replaces any list
                    // shown earlier.
                    List<BondsInfoPo> list = SqliteManager.Instance.MatchBondByFavorites(param, listCode);
                    Dispatcher.InvokeAsync(() =>
                    {
                        try
                        {
                            InitGarrizaBondInfo(list);
                        }
                        catch (Exception ex)
                        {
                            LogHandler.Error(ex);
                        }
                    });
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            });
        }
        /// <summary>
        /// Output follows listCode order. Codes missing from the dictionary are skipped, and a
        /// repeated code adds the same record again.
        /// </summary>
        private List<BondsInfoPo> GetBondsInfoByCode(List<string> listCode)
        {
            var dic = DataHandler.Instance.GetAllBondCodeDic();
            List<BondsInfoPo> listBondInfo = new List<BondsInfoPo>();
            foreach (var code in listCode)
            {
                if (dic.ContainsKey(code))
                {
                    listBondInfo.Add(dic[code]);
                }
            }
            return listBondInfo;
        }
        /// <summary>
        /// A null list leaves the current rows untouched, while an empty list clears them.
        /// </summary>
        private void InitGarrizaBondInfo(List<BondsInfoPo> listBondInfo)
        {
            if (listBondInfo != null)
            {
                int index = 0;
                List<GarrizaKerbExchange> listGarriza = new List<GarrizaKerbExchange>();
                foreach (var vBond in listBondInfo)
                {
                    index++;
                    GarrizaKerbExchange info = new GarrizaKerbExchange();
                    info.IsEnable = true;
                    info.IsCheck = true;
                    info.Code = vBond.Bond_ID;
                    info.ShortName = vBond.Short_Name;
                    // Bid and offer closing prices both come from the same closing yield text.
                    // Non-numeric text makes Convert.ToDecimal throw before the Clear below, so
                    // the old rows stay and the caller's catch logs the error.
                    info.ClosePriceBid = string.IsNullOrEmpty(vBond.closing_Price_Yield) ? 0 : Convert.ToDecimal(vBond.closing_Price_Yield);
                    info.ClosePriceOfr = string.IsNullOrEmpty(vBond.closing_Price_Yield) ? 0 : Convert.ToDecimal(vBond.closing_Price_Yield);
                    info.Yeild = string.IsNullOrEmpty(vBond.valuation_yield) ? "--" : vBond.valuation_yield;
                    info.MaturityTerm = vBond.RemaingingTime;
                    // A type found in neither mapping leaves BondType at its default.
                    if (vBond.BondType != null)
                    {
                        if (dicBondType.ContainsT1(vBond.BondType))
                        {
                            info.BondType = dicBondType.GetT2(vBond.BondType);
                        }
                        else if (dicBondType2.ContainsT1(vBond.BondType))
                        {
                            info.BondType = dicBondType.GetT2("3");
                        }
                    }
                    // Live quote fields start as "--" placeholders; UpdataGarriza and
                    // UpdataListGarrizaKerb replace whole rows when quotes arrive.
                    info.Bid = "--";
                    info.Ofr = "--";
                    info.VolBid = "--";
                    info.VolOfr = "--";
                    listGarriza.Add(info);
                }

                // Uses culture-sensitive string comparison. A null Code throws here, again before
                // the collection is cleared.
                listGarriza.Sort((GarrizaKerbExchange x, GarrizaKerbExchange y) =>
                {
                    return x.Code.CompareTo(y.Code);
                });
                // Clears and then re-adds item by item, which raises one collection notification
                // per row.
                ListGarrizaKerbExchange.Clear();
                foreach (var garriza in listGarriza)
                {
                    ListGarrizaKerbExchange.Add(garriza);
                }
            }
        }

        /// <summary>
        /// 债券改变通知外部
        /// </summary>
        public event DelegateChangedBond EventChangedBond;
        /// <summary>
        /// 选中债券触发
        /// </summary>
        public delegate void DelegateChangedBond(string code, string name);

        /// <summary>
        /// Records the code in transcBond so uiGrid1_MouseUp can tell a repeat click on the same
        /// row.
        /// </summary>
        private void uiGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (uiGrid1.SelectedItem is GarrizaKerbExchange item)
            {
                this.EventChangedBond?.Invoke(item.Code, item.ShortName);
                TransactionRecordProcesser.Processer.BondChanged(item.Code,null);
                transcBond = item.Code;
            }
        }
        /// <summary>
        /// Removes the row locally only after the server returns "0000", so a failed request leaves
        /// the grid unchanged.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (uiGrid1.SelectedItem is GarrizaKerbExchange delete)
            {
                var group = HomePageDataHandler.RequestGroups(false);
                if (group != null)
                {
                    HomeGroupInfo homeGroupInfo = HomePageDataHandler.GetHomeGroupInfo(group, GroupId);
                    if (homeGroupInfo == null)
                        return;
                    // Matches favorites entries by security code. Only the first match's id is
                    // sent, so duplicate entries lose one per click.
                    var sid = homeGroupInfo.securityids.Where(value => value.securityid == delete.Code);

                    if (sid.Count() > 0)
                    {
                        //去掉收藏
                        var res = HomePageDataHandler.UpdateSecurityids(new HomeGroupSecurityidsUpdateReq()
                        {
                            groupid = GroupId,
                            id = sid.First().id,
                            action = "3"//操作类型：（1：添加 2：修改 3：删除）
                        }) as PResult;
                        if (res != null && res.Code == "0000")
                        {
                            // Requests the groups again with true after a successful delete.
                            HomePageDataHandler.RequestGroups(true);
                            ListGarrizaKerbExchange.Remove(delete);
                        }
                    }
                }
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (uiGrid1.SelectedItem is GarrizaKerbExchange garriza)
            {
                AddFavoritesView addView = new AddFavoritesView();
                addView.SecurityID = garriza.Code;
                addView.SecurityName = garriza.ShortName;
                addView.ShowDialog();
            }
        }

        /// <summary>
        /// Works on the grid's SelectedItem rather than the clicked row's item. If the dialog is
        /// not confirmed, IsCheck is set back to true so the checkbox reverts.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (uiGrid1.SelectedItem is GarrizaKerbExchange garriza)
            {
                AddFavoritesView addView = new AddFavoritesView();
                addView.SecurityID = garriza.Code;
                addView.SecurityName = garriza.ShortName;
                var result = addView.ShowDialog();
                if (result != true)
                {
                    garriza.IsCheck = true;
                }
            }
        }

        public void Clear()
        {
            ListGarrizaKerbExchange.Clear();
        }

        #region 外部事件更改 pom布置数据 
        /// <summary>
        /// 更改pomkerbExchange暂时这么处理
        /// </summary>
        public void UpdataGarriza(GarrizaKerbExchange garrizaKerbExchange)
        {
            // The matched row is removed and the new object appended, so an updated row moves to
            // the end and the code sort is lost. If no row matches, the object is simply added.
            try
            {
                var sameGarriza = GetQuoteAllPo(garrizaKerbExchange);
                if (sameGarriza != null)
                {
                    ListGarrizaKerbExchange.Remove(sameGarriza);
                }
                ListGarrizaKerbExchange.Add(garrizaKerbExchange);
            }
            catch (Exception e)
            {
                LogHandler.Error("garrizaKerbExchange" + e);
            }
        }
        /// <summary>
        /// Scans the whole list and returns the last row whose code equals po.Code, or null when
        /// none matches. A null po.Code throws.
        /// </summary>
        private GarrizaKerbExchange GetQuoteAllPo(GarrizaKerbExchange po)
        {
            GarrizaKerbExchange garrizaK = null;
            foreach (var garrizaKerb in ListGarrizaKerbExchange)
            {
                if (po.Code.Equals(garrizaKerb.Code))
                {
                    garrizaK = garrizaKerb;
                }
            }
            return garrizaK;
        }
        /// <summary>
        /// 更改pomkerbExchange
        /// </summary>
        public void UpdataListGarrizaKerb(ObservableCollection<GarrizaKerbExchange> turnGarrizaKerbExchange)
        {
            // A checked item replaces an existing row and moves it to the end, but is not added
            // when absent. An unchecked item removes its matching row.
            foreach (var po in turnGarrizaKerbExchange)
            {
                if (po.IsCheck)
                {
                    var sameGarriza = GetQuoteAllPo(po);
                    if (sameGarriza != null)
                    {
                        ListGarrizaKerbExchange.Remove(sameGarriza);
                        ListGarrizaKerbExchange.Add(po);
                    }
                }
                else
                {
                    var sameGarriza = GetQuoteAllPo(po);
                    if (sameGarriza != null)
                    {
                        ListGarrizaKerbExchange.Remove(sameGarriza);
                    }
                }
            }
        }
        #endregion

        // 记录选中债券的数据
        string transcBond = "";
        // 取消交易记录的选中的债券变化
        private void uiGrid1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handles a click on the already-selected row, which raises no SelectionChanged.
            // Setting SelectedIndex to -1 does raise SelectionChanged, but with no item, so that
            // handler skips it.
            if (uiGrid1.SelectedItem is GarrizaKerbExchange item && item.Code != null)
            {
                if (item.Code.Equals(transcBond))
                {
                    TransactionRecordProcesser.Processer.BondChanged(null, null);
                    transcBond = "";
                    uiGrid1.SelectedIndex = -1;
                }
            }
        }
        #endregion
    }
}

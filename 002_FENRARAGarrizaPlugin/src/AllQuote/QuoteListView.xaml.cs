/*
 * Shows a live list of bond quotes in a grid, keeping a full store of the latest quote per code
 * (ListSourceDataAll) beside the displayed subset (ListSourceData) that the grid is bound to.
 * Incoming quotes go through ProcessMsg, which refreshes the full store and applies the current
 * filter. It then either updates the visible list and queues the row for a short colour flash, or,
 * while a row is selected, parks the quote in ListSourceDataNew behind a notice that
 * uiNewMsg_MouseDown later merges. A background loop, started from Init and stopped and restarted
 * by Unloaded and Loaded, ticks every 500 ms and updates the flash brushes on the UI thread. The
 * filter and favourite methods rebuild the displayed list from the full store, sorting newest
 * UpdateTime first and refilling the same collection instance so the grid binding stays intact.
 */
using FENRARA.Common.Model.HcIty;
using FENRARA.Frame;
using FENRARA.Frame.UI;
using FENRARA.Garriza.Plugin.AllQuote.Model;
using FENRARA.XBond.Plugin.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRARA.Garriza.Plugin.AllQuote
{
    /// <summary>
    /// QuoteListView.xaml 的交互逻辑
    /// </summary>
    public partial class QuoteListView : UserControl
    {
        /// <summary>
        /// Set by the first Loaded event so that later Loaded events return early.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// Cleared by Unloaded and set again by Loaded; the colour loop exits once it reads false.
        /// Volatile so the pool thread sees the writes made on the UI thread.
        /// </summary>
        private volatile bool colorLoopActive = true;
        /// <summary>
        /// Generation number for the colour loop. Each loop copies the value when it is queued and
        /// stops once the value changes. So after an Unloaded then Loaded pair, the old loop, which
        /// may still be sleeping, exits even though colorLoopActive is true again.
        /// </summary>
        private volatile int colorLoopId = 0;
        /// <summary>
        /// Quotes whose rows are currently flashing. ProcessMsg adds to it; the colour loop
        /// advances each item's Number and drops the item once Number exceeds 6. The loop locks on
        /// this list.
        /// </summary>
        private List<QuoteListPo> listColor = new List<QuoteListPo>();

        public delegate void CheckedChange(bool hisCheck);
        public delegate void DelQueryHistory(string bondId, string venues, bool hisCheck);
        /// <summary>
        /// Raised by CheckBox_Click with the row's IsCheck after the favourites dialog reports
        /// success.
        /// </summary>
        public event CheckedChange EventCheckedChange;
        /// <summary>
        /// Raised on selection change with the picked row's Code, Venues and IsCheck.
        /// </summary>
        public event DelQueryHistory EventQueryHistory;
        /// <summary>
        /// Quotes that arrived while a grid row was selected; they are held back so the selected
        /// row does not move, and uiNewMsg_MouseDown merges them into the view.
        /// </summary>
        private ObservableCollection<QuoteListPo> ListSourceDataNew = new ObservableCollection<QuoteListPo>();
        /// <summary>
        /// The collection the grid is bound to in Init. Methods that re-sort or filter clear and
        /// refill this same instance rather than replacing it, so the binding keeps working.
        /// </summary>
        private ObservableCollection<QuoteListPo> ListSourceData = new ObservableCollection<QuoteListPo>();
        /// <summary>
        /// Every quote received, at most one entry per Code because ProcessMsg inserts only when no
        /// entry for that Code remains. The newest is inserted at index 0, and the filter and
        /// favourite views are rebuilt from this store.
        /// </summary>
        private ObservableCollection<QuoteListPo> ListSourceDataAll = new ObservableCollection<QuoteListPo>();
       
        public QuoteListView()
        {
            InitializeComponent();
            Init();
        }
        public QuoteListView(string type)
        {
            InitializeComponent();
            Init();
        }
     
        /// <summary>
        /// Binds the grid, hooks the load events and starts the colour loop; both constructors call
        /// it after InitializeComponent, which must come first so that uiGrid1 exists.
        /// </summary>
        private void Init()
        {
            uiGrid1.ItemsSource = ListSourceData;
            Loaded += QuoteListView_Loaded;
            Unloaded += QuoteListView_Unloaded;

            //启动刷新列表颜色线程
            Thread colorThread = new Thread(RefreshColor);
            colorThread.IsBackground = true;
            colorThread.Start();
        }

        //限制云端异常，数据罕见情况。下拉框报价click事件（清除数据，避免出现BindCode相同的历史疏漏数据）
        public void Clear()
        {
            listColor.Clear();
            ListSourceData.Clear();
            ListSourceDataAll.Clear();
        }

        //刷新列表颜色线程
        private void RefreshColor()
        {
            // The thread started in Init only queues this work item and ends. The loop itself runs
            // on a pool thread until the control is unloaded. Pool threads are background threads,
            // so the loop does not keep the application alive.
            int loopId = colorLoopId;
            // loopId is captured before queuing, so this loop belongs to one generation and ends
            // when Unloaded bumps colorLoopId.
            System.Threading.ThreadPool.QueueUserWorkItem(delegate(object o)
            {
              
                while (colorLoopActive && loopId == colorLoopId)
                {
                    lock (listColor)
                    {
                        if(listColor.Count>0)
                        {
                            // Invoke is synchronous, so the pool thread holds the listColor lock
                            // until the UI thread has finished updating every brush; the brushes
                            // are created and assigned on the UI thread, where the bound rows
                            // live.
                            Application.Current.Dispatcher.Invoke(new Action(() => {
                                //6秒刷新
                                List<QuoteListPo> listTemp = new List<QuoteListPo>();
                                foreach (var item in listColor)
                                {
                                    // Items past six ticks get transparent brushes and are
                                    // collected first, then removed in a second loop, because
                                    // removing from listColor while enumerating it would throw.
                                    if(item.Number > 6)
                                    {
                                        item.BidColor = new SolidColorBrush(Colors.Transparent);
                                        item.OfrColor = new SolidColorBrush(Colors.Transparent);
                                        listTemp.Add(item);
                                    }
                                }
                                foreach (var item in listTemp)
                                {
                                    listColor.Remove(item);
                                }


                                // Remaining items advance one tick and alternate between two brush
                                // pairs, odd Number using one pair and even the other. For an item
                                // whose Number starts at 0, ticks 1 to 7 alternate, and the eighth
                                // tick, about four seconds later at 500 ms per tick, clears it.
                                foreach (var item in listColor)
                                {
                                    item.Number++;
                                    if(item.Number%2==0)
                                    {
                                        item.BidColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#36212D"));
                                        item.OfrColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1F4141"));
                                    }
                                    else
                                    {
                                        item.BidColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#60FF0000"));
                                        item.OfrColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6000FFA3"));
                                    }
                                   
                                }
                            })) ;
                           
                        }
                       
                    }
                    // The half-second sleep sets the tick rate and is taken outside the lock.
                    System.Threading.Thread.Sleep(500);
                }
            });
        }

        /// <summary>
        /// Stops the colour loop. Clearing the flag ends it, and bumping the generation keeps it
        /// ended even if Loaded sets the flag back before the loop next checks.
        /// </summary>
        private void QuoteListView_Unloaded(object sender, RoutedEventArgs e)
        {
            colorLoopActive = false;
            colorLoopId++;
        }

        /// <summary>
        /// Restarts the colour loop only when Unloaded has stopped it; on the first load the loop
        /// started by Init is still running, so no second loop starts.
        /// </summary>
        private void QuoteListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!colorLoopActive)
            {
                colorLoopActive = true;
                RefreshColor();
            }

            // Loaded can fire again when the control re-enters the visual tree; this flag makes
            // the rest of the handler act only once.
            if (isLoad)
                return;

            isLoad = true;
        }

        /// <summary>
        /// Must run on the UI thread because it reads uiGrid1.SelectedItem and sets uiNewMsg. A
        /// null po is ignored. A null param means no filter; otherwise a quote that fails
        /// CheckQuoteFilterByParam still updates the full store but not the display.
        /// </summary>
        public void ProcessMsg(QuoteListPo po, BondDiscernParam param)
        {
            if (po != null)
            {
                if (param != null)
                {
                    //全部记录集 检测该数据是否存在，不存在则插入，存在则删除后再插入
                    var all = GetQuoteAllPo(po);
                    // Only a strictly older entry with the same Code is removed from the full
                    // store, and po is inserted only if no entry for that Code is left. Example:
                    // stored A at time t1 and po A at a later t2 gives removal, then insertion at
                    // the top. If po's UpdateTime equals or precedes the stored one, nothing
                    // changes.
                    if (all != null)
                    {
                        ListSourceDataAll.Remove(all);
                    }

                    if (GetQuoteNullAllPo(po) == null)
                    {
                        ListSourceDataAll.Insert(0, po);
                    }


                    if (CheckQuoteFilterByParam(param, po))//检测符合过滤
                    {
                        //判断如果选中项存在则插入新的数据集缓存，否则刷新界面
                        if (!(uiGrid1.SelectedItem is QuoteListPo))
                        {
                            //检测该数据是否存在，不存在则插入，存在则删除后再插入
                            var l = GetQuotePo(po);
                            if (l != null)
                            {
                                ListSourceData.Remove(l);
                            }

                            if (GetQuoteNullPo(po) == null)
                            {
                                ListSourceData.Insert(0, po);
                            }
                          
                            // Sorting through a copy and then refilling keeps the same collection
                            // instance. OrderByDescending is stable, so rows with equal UpdateTime
                            // keep their current order.
                            if (po.iSSort)
                            {
                                var sortedList = new ObservableCollection<QuoteListPo>(ListSourceData.OrderByDescending(item => item.UpdateTime));

                                // 先清空原始集合
                                ListSourceData.Clear();

                                // 将排序后的元素重新添加到原始集合中
                                foreach (var item in sortedList)
                                {
                                    ListSourceData.Add(item);
                                }
                            }

                            // Queues the row for the flash cycle, then scrolls to the top so the
                            // quote at index 0 is visible; GridDataFirstOne also hides the notice.
                            listColor.Add(po);
                            GridDataFirstOne();
                        }
                        else
                        {
                            // Shown here and hidden again by GridDataFirstOne.
                            uiNewMsg.Visibility = Visibility.Visible;
                            ListSourceDataNew.Add(po);
                        }
                    }
                }
                else
                {
                    //全部记录集 检测该数据是否存在，不存在则插入，存在则删除后再插入
                    var all = GetQuoteAllPo(po);
                    if (all != null)
                    {
                        ListSourceDataAll.Remove(all);
                    }
                    if (GetQuoteNullAllPo(po) == null)
                    {
                        ListSourceDataAll.Insert(0, po);
                    }

                    //判断如果选中项存在则插入新的数据集缓存，否则刷新界面
                    if (!(uiGrid1.SelectedItem is QuoteListPo))
                    {
                        //检测该数据是否存在，不存在则插入，存在则删除后再插入
                        var l = GetQuotePo(po);
                        if (l != null)
                        {
                            ListSourceData.Remove(l);
                        }

                        if (GetQuoteNullPo(po) == null)
                        {
                            ListSourceData.Insert(0, po);
                        }

                        if (po.iSSort)
                        {
                            var sortedList = new ObservableCollection<QuoteListPo>(ListSourceData.OrderByDescending(item => item.UpdateTime));

                            // 先清空原始集合
                            ListSourceData.Clear();

                            // 将排序后的元素重新添加到原始集合中
                            foreach (var item in sortedList)
                            {
                                ListSourceData.Add(item);
                            }
                        }

                       
                        listColor.Add(po);
                        GridDataFirstOne();
                    }
                    else
                    {
                        uiNewMsg.Visibility = Visibility.Visible;
                        ListSourceDataNew.Add(po);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the last displayed entry with po's Code, or null; the scan does not stop at the
        /// first match. po.Code must not be null, because Equals is called on it.
        /// </summary>
        private QuoteListPo GetQuoteNullPo(QuoteListPo po)
        {
            QuoteListPo nullPo = null;
            foreach (var v in ListSourceData)
            {
                if (po.Code.Equals(v.Code))
                {
                    nullPo = v;
                }
            }
            return nullPo;
        }

        /// <summary>
        /// Same as GetQuoteNullPo, but over the full store.
        /// </summary>
        private QuoteListPo GetQuoteNullAllPo(QuoteListPo po)
        {
            QuoteListPo nullPo = null;
            foreach (var v in ListSourceDataAll)
            {
                if (po.Code.Equals(v.Code))
                {
                    nullPo = v;
                }
            }
            return nullPo;
        }

        /// <summary>
        /// Last displayed entry with the same Code whose UpdateTime is not later than po's, ordered
        /// by UpdateTime's own CompareTo.
        /// </summary>
        private QuoteListPo GetQuotePo(QuoteListPo po)
        {
            QuoteListPo bidPo = null;
            foreach (var v in ListSourceData)
            {
                if (po.Code.Equals(v.Code) && v.UpdateTime.CompareTo(po.UpdateTime) <= 0)
                {
                    bidPo = v;
                }
            }
            return bidPo;
        }

        /// <summary>
        /// Like GetQuotePo over the full store, but matches strictly older entries only, so an
        /// equal timestamp is not treated as stale.
        /// </summary>
        private QuoteListPo GetQuoteAllPo(QuoteListPo po)
        {
            QuoteListPo allPo = null;
            foreach (var v in ListSourceDataAll)
            {
                if (po.Code.Equals(v.Code) && v.UpdateTime.CompareTo(po.UpdateTime) < 0)
                {
                    allPo = v;
                }
            }
            return allPo;
        }

        /// <summary>
        /// Shows every stored quote, newest UpdateTime first, replacing whatever was displayed.
        /// </summary>
        public void ShowDataAll()
        {
            //滤重、排序 显示所有记录
            var sortedList = new ObservableCollection<QuoteListPo>(ListSourceDataAll.OrderByDescending(item => item.UpdateTime));

            // 先清空原始集合
            ListSourceData.Clear();

            // 将排序后的元素重新添加到原始集合中
            foreach (var item in sortedList)
            {
                ListSourceData.Add(item);
            }
        }

        /// <summary>
        /// Shows the favourites; an empty list clears the view. Each id takes its stored quote, or
        /// else a placeholder with only Code set and IsCheck true, so favourites without quotes
        /// still get a row. listFacoId must not be null.
        /// </summary>
        public void ShowDataByFaco(List<String> listFacoId)
        {
            if (listFacoId.Count == 0)
            {
                ListSourceData.Clear();
                return;
            }

            List<QuoteListPo> tmpList = new List<QuoteListPo>();
            foreach (var item in listFacoId)
            {
                //排序显示
                var temp = GetQuoteListPo(item);
                if (temp == null)
                {
                    temp = new QuoteListPo();
                    temp.Code = item;
                    temp.IsCheck = true;
                }
                tmpList.Add(temp);
            }

            // Newest first. A pair where either UpdateTime is null compares equal, and List.Sort
            // is not stable, so placeholders end up wherever the sort leaves them.
            tmpList.Sort((x, y) =>
            {
                if (y.UpdateTime != null && x.UpdateTime != null)
                    return y.UpdateTime.CompareTo(x.UpdateTime);
                return 0;
            });

            ListSourceData.Clear();
            foreach (var item in tmpList)
            {
                ListSourceData.Add(item);
            }
        }

        //检测该对象是否满足过滤规则
        public bool CheckQuoteFilterByParam(BondDiscernParam param, QuoteListPo quote)
        {
            bool isContains = true;

            // Bid, with '*' removed, must be at most BidGreater. Example: with BidGreater 2.5, Bid
            // "2.45*" parses to 2.45 and passes, while "2.55" fails.
            if (param.BidGreater != null)
            {
                string temp = (quote.Bid == null ? "" : quote.Bid.Replace("*", ""));
                if (!string.IsNullOrEmpty(temp) && !"--".Equals(temp))
                {
                    decimal tempV = Convert.ToDecimal(temp);
                    if (tempV <= param.BidGreater)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            // Ofr, with '*' removed, must be at least OfrLess.
            if (param.OfrLess != null)
            {
                string temp = (quote.Ofr == null ? "" : quote.Ofr.Replace("*", ""));
                if (!string.IsNullOrEmpty(temp) && !"--".Equals(temp))
                {
                    decimal tempV = Convert.ToDecimal(temp);
                    if (tempV >= param.OfrLess)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            // Bid_Bp must be at most BidBp; this value is parsed as it is, without removing '*'.
            if (param.BidBp != null)
            {
                if (!string.IsNullOrEmpty(quote.Bid_Bp) && !"--".Equals(quote.Bid_Bp))
                {
                    decimal tempV = Convert.ToDecimal(quote.Bid_Bp);
                    if (tempV <= param.BidBp)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            // Bp_Ofr must be at least BpOfr, parsed as it is.
            if (param.BpOfr != null)
            {
                if (!string.IsNullOrEmpty(quote.Bp_Ofr) && !"--".Equals(quote.Bp_Ofr))
                {
                    decimal tempV = Convert.ToDecimal(quote.Bp_Ofr);
                    if (tempV >= param.BpOfr)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            // Valuation1 and Valuation2 act as lower and upper bounds on YesBondValuation, both
            // inclusive.
            if (param.Valuation1 != null)
            {
                if (!string.IsNullOrEmpty(quote.YesBondValuation) && !"--".Equals(quote.YesBondValuation))
                {
                    decimal tempV = Convert.ToDecimal(quote.YesBondValuation);
                    if (tempV >= param.Valuation1)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            if (param.Valuation2 != null)
            {
                if (!string.IsNullOrEmpty(quote.YesBondValuation) && !"--".Equals(quote.YesBondValuation))
                {
                    decimal tempV = Convert.ToDecimal(quote.YesBondValuation);
                    if (tempV <= param.Valuation2)
                    {
                    }
                    else
                    {
                        isContains = false;
                    }
                }
                else
                {
                    isContains = false;
                }
            }

            // Passes if the maturity falls in any selected term bucket; a null MaturityDate fails.
            if (param.MaturityTerm.Count > 0)
            {
                if (quote.MaturityDate != null && CheckMaturityDate(param.MaturityTerm, quote.MaturityDate))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            // The remaining list criteria each require the quote's field to be one of the selected
            // values.
            if (param.BondType.Count > 0)
            {
                if (param.BondType.Contains(quote.BondTypeCode))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            if (param.LocalBond.Count > 0)
            {
                if (param.LocalBond.Contains(quote.LocalBond))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            if (param.Municipal.Count > 0)
            {
                if (param.Municipal.Contains(quote.Municipal))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            if (param.Enterprise.Count > 0)
            {
                if (param.Enterprise.Contains(quote.Enterprise))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            if (param.Register.Count > 0)
            {
                if (param.Register.Contains(quote.Register))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }
            if (param.MainRating.Count > 0)
            {
                if (param.MainRating.Contains(quote.MainRating))
                {
                    //包含
                }
                else
                {
                    isContains = false;
                }
            }

            return isContains;
        }

        //点击搜索按钮，使用最新的数据集按过滤条件筛选
        public void FilterDataByParam(BondDiscernParam param)
        {
            // Rebuilds the view from the full store with the given filter, newest first, replacing
            // whatever was shown.
            List<QuoteListPo> list = new List<QuoteListPo>();

            foreach (var v in ListSourceDataAll)
            {
                //检测该数据是否满足筛选条件
                if (CheckQuoteFilterByParam(param, v))
                {
                    list.Add(v);
                }
            }

            list.Sort((x, y) =>
            {
                return y.UpdateTime.CompareTo(x.UpdateTime);
            });

            ListSourceData.Clear();
            foreach (var item in list)
            {
                ListSourceData.Add(item);//插入到当前显示集中
            }
        }
     
        /// <summary>
        /// First stored entry with that Code, or null; the full store holds at most one per Code.
        /// </summary>
        private QuoteListPo GetQuoteListPo(string bondId)
        {
            foreach (var i in ListSourceDataAll)
            {
                if (i.Code.Equals(bondId))
                {
                    return i;
                }
            }
            return null;
        }

        //收藏夹列表点击搜索按钮，使用最新的数据集按过滤条件筛选
        public void FilterDataByFacoAndParam(List<string> listFaco, BondDiscernParam param)
        {
            // Unlike ShowDataByFaco, favourites with no stored quote are dropped rather than given
            // a placeholder row.
            List<QuoteListPo> list = new List<QuoteListPo>();

            foreach (var bondId in listFaco)
            {
                //根据bondid获取最新包含数据
                var realItem = GetQuoteListPo(bondId);
                if (realItem != null)
                {
                    //检测该数据是否满足筛选条件
                    if (CheckQuoteFilterByParam(param, realItem))
                    {
                        list.Add(realItem);
                    }
                }
            }

            list.Sort((x, y) =>
            {
                return y.UpdateTime.CompareTo(x.UpdateTime);
            });

            ListSourceData.Clear();
            foreach (var item in list)
            {
                ListSourceData.Add(item);//插入到当前显示集中
            }
        }

        /// <summary>
        /// Returns true if maturityDate lies in any listed bucket, and unknown codes match nothing.
        /// Dates are compared as strings, which orders correctly because both sides are yyyyMMdd
        /// digits of equal length, so maturityDate must use that format. Buckets in days from
        /// today: "1" before +90, "2" +90 to +180, "3" +180 to +365, "4" +365 to +1095, "5" +1095
        /// to +1825, "6" +1825 to +2555, "7" +2555 to +3650, "8" from +3650 on.
        /// </summary>
        private bool CheckMaturityDate(List<string> list, string maturityDate)
        {
            foreach (var e in list)
            {
                if ("1".Equals(e))
                {
                    // Bucket "1" matches when the cut-off string is greater, that is, when the
                    // maturity is strictly before today plus 90 days.
                    if (DateTime.Now.AddDays(90).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                    }
                    else
                    {
                        return true;
                    }
                }
                else if ("2".Equals(e))
                {
                    if (DateTime.Now.AddDays(90).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        // Both ends are inclusive, so a maturity exactly 180 days out matches both
                        // "2" and "3"; a bond maturing 200 days from today matches only "3".
                        if (DateTime.Now.AddDays(180).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("3".Equals(e))
                {
                    if (DateTime.Now.AddDays(180).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        if (DateTime.Now.AddDays(365).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("4".Equals(e))
                {
                    if (DateTime.Now.AddDays(365).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        if (DateTime.Now.AddDays(1095).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("5".Equals(e))
                {
                    if (DateTime.Now.AddDays(1095).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        if (DateTime.Now.AddDays(1825).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("6".Equals(e))
                {
                    if (DateTime.Now.AddDays(1825).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        if (DateTime.Now.AddDays(2555).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("7".Equals(e))
                {
                    if (DateTime.Now.AddDays(2555).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        if (DateTime.Now.AddDays(3650).ToString("yyyyMMdd").CompareTo(maturityDate) >= 0)
                        {
                            return true;
                        }
                    }
                }
                else if ("8".Equals(e))
                {
                    if (DateTime.Now.AddDays(3650).ToString("yyyyMMdd").CompareTo(maturityDate) <= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows only po, or an empty view when po is null.
        /// </summary>
        public void FilterDataByBondId(QuoteListPo po)
        {
            ListSourceData.Clear();
            if (po != null)
            {
                ListSourceData.Add(po);
            }
        }

        public void FilterData(List<QuoteListPo> list, Dictionary<string, List<string>> dicFacorites)
        {
            // Sorts the caller's list in place, newest first with pairs containing a null
            // UpdateTime treated as equal, then shows it in that order.
            list.Sort((x, y) =>
            {
                if (y.UpdateTime != null && x.UpdateTime != null)
                    return y.UpdateTime.CompareTo(x.UpdateTime);
                return 0;
            });

            ListSourceData.Clear();
            foreach (var item in list)
            {
                ListSourceData.Add(item);
            }
        }

           /// <summary>
           /// Opens AddFavoritesView modally for the selected row's Code and ShortName, and does
           /// nothing when no quote is selected. If DialogResult2 is false, IsCheck is inverted; if
           /// true, EventCheckedChange reports the row's current IsCheck.
           /// </summary>
           private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            //修改 选中行的对象 收藏状态，请求服务器后回调 hischeck 改变界面显示（可能没有选择行，但修改状态的功能还存在，这层判断有点多余）
            QuoteListPo po = uiGrid1.SelectedItem as QuoteListPo;
            if (po != null)
            {
                var view = new AddFavoritesView()
                {
                    SecurityID = po.Code,
                    SecurityName = po.ShortName
                };
                view.ShowDialog();
                if (!view.DialogResult2)
                {
                    po.IsCheck = !po.IsCheck;
                }
                else
                {
                    if (EventCheckedChange != null)
                    {
                        EventCheckedChange(po.IsCheck);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a favourite state to the selected row, ignoring hisCode. With no selection, it
        /// applies the state to the first displayed row whose Code equals hisCode.
        /// </summary>
        public void HisCheckChange(bool hisCheck, string hisCode)
        {
            QuoteListPo po = uiGrid1.SelectedItem as QuoteListPo;
            if (po != null)
            {
                po.IsCheck = hisCheck;

                // Removing and re-inserting at the same index makes the collection raise change
                // notifications, so the grid redraws the row with its new IsCheck.
                int selectedIndex = uiGrid1.SelectedIndex;
                ListSourceData.RemoveAt(selectedIndex);
                ListSourceData.Insert(selectedIndex, po);
            }
            else
            {
                int index = 0;
                QuoteListPo temp = new QuoteListPo();
                // index counts the rows before the match; break skips the increment, so index is
                // the match's position and the re-insert puts the row back where it was.
                foreach (var v in ListSourceData)
                {
                    if (v.Code == hisCode)
                    {
                        v.IsCheck = hisCheck;
                        temp = v;
                        break;
                    }
                    index++;
                }
                if (!string.IsNullOrEmpty(temp.Code))
                {
                    ListSourceData.Remove(temp);
                    ListSourceData.Insert(index, temp);
                }
            }
        }

        /// <summary>
        /// Reports the newly selected quote through EventQueryHistory; a cleared selection gives
        /// null and raises nothing.
        /// </summary>
        private void uiGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //修改显示行，友好展示
            QuoteListPo picked = uiGrid1.SelectedItem as QuoteListPo;
            if (picked != null)
            {
                if (EventQueryHistory != null)
                {
                    EventQueryHistory(picked.Code, picked.Venues, picked.IsCheck);
                }
            }
        }
        /// <summary>
        /// 选中多行复制
        /// </summary>

        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies each selected quote as one space-separated line ending in "\n". Passing true
            // to SetDataObject keeps the text on the clipboard after the application exits.
            if (uiGrid1.SelectedItems != null)
            {
                var listSourceDatas = uiGrid1.SelectedItems as System.Collections.IList;
                System.Text.StringBuilder strs = new System.Text.StringBuilder();
                foreach (var item in listSourceDatas)
                {
                    QuoteListPo po = item as QuoteListPo;
                    if (po != null)
                    {
                        string s = string.Format("{0} {1} {2} {3}/{4} {5}/{6} {7} 昨日中债 {8} {9}",po.MaturityTerm, po.Code, po.ShortName, po.Bid, po.Ofr, po.VolBid, po.VolOfr, po.BondRating,po.YesBondValuation, po.UpdateTime);
                        strs.Append(s).Append("\n");
                    }
                }
                Clipboard.SetDataObject(strs.ToString(), true);
                ShowMessage("复制成功");
            }
        }
        /// <summary>
        /// Shows the message in a modal MessageBoxGUI2 and blocks until it closes.
        /// </summary>
        private void ShowMessage(string message)
        {
            MessageBoxGUI2 messageBox = new MessageBoxGUI2();
            messageBox.setWarnMsg(message, true);
            messageBox.ShowDialog();
        }

        /// <summary>
        /// Merges the held quotes into the view in arrival order, using the same replace and
        /// optional sort rules as ProcessMsg but without queuing them for the flash. It then
        /// empties the buffer, hides the notice, scrolls to the top and clears the selection, so
        /// later quotes update the grid directly again.
        /// </summary>
        private void uiNewMsg_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //新消息处理插入原始数据集方便下拉后的再次排序不错位
            foreach (var quote in ListSourceDataNew)
            {                
                //检测该数据是否存在，不存在则插入，存在则删除后再插入
                var l = GetQuotePo(quote);
                if (l != null)
                {
                    ListSourceData.Remove(l);
                }

                if (GetQuoteNullPo(quote) == null)
                {
                    ListSourceData.Insert(0, quote);
                }
            
                if (quote.iSSort)
                {
                    var sortedList = new ObservableCollection<QuoteListPo>(ListSourceData.OrderByDescending(item => item.UpdateTime));

                    // 先清空原始集合
                    ListSourceData.Clear();

                    // 将排序后的元素重新添加到原始集合中
                    foreach (var item in sortedList)
                    {
                        ListSourceData.Add(item);
                    }
                }
            }
                    
            ListSourceDataNew.Clear();
            GridDataFirstOne();
            uiGrid1.SelectedIndex = -1;
        }

        /// <summary>
        /// Hides the notice and scrolls the grid to its first row, reaching the ScrollViewer
        /// through the grid's first visual child. VisualTreeHelper.GetChild throws when no child
        /// exists yet, so the empty catch makes the scroll best-effort.
        /// </summary>
        private void GridDataFirstOne()
        {
            uiNewMsg.Visibility = Visibility.Collapsed;
            try
            {
                Decorator child = VisualTreeHelper.GetChild(uiGrid1, 0) as Decorator;
                if (child != null)
                {
                    ScrollViewer scrollViewer = child.Child as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToHome();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows a fixed message saying the rows cannot be viewed without a credit relationship
        /// with the counterparty.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ShowMessage("您未和对方开通授信关系，无法查看");
        }

        /// <summary>
        /// Marks at most one row per call as a favourite: the first unchecked row whose Code is in
        /// codes gets IsCheck true and moves to the end of the list. Returning right after the
        /// change is required, because modifying ListSourceData while enumerating it would throw
        /// InvalidOperationException. Updating several rows takes repeated calls.
        /// </summary>
        public void updataValueT(List<string> codes)
        {
           
            foreach (var v in ListSourceData)
            {
                if (codes.Contains(v.Code)&&v.IsCheck==false)
                {
                    v.IsCheck = true;
                    ListSourceData.Remove(v);
                    ListSourceData.Add(v);
                    return;               
                }
            }        
        }

        /// <summary>
        /// Counterpart of updataValueT: the first checked row whose Code is not in codes is
        /// unchecked and moved to the end, one row per call, returning before enumeration resumes.
        /// </summary>
        public void updataValueF(List<string> codes)
        {

            foreach (var v in ListSourceData)
            {
                if (!codes.Contains(v.Code) && v.IsCheck == true)
                {
                    v.IsCheck = false;
                    ListSourceData.Remove(v);
                    ListSourceData.Add(v);
                    return; 
                }
            }
        }
       
       
    }
}

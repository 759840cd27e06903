/*
 * Backs one bond row for a list view: plain string fields for bond details and yields, a check
 * flag that raises PropertyChanged, and two nullable reference prices whose setters also fill
 * display strings. Assigning ClosePriceBid or ClosePriceOfr is what fills the matching "1" and "2"
 * strings, so callers set the decimals rather than the strings. Only IsCheck announces changes;
 * the price and string setters do not.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace FENRARA.Common.Model.Garriza
{
    /// <summary>
    /// pom债券信息
    /// </summary>
    public class GarrizaBondInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            // The null-conditional call means raising the event with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
		public bool IsEnable { get; set; }
        private bool isCheck;
        public bool IsCheck
        {
            get
            {
                return isCheck;
            }

            set
            {
                // The field is written before notifying so handlers that read IsCheck see the new
                // value.
                isCheck = value;
                OnPropertyChanged("IsCheck");
            }
        }

		/// <summary>
		/// 债券代码
		/// </summary>
		public string Code { get; set; }
        /// <summary>
        /// 债券简称
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 剩余期限
        /// </summary>
        public string MaturityTerm { get; set; }
        /// <summary>
        /// 债券类型
        /// </summary>
        public string BondType { get; set; }
        /// <summary>
        /// 结算速度
        /// </summary>
        public string SettleSpeed { get; set; }

        private decimal? closePriceBid;
        /// <summary>
        /// 中债参考买价
        /// </summary>
        public decimal? ClosePriceBid
        {
            get { return closePriceBid; }
            set
            {
                closePriceBid = value;
                // A null price skips the block, so ClosePriceBid1 and ClosePriceBid2 keep whatever
                // they last held.
                if (closePriceBid != null)
                {
                    // Zero is shown as an empty whole part with "--" for the decimals, instead of
                    // "0.0000".
                    if (closePriceBid == 0)
                    {
                        ClosePriceBid1 = "";
                        ClosePriceBid2 = "--";
                    }
                    else
                    {
                        // N4 groups thousands and fixes four decimals using the current culture;
                        // under en-US, 1234.5 becomes "1,234.5000", giving "1,234." and "5000".
                        string formatted = closePriceBid.Value.ToString("N4");
                        if (formatted.Contains("."))
                        {
                            string[] strs = formatted.Split('.');
                            ClosePriceBid1 = strs[0] + ".";
                            ClosePriceBid2 = strs[1];
                        }
                        else
                        {
                            // When the text has no "." only the whole part is replaced, and
                            // ClosePriceBid2 keeps its earlier value.
                            ClosePriceBid1 = formatted;
                        }
                    }

                }
            }
        }

        private decimal? closePriceOfr;
        /// <summary>
        /// 中债参考卖价
        /// </summary>
        public decimal? ClosePriceOfr
        {
            get { return closePriceOfr; }
            set
            {
                closePriceOfr = value;
                // Unlike the bid side, zero gets no special case here: 0 formats to "0.0000" and
                // splits into "0." and "0000"; a null offer leaves both strings unchanged.
                if (closePriceOfr != null)
                {
                    string formatted = closePriceOfr.Value.ToString("N4");
                    if (formatted.Contains("."))
                    {
                        string[] strs = formatted.Split('.');
                        ClosePriceOfr1 = strs[0] + ".";
                        ClosePriceOfr2 = strs[1];
                    }
                    else
                    {
                        ClosePriceOfr1 = formatted;
                    }
                }
            }
        }
        /// <summary>
        /// The four split strings are plain backing properties filled by the price setters above,
        /// and they raise no notification when they change.
        /// </summary>
        private string closePriceBid1;
        /// <summary>
        /// 中债参考买价
        /// </summary>
        public string ClosePriceBid1
        {
            get { return closePriceBid1; }
            set { closePriceBid1 = value; }
        }

        private string closePriceBid2;
        /// <summary>
        /// 中债参考买价
        /// </summary>
        public string ClosePriceBid2
        {
            get { return closePriceBid2; }
            set { closePriceBid2 = value; }
        }

        private string closePriceOfr1;
        /// <summary>
        /// 中债参考卖价
        /// </summary>
        public string ClosePriceOfr1
        {
            get { return closePriceOfr1; }
            set
            {
                closePriceOfr1 = value;
            }
        }

        private string closePriceOfr2;
        /// <summary>
        /// 中债参考卖价
        /// </summary>
        public string ClosePriceOfr2
        {
            get { return closePriceOfr2; }
            set
            {
                closePriceOfr2 = value;
            }
        }

        /// <summary>
        /// 中债参考收益率
        /// </summary>
        public string ZeroInterestRate { get; set; }
        /// <summary>
        /// 中证参考收益率
        /// </summary>
        public string NssZeroInterestRate { get; set; }
        /// <summary>
        /// Δ中证-中债
        /// </summary>
        public string RelativePriceDiff { get; set; }
        /// <summary>
        /// 到期收益率
        /// </summary>
        public string Yeild { get; set; }
    }
}

/*
 * Code-behind of the channel picker. Init creates a ChannelCheckModel, makes it the DataContext
 * and lets it load its state; the model then writes each new selection to CheckValue, whose setter
 * raises the bubbling CheckValueChanged event for parent elements. Typed text for the polling
 * count is filtered to whole numbers from 0 to the model's RandomMax, and the value is rebuilt
 * when the direction list selection changes. Init must run before any input or selection event
 * reaches the handlers.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// ChannelCheckUI.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelCheckUI : UserControl
    {
        private ChannelCheckModel _channelCheckModel;

        public ChannelCheckUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new model, so any earlier selection state is replaced.
        /// </summary>
        public void Init(string securityType, Brush bgColor,string isFirm)
        {
            _channelCheckModel = new ChannelCheckModel();
            this.DataContext = _channelCheckModel;
            _channelCheckModel.Init(this,securityType,bgColor,isFirm);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = sender as TextBox;

            // Only digit strings pass; anything else is marked handled and never reaches the box.
            Regex re = new Regex("^[0-9]+$");  //正则表达式
            e.Handled = !re.IsMatch(e.Text);
            if (e.Handled) return;

            int max = this._channelCheckModel.RandomMax;
            int min = 0;
            string text = textbox.Text;
            if ((text.Contains(".") && e.Text.Equals(".")) || (text.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectText = textbox.SelectedText;
            decimal deTa = 0;
            //粘贴时
            if (selectText.Length == text.Length)
            {
                if (decimal.TryParse(e.Text, out deTa))
                {
                    if (deTa > max || deTa < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }

            //插入点位置
            int curPos = textbox.SelectionStart;
            text = text.Insert(curPos, e.Text);
            if (decimal.TryParse(text, out deTa))
            {
                if (deTa > max || deTa < min)
                {
                    e.Handled = true;
                    return;
                }
            }

            string[] arr = text.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (arr != null && arr.Length > 1)
            {
                string testStr = arr[1];
                    if (decimal.TryParse(testStr, out deTa))
                {
                    if (testStr.Length > 8)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The default is one ChannelCheckParam instance shared by every control until CheckValue
        /// is set.
        /// </summary>
        public static readonly DependencyProperty CheckValueProperty = DependencyProperty.Register("CheckValue", typeof(ChannelCheckParam), typeof(ChannelCheckUI), new PropertyMetadata(new ChannelCheckParam()));

        public ChannelCheckParam CheckValue
        {
            get
            {
                return (ChannelCheckParam)this.GetValue(CheckValueProperty);
            }
            // The event is raised on every assignment through this property, even with an
            // unchanged value. SetValue calls from bindings or styles bypass this wrapper and
            // raise nothing.
            set
            {
                this.SetValue(CheckValueProperty, value);
                this.RaiseEvent(new RoutedEventArgs() { RoutedEvent = CheckValueChangedEvent });
            }
        }

        public static readonly RoutedEvent CheckValueChangedEvent = EventManager.RegisterRoutedEvent("CheckValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ChannelCheckUI));


        public event RoutedEventHandler CheckValueChanged
        {
            add { this.AddHandler(CheckValueChangedEvent, value); }
            remove { this.RemoveHandler(CheckValueChangedEvent, value); }
        }

        /// <summary>
        /// In direction mode SelfSelectVenues comes from the lbDirect selection, so the value is
        /// rebuilt on every selection change.
        /// </summary>
        private void lbDirect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckValue = _channelCheckModel.GetCheckValue();
        }
    }

    public class ChannelCheckParam
    {
        /// <summary>
        /// 1 全部 2 区内 3 区内+XBond 4 XBond
        /// </summary>
        public string CrossVenues { get; set; }
        /// <summary>
        /// 1 指定不出渠道 2 默认渠道 3 方向渠道
        /// </summary>
        public string VenuesSelectF { get; set; }
        /// <summary>
        /// Polling count text; "0" when polling is disabled.
        /// </summary>
        public string VenuesRdmNum { get; set; }
        /// <summary>
        /// 账户配置的方向渠道，当VenuesSelectF == 3时有意义
        /// </summary>
        public string SelfSelectVenues { get; set; }

        public string ToString()
        {
            return "CrossVenues:" + CrossVenues + ", VenuesSelectF:" + VenuesSelectF + ", VenuesRdmNum:" + VenuesRdmNum + ", SelfSelectVenues:" + SelfSelectVenues;
        }
    }
}

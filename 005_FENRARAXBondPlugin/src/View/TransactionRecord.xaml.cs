/*
 * Shows a paged list of deal records for one bond. It is backed by a TransactionRecordViewModel
 * that the control creates itself and installs as DataContext on initialization. Dependency
 * properties let a host set the bond code, title, title height, and the visibility of the search
 * box and popup button. Their change callbacks copy each value onto the matching named element, or
 * onto the view model's SearchText. User actions are all forwarded to
 * TransactionRecordProcesser.Processer through BondChanged or BondScrollChanged: choosing a deal
 * channel radio button, searching for a bond, or scrolling the grid to its end.
 */
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// TransactionRecord.xaml 的交互逻辑
    /// </summary>
    public partial class TransactionRecord : UserControl
    {
        /// <summary>
        /// 标志UI是否已经加载
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// Created together with the control. check_Click always writes to this instance, even if
        /// DataContext is later replaced, while OnSecurtityIDPropertyChange only acts when the
        /// current DataContext is a TransactionRecordViewModel.
        /// </summary>
        private FENRARA.XBond.Plugin.ViewModel.TransactionRecordViewModel _TransactionRecordViewModel =
            new ViewModel.TransactionRecordViewModel();

        /// <summary>
        /// RadioButton列表
        /// </summary>
        private List<RadioButton> listBtnTerm = new List<RadioButton>();

        public TransactionRecord()
        {
            InitializeComponent();
            this.Loaded += TransactionRecord_Loaded;
        }
        private void TransactionRecord_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree, so isLoad
            // makes the handler's body run only the first time.
            if (isLoad)
                return;
            isLoad = true;
        }


        /// <summary>
        /// 绑定债券类型
        /// </summary>
        private void BindBondType()
        {
            // Builds one radio button per DealChannel choice. Switchvalue becomes the group name,
            // Itemdisplayname the text and Internalvalue the tooltip. Each button is also kept in
            // listBtnTerm so check_Click can reset them.
            listBtnTerm.Clear();
            foreach(var item in GetIAdbChoicesByName("DealChannel"))
            {
                var btn = CreateButton(item.Switchvalue, item.Itemdisplayname, item.Internalvalue,60);
                this.wpBondType.Children.Add(btn);
                this.listBtnTerm.Add(btn);
            }
        }

        /// <summary>
        /// 通过name获取 IAdbchoicesvalues
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private List<FENRARA.Common.Model.HcIty.Adbchoicesvalues> GetIAdbChoicesByName(string name)
        {

            // Returns whatever the shared AdbChoicesCache instance holds for the given name.
            return FENRARA.Common.Utils.AdbChoicesCache.GetInstance().GetAdbchoicesvalues(name);
        }



        /// <summary>
        /// 创建RadioButton
        /// </summary>
        /// <param name="name">Name(名称)</param>
        /// <param name="content">展示文本</param>
        /// <param name="tip">提示文本，为null则不显示提示</param>
        /// <param name="width">宽度(默认60)</param>
        /// <returns></returns>
        private RadioButton CreateButton(string name, string content, string tip = null, int width = 60)
        {
            //处理名字中的非法字符
            name = name.Replace(">", "");
            // Both angle brackets are stripped from the group name, so a value of "a<b>" becomes
            // "ab".
            name = name.Replace("<", "");
            // The style dictionary is loaded from the plugin assembly's resources on every call,
            // and RadioThemeColor is then looked up in it.
            ResourceDictionary dict = new ResourceDictionary() { Source = new System.Uri("pack://application:,,,/FENRARA.XBond.Plugin;component/Resources/RadioButtonStyleDictionary.xaml", System.UriKind.Absolute) };
            var _style = dict["RadioThemeColor"] as Style;
            // Tag "0" marks an unselected button and "1" a selected one, and check_Click keeps Tag
            // and IsChecked in step. Each button gets its own GroupName from its choice value, so
            // when the values differ, WPF's built-in grouping does not uncheck the others;
            // check_Click does that by hand.
            var btn = new RadioButton()
            {
                Width = width,
                GroupName = name,
                Content = content,
                Tag = "0",
                Style = _style,
                Margin = new Thickness(1, 0, 0, 0)
            };
            if (tip != null)
            {
                btn.ToolTip = tip;
            }
            // The tooltip text is stored, but Btn_ToolTipOpening marks every opening as handled,
            // so it never appears.
            btn.ToolTipOpening += Btn_ToolTipOpening;
            btn.Click += new RoutedEventHandler(check_Click);
            return btn;
        }


        /// <summary>
        /// 取消弹出显示Tooltips
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            e.Handled = true;
        }


        private void TransactionRecord_Initialized(object sender, EventArgs e)
        {
            // Installs the control's own view model, giving the SecurtityID callback a
            // TransactionRecordViewModel context to act on.
            this.DataContext = _TransactionRecordViewModel;
        }


        #region 依赖属性


        /// <summary>
        /// 债券代码 变化绑定
        /// </summary>
        private static void OnSecurtityIDPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Null is ignored. An empty string is still forwarded and becomes the view model's
            // SearchText.
            if (args.NewValue == null)
                return;
            TransactionRecord control = (TransactionRecord)sender;
            if (control.DataContext != null && control.DataContext is ViewModel.TransactionRecordViewModel)
                ((ViewModel.TransactionRecordViewModel)control.DataContext).SearchText = args.NewValue.ToString();
        }

        /// <summary>
        /// 头高度 变化绑定
        /// </summary>
        private static void onTitleHeightPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;
            TransactionRecord control = (TransactionRecord)sender;
            int height = CommonUtils.ConvertToInt(args.NewValue.ToString());
            // Clamps the title row to at least 24: a value of 18 gives 24, and a value of 30 stays
            // 30.
            control.Title_Part.Height = new GridLength(height < 24 ? 24 : height);
        }


        /// <summary>
        /// title控件 变化绑定
        /// </summary>
        private static void OnTitlePropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;
            TransactionRecord control = (TransactionRecord)sender;
            control.textBlock.Text = args.NewValue.ToString();
        }

        /// <summary>
        /// 债券选择查询控件是否可见 变化绑定
        /// </summary>
        private static void OnSearchTextVisibilityPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;
            TransactionRecord control = (TransactionRecord)sender;
            // The new value is cast directly to Visibility, matching the type the property is
            // registered with.
            control.Search_TextBox.Visibility = (System.Windows.Visibility)args.NewValue;
        }

        /// <summary>
        /// 弹窗按钮是否可见 变化绑定
        /// </summary>
        private static void OnPopupButtonVisibilityPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;
            TransactionRecord control = (TransactionRecord)sender;
            control.PopupBtn.Visibility = (System.Windows.Visibility)args.NewValue;
        }



        #region 依赖属性


        /// <summary>
        /// 标题高度
        /// </summary>
        public static readonly DependencyProperty TitleHeightProperty =
           DependencyProperty.Register("TitleHeight", typeof(int), typeof(TransactionRecord), new PropertyMetadata(24, onTitleHeightPropertyChange));

        /// <summary>
        /// 债券代码
        /// </summary>
        public static readonly DependencyProperty SecurtityIDProperty =
           DependencyProperty.Register("SecurtityID", typeof(string), typeof(TransactionRecord), new PropertyMetadata("", OnSecurtityIDPropertyChange));

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(TransactionRecord), new PropertyMetadata("", OnTitlePropertyChange));

        /// <summary>
        /// 债券代码选择框是否可见
        /// </summary>
        public static readonly DependencyProperty SearchTextVisibilityProperty =
            DependencyProperty.Register("SearchTextVisibility", typeof(Visibility), typeof(TransactionRecord), new PropertyMetadata(Visibility.Visible, OnSearchTextVisibilityPropertyChange));

        /// <summary>
        /// 弹窗按钮是否可见
        /// </summary>
        public static readonly DependencyProperty PopupButtonVisibilityProperty =
            DependencyProperty.Register("PopupButtonVisibility", typeof(Visibility), typeof(TransactionRecord), new PropertyMetadata(Visibility.Visible, OnPopupButtonVisibilityPropertyChange));

        #endregion

        #region 依赖属性
        /// <summary>
        /// 标题高度
        /// </summary>
        public int TitleHeigh
        {
            get
            {
                // TitleHeigh reads and writes the property registered under the name
                // "TitleHeight".
                return (int)this.GetValue(TransactionRecord.TitleHeightProperty);
            }
            set
            {
                this.SetValue(TransactionRecord.TitleHeightProperty, value);
            }
        }
        /// <summary>
        /// 默认债券
        /// </summary>
        public string SecurtityID
        {
            get
            {
                return (string)this.GetValue(TransactionRecord.SecurtityIDProperty);
            }
            set
            {
                this.SetValue(TransactionRecord.SecurtityIDProperty, value);
            }
        }

        /// <summary>
        /// 标题值
        /// </summary>
        public string Title
        {
            get
            {
                return (string)this.GetValue(TransactionRecord.TitleProperty);
            }
            set
            {
                this.SetValue(TransactionRecord.TitleProperty, value);
            }
        }


        /// <summary>
        /// 债券代码选择框是否可见
        /// </summary>
        public Visibility SearchTextVisibility
        {
            get
            {
                return (Visibility)this.GetValue(TransactionRecord.SearchTextVisibilityProperty);
            }
            set
            {
                this.SetValue(TransactionRecord.SearchTextVisibilityProperty, value);
            }
        }

        /// <summary>
        /// 弹窗按钮是否可见
        /// </summary>
        public Visibility PopupButtonVisibility
        {
            get
            {
                return (Visibility)this.GetValue(TransactionRecord.PopupButtonVisibilityProperty);
            }
            set
            {
                this.SetValue(TransactionRecord.PopupButtonVisibilityProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// 点击单击有响应RadioButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void check_Click(object sender, RoutedEventArgs e)
        {
            // Clears the grid selection before the channel filter changes.
            dataGrid.SelectedIndex = -1;
            try
            {
                var box = sender as RadioButton;
                if (box != null)
                {
                    //如果是ALL按键
                    if (box.Name.Equals("ALL"))
                    {
                        // The ALL button unchecks and untags every channel button and marks itself
                        // selected. It then stores its name in AllQuote and requests a refresh
                        // without a channel argument.
                        foreach (var tempBtn in this.listBtnTerm)
                        {
                            tempBtn.Tag = "0";
                            tempBtn.IsChecked = false;
                        }
                        this.ALL.IsChecked = true;
                        this.ALL.Tag = "1";
                        _TransactionRecordViewModel.AllQuote = box.Name;
                        Utils.DataProcesser.TransactionRecordProcesser.Processer.BondChanged("1");
                    }
                    else
                    {
                        var state = "";
                        // Channel buttons are matched by Content, so the clicked button and any
                        // other with the same display text both end up checked. state takes the
                        // GroupName of the last match and stays empty when nothing matches.
                        foreach (var tempBtn in this.listBtnTerm)
                        {
                            if (box.Content.Equals(tempBtn.Content))
                            {
                                tempBtn.Tag = "1";
                                tempBtn.IsChecked = true;
                                state = _TransactionRecordViewModel.AllQuote = tempBtn.GroupName.ToString();
                            }
                            else
                            {
                                tempBtn.Tag = "0";
                                tempBtn.IsChecked = false;
                            }
                        }
                        // ALL is cleared so that ALL and a channel are never shown as selected
                        // together.
                        this.ALL.IsChecked = false;
                        this.ALL.Tag = "0";
                        //成交信息自动刷新数据
                        Utils.DataProcesser.TransactionRecordProcesser.Processer.BondChanged("1", state);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception from the loop or the processor call is logged and swallowed, so a
                // failure leaves the buttons in whatever state they had reached.
                Frame.Utils.LogHandler.Error(exp);
            }
        }

        #endregion

        private void uiBondId2_AfterSearch(Common.Model.Base.BondsInfoPo bond)
        {
            // A null bond passes a null code to BondChanged.
            Utils.DataProcesser.TransactionRecordProcesser.Processer.BondChanged(bond?.Bond_ID);
        }



        private void dataGrid_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            System.Windows.Controls.ScrollViewer view = e.OriginalSource as System.Windows.Controls.ScrollViewer;
            //当滚动到底部时，自动加载下一页
            if (isBootomScrollView(view))
            {
                // Reaching the end of the grid asks the processor for the next page.
                Utils.DataProcesser.TransactionRecordProcesser.Processer.BondScrollChanged();
            }

        }

        private bool isBootomScrollView(System.Windows.Controls.ScrollViewer view)
        {
            bool isBottom = false;
            var verticalOffset = view.VerticalOffset;
            var viewportHeight = view.ViewportHeight;
            var extentHeight = view.ExtentHeight;
            // The bottom counts as reached only when the offset is not 0 and offset plus viewport
            // exactly equals the extent. For example, offset 300 with viewport 200 and extent 500
            // counts. Offset 0 never counts, so content that fits without scrolling never requests
            // more.
            if (verticalOffset != 0)
            {
                if (verticalOffset + viewportHeight == extentHeight)
                {
                    isBottom = true;
                }
                else
                {
                    isBottom = false;
                }
            }
            else
            {
                isBottom = false;
            }
            return isBottom;
        }
    }
}

/*
 * Floating message list that hands incoming messages, clearing and status queries to a
 * MsgFloatViewModel, which receives this view in Init. Each grid row animates its detail border's
 * background as it loads. Messages of content type "IT" pulse indefinitely. Other messages animate
 * once; on completion the storyboard's name leads back to the message, which is marked timed out,
 * and the view model is notified.
 */
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// MsgFloatView.xaml 的交互逻辑
    /// </summary>
    public partial class MsgFloatView : UserControl
    {
        private MsgFloatViewModel _msgFloatViewModel;
        private Object _dataGridLock = new Object();
        private Dictionary<string, bool> _dic = new Dictionary<string, bool>();
        public MsgFloatView()
        {
            InitializeComponent();
            _msgFloatViewModel = new MsgFloatViewModel();
            this.DataContext = _msgFloatViewModel;
            _msgFloatViewModel.Init(this);
        }

        /// <summary>
        /// 有新消息
        /// </summary>
        /// <param name="data"></param>
        public void OnMsg(MsgPo data)
        {
            _msgFloatViewModel.OnMsg(data);
        }

        /// <summary>
        /// 清空消息
        /// </summary>
        public void ClearMsg()
        {
            _msgFloatViewModel.ClearMsg();
        }

        public bool GetStatus()
        {
            return _msgFloatViewModel.GetStatus();
        }
        #region 控制动画
        /// <summary>
        /// Rows are not fully built when LoadingRow fires. The work waits for each row's Loaded
        /// event so the cell template and its named border can be found.
        /// </summary>
        private void DgMsg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Loaded += Row_Loaded;
        }
        private void Row_Loaded(object sender, RoutedEventArgs e)
        {
            object item = (sender as DataGridRow).DataContext; //获取数据
            // The first column's cell is expected to be a ContentPresenter whose template holds an
            // element named floatDetailView.
            ContentPresenter contentPresenter = dgMsg.Columns[0].GetCellContent(sender as DataGridRow) as ContentPresenter;
            FloatDetailView view = contentPresenter.ContentTemplate.FindName("floatDetailView", contentPresenter) as FloatDetailView;
            if (view != null)
            {
                MsgPo po = view.DataContext as MsgPo;
                if (po != null)
                {
                    Border bordeTmp = view.FindName("border") as Border;
                    // The static background is assigned before the animation is attached. The
                    // animation's property path targets this brush's Color.
                    bordeTmp.Background = po.ShowBG;
                    if (po.InnerColorAnimation != null)
                    {
                        Storyboard story = new Storyboard();
                        story.AutoReverse = false;
                        if (po.ContentType.Equals("IT"))
                        {
                            // "IT" messages repeat forever and never subscribe to Completed, so
                            // they are never marked timed out.
                            story.RepeatBehavior = RepeatBehavior.Forever;
                        }
                        else
                        {
                            story.Completed += Story_Completed;
                        }
                        story.Children.Add(po.InnerColorAnimation);
                        Storyboard.SetTargetName(po.InnerColorAnimation, "border");
                        // "(0).(1)" resolves to Border.Background then SolidColorBrush.Color, so
                        // the background must be a SolidColorBrush for the animation to apply.
                        Storyboard.SetTargetProperty(po.InnerColorAnimation, new PropertyPath("(0).(1)",
                            new DependencyProperty[] { Border.BackgroundProperty, SolidColorBrush.ColorProperty }));
                        try
                        {
                            // The name carries the message id to Story_Completed, which reads it
                            // back from the clock's timeline.
                            story.Name = po.Id.ToString();
                        }
                        catch (Exception)
                        {
                        }

                        bordeTmp.BeginStoryboard(story);
                    }
                }
            }
        }

        private void Story_Completed(object sender, EventArgs e)
        {
            // Completed is raised with the storyboard's ClockGroup as sender. The Timeline on that
            // clock is the storyboard named in Row_Loaded.
            String id = (sender as ClockGroup).Timeline.Name;
            Console.WriteLine("------------------Remove---Id:" + id);
            MsgPo po= GetMsgById(id);
            if (po != null)
            {
                // The flag is set before OnStoryboard so the view model sees the expired message
                // when it reacts.
                po.TimeOut = true;
            }
            _msgFloatViewModel.OnStoryboard();
        }


        /// <summary>
        /// 根据id获取消息内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MsgPo GetMsgById(String id)
        {
            return _msgFloatViewModel.GetMsgById(id);
        }
        #endregion

    }
}

/*
 * Draws a yield-over-date line for one bond with LiveCharts. InitData fetches the bond's chart
 * data on a thread-pool thread and parses each record into a DateTimePoint. It then swaps the
 * result into Values1 through the dispatcher; a response without code "0000" and data clears it
 * instead. The control is its own DataContext, exposing Values1, XFormatter, Labels and LineTitle
 * to bindings.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Helpers;
using FENRARA.Common.Handler.Garriza;
using FENRARA.Common.Model.Garriza;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FENRARA.Garriza.Plugin
{
    /// <summary>
    /// YieldPointChartView.xaml 的交互逻辑
    /// </summary>
    public partial class YieldPointChartView : UserControl, INotifyPropertyChanged
    {

        private string lineTitle;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Treats the axis value as a tick count for new DateTime, so the text shows a point's date
        /// only when the axis carries ticks.
        /// </summary>
        public Func<double, string> XFormatter { get; set; }

        /// <summary>
        /// Rebuilt by InitData on the worker thread, outside the dispatcher; as a plain List it
        /// raises no change notification.
        /// </summary>
        public List<DateTime> Labels { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ChartValues<DateTimePoint> Values1
        {
            get;
            set;
        }

        public YieldPointChartView()
        {
            InitializeComponent();
            // Values1 and XFormatter raise no change notification, so they exist before the
            // bindings read them; InitData fills this same Values1.
            Values1 = new ChartValues<DateTimePoint>();
            XFormatter = val => new DateTime((long)val).ToString("yyyy/MM/dd");
            DataContext = this;
            Labels = new List<DateTime>();
        }

        /// <summary>
        /// Yields five sample points, one per day starting the day after now. Each value is the
        /// running sum of r.Next(2, 6), which returns 2 to 5. For example, steps 3, 5, 2, 4, 2 give
        /// 3, 8, 10, 14, 16. Each enumeration starts again from a new Random and the current time.
        /// </summary>
        public static IEnumerable<DateTimePoint> Points
        {
            get
            {
                var r = new Random();
                var timeStamp = DateTime.Now;
                var trend = 0;

                for (var i = 0; i < 5; i++)
                {
                    timeStamp = timeStamp.AddDays(1);
                    yield return new DateTimePoint(timeStamp, trend += r.Next(2, 6));
                }
            }
        }

        public string LineTitle
        {
            get { return lineTitle; }
            set
            {
                lineTitle = value;
                OnPropertyChanged("LineTitle");
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="code"></param>
        public void InitData(string code)
        {
            // The request and parsing run off the UI thread; every change to Values1 goes back
            // through Dispatcher.Invoke.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    var req = new GarrizaChartReq();
                    var chartItem = new GarrizaChartItem() { bond_id = code };
                    req.data = Ats.Foundation.Message.MsgHelper.Serializer(chartItem);
                    GarrizaChartResp resp = TGarrizaHandler.Instance.SelectChartData(req);
                    // Only code "0000" with a non-empty data string counts as success; anything
                    // else, including a null response, takes the clearing branch.
                    if (resp != null && "0000".Equals(resp.code) && !string.IsNullOrEmpty(resp.data))
                    {
                        try
                        {
                            // Emptied before parsing, so if parsing throws midway Labels holds
                            // only the entries added so far while Values1 keeps its old points.
                            Labels.Clear();
                            var listDt = new List<DateTimePoint>();
                            List<GarrizaChartData> result = Ats.Foundation.Message.MsgHelper.Deserialize<List<GarrizaChartData>>(resp.data);
                            if (result != null)
                            {
                                foreach (var item in result)
                                {
                                    // Dates must match yyyy-MM-dd exactly; any other form throws,
                                    // and the inner catch logs it without touching Values1.
                                    var d = DateTime.ParseExact(item.date, "yyyy-MM-dd", CultureInfo.CurrentCulture);
                                    listDt.Add(new DateTimePoint(d, Convert.ToDouble(item.yield)));
                                    Labels.Add(d);
                                }
                            }
                            this.Dispatcher.Invoke(() =>
                            {
                                if (Values1.Count > 0)
                                {
                                    Values1.Clear();
                                }
                                this.StrokeUp.StrokeThickness = 2;
                                Values1.AddRange(listDt);
                            });
                        }
                        catch (Exception e)
                        {
                            LogHandler.Error(e);
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Values1.Clear();
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Failures in building the request or calling SelectChartData end here; they
                    // are logged and the chart is left as it was.
                    LogHandler.Error(ex);
                }
            });
        }


    }
}

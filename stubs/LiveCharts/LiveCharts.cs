// Stand-in for LiveCharts 0.9 (LiveCharts and LiveCharts.Wpf: CartesianChart, LineSeries, Axis,
// ChartValues<T>, DateTimePoint, AsChartValues), which is not served here. A plain stand-in with only
// the members the plug-ins use: the chart keeps its series and axes and their values, and draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LiveCharts
{
    /// <summary>Values of a series.</summary>
    public interface IChartValues : System.Collections.IList
    {
    }

    /// <summary>The values of a series; a plain observable collection.</summary>
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}

namespace LiveCharts.Defaults
{
    /// <summary>A point with a date on X.</summary>
    public class DateTimePoint
    {
        public DateTimePoint()
        {
        }

        public DateTimePoint(DateTime dateTime, double value)
        {
            DateTime = dateTime;
            Value = value;
        }

        public DateTime DateTime { get; set; }

        public double Value { get; set; }
    }
}

namespace LiveCharts.Helpers
{
    public static class Extentions
    {
        public static ChartValues<T> AsChartValues<T>(this IEnumerable<T> values)
        {
            return new ChartValues<T>(values);
        }
    }
}

namespace LiveCharts.Wpf
{
    /// <summary>A series: keeps its title, values and stroke thickness.</summary>
    public class Series : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Series), new PropertyMetadata(null));

        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register("Values", typeof(IChartValues), typeof(Series), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Series), new PropertyMetadata(0d));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public IChartValues Values
        {
            get { return (IChartValues)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }

    public class LineSeries : Series
    {
    }

    /// <summary>An axis: keeps its label formatter.</summary>
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis), new PropertyMetadata(null));

        public Func<double, string> LabelFormatter
        {
            get { return (Func<double, string>)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }
    }

    public class SeriesCollection : ObservableCollection<Series>
    {
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    /// <summary>
    /// The chart control: keeps its series and axes (they share its DataContext, so their bindings
    /// resolve) and draws nothing.
    /// </summary>
    public class CartesianChart : Control
    {
        public CartesianChart()
        {
            Series = new SeriesCollection();
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
            Series.CollectionChanged += ShareDataContext;
            AxisX.CollectionChanged += ShareDataContext;
            AxisY.CollectionChanged += ShareDataContext;
        }

        public SeriesCollection Series { get; set; }

        public AxesCollection AxisX { get; set; }

        public AxesCollection AxisY { get; set; }

        private void ShareDataContext(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }
            foreach (FrameworkElement item in e.NewItems)
            {
                item.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });
            }
        }
    }
}

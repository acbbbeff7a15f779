// Plain stand-in for the LiveCharts 0.9 chart library, which the package registry does not serve.
// It only holds what the program hands it and draws nothing beyond a plain control.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LiveCharts
{
    public enum AxisPosition { LeftBottom, RightTop }

    public enum LegendLocation { None, Right }

    public enum ZoomingOptions { None, X }

    public enum PanningOptions { None, X }

    /// <summary>A point handed to label callbacks.</summary>
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Participation { get; set; }
    }

    public class ChartValues<T> : List<T>
    {
        public ChartValues() { }
        public ChartValues(IEnumerable<T> values) : base(values) { }
    }

    public class SeriesCollection : List<Wpf.Series> { }
}

namespace LiveCharts.Defaults
{
    // The program imports this namespace without using any type from it.
    internal static class NamespaceHolder { }
}

namespace LiveCharts.Maps
{
    public class MapData
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public class Axis
    {
        public string Title { get; set; }
        public IList<string> Labels { get; set; }
        public Func<double, string> LabelFormatter { get; set; }
        public AxisPosition Position { get; set; }
        public double MinValue { get; set; }
    }

    public class AxesCollection : List<Axis> { }

    public abstract class Series
    {
        public string Title { get; set; }
        public IList Values { get; set; }
        public bool DataLabels { get; set; }
        public Func<ChartPoint, string> LabelPoint { get; set; }
        public int ScalesYAt { get; set; }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
        public object PointGeometry { get; set; }
    }

    public class ColumnSeries : Series { }

    public class RowSeries : Series { }

    public class PieSeries : Series { }

    /// <summary>The map surface behind <see cref="WinForms.GeoMap.Base"/>.</summary>
    public class GeoMap
    {
        public object Background { get; set; }
    }
}

namespace LiveCharts.WinForms
{
    using System.Windows.Forms;
    using LiveCharts.Maps;

    /// <summary>
    /// Nothing is painted from the series or axes, unlike the LiveCharts WinForms chart, which
    /// draws them; the pie chart, gauge and map below likewise draw nothing.
    /// </summary>
    public class CartesianChart : Control
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public Wpf.AxesCollection AxisX { get; } = new Wpf.AxesCollection();
        public Wpf.AxesCollection AxisY { get; } = new Wpf.AxesCollection();
        public LegendLocation LegendLocation { get; set; }
        public ZoomingOptions Zoom { get; set; }
        public PanningOptions Pan { get; set; }
    }

    public class PieChart : Control
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public LegendLocation LegendLocation { get; set; }
    }

    public class SolidGauge : Control
    {
        public double From { get; set; }
        public double To { get; set; }
        public double Value { get; set; }
        public Func<double, string> LabelFormatter { get; set; }
        public double FontSize { get; set; }
        public double HighFontSize { get; set; }
        public double InnerRadius { get; set; }
    }

    public class GeoMap : Control
    {
        public Wpf.GeoMap Base { get; } = new Wpf.GeoMap();
        public string Source { get; set; }
        public Dictionary<string, double> HeatMap { get; set; } = new Dictionary<string, double>();
        public List<object> GradientStopCollection { get; } = new List<object>();
        public object LandStroke { get; set; }
        public bool Hoverable { get; set; }

#pragma warning disable CS0067 // nothing is drawn, so no land is ever clicked
        /// <summary>
        /// Never raised in this stub, unlike LiveCharts, whose map raises it with the MapData of
        /// the clicked region.
        /// </summary>
        public event Action<object, MapData> LandClick;
#pragma warning restore CS0067
    }
}

// Stand-in for DevExpress WinForms (not the vendor's code): chart control, a renderer: keeps its series, points, diagram and legend settings and draws an empty control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
	public enum ViewType { Line, ScatterLine, StackedLine, Bar, Area, Point, Spline, StepLine, Pie }
	public enum ScaleType { Auto, Qualitative, Numerical, DateTime }
	public enum DashStyle { Empty, Solid, Dash, Dot, DashDot, DashDotDot }
	public enum MarkerKind { Square, Diamond, Triangle, InvertedTriangle, Circle, Plus, Cross, Star, Pentagon, Hexagon }
	public enum FillMode { Empty, Solid, Gradient, Hatch }
	public enum DateTimeMeasureUnit { Millisecond, Second, Minute, Hour, Day, Week, Month, Quarter, Year }
	public enum ChartTitleDockStyle { Top, Bottom, Left, Right }
	public enum ElementSelectionMode { None, Single, Multiple, Extended }
	public enum LegendAlignmentHorizontal { Left, LeftOutside, Center, Right, RightOutside }
	public enum LegendAlignmentVertical { Top, TopOutside, Center, Bottom, BottomOutside }
	public enum AxisAlignment { Near, Far, Zero }
	public enum ScaleMode { Automatic, Continuous, Manual, Interval }
	public enum ChartElementVisibility { Visible, Hidden }

	public class FillStyle { public FillMode FillMode { get; set; } }
	public class MarkerOptions
	{
		public Color Color { get; set; }
		public int Size { get; set; }
		public MarkerKind Kind { get; set; }
		public FillStyle FillStyle { get; } = new FillStyle();
	}

	public class LineStyle
	{
		public int Thickness { get; set; } = 1;
		public DashStyle DashStyle { get; set; }
	}

	public class SeriesViewBase
	{
		public Color Color { get; set; }
	}
	public class XYDiagramSeriesViewBase : SeriesViewBase
	{
		public XYDiagramPane Pane { get; set; }
		public Axis AxisY { get; set; }
	}
	public class LineSeriesView : XYDiagramSeriesViewBase
	{
		public MarkerOptions LineMarkerOptions { get; } = new MarkerOptions();
		public LineStyle LineStyle { get; } = new LineStyle();
		public DefaultBoolean MarkerVisibility { get; set; }
	}
	public class ScatterLineSeriesView : LineSeriesView { }
	public class StackedLineSeriesView : LineSeriesView { }

	public class SeriesPoint
	{
		public SeriesPoint() { }
		/// <summary>A point with an argument and no value (empty).</summary>
		public SeriesPoint(object argument) { argument_ = argument; IsEmpty = true; }
		public SeriesPoint(object argument, params double[] values) { argument_ = argument; Values = values; }
		/// <summary>Values given as objects (numbers, numeric text or null); a missing number makes the point empty.</summary>
		public SeriesPoint(object argument, params object[] values)
		{
			argument_ = argument;
			Values = Array.ConvertAll(values ?? new object[0], v => v is IConvertible c && double.TryParse(Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : double.NaN);
			IsEmpty = Array.Exists(Values, double.IsNaN);
		}
		private object argument_;
		/// <summary>The argument as text (a date argument in the current culture's form).</summary>
		public string Argument { get => argument_?.ToString(); set => argument_ = value; }
		public double[] Values { get; set; } = new double[0];
		public bool IsEmpty { get; set; }
		public DateTime DateTimeArgument => argument_ is DateTime d ? d : DateTime.TryParse(argument_ as string, out d) ? d : DateTime.MinValue;
		public object Tag { get; set; }
		public Color Color { get; set; }
	}

	public class SeriesPointCollection : List<SeriesPoint>
	{
		public void AddRange(SeriesPoint[] points) => base.AddRange(points);
		/// <summary>
		/// BeginUpdate and EndUpdate do nothing here. DevExpress holds back chart updates between
		/// the two calls.
		/// </summary>
		public void BeginUpdate() { }
		public void EndUpdate() { }
	}

	/// <summary>A data series: its points (or data source members) and its view settings.</summary>
	public class Series
	{
		public Series() : this("", ViewType.Line) { }
		public Series(string name, ViewType viewType)
		{
			Name = name;
			// Only ScatterLine and StackedLine get their own view. Every other view type, Bar and
			// Pie included, gets a LineSeriesView here, while DevExpress creates the view that
			// matches the type.
			View = viewType == ViewType.ScatterLine ? new ScatterLineSeriesView() : viewType == ViewType.StackedLine ? new StackedLineSeriesView() : (SeriesViewBase)new LineSeriesView();
		}
		public string Name { get; set; }
		public string LegendText { get; set; }
		public SeriesViewBase View { get; set; }
		public SeriesPointCollection Points { get; } = new SeriesPointCollection();
		public ScaleType ArgumentScaleType { get; set; }
		public ScaleType ValueScaleType { get; set; }
		public object DataSource { get; set; }
		public string ArgumentDataMember { get; set; }
		public List<string> ValueDataMembers { get; } = new List<string>();
		public DefaultBoolean LabelsVisibility { get; set; }
		public bool ShowInLegend { get; set; } = true;
		public bool CheckedInLegend { get; set; } = true;
		public string CrosshairLabelPattern { get; set; }
		public bool Visible { get; set; } = true;
		public object Tag { get; set; }
	}

	public class SeriesCollection : List<Series>
	{
		public void AddRange(Series[] series) => base.AddRange(series);
	}

	public class ChartTitle
	{
		public string Text { get; set; }
		public ChartTitleDockStyle Dock { get; set; }
		public Font Font { get; set; }
		public Color TextColor { get; set; }
		public StringAlignment Alignment { get; set; }
		public DefaultBoolean Visibility { get; set; }
	}

	public class Legend
	{
		public string Name { get; set; }
		public Font Font { get; set; }
		public Size MarkerSize { get; set; }
		public DefaultBoolean Visibility { get; set; }
		public LegendAlignmentHorizontal AlignmentHorizontal { get; set; }
		public LegendAlignmentVertical AlignmentVertical { get; set; }
		public bool UseCheckBoxes { get; set; }
		public int TextOffset { get; set; }
	}

	public class ScaleOptions
	{
		public DateTimeMeasureUnit MeasureUnit { get; set; }
		public ScaleMode ScaleMode { get; set; }
		public bool AutoGrid { get; set; } = true;
	}

	public class AxisRange
	{
		public bool AlwaysShowZeroLevel { get; set; } = true;
		public bool Auto { get; set; } = true;
		public object MinValue { get; set; }
		public object MaxValue { get; set; }
	}

	public class Strip
	{
		public Strip() { }
		public Strip(string name, object minValue, object maxValue) { Name = name; MinValue = minValue; MaxValue = maxValue; }
		public string Name { get; set; }
		public object MinValue { get; set; }
		public object MaxValue { get; set; }
		public Color Color { get; set; }
		public FillStyle FillStyle { get; } = new FillStyle();
		public bool ShowInLegend { get; set; } = true;
	}

	public class GridLines
	{
		public bool Visible { get; set; }
		public bool MinorVisible { get; set; }
		public Color Color { get; set; }
		public Color MinorColor { get; set; }
	}

	public class AxisLabel
	{
		public int Angle { get; set; }
		public DefaultBoolean EnableAntialiasing { get; set; }
		public Font Font { get; set; }
		public bool Staggered { get; set; }
		public string TextPattern { get; set; }
	}

	public class Axis
	{
		public ScaleOptions DateTimeScaleOptions { get; } = new ScaleOptions();
		public ScaleOptions NumericScaleOptions { get; } = new ScaleOptions();
		public AxisRange WholeRange { get; } = new AxisRange();
		public List<Strip> Strips { get; } = new List<Strip>();
		public bool Reverse { get; set; }
		public int MinorCount { get; set; }
		public DefaultBoolean Visibility { get; set; }
		public GridLines GridLines { get; } = new GridLines();
		public AxisLabel Label { get; } = new AxisLabel();
		public AxisAlignment Alignment { get; set; }
		public Color Color { get; set; }
		public string VisibleInPanesSerializable { get; set; }
	}
	public class SecondaryAxisY : Axis
	{
		public SecondaryAxisY() { }
		public SecondaryAxisY(string name) { Name = name; }
		public string Name { get; set; }
		public object Tag { get; set; }
	}

	public class ZoomingOptions { public bool UseMouseWheel { get; set; } }
	public class ScrollingOptions { public bool UseScrollBars { get; set; } public bool UseMouse { get; set; } }

	public class Diagram { }
	public class XYDiagramPane
	{
		public string Name { get; set; }
		public object Tag { get; set; }
		public Color BackColor { get; set; }
		public Color BorderColor { get; set; }
		public ChartElementVisibility Visibility { get; set; }
	}

	public class XYDiagram : Diagram
	{
		public Axis AxisX { get; } = new Axis();
		public Axis AxisY { get; } = new Axis();
		public ZoomingOptions ZoomingOptions { get; } = new ZoomingOptions();
		public ScrollingOptions ScrollingOptions { get; } = new ScrollingOptions();
		public bool EnableAxisYZooming { get; set; }
		public bool EnableAxisYScrolling { get; set; }
		public XYDiagramPane DefaultPane { get; } = new XYDiagramPane();
		public List<XYDiagramPane> Panes { get; } = new List<XYDiagramPane>();
		public List<SecondaryAxisY> SecondaryAxesY { get; } = new List<SecondaryAxisY>();
	}

	public class CrosshairOptions
	{
		public string GroupHeaderPattern { get; set; }
		public bool ShowArgumentLabels { get; set; }
		public bool HighlightPoints { get; set; } = true;
		public bool ShowCrosshairLabels { get; set; } = true;
		public bool ShowGroupHeaders { get; set; } = true;
		public bool ShowOnlyInFocusedPane { get; set; } = true;
	}

	/// <summary>What is under a point of the chart: nothing is drawn, so nothing is hit.</summary>
	public class ChartHitInfo
	{
		public Series Series => null;
		public SeriesPoint SeriesPoint => null;
		public bool InSeries => false;
		public bool InLegend => false;
		public bool InSeriesLabel => false;
		public bool InAxis => false;
		public bool InChart => false;
		public AxisLabelItem AxisLabelItem => null;
	}
	public class AxisLabelItem { public object AxisValue { get; set; } }

	public class LegendItemCheckedEventArgs : EventArgs
	{
		/// <summary>The series whose legend item was checked.</summary>
		public Series CheckedElement { get; set; }
		public bool NewCheckState { get; set; }
	}
	public delegate void LegendItemCheckedEventHandler(object sender, LegendItemCheckedEventArgs e);

	/// <summary>The chart control: keeps what it is given, shows an empty area.</summary>
	public class ChartControl : Control, ISupportInitialize, XtraPrinting.IPrintable
	{
		public SeriesCollection Series { get; } = new SeriesCollection();
		public Series[] SeriesSerializable { get => Series.ToArray(); set { Series.Clear(); if (value != null) Series.AddRange(value); } }
		public Diagram Diagram { get; set; } = new XYDiagram();
		public Legend Legend { get; } = new Legend();
		public List<ChartTitle> Titles { get; } = new List<ChartTitle>();
		public CrosshairOptions CrosshairOptions { get; } = new CrosshairOptions();
		public ElementSelectionMode SelectionMode { get; set; }
		public object DataSource { get; set; }
		public bool RuntimeHitTesting { get; set; }
		public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
		/// <summary>
		/// Never raised here, because no legend is drawn to click. DevExpress raises it when a
		/// legend check box is toggled.
		/// </summary>
		public event LegendItemCheckedEventHandler LegendItemChecked;
		/// <summary>
		/// The point is ignored and the hit info is always empty. DevExpress reports the chart
		/// element under the point.
		/// </summary>
		public ChartHitInfo CalcHitInfo(Point point) => new ChartHitInfo();
		public ChartHitInfo CalcHitInfo(Point point, bool useFocusedPane) => new ChartHitInfo();
		/// <summary>
		/// Only repaints the empty control here; series are not bound to their data again, while
		/// DevExpress reloads data from the data source.
		/// </summary>
		public void RefreshData() => Invalidate();
		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.Charts.Native
{
	/// <summary>Kept for callers that name the charts' native namespace.</summary>
	public interface ISeries { }
}

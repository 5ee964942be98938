// Stand-in for the Zulu GIS ActiveX and its type libraries (not the vendor's code): map control, layers, elements, styles, contours; keeps values, draws nothing, opens no Zulu files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZuluLib;

namespace AxZuluOcx
{
	/// <summary>The map control: holds the map (layers, views) and the view centre/scale; draws nothing.</summary>
	public class AxMapCtrl : Control, ISupportInitialize
	{
		public Map Map { get; } = new Map();
		public double MapScale { get => Map.Views.Active.MapScale; set => Map.Views.Active.MapScale = value; }
		public double MapX { get; set; }
		public double MapY { get; set; }
		public string MapPath { get; set; } = "";
		public string MapName => System.IO.Path.GetFileNameWithoutExtension(MapPath ?? "");
		int currentId = -1;
		public int CurrentID { get => currentId; set { if (currentId != value) { currentId = value; CurIDChanged?.Invoke(this, EventArgs.Empty); } } }
		public int BorderStyle { get; set; }

		public void Redraw() => Invalidate();
		public void DrawInMapExtents() => DrawIn(Map.GetBoundsRectangle());
		public void DrawInContourExtents(Contour contour) => DrawIn(contour.Bounds());
		public void DrawInElementExtents(Layer layer, int elemId) { var e = layer.Elements.Find(elemId); if (e != null) DrawIn(e.Contour.Bounds()); }
		public void DrawInSelectionExtents(int layerIndex)
		{
			var layer = Map.Layers[layerIndex];
			var c = new Contour();
			foreach (var e in layer.Elements.All.Where(e => layer.Selection.Keys.Contains(e.Key)))
				for (int i = 0; i < e.Contour.NumTops; i++) c.AddPoint(e.Contour.GetX(i), e.Contour.GetY(i));
			if (c.NumTops > 0) DrawIn(c.Bounds());
		}
		void DrawIn(ZRectangle r) { MapX = (r.Xmin + r.Xmax) / 2; MapY = (r.Ymin + r.Ymax) / 2; Invalidate(); }

		/// <summary>
		/// BeginInit and EndInit do nothing in this stub; in an AxHost-based ActiveX wrapper,
		/// creating the hosted control waits until EndInit. Here every member can be used as soon
		/// as the constructor returns.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }

		// The control's events from the standard mouse and key events; map coordinates through the active view.
		T Args<T>(MouseEventArgs e) where T : _DMapCtlEvents_MouseEvent, new()
		{
			var t = new T { x = e.X, y = e.Y, state = (e.Button == MouseButtons.Left ? ZuluOcx.eMouseState.eLeftButton : e.Button == MouseButtons.Right ? ZuluOcx.eMouseState.eRightButton : 0) | (ModifierKeys.HasFlag(Keys.Control) ? ZuluOcx.eMouseState.eCtrlKey : 0) | (ModifierKeys.HasFlag(Keys.Shift) ? ZuluOcx.eMouseState.eShiftKey : 0) };
			Map.Views.Active.GetRealXY(e.X, e.Y, out t.realX, out t.realY);
			return t;
		}
		public AxMapCtrl()
		{
			MouseMove += (s, e) => OnMouseMove?.Invoke(this, Args<_DMapCtlEvents_OnMouseMoveEvent>(e));
			MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) OnMouseLeftDown?.Invoke(this, Args<_DMapCtlEvents_OnMouseLeftDownEvent>(e)); };
			MouseUp += (s, e) =>
			{
				if (e.Button == MouseButtons.Left) OnMouseLeftUp?.Invoke(this, Args<_DMapCtlEvents_OnMouseLeftUpEvent>(e));
				else if (e.Button == MouseButtons.Right) OnMouseRightUp?.Invoke(this, Args<_DMapCtlEvents_OnMouseRightUpEvent>(e));
			};
			MouseDoubleClick += (s, e) => { if (e.Button == MouseButtons.Left) OnMouseLeftDblClick?.Invoke(this, Args<_DMapCtlEvents_OnMouseLeftDblClickEvent>(e)); };
			KeyPress += (s, e) => OnKeyPress?.Invoke(this, new _DMapCtlEvents_OnKeyPressEvent { keyAscii = (short)e.KeyChar });
		}

		public new event _DMapCtlEvents_OnMouseMoveEventHandler OnMouseMove;
		public event _DMapCtlEvents_OnMouseLeftUpEventHandler OnMouseLeftUp;
		public event _DMapCtlEvents_OnMouseRightUpEventHandler OnMouseRightUp;
		public event _DMapCtlEvents_OnMouseLeftDownEventHandler OnMouseLeftDown;
		public new event _DMapCtlEvents_OnKeyPressEventHandler OnKeyPress;
		public event _DMapCtlEvents_OnMouseLeftDblClickEventHandler OnMouseLeftDblClick;
		public event EventHandler CurIDChanged;
	}

	public class _DMapCtlEvents_MouseEvent
	{
		public int x, y;
		public double realX, realY;
		public int state;
	}
	public class _DMapCtlEvents_OnMouseMoveEvent : _DMapCtlEvents_MouseEvent { }
	public class _DMapCtlEvents_OnMouseLeftUpEvent : _DMapCtlEvents_MouseEvent { }
	public class _DMapCtlEvents_OnMouseRightUpEvent : _DMapCtlEvents_MouseEvent { }
	public class _DMapCtlEvents_OnMouseLeftDownEvent : _DMapCtlEvents_MouseEvent { }
	public class _DMapCtlEvents_OnMouseLeftDblClickEvent : _DMapCtlEvents_MouseEvent { }
	public class _DMapCtlEvents_OnKeyPressEvent { public short keyAscii; }
	public delegate void _DMapCtlEvents_OnMouseMoveEventHandler(object sender, _DMapCtlEvents_OnMouseMoveEvent e);
	public delegate void _DMapCtlEvents_OnMouseLeftUpEventHandler(object sender, _DMapCtlEvents_OnMouseLeftUpEvent e);
	public delegate void _DMapCtlEvents_OnMouseRightUpEventHandler(object sender, _DMapCtlEvents_OnMouseRightUpEvent e);
	public delegate void _DMapCtlEvents_OnMouseLeftDownEventHandler(object sender, _DMapCtlEvents_OnMouseLeftDownEvent e);
	public delegate void _DMapCtlEvents_OnKeyPressEventHandler(object sender, _DMapCtlEvents_OnKeyPressEvent e);
	public delegate void _DMapCtlEvents_OnMouseLeftDblClickEventHandler(object sender, _DMapCtlEvents_OnMouseLeftDblClickEvent e);
}

namespace ZuluOcx
{
	/// <summary>Mouse/key state bits of the control's mouse events (the events carry them as an int).</summary>
	public static class eMouseState { public const int eNone = 0, eLeftButton = 1, eRightButton = 2, eShiftKey = 4, eCtrlKey = 8; }
}

namespace ZuluLib
{
	public enum eElemGraphType { eGraphTypePrimSquare }
	public enum eElemFill { eFillTransparent = 0, eFillMono = 1 }
	public enum eElemLine { eLineSolid = 0 }
	public enum eElemIndexCoordSys { eElemIndexCoordSysNone = -1 }
	public enum eContourType { zctSimple }
	public enum eMeasureType { eMeasureTypeCartesian }
	public enum eProjectionType { eProjPlan }
	public enum eLayerType { eMixedLayer, eRemoteLayer }
	public enum eTextAlign { eCenterLeft }

	public class Map
	{
		public Layers Layers { get; } = new Layers();
		public Views Views { get; } = new Views();
		public bool ContextMenuAvailable { get; set; } = true;
		public ZRectangle GetBoundsRectangle()
		{
			var c = new Contour();
			foreach (var e in Layers.List.SelectMany(l => l.Elements.All))
				for (int i = 0; i < e.Contour.NumTops; i++) c.AddPoint(e.Contour.GetX(i), e.Contour.GetY(i));
			return c.Bounds();
		}
		/// <summary>Nothing to write: the stand-in keeps its layers in memory only.</summary>
		public void Save() { }
	}

	public class Views { public IMapView Active { get; } = new MapView(); }

	public interface IMapView
	{
		double MapScale { get; set; }
		double GetRealX(int viewX);
		double GetRealY(int viewY);
		ZRectangle GetBoundsRectangle();
		CRS GetCRS();
		int GetRealXY(int screenX, int screenY, out double x, out double y);
	}

	/// <summary>A view whose screen and map coordinates are the same plane scaled by MapScale.</summary>
	public class MapView : IMapView
	{
		public double MapScale { get; set; } = 1;
		public double GetRealX(int viewX) => viewX / MapScale;
		public double GetRealY(int viewY) => viewY / MapScale;
		public ZRectangle GetBoundsRectangle() => new ZRectangle();
		public CRS GetCRS() => new CRS();
		public int GetRealXY(int screenX, int screenY, out double x, out double y) { x = GetRealX(screenX); y = GetRealY(screenY); return 0; }
	}

	/// <summary>Layers, indexed from 1 as in the control.</summary>
	public class Layers
	{
		internal readonly List<Layer> List = new List<Layer>();
		public int Count => List.Count;
		public Layer this[int index] => List[index - 1];
		public void Add(Layer layer) => List.Add(layer);
		public void Remove(Layer layer) => List.Remove(layer);
		public int AddInMemory(string userName) { List.Add(new Layer { Name = userName, UserName = userName, InMemory = true }); return List.Count; }
	}

	public class Layer
	{
		public string Name { get; set; } = "";
		public string UserName { get; set; } = "";
		public string BaseName { get; set; } = "";
		public bool Visible { get; set; } = true;
		public bool Active { get; set; }
		public bool InMemory { get; set; }
		public Elements Elements { get; } = new Elements();
		public Selection Selection { get; } = new Selection();
		public Symbols Symbols { get; } = new Symbols();
		CRS crs = new CRS();

		/// <summary>No Zulu layer file can be read here: the layer keeps its name and stays empty.</summary>
		public void Open(string name) { Name = name; UserName = System.IO.Path.GetFileNameWithoutExtension(name); }
		public int ElemIDByXY(double x, double y) => Elements.All.LastOrDefault(e => e.Contour.Bounds().Contains(x, y))?.Key ?? -1;
		public int DeleteElement(int elemId) => Elements.Remove(elemId) ? 1 : 0;
		public int AddContour(Contour region, ElemStyle style, int elemType, int elemMode) => Elements.Add(new Element { Contour = region, ElemStyle = style });
		public int AddText(double x, double y, string text, ElemStyle style) => Elements.Add(new Element { Contour = Contour.Point(x, y), ElemStyle = style, ElemText = text });
		public int AddSimpleSymbol(double x, double y, double angle, int symbolId, int symbolSize, int scalable) => Elements.Add(new Element { Contour = Contour.Point(x, y) });
		public int AddElementEx(Element elem, int elemId, int flags) => Elements.Add(elem.Copy());
		public int AddEnumElement(IZEnumElements elems, int elemId, int flags) { var e = elems.Current; return e == null ? -1 : Elements.Add(e.Copy()); }
		public IZEnumElements EnumElements() => new IZEnumElements(Elements.All.ToList());
		public bool SetElemStyle(object elems, ElemStyle style, eElemGraphType graphType)
		{
			foreach (var key in ((System.Collections.IEnumerable)elems).Cast<object>().Select(Convert.ToInt32))
			{
				var e = Elements.Find(key);
				if (e != null) e.ElemStyle = style;
			}
			return true;
		}
		public CRS GetCRS() => crs;
		public int SetCRS(CRS inCRS) { crs = inCRS; return 0; }
		public bool StartSequentialWriteMode() => true;
		public bool FinishSequentialWriteMode() => true;
		/// <summary>No network model is kept: the recalculated set is empty.</summary>
		public ElementKeys NetWorkRecalc() => new ElementKeys();
	}

	/// <summary>The elements of a layer; also walks them (MoveFirst/MoveNext/IsEOF) as the control's collection does.</summary>
	public class Elements : IZEnumElements
	{
		readonly SortedDictionary<int, Element> items = new SortedDictionary<int, Element>();
		int nextKey = 1;
		public Elements() : base(null) { }
		internal IEnumerable<Element> All => items.Values;
		protected override IList<Element> Source => items.Values.ToList();
		public int Count => items.Count;
		public Element FirstItem => items.Values.FirstOrDefault();
		public Element this[int key] => items[key];
		public Element GetElement(int key) => Find(key);
		internal Element Find(int key) => items.TryGetValue(key, out var e) ? e : null;
		internal int Add(Element e) { e.Key = nextKey++; items[e.Key] = e; return e.Key; }
		internal bool Remove(int key) => items.Remove(key);
	}

	public class IZEnumElements
	{
		readonly IList<Element> list;
		int position;
		public IZEnumElements(IList<Element> list) { this.list = list; }
		protected virtual IList<Element> Source => list;
		internal Element Current => position < Source.Count ? Source[position] : null;
		public void MoveFirst() => position = 0;
		public void MoveNext() => position++;
		public bool IsEOF() => position >= Source.Count;
		public int ElemID => Current?.Key ?? -1;
	}

	public class Selection
	{
		internal readonly List<int> Keys = new List<int>();
		public ElementKeys ElementKeys => new ElementKeys(Keys);
		public void Clear() => Keys.Clear();
		public void AddElem(int elemId) { if (!Keys.Contains(elemId)) Keys.Add(elemId); }
	}

	public class ElementKeys
	{
		readonly List<int> keys;
		public ElementKeys() : this(new List<int>()) { }
		internal ElementKeys(List<int> keys) { this.keys = keys; }
		/// <summary>1-based position of the key, 0 when absent.</summary>
		public int Find(int key) => keys.IndexOf(key) + 1;
	}

	public class ElementModes
	{
		readonly List<ElementMode> list;
		internal ElementModes(List<ElementMode> list) { this.list = list; }
		public int Count => list.Count;
		public ElementMode this[int index] => list[index - 1];
	}
	public class ElementType { public string Name { get; set; } = ""; public ElementModes Modes { get; } = new ElementModes(new List<ElementMode>()); }
	public class ElementMode { public string Name { get; set; } = ""; public ElementType ObjectType { get; set; } }

	public class Element
	{
		public int Key { get; set; }
		public ElementType Type => mode?.ObjectType;
		public string ElemText { get; set; } = "";
		public ElemStyle ElemStyle { get; set; } = new ElemStyle();
		public Contour Contour { get; set; } = new Contour();
		ElementMode mode;
		public double Area => CalcArea(null, eMeasureType.eMeasureTypeCartesian);
		public ZPoint GetCenter() { var r = Contour.Bounds(); var p = new ZPoint(); p.SetPoint((r.Xmin + r.Xmax) / 2, (r.Ymin + r.Ymax) / 2); return p; }
		public void GetXY(out double x, out double y) { var p = GetCenter(); x = p.X; y = p.Y; }
		public void MoveToXY(double x, double y, bool a = false, bool b = false)
		{
			var c = GetCenter();
			var moved = new Contour();
			for (int i = 0; i < Contour.NumTops; i++) moved.AddPoint(Contour.GetX(i) + x - c.X, Contour.GetY(i) + y - c.Y);
			Contour = moved;
		}
		public void SetContour(Contour contour) => Contour = contour;
		/// <summary>Shoelace area of the contour in its own plane coordinates.</summary>
		public double CalcArea(CRS crs, eMeasureType type)
		{
			double s = 0;
			for (int i = 0, n = Contour.NumTops; i < n; i++)
				s += Contour.GetX(i) * Contour.GetY((i + 1) % n) - Contour.GetX((i + 1) % n) * Contour.GetY(i);
			return Math.Abs(s) / 2;
		}
		public ElementMode get_Mode() => mode;
		public void set_Mode(string name) => mode = new ElementMode { Name = name, ObjectType = mode?.ObjectType };
		internal Element Copy() => new Element { ElemText = ElemText, ElemStyle = ElemStyle, Contour = Contour, mode = mode };
	}

	public static class ElementExtensions
	{
		/// <summary>The accessor form of Element.Type, as the control's interop exposes it.</summary>
		public static ElementType get_Type(this Element element) => element.Type;
	}

	public class ElemStyle
	{
		public int BorderColor { get; set; }
		public int BorderStyle { get; set; }
		public int BorderWidth { get; set; }
		public int FillStyle { get; set; }
		public int FontColor { get; set; }
		public int LineStyle { get; set; }
		public int PatColor { get; set; }
		public int TextAlignment { get; set; }
		public double TextHeight { get; set; }
		public int Transparency { get; set; }
	}

	public class Contour
	{
		readonly List<double> xs = new List<double>(), ys = new List<double>();
		public int NumTops => xs.Count;
		public void AddPoint(double x, double y) { xs.Add(x); ys.Add(y); }
		/// <summary>Inserts before vertex number topNum (1-based), i.e. on the edge that ends there.</summary>
		public void InsertPoint(double x, double y, int topNum) { var i = Math.Max(0, Math.Min(xs.Count, topNum - 1)); xs.Insert(i, x); ys.Insert(i, y); }
		public double GetX(int index) => xs[index];
		public double GetY(int index) => ys[index];
		internal static Contour Point(double x, double y) { var c = new Contour(); c.AddPoint(x, y); return c; }
		internal ZRectangle Bounds()
		{
			var r = new ZRectangle();
			if (NumTops > 0) r.SetRectangle(xs.Min(), ys.Min(), xs.Max(), ys.Max());
			return r;
		}
	}

	// The control's creatable classes under their coclass names.
	public class ContourClass : Contour { }
	public class CRSClass : CRS { }
	public class ZPointClass : ZPoint { }
	public class ElemStyleClass : ElemStyle { }
	public class ZRectangleClass : ZRectangle { }

	public class Symbol
	{
		public string Name { get; set; } = "";
		public List<Contour> Contours { get; } = new List<Contour>();
		public void AddContour(Contour contour, ElemStyle style, int a, int b) => Contours.Add(contour);
	}

	public class Symbols
	{
		readonly List<Symbol> list = new List<Symbol>();
		public int AddItem(Symbol symbol) { list.Add(symbol); return list.Count; }
	}

	/// <summary>Coordinate system: the stand-in keeps one plane, so conversions keep the coordinates.</summary>
	public class CRS
	{
		public eProjectionType ProjectionType { get; set; } = eProjectionType.eProjPlan;
		public void ConvertPoint(double x, double y, CRS target, out double outX, out double outY) { outX = x; outY = y; }
		public Contour ConvertContour(Contour contour, CRS target, eContourType type) => contour;
	}

	public class ZRectangle
	{
		public double Xmin { get; set; }
		public double Ymin { get; set; }
		public double Xmax { get; set; }
		public double Ymax { get; set; }
		public void SetRectangle(double xmin, double ymin, double xmax, double ymax) { Xmin = xmin; Ymin = ymin; Xmax = xmax; Ymax = ymax; }
		internal bool Contains(double x, double y) => x >= Xmin && x <= Xmax && y >= Ymin && y <= Ymax;
	}

	public class ZPoint
	{
		public double X { get; set; }
		public double Y { get; set; }
		public void SetPoint(double x, double y) { X = x; Y = y; }
	}

	/// <summary>Layer files: none can be made here, so creation fails and nothing is found.</summary>
	public class ZuluTools
	{
		public bool LayerEmpty(string name) => true;
		public void LayerDelete(string name) { }
		public bool LayerCreate(string fileName, string userName, eLayerType type) => false;
	}
}

namespace ZB
{
	public enum zbNameType { zbShortName, zbFullName, zbUserName, zbNickName, zbModelName }

	public interface IZbFieldInfo { string Name { get; set; } }

	public interface IZbDataset
	{
		int FieldCount { get; }
		int GetFieldIndexByName(zbNameType nameType, string name);
		string this[int index] { get; set; }
		bool Eof { get; }
		bool MoveFirst();
		bool MoveNext();
		string get_FieldDisplayValue(int index);
		IZbFieldInfo GetFieldInfo(int index);
	}

	public interface IZbQueryInfo
	{
		string Name { get; }
		bool QueryByExample(object queryStrings, object fields, ref int queryResult, ref IZbDataset dataSet);
	}

	public class ZbQueries
	{
		readonly List<IZbQueryInfo> list = new List<IZbQueryInfo>();
		public short Count => (short)list.Count;
		public IZbQueryInfo this[short index] => list[index];
		public int GetIndexByName(zbNameType nameType, string name) => list.FindIndex(q => q.Name == name);
	}

	/// <summary>The Zulu database engine: no such database can be opened here.</summary>
	public class ZbDatabase
	{
		public ZbQueries Queries { get; } = new ZbQueries();
		public bool Open(string name) => false;
		public void Close(bool save) { }
	}
}

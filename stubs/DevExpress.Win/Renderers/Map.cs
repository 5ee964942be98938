// Stand-in for DevExpress WinForms (not the vendor's code): map control, a renderer: keeps its layers, providers and items and draws an empty control; tile and search services are not reached.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Map
{
	/// <summary>A point in map coordinates.</summary>
	public abstract class CoordPoint
	{
		protected CoordPoint(double x, double y) { XCoord = x; YCoord = y; }
		public double XCoord { get; set; }
		public double YCoord { get; set; }
		public double GetX() => XCoord;
		public double GetY() => YCoord;
	}
}

namespace DevExpress.XtraMap
{
	using DevExpress.Map;

	/// <summary>A geographic point (latitude, longitude).</summary>
	public class GeoPoint : CoordPoint
	{
		public GeoPoint() : base(0, 0) { }
		public GeoPoint(double latitude, double longitude) : base(longitude, latitude) { }
		public double Latitude { get => YCoord; set => YCoord = value; }
		public double Longitude { get => XCoord; set => XCoord = value; }
		public override string ToString() => $"{Latitude}, {Longitude}";
	}

	public enum ElementSelectionMode { None, Single, Multiple, Extended }

	// ---- items ----
	public class MapItemAttribute
	{
		public string Name { get; set; }
		public object Value { get; set; }
		public Type Type { get; set; }
	}

	public class MapItemAttributeCollection : List<MapItemAttribute>
	{
		public MapItemAttribute this[string name] => Find(a => a.Name == name);
		public void Add(string name, object value) => Add(new MapItemAttribute { Name = name, Value = value });
	}

	public abstract class MapItem
	{
		public object Tag { get; set; }
		public bool Visible { get; set; } = true;
		public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();
		public Color Fill { get; set; }
		public Color Stroke { get; set; }
		public int StrokeWidth { get; set; }
		public IList<MapItem> ClusteredItems { get; set; } = new List<MapItem>();
	}

	public class MapPointer : MapItem
	{
		public CoordPoint Location { get; set; } = new GeoPoint();
		public string Text { get; set; }
		public Image Image { get; set; }
		public int ImageIndex { get; set; } = -1;
		public Color TextColor { get; set; }
		public Font Font { get; set; }
		public int SelectedStrokeWidth { get; set; }
	}
	public class MapPushpin : MapPointer { }
	public class MapCallout : MapPointer { }

	public class MapDot : MapItem
	{
		public CoordPoint Location { get; set; } = new GeoPoint();
		public double Size { get; set; } = 5;
		public int SelectedStrokeWidth { get; set; }
		public MapItemTitleOptions TitleOptions { get; set; } = new MapItemTitleOptions();
	}
	public class MapItemTitleOptions
	{
		public string Pattern { get; set; }
		public Color TextColor { get; set; }
		public Font Font { get; set; }
		public Utils.DefaultBoolean Visibility { get; set; }
	}

	public class MapItemCollection : List<MapItem>
	{
		public void AddRange(MapItem[] items) => base.AddRange(items);
		public void BeginUpdate() { }
		public void EndUpdate() { }
	}

	/// <summary>The items of a vector layer.</summary>
	public class MapDataAdapterBase
	{
		public DistanceBasedClusterer Clusterer { get; set; }
		public MapItemCollection Items { get; } = new MapItemCollection();
	}

	public class MapItemStorage : MapDataAdapterBase { }


	// ---- clustering ----
	public interface IClusterItemFactory
	{
		MapItem CreateClusterItem(IList<MapItem> objects);
		void CustomizeCluster(MapItem cluster);
	}

	public class DistanceBasedClusterer
	{
		public int StepInPixels { get; set; } = 50;
		public int ItemMinSize { get; set; }
		public bool DisplayNonClusteredItems { get; set; }
		public IClusterItemFactory ClusterItemFactory { get; set; }
		public void SetClusterItemFactory(IClusterItemFactory factory) => ClusterItemFactory = factory;
	}

	// ---- providers ----
	public class MapDataProviderBase { }

	public class WebRequestEventArgs : EventArgs
	{
		public Uri Uri { get; set; }
		public string Referer { get; set; }
		public string UserAgent { get; set; }
		public System.Net.ICredentials Credentials { get; set; }
	}

	public class CacheOptions
	{
		public string DiskFolder { get; set; }
		public TimeSpan DiskExpireTime { get; set; }
		public int DiskLimit { get; set; }
		public int MemoryLimit { get; set; }
	}
	public class MapWebRequestEventArgs : WebRequestEventArgs { }
	public delegate void MapWebRequestEventHandler(object sender, MapWebRequestEventArgs e);

	public class OpenStreetMapDataProvider : MapDataProviderBase
	{
		public OpenStreetMapKind Kind { get; set; }
		public CacheOptions CacheOptions { get; } = new CacheOptions();
		/// <summary>
		/// In this stub the providers' WebRequest events are never raised, since no tile requests
		/// are made. DevExpress raises them before its requests to the tile server.
		/// </summary>
		public event MapWebRequestEventHandler WebRequest;
	}
	public enum OpenStreetMapKind { Basic, CycleMap, Hot, GrayScale, Transport, SeaMarks, HikingRoutes, CyclingRoutes, PublicTransport }

	public class BingMapDataProvider : MapDataProviderBase
	{
		public string BingKey { get; set; }
		public BingMapKind Kind { get; set; }
		public CacheOptions CacheOptions { get; } = new CacheOptions();
		public event MapWebRequestEventHandler WebRequest;
	}
	public enum BingMapKind { Area, Road, Hybrid }

	public class CapabilitiesRespondedEventArgs : EventArgs
	{
		public CapabilitiesRespondedEventArgs(IList<WmsLayer> layers) { Layers = layers; }
		public IList<WmsLayer> Layers { get; }
	}

	public class WmsLayerInfo
	{
		public string Name { get; set; }
		public GeoPoint LeftTop { get; set; } = new GeoPoint();
		public GeoPoint RightBottom { get; set; } = new GeoPoint();
	}

	public class WmsDataProvider : MapDataProviderBase
	{
		public string ServerUri { get; set; }
		public string ActiveLayerName { get; set; }
		public WmsLayerInfo ActiveLayer { get; set; }
		public event EventHandler<CapabilitiesRespondedEventArgs> ResponseCapabilities;
		public event MapWebRequestEventHandler WebRequest;
	}

	// ---- search ----
	public class LocationInformation
	{
		public LocationInformation() { }
		public LocationInformation(GeoPoint location, string entityType, string displayName, AddressBase address) { Location = location; EntityType = entityType; DisplayName = displayName; Address = address; }
		public GeoPoint Location { get; set; }
		public string EntityType { get; set; }
		public string DisplayName { get; set; }
		public AddressBase Address { get; set; }
	}
	public class AddressBase { }

	public class RequestCompletedEventArgs : AsyncCompletedEventArgs
	{
		public RequestCompletedEventArgs(MapItem[] items, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { Items = items; }
		public MapItem[] Items { get; }
	}

	public class SearchRequestResult
	{
		public SearchRequestResult(IList<LocationInformation> locations) { SearchResults = locations; }
		public IList<LocationInformation> SearchResults { get; }
		public RequestResultCode ResultCode => SearchResults.Count > 0 ? RequestResultCode.Success : RequestResultCode.BadRequest;
	}
	public enum RequestResultCode { Success, BadRequest, ServerError, Timeout }

	public class SearchCompletedEventArgs : AsyncCompletedEventArgs
	{
		public SearchCompletedEventArgs(SearchRequestResult result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { RequestResult = result; }
		public SearchRequestResult RequestResult { get; }
	}
	public delegate void SearchCompletedEventHandler(object sender, SearchCompletedEventArgs e);

	public interface IInformationData
	{
		event EventHandler<RequestCompletedEventArgs> OnDataResponse;
	}
	public interface ISearchPanelRequestSender { }

	public abstract class InformationDataProviderBase
	{
		IInformationData data;
		public IInformationData Data => data ??= CreateData();
		protected abstract IInformationData CreateData();
	}

	public class SearchOptions { public int ResultsCount { get; set; } = 5; }

	/// <summary>Address search: no search service is reached here, so a search ends with an error.</summary>
	public class OsmSearchDataProvider : InformationDataProviderBase
	{
		protected override IInformationData CreateData() => new SearchData();
		class SearchData : IInformationData { public event EventHandler<RequestCompletedEventArgs> OnDataResponse; }
		public int ResultsCount { get => SearchOptions.ResultsCount; set => SearchOptions.ResultsCount = value; }
		public SearchOptions SearchOptions { get; } = new SearchOptions();
		public bool GenerateLayerItems { get; set; } = true;
		public event SearchCompletedEventHandler SearchCompleted;
		public void Search(string keyword)
		{
			// The DevExpress provider queries a search service asynchronously. This stub instead
			// raises SearchCompleted at once on the calling thread, with an empty result list and
			// a NotSupportedException as Error. With no handler attached, nothing happens.
			SearchCompleted?.Invoke(this, new SearchCompletedEventArgs(new SearchRequestResult(new List<LocationInformation>()),
				new NotSupportedException("No address search service is available."), false, keyword));
		}
	}
	public class BingSearchDataProvider : OsmSearchDataProvider
	{
		public string BingKey { get; set; }
	}

	// ---- layers ----
	public abstract class LayerBase
	{
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public MapControl Map { get; internal set; }
		public MapDataAdapterBase Data { get; set; }
	}

	public class ImageLayer : LayerBase
	{
		public MapDataProviderBase DataProvider { get; set; }
	}
	public class WmsLayer : ImageLayer { }

	public class MapItemsLayerBase : LayerBase
	{
		public ElementSelectionMode SelectionMode { get; set; }
		public List<object> SelectedItems { get; } = new List<object>();
		public event ViewportChangedEventHandler ViewportChanged;
	}

	public class VectorItemsLayer : MapItemsLayerBase
	{
		public DistanceBasedClusterer Clusterer { get; set; }
	}

	public class InformationLayer : MapItemsLayerBase
	{
		public InformationDataProviderBase DataProvider { get; set; }
	}

	public class LayerCollection : List<LayerBase>
	{
		readonly MapControl owner;
		internal LayerCollection(MapControl owner) { this.owner = owner; }
		public new void Add(LayerBase layer) { base.Add(layer); layer.Map = owner; }
		public void AddRange(LayerBase[] layers) { foreach (var l in layers) Add(l); }
		public LayerBase this[string name] => Find(l => l.Name == name);
	}

	// ---- control ----
	public class NavigationPanelOptions
	{
		public bool Visible { get; set; } = true;
		public int Height { get; set; }
		public bool ShowScrollButtons { get; set; } = true;
		public string XCoordinatePattern { get; set; }
		public string YCoordinatePattern { get; set; }
	}

	public class MapHitInfo
	{
		public MapItem HitObject { get; internal set; }
		public bool InMapDot => HitObject is MapDot;
		public bool InMapPushpin => HitObject is MapPushpin;
		public MapDot MapDot => HitObject as MapDot;
		public MapPushpin MapPushpin => HitObject as MapPushpin;
	}

	public class MapSelectionEventArgs : EventArgs
	{
		public MapSelectionEventArgs(IList<object> selection) { Selection = selection; }
		public IList<object> Selection { get; }
	}
	public class MapSelectionChangedEventArgs : MapSelectionEventArgs
	{
		public MapSelectionChangedEventArgs(IList<object> selection) : base(selection) { }
	}
	public delegate void MapSelectionChangedEventHandler(object sender, MapSelectionChangedEventArgs e);

	public class ViewportChangedEventArgs : EventArgs
	{
		public GeoPoint TopLeft { get; set; }
		public GeoPoint BottomRight { get; set; }
		public double ZoomLevel { get; set; }
	}
	public delegate void ViewportChangedEventHandler(object sender, ViewportChangedEventArgs e);

	/// <summary>The map control: keeps layers, centre and zoom; nothing is drawn.</summary>
	public class MapControl : Control, ISupportInitialize
	{
		double zoomLevel = 1;
		public MapControl() { Layers = new LayerCollection(this); }
		public LayerCollection Layers { get; }
		public GeoPoint CenterPoint { get; set; } = new GeoPoint();
		public double ZoomLevel
		{
			get => zoomLevel;
			set { zoomLevel = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, value)); ViewportChanged?.Invoke(this, new ViewportChangedEventArgs { ZoomLevel = zoomLevel }); }
		}
		public double MinZoomLevel { get; set; } = 1;
		public double MaxZoomLevel { get; set; } = 20;
		public bool EnableScrolling { get; set; } = true;
		public bool EnableAnimation { get; set; } = true;
		public bool EnableRotation { get; set; } = true;
		public NavigationPanelOptions NavigationPanelOptions { get; } = new NavigationPanelOptions();
		public ElementSelectionMode SelectionMode { get; set; }
		public Utils.ToolTipController ToolTipController { get; set; }
		public object ImageList { get; set; }
		public event MapSelectionChangedEventHandler SelectionChanged;
		public event ViewportChangedEventHandler ViewportChanged;

		/// <summary>
		/// In this stub the hit info never holds an item: HitObject stays null, so InMapDot and
		/// InMapPushpin are false. DevExpress instead reports the map item under the point.
		/// </summary>
		public MapHitInfo CalcHitInfo(Point point) => new MapHitInfo();
		/// <summary>The map point under a screen point of the control, on a plain latitude/longitude grid around the centre.</summary>
		public CoordPoint ScreenPointToCoordPoint(Point point)
		{
			// DevExpress converts through the map's projection. This stub maps pixels linearly
			// instead: 360 degrees over 256·2^zoom pixels, measured from the control's centre. At
			// zoom 1 that is 360/512 ≈ 0.703 degrees per pixel, so a point 10 px right of centre
			// lies about 7.03 degrees east of CenterPoint.
			double degreesPerPixel = 360.0 / (256 * Math.Pow(2, zoomLevel));
			return new GeoPoint(CenterPoint.Latitude - (point.Y - Height / 2.0) * degreesPerPixel, CenterPoint.Longitude + (point.X - Width / 2.0) * degreesPerPixel);
		}
		public void ZoomToRegion(GeoPoint topLeft, GeoPoint bottomRight, double margin)
		{
			// This stub only recentres on the midpoint of the two corners and leaves the zoom
			// level unchanged, ignoring margin. DevExpress also zooms so that the region fits the
			// control.
			CenterPoint = new GeoPoint((topLeft.Latitude + bottomRight.Latitude) / 2, (topLeft.Longitude + bottomRight.Longitude) / 2);
		}
		public new void Refresh() => Invalidate();
		public void BeginInit() { }
		public void EndInit() { }
	}
}


/*
 * Opens a Bing-backed map on the inherited map control. OpenMap clears the inherited item and
 * selection collections, adds a hybrid Bing imagery layer with disk and memory caching, and adds a
 * Bing search layer, then marks the map open and raises OpenMapComplete. Connection settings live
 * in ConnectParams, which is round-tripped as a string through XmlConnectParams. They must be set
 * before OpenMap, which copies the key and cache settings into the providers.
 */
using System;
using DevExpress.XtraMap;
using ObvaTo.Data;
using DevExpress.Utils;
using System.Net;
using System.Windows.Forms;
using DevExpress.Xpo;

namespace ObvaTo.Map
{
    //BingMap
    public class BingMap : OpenStreetMap, IMap
    {
        BingConnectParams ConnectParams = new BingConnectParams();
        /// <summary>
        /// Setting this replaces ConnectParams with whatever Parse returns; OpenMap refuses to open
        /// if that result is null.
        /// </summary>
        public override string XmlConnectParams
        {
            get => ConnectParams.ToString();
            set => ConnectParams = BingConnectParams.Parse(value);
        }

        public event EventHandler OpenMapComplete;

        public BingMap(UnitOfWork Session)
            : base(Session)
        {
        }

        InformationLayer GeocodeLayer => (InformationLayer)mapControl.Layers["GeocodeLayer"];

        public bool OpenMap()
        {
            if (ConnectParams == null)
                return false;

            // These are emptied before the new layers are added, so nothing from an earlier open
            // remains in them.
            selectedItemsOfNodes.Clear();
            selectedItemsOfMeasureSchemes.Clear();

            mapItemsOfNodes.Clear();
            mapItemsOfMeasureSchemes.Clear();
            mapItems.Clear();

            ImageLayer imageLayer = new ImageLayer();
            BingMapDataProvider bingProvider = new BingMapDataProvider();
            bingProvider.Kind = BingMapKind.Hybrid;
            bingProvider.BingKey = ConnectParams.bingKey;

            bingProvider.WebRequest += BingMapDataProvider_WebRequest;

            imageLayer.DataProvider = bingProvider;

            bingProvider.CacheOptions.DiskFolder = VspGlobal.GetPath(VspPathEnum.BingCache, VspPathStoreEnum.Common);
            // The value is in days only: a DiskExpireTimeDays of 7 gives a seven-day TimeSpan for
            // cached tiles.
            bingProvider.CacheOptions.DiskExpireTime = new TimeSpan(ConnectParams.DiskExpireTimeDays, 0, 0, 0);
            bingProvider.CacheOptions.MemoryLimit = ConnectParams.MemoryLimit;
            bingProvider.CacheOptions.DiskLimit = ConnectParams.DiskLimit;
            mapControl.Layers.Add(imageLayer);

            BingSearchDataProvider bingSearchProvider = new BingSearchDataProvider() { GenerateLayerItems = true };
            bingSearchProvider.SearchOptions.ResultsCount = 5;
            bingSearchProvider.BingKey = ConnectParams.bingKey;

            InformationLayer searchLayer = new InformationLayer() { Name = "SearchLayer" };
            mapControl.Layers.Add(searchLayer);
            searchLayer.DataProvider = bingSearchProvider;

            mapControl.EnableAnimation = false;
            mapControl.SelectionMode = ElementSelectionMode.Multiple;

            FMapState = MapState.Open;

            OpenMapComplete?.Invoke(this, new EventArgs());
            return true;
        }

        /// <summary>
        /// Runs on each provider web request and reads ConnectParams at that moment, so a later
        /// XmlConnectParams change alters Referer and UserAgent but not the key already copied into
        /// the providers.
        /// </summary>
        private void BingMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
        {
            e.Referer = ConnectParams.Referer;
            e.UserAgent = ConnectParams.UserAgent;
        }


    }
}

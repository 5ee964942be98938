using System;
using DevExpress.Xpo;
using DevExpress.XtraMap;
using ObvaTo.Data;

namespace ObvaTo.Map
{
    /// <summary>
    /// OpenStreetMap base that draws its content from a WMS server rather than from OSM tiles. Its
    /// connection settings come in through XmlConnectParams.
    /// </summary>
    public class WmsMap : OpenStreetMap, IMap
    {

        public event EventHandler OpenMapComplete;

        public WmsMap(UnitOfWork Session) : base(Session)
        {
            // Rotation is switched off for this map, because the WMS layer is placed only by zoom
            // and extent.
            mapControl.EnableRotation = false;
        }

        public override string XmlConnectParams
        {
            set
            {
                // The saved XML is parsed into connection parameters, and the getter writes them
                // back to the same form. OpenMap returns false if ConnectParams is null.
                ConnectParams = ObvaTo.Data.WmsConnectParams.Parse(value);
            }
            get
            {
                return ConnectParams.ToString();
            }
        }

        ObvaTo.Data.WmsConnectParams ConnectParams = new ObvaTo.Data.WmsConnectParams();

        /// <summary>
        /// Clears every cached and selected node and scheme item before adding a new image layer,
        /// so that no entries are left over from an earlier map. A layer is added on each call.
        /// </summary>
        public bool OpenMap()
        {
            // Without connection parameters the map is left as it is, and OpenMapComplete is not
            // raised.
            if (ConnectParams == null) return false;

            selectedItemsOfNodes.Clear();
            selectedItemsOfMeasureSchemes.Clear();
            mapItemsOfNodes.Clear();
            mapItemsOfMeasureSchemes.Clear();
            mapItems.Clear();

            ImageLayer imageLayer = new ImageLayer();
            /// Создается дата провайдер - объект, обеспечивающий клиент данными для отображения на карте.
            provider = new WmsDataProvider();
            imageLayer.DataProvider = provider;
            /// Проиницилизированный дата провайдер добавляется нему в качестве слоя.
            mapControl.Layers.Add(imageLayer);

            /// Задаем url wms-сервера
            provider.ServerUri = ConnectParams.ServerUri;

            /// Добавляем запрос возможностей сервера
            provider.WebRequest += OnWebRequest;
            /// Добавляем получение возможностей сервера
            provider.ResponseCapabilities += OnResponseCapabalities;


            // The state is set and OpenMapComplete is raised at once, without waiting for the
            // capabilities reply. The WMS layer may therefore appear later, through
            // OnResponseCapabalities.
            mapControl.EnableAnimation = false;
            mapControl.SelectionMode = ElementSelectionMode.Single;

            FMapState = MapState.Open;

            OpenMapComplete?.Invoke(this, new EventArgs());

            return true;
        }

        void OnWebRequest(object sender, MapWebRequestEventArgs e)
        {
            // Credentials are attached only when a user name is set. Otherwise the request goes
            // out anonymously.
            if (!StringHelper.IsNullOrWhiteSpace(ConnectParams.User))
            {
                // Если необходима авторизация на сервере, указать логин и пароль пользователя
                e.Credentials = new System.Net.NetworkCredential(ConnectParams.User, ConnectParams.Password);
            }
            // Указать значение, идентифицирующее сервер
            e.UserAgent = "mapclient.example";
        }

        /// <summary>
        /// Makes the layer named in ConnectParams.Layer active and zooms to it. If the server does
        /// not offer that name, no layer is activated and the view stays where it is.
        /// </summary>
        void OnResponseCapabalities(object sender, CapabilitiesRespondedEventArgs e)
        {
            WmsLayer layer;
            // Из перечня слоев, предоставляемых сервером, выбираем нужный
            if (VspCommonHelper.FindFirst(e.Layers, it => it.Name == ConnectParams.Layer, out layer))
            {
                ((WmsDataProvider)sender).ActiveLayerName = layer.Name;
                // предполагается, что координатная проекция WMS-ресурса совместима с OSM,
                // поэтому для размещения нового слоя в области просмотра карты используется вспомогательный метод ZoomToArea
                ZoomToArea();
            }
        }

        WmsDataProvider provider;

        /// <summary>
        /// Zooms to the bounds of the active WMS layer once the server has answered. Before that it
        /// falls back to the base extents.
        /// </summary>
        public override void ZoomToMapExtents()
        {
            if (provider != null && provider.ActiveLayer != null)
            {
                mapControl.ZoomToRegion(provider.ActiveLayer.LeftTop, provider.ActiveLayer.RightBottom, 0);
            }
            else
                base.ZoomToMapExtents();
        }
    }
}

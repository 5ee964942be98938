/*
 * Shows nodes and measure schemes as dots on a DevExpress map control over OpenStreetMap tiles,
 * behind the IMap interface. OpenMap adds the tile and search layers. InitWork then builds one
 * vector layer per DbMapLevel of ItemMap, wires the mouse, key and selection handlers, and starts
 * a one-second blink timer. Each marker is stored in an Id-keyed dictionary and in mapItems, which
 * is keyed by string ID and holds the blink flag and alarm level that SetObjectColor writes and
 * timer_Elapsed reads. Selection changes fill the selected-item dictionaries that the mouse
 * handlers and MoveMapObject read. In view mode, distance-based clustering is switched on and off
 * by zoom level and by ClusterItem.
 */
using DevExpress.Map;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraMap;
using DevExpress.XtraTreeList.Columns;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Map.OpenStreet;
using ObvaTo.Services;

namespace ObvaTo.Map
{
    /// <summary>
    /// Keeps an ordered list of work layers, one per DbMapLevel, on top of a MapControl, and Level
    /// picks the current one. Markers are found through the dictionaries declared below, so adding
    /// or removing a dot must update both the layer's item collection and the matching dictionary
    /// entries.
    /// </summary>
    public class OpenStreetMap : IMap
    {
        /// <summary>
        /// Edit mode draws markers grey, pauses blinking in timer_Elapsed and has Redraw drop
        /// clusterers. View mode colours markers by alarm level and allows clustering.
        /// </summary>
        protected MapMode FMapMode;

        protected MapState FMapState;
        protected Color FTextColor;
        protected double FTextSize;


        internal DevExpress.XtraMap.MapControl mapControl;
        private UnitOfWork session;
        /// <summary>
        /// Created in InitWork with AutoReset off, so each Elapsed handler must call Start again or
        /// the blinking stops after one tick.
        /// </summary>
        protected System.Timers.Timer timer;
        // моргание
        private bool blink = false; // моргание иконки

        public DevExpressMapOperation MapOperation;


        /// <summary>
        /// Vector layers created by this class, keyed by layer name. Dictionary.Add throws if the
        /// same name is added twice.
        /// </summary>
        Dictionary<string, VectorItemsLayer> Layers = new Dictionary<string, VectorItemsLayer>();
        /// <summary>
        /// String ID to marker data. AddPaintObject uses the caller's ID, while AddUzl builds the
        /// key from the layer name and the object Id. Several IDs may point at the same MapDot.
        /// </summary>
        internal Dictionary<string, ItemsData> mapItems = new Dictionary<string, ItemsData>();


        private MapObjectParams FMapObjectParams = new MapObjectParams();
        private OpenStreetConnectParams ConnectParams = new OpenStreetConnectParams();

        WorkLayers<OpenStreet.WorkLayer> WorkLayers = new WorkLayers<OpenStreet.WorkLayer>();


        /// <summary>
        /// DbNode.Id to its dot. Reverse lookups from a dot to its Id scan the values with
        /// ContainsValue and Where, so they cost time in proportion to the number of markers.
        /// </summary>
        internal Dictionary<int, MapDot> mapItemsOfNodes = new Dictionary<int, MapDot>();
        internal Dictionary<int, MapDot> mapItemsOfMeasureSchemes = new Dictionary<int, MapDot>();
        /// <summary>
        /// Rebuilt from scratch on every selection change, and cleared when Level changes or the
        /// map is closed or reopened.
        /// </summary>
        internal Dictionary<int, MapDot> selectedItemsOfNodes = new Dictionary<int, MapDot>();
        internal Dictionary<int, MapDot> selectedItemsOfMeasureSchemes = new Dictionary<int, MapDot>();

        /// <summary>
        /// Index into WorkLayers of the current level; -1 means no current level.
        /// </summary>
        private int FLevel = -1;

        /// <summary>
        /// Starts on, so the first view-mode layers get a clusterer.
        /// </summary>
        private bool clusterItem = true;


        /// <summary>
        /// Round-trips through ToString and Parse. If Parse yields null, OpenMap returns false.
        /// </summary>
        public virtual string XmlConnectParams
        { 
            get => ConnectParams.ToString();
            set => ConnectParams = OpenStreetConnectParams.Parse(value); 
        }

        public string XmlMapObjectParams
        {
            // A missing parameter object reads as an empty string rather than throwing.
            get => (FMapObjectParams != null) ? FMapObjectParams.ToString() : "";
            set => FMapObjectParams = MapObjectParams.Parse(value);
        }

        public string XmlStreetDefines
        { 
            get => "";
            set { }
        }

        public string NameObject { set { } }


        public string[] NamesLevel => FMapObjectParams.ListLayerName.ToArray();


        public MapMode MapMode
        {
            get => FMapMode;
            set
            {
                FMapMode = value;
            }
        }
        public MapState MapState { get => FMapState; }

        /// <summary>
        /// Markers are sized as 10 * UzlSize / 1000 in integer arithmetic: 1500 gives 15, 150 gives
        /// 1, and anything below 100 gives 0. A new value reaches existing dots only after
        /// UpdateUzlSize runs.
        /// </summary>
        public int SizeUzl 
        { 
            get => FMapObjectParams.UzlSize; 
            set => FMapObjectParams.UzlSize = value;
        }
        public Color TextColor 
        { 
            get => FTextColor;
            set => FTextColor = value;
        }

        public double TextSize 
        { 
            get => FTextSize;
            set => FTextSize = value;
        }
        public bool isCreateSquares => false;

        public bool isTableInit => false;

        public DataTable Table => throw new NotImplementedException();

        public Control Control => mapControl;


        /// <summary>
        /// Scale is the reciprocal of the zoom level: ZoomLevel 4 reads as 0.25, and setting 0.25
        /// sets ZoomLevel back to 4. A Scale of 0 would give an infinite zoom level.
        /// </summary>
        public double Scale
        {
            get => 1 / mapControl.ZoomLevel;
            set => mapControl.ZoomLevel = 1f / (float)value;
        }

        public DbMap ItemMap { get; set; }

        public int CountWorkLevel => WorkLayers.Count;


        /// <summary>
        /// Turning clustering off strips the clusterer from every vector layer. Turning it on
        /// installs a fresh one only on layers that have none, leaving existing clusterers
        /// untouched.
        /// </summary>
        public bool ClusterItem
        {
            get
            {
                return clusterItem;
            }
            set
            {
                clusterItem = value;
                if (!value)
                {
                    // ToArray takes a snapshot of the layer list before any clusterer is changed
                    // inside the loop.
                    foreach (VectorItemsLayer vectorItemsLayer in mapControl.Layers.Where(c => c is VectorItemsLayer).ToArray())
                    {
                        if (vectorItemsLayer.Data.Clusterer != null)
                        {
                            vectorItemsLayer.Data.Clusterer = null;
                        }
                    }
                }
                else
                {
                    foreach (VectorItemsLayer vectorItemsLayer in mapControl.Layers.Where(c => c is VectorItemsLayer))
                    {
                        if (vectorItemsLayer.Data.Clusterer == null)
                        {
                            // Dots closer than 40 screen pixels merge into one cluster item.
                            // DisplayNonClusteredItems keeps dots that fall into no cluster
                            // visible.
                            DistanceBasedClusterer clusterer = new DistanceBasedClusterer()
                            {
                                ItemMinSize = 5,
                                StepInPixels = 40
                            };
                            clusterer.SetClusterItemFactory(new CustomClusterItemFactory());
                            clusterer.DisplayNonClusteredItems = true;
                            vectorItemsLayer.Data.Clusterer = clusterer;
                        }
                    }
                }
            }
        }

        public SortedList<int, StringBuilder> NodeListTextParams { get; set; }
        public SortedList<int, StringBuilder> MeasureListTextParams { get; set; }
        
        /// <summary>
        /// The setter first drops all selection, both in the Id dictionaries and in each layer, and
        /// stops any running move operation. An old selection or drag therefore never carries over
        /// to the new level, and this happens even when the new value turns out to be invalid.
        /// </summary>
        public int Level
        {
            get => FLevel;
            set
            {
                selectedItemsOfMeasureSchemes.Clear();
                selectedItemsOfNodes.Clear();
                if (mapControl.Layers != null)
                {
                    foreach (VectorItemsLayer item in mapControl.Layers.Where(c => c is VectorItemsLayer).ToArray())
                    {
                        item.SelectedItems.Clear();
                    }
                }
                if (MapOperation != null)
                {
                    MapOperation.Stop();
                    MapOperation = null;
                }

                // An index with no work layer resets the level to -1 and leaves layer visibility
                // as it was.
                if (WorkLayers[value] == null)
                {
                    FLevel = -1;
                    return;
                }
                FLevel = value;

                // In view mode only the chosen layer stays visible. With three layers and Level 1,
                // layers 0 and 2 are hidden and layer 1 is shown. Edit mode leaves visibility
                // untouched.
                if (MapMode == MapMode.View)
                {
                    for (int i = 0; i < WorkLayers.Count; i++)
                    {
                        OpenStreet.WorkLayer workLayer = WorkLayers[i];
                        if (i < Level)
                        {
                            workLayer.MapLayer.Visible = false;
                        }
                        else if (i == Level)
                        {
                            workLayer.MapLayer.Visible = true;
                        }
                        else
                        {
                            workLayer.MapLayer.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same value as Level under another name; setting it goes through the full Level setter.
        /// </summary>
        public int IndexCurrentWorkLevel
        {
            get => Level;
            set => Level = value;
        }

        /// <summary>
        /// Translates between the current index and its DbMapLevel. Setting a level that is not
        /// loaded resets Level to -1.
        /// </summary>
        public DbMapLevel CurrentWorkLevel
        {
            get
            {
                OpenStreet.WorkLayer workLayer = WorkLayers[Level];
                return (workLayer != null) ? workLayer.itemMapLevel : null;
            }
            set
            {
                OpenStreet.WorkLayer workLayer = WorkLayers[value];
                if (workLayer != null)
                {
                    Level = WorkLayers.IndexOf(workLayer);
                }
                else
                {
                    Level = -1;
                }
            }
        }

        public Version MapObjectParamsVersion 
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Levels in WorkLayers order, so position i matches Level index i.
        /// </summary>
        public DbMapLevel[] WorkLevels => WorkLayers.Select(it => it.itemMapLevel).ToArray();

        public event EventHandler OpenMapComplete;
        public event EventHandler DataLoadComplete;
        public event MapMouseEventHandler MapMouseClick;
        public event MapMouseEventHandler MapMouseMove;
        public event MapMouseEventHandler MapMouseDoubleClick;
        public event AddWorkLevelHandler AddWorkLevelEvent;
        public event RemoveWorkLevelHandler RemoveWorkLevelEvent;
        public event UpdateObjectHandler UpdateObjectEvent;
        public event KeyEventHandler MapKeyDown;

        /// <summary>
        /// Only creates the docked control and keeps the session. Layers come from OpenMap and
        /// InitWork, and the timer and event handlers come from InitWork.
        /// </summary>
        public OpenStreetMap(DevExpress.Xpo.UnitOfWork Session)
        {
            mapControl = new DevExpress.XtraMap.MapControl();
            mapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            mapControl.Location = new System.Drawing.Point(0, 0);
            mapControl.TabIndex = 0;
            session = Session;
        }
        public string AddArea(int aX, int aY, DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public bool AddLevel_old(string Name)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Runs once a second on the control's thread, because InitWork sets the timer's
        /// SynchronizingObject to mapControl. Each blinking marker is repainted for the current
        /// phase, then every cluster item is recoloured from its members.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool repaint = false;
            // Edit mode skips repainting entirely but keeps the timer alive, so blinking resumes
            // when the mode returns to View.
            if (MapMode == MapMode.Edit)
            {
                timer.Start();
                return;
            }
            foreach (var item in mapItems)
            {
                if (item.Value.blink)
                {
                    // MyColor.GetColor receives the stored alarm level and the current phase, so
                    // the fill alternates between two colours on successive ticks.
                    item.Value.mapItem.Fill = System.Drawing.Color.FromArgb(MyColor.GetColor(item.Value.levelAlarm, blink));
                    repaint = true;
                }
            }
            // When nothing blinks, the timer is only re-armed, so a later SetObjectColor with Blink
            // set starts flashing at the next tick.
            if (!repaint)
            {
                timer.Start();
                return;
            }
            // Cluster items keep their own Fill, so each one is rebuilt through the factory. That
            // factory derives the colour from the just-changed member fills, so clusters follow
            // their members' blinking.
            foreach (LayerBase item in mapControl.Layers)
            {
                if (item is VectorItemsLayer layer1)
                {
                    CustomClusterItemFactory clusterItemFactory = new CustomClusterItemFactory();
                    foreach (MapItem item1 in layer1.Data.Items)
                    {
                        if (item1.ClusteredItems.Count > 0)
                        {
                            item1.Fill = clusterItemFactory.CreateClusterItem(item1.ClusteredItems).Fill;
                        }
                    }
                }
            }
            // The phase only flips on ticks where something blinked.
            blink = !blink;
            timer.Start();
        }

        /// <summary>
        /// Only DbNode and DbMeasureScheme objects are handled; anything else returns false. The
        /// dot is found by Id, while the blink state is stored under the string ID, so both lookups
        /// must succeed for blinking to follow.
        /// </summary>
        public bool SetObjectColor(string ID, int LevelAlarm, bool Blink, XPBaseObject dbObject = null)
        {
            Dictionary<int, MapDot> dict = null;
            int dictKey = 0;
            if (dbObject is DbNode)
            {
                WorkLayers.GetNodeLayer();
                dict = mapItemsOfNodes;
                dictKey = ((DbNode)dbObject).Id;
            }
            else if (dbObject is DbMeasureScheme)
            {
                WorkLayers.GetMeasureSchemeLayer();
                dict = mapItemsOfMeasureSchemes;
                dictKey = ((DbMeasureScheme)dbObject).Id;
            }
            else
            {
                return false;
            }
            // A missing dot is not an error: the method still returns true and changes nothing.
            if (dict.TryGetValue(dictKey, out MapDot mapDot))
            {
                // In edit mode, every coloured object turns grey with a dark outline, whatever
                // LevelAlarm says.
                if (MapMode == MapMode.Edit)
                {
                    mapDot.Fill = Color.DarkGray;
                    mapDot.Stroke = Color.DarkSlateGray;
                    mapDot.StrokeWidth = 2;
                }
                else
                {
                    // The phase is fixed to false here. Alternation comes from timer_Elapsed once
                    // Blink is stored below.
                    mapDot.Fill = Color.FromArgb(MyColor.GetColor(LevelAlarm, false));
                }
                // Blink and level are only recorded for IDs that AddPaintObject or AddUzl
                // registered earlier.
                if (mapItems.ContainsKey(ID))
                {
                    ItemsData data = mapItems[ID];
                    data.blink = Blink;
                    data.levelAlarm = LevelAlarm;
                }
            }
            return true;
        }

        /// <summary>
        /// Places or moves the marker for a node or measure scheme at its stored latitude and
        /// longitude. It returns false when a coordinate is null, when the object is of another
        /// type, or when no matching work layer exists.
        /// </summary>
        public bool AddPaintObject(string ID, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            OpenStreet.WorkLayer workLayer = null;
            Dictionary<int, MapDot> dict = null;
            double latitude = 0, longitude = 0;
            int dictKey = 0;
            if (dbObject is DbNode)
            {
                if (((DbNode)dbObject).Latitude == null || ((DbNode)dbObject).Longitude == null)
                {
                    return false;
                }
                workLayer = WorkLayers.GetNodeLayer();
                latitude = ((DbNode)dbObject).Latitude.Value;
                longitude = ((DbNode)dbObject).Longitude.Value;
                dict = mapItemsOfNodes;
                dictKey = ((DbNode)dbObject).Id;
            }
            else if (dbObject is DbMeasureScheme)
            {
                if (((DbMeasureScheme)dbObject).Latitude == null || ((DbMeasureScheme)dbObject).Longitude == null)
                {
                    return false;
                }
                workLayer = WorkLayers.GetMeasureSchemeLayer();
                latitude = ((DbMeasureScheme)dbObject).Latitude.Value;
                longitude = ((DbMeasureScheme)dbObject).Longitude.Value;
                dictKey = ((DbMeasureScheme)dbObject).Id;
                dict = mapItemsOfMeasureSchemes;
            }

            if (workLayer == null)
            {
                return false;
            }
            if (dbObject is DbNode || dbObject is DbMeasureScheme)
            {
                // One dot per object Id: a second call for the same Id reuses the existing dot
                // instead of adding another to the layer.
                if (!dict.TryGetValue(dictKey, out MapDot mapDot))
                {
                    // Size follows the same integer formula as UpdateUzlSize. Thick outlines
                    // appear only on selection.
                    mapDot = new MapDot()
                    {
                        Size = 10 * FMapObjectParams.UzlSize / 1000,
                        StrokeWidth = 0,
                        SelectedStrokeWidth = 3,
                    };
                    workLayer.MapLayer.Data.Items.Add(mapDot);
                    dict[dictKey] = mapDot;
                }
                // The first registration of an ID wins. A later call with the same ID keeps its
                // blink and alarm state.
                if (!mapItems.ContainsKey(ID))
                {
                    ItemsData dataMap = new ItemsData()
                    {
                        mapItem = mapDot,
                        blink = false,
                        levelAlarm = 0
                    };
                    mapItems.Add(ID, dataMap);
                }
                // The location is set on every call, so calling again after coordinates change
                // moves the marker.
                mapDot.Location = new GeoPoint(latitude, longitude);
            }
            return true;
        }

        public bool AddPaintObjects(string[] IDs, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            return true;
        }

        public bool AddSelectObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void AddSquares()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Places a marker where the user clicked at screen point X, Y and returns its mapItems
        /// key, or "" when dbObject is null or the layer is missing. The object must be a DbNode
        /// when type is Node and a DbMeasureScheme otherwise, because the casts below assume it.
        /// </summary>
        public string AddUzl(int X, int Y, TypeLevelEnum type, XPBaseObject dbObject)
        {
            OpenStreet.WorkLayer workLayer;
            Dictionary<int, MapDot> dict;
            int dictKey = 0;

            if (dbObject == null)
            {
                return "";
            }

            if (type == TypeLevelEnum.Node)
            {
                workLayer = WorkLayers.GetNodeLayer();
                dict = mapItemsOfNodes;
                dictKey = ((DbNode)dbObject).Id;
            }
            else
            {
                workLayer = WorkLayers.GetMeasureSchemeLayer();
                dict = mapItemsOfMeasureSchemes;
                dictKey = ((DbMeasureScheme)dbObject).Id;
            }
            if (workLayer == null)
            {
                return "";
            }
            if (!dict.TryGetValue(dictKey, out MapDot mapDot))
            {
                mapDot = new MapDot()
                {
                    Size = 10 * FMapObjectParams.UzlSize / 1000,
                    StrokeWidth = 0,
                    SelectedStrokeWidth = 3,
                };
                workLayer.MapLayer.Data.Items.Add(mapDot);
                dict[dictKey] = mapDot;
            }

            // The screen point is converted to latitude and longitude through the control's
            // current view. The result is written both to the dot and back onto the database
            // object.
            GeoPoint point = (GeoPoint)mapControl.ScreenPointToCoordPoint(new System.Drawing.Point(X, Y));
            mapDot.Location = new GeoPoint(point.Latitude, point.Longitude);
            if (type == TypeLevelEnum.Node)
            {
                ((DbNode)dbObject).Latitude = point.Latitude;
                ((DbNode)dbObject).Longitude = point.Longitude;
            }
            else
            {
                ((DbMeasureScheme)dbObject).Latitude = point.Latitude;
                ((DbMeasureScheme)dbObject).Longitude = point.Longitude;
            }
            mapControl.Refresh();

            if (MapMode == MapMode.Edit)
            {
                mapDot.Fill = Color.DarkGray;
                mapDot.Stroke = Color.DarkSlateGray;
                mapDot.StrokeWidth = 2;
            }
            // Key is the layer name, an underscore and the Id: a layer named L1 and Id 42 give
            // "L1_42".
            string mapKey = workLayer.MapLayer.Name + "_" + dictKey.ToString();
            if (!mapItems.ContainsKey(mapKey))
            {
                ItemsData dataMap = new ItemsData()
                {
                    mapItem = mapDot,
                    blink = false,
                    levelAlarm = 0,
                };
                mapItems.Add(mapKey, dataMap);
            }
            return mapKey;
        }

        /// <summary>
        /// Adds one DbMapLevel as a work layer, reusing an existing map layer whose name equals the
        /// level's MapObjectId or creating an empty vector layer with that name. Subscribers to
        /// AddWorkLevelEvent hear of it only when the layer ends up registered.
        /// </summary>
        public void AddWorkLevel(DbMapLevel itemMapLevel)
        {
            // In view mode, levels with TypeLevel 4 are not loaded at all, so they never get a
            // layer or an index.
            if (MapMode == MapMode.View && itemMapLevel != null && itemMapLevel.TypeLevel == 4)
            {
                return;
            }
            
            OpenStreet.WorkLayer workLevel = new OpenStreet.WorkLayer()
            {
                itemMapLevel = itemMapLevel,
                MapLayer = mapControl.Layers.FirstOrDefault(it => it.Name == itemMapLevel.MapObjectId)
            };

            if (workLevel.MapLayer == null)
            {
                MapItemStorage dataStorage = new MapItemStorage();
                VectorItemsLayer vectorLayer = new VectorItemsLayer()
                {
                    Name = itemMapLevel.MapObjectId,
                    Data = dataStorage,
                };
                mapControl.Layers.Add(vectorLayer);
                Layers.Add(vectorLayer.Name, vectorLayer);

                // Clustering and the zoom-dependent switch are set up only for layers created in
                // view mode with clustering on. Layers created in edit mode get no ViewportChanged
                // handler.
                if (MapMode == MapMode.View && clusterItem)
                {
                    DistanceBasedClusterer distanceBasedClusterer = new DistanceBasedClusterer()
                    {
                          ItemMinSize = 5,
                          StepInPixels = 40,
                    };
                    distanceBasedClusterer.SetClusterItemFactory(new CustomClusterItemFactory());
                    distanceBasedClusterer.DisplayNonClusteredItems = true;
                    vectorLayer.Data.Clusterer = distanceBasedClusterer;
                    vectorLayer.ViewportChanged += VectorLayer_ViewportChanged;
                }
            }
            // Looked up again so the work layer refers to the layer actually held by the control,
            // whether it was found or just created.
            workLevel.MapLayer = mapControl.Layers.FirstOrDefault(it => it.Name == itemMapLevel.MapObjectId);
            if (workLevel.MapLayer == null)
            {
                XtraMessageBox.Show(mapControl, $"Не найден слой '{itemMapLevel.MapObjectId}'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Order of AddWorkLevel calls defines the level indices used by Level and LevelInvert.
            WorkLayers.Add(workLevel);

            AddWorkLevelEvent?.Invoke(this, new WorkLevelEventArgs()
            {
                item = itemMapLevel,
            });
        }

        /// <summary>
        /// Switches clustering by zoom for every vector layer. At zoom 19 and above all clusterers
        /// are removed so each dot is drawn alone. Below 19, any layer without a clusterer gets a
        /// new one. Nothing happens in edit mode or with clustering off.
        /// </summary>
        private void VectorLayer_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            if (MapMode == MapMode.Edit)
            {
                return;
            }
            if (!ClusterItem)
            {
                return;
            }
            if (mapControl.ZoomLevel >= 19)
            {
                foreach (LayerBase layer in mapControl.Layers)
                {
                    if (layer is VectorItemsLayer vectorItemsLayer)
                    {
                        vectorItemsLayer.Data.Clusterer = null;
                    }
                }
            }
            else
            {
                foreach (LayerBase layer in mapControl.Layers)
                {
                    // кластеризация
                    if (layer is VectorItemsLayer vectorItemsLayer && vectorItemsLayer.Data.Clusterer == null)
                    {
                        DistanceBasedClusterer clusterer = new DistanceBasedClusterer()
                        {
                            ItemMinSize = 5,
                            StepInPixels = 40,
                        };
                        clusterer.SetClusterItemFactory(new CustomClusterItemFactory());
                        clusterer.DisplayNonClusteredItems = true;
                        vectorItemsLayer.Data.Clusterer = clusterer;
                    }
                }
            }
        }

        public void BeginUpdate()
        {
        }

        public void CancelMoveEdit()
        {
            throw new NotImplementedException();
        }

        public void ClearSelectobject()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a new vector layer named by the level item, saves the level under that name,
        /// reloads the saved DbMapLevel by the returned Id and registers it through AddWorkLevel.
        /// Any exception along the way is swallowed, so a failure leaves no message and may leave a
        /// layer added without a work level.
        /// </summary>
        public void CreateLevel(LevelItem LevelItem)
        {
            try
            {
                MapItemStorage dataStorage = new MapItemStorage();
                VectorItemsLayer vectorLayer = new VectorItemsLayer()
                {
                    Name = LevelItem.GetDefLevelName(),
                    Data = dataStorage
                };
                mapControl.Layers.Add(vectorLayer);

                if (MapMode == MapMode.View)
                {
                    // Clusters on this path use a 100-pixel step instead of the 40 used elsewhere,
                    // until Redraw or the zoom handler replaces the clusterer.
                    DistanceBasedClusterer distanceBasedClusterer = new DistanceBasedClusterer()
                    {
                          ItemMinSize = 5,
                          StepInPixels = 100,
                    };
                    distanceBasedClusterer.SetClusterItemFactory(new CustomClusterItemFactory());
                    distanceBasedClusterer.DisplayNonClusteredItems = true;
                    vectorLayer.Data.Clusterer = distanceBasedClusterer;
                }

                Layers.Add(vectorLayer.Name, vectorLayer);

                // AddWorkLevel finds the layer by MapObjectId. If that equals the saved name, the
                // layer just added is reused instead of creating a second one.
                var ID = LevelItem.Save(vectorLayer.Name);
                AddWorkLevel(session.Query<DbMapLevel>().FirstOrDefault(c => c.Id == ID));
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Loads nothing itself; it only tells subscribers that loading is done.
        /// </summary>
        public void DataLoad()
        {
            DataLoadComplete?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Removes a marker either by string ID or by database object. The object path also clears
        /// the object's coordinates when a row with its Id exists in the session. This path
        /// requires a dot for that Id, since the mapDict indexer throws when the key is absent.
        /// </summary>
        public bool DeleteMapObject(string anObjectID, XPBaseObject dbObject = null)
        {
            OpenStreet.WorkLayer workLayer = null;
            Dictionary<int, MapDot> mapDict = null;
            Dictionary<int, MapDot> selectDict = null;
            int dictKey = 0;
            // The string path removes the marker from layers, the Id dictionaries and mapItems, so
            // a later AddPaintObject creates and adds a new marker.
            if (!StringHelper.IsNullOrWhiteSpace(anObjectID) && dbObject == null && mapItems.ContainsKey(anObjectID))
            {
                workLayer = WorkLayers.GetNodeLayer();
                if (workLayer != null && workLayer.MapLayer.Data.Items.Contains(mapItems[anObjectID].mapItem))
                {
                    workLayer.MapLayer.Data.Items.Remove(mapItems[anObjectID].mapItem);
                }
                workLayer = WorkLayers.GetMeasureSchemeLayer();
                if (workLayer != null && workLayer.MapLayer.Data.Items.Contains(mapItems[anObjectID].mapItem))
                {
                    workLayer.MapLayer.Data.Items.Remove(mapItems[anObjectID].mapItem);
                }

                foreach (var pair in mapItemsOfNodes.Where(c => c.Value == mapItems[anObjectID].mapItem).ToArray())
                    mapItemsOfNodes.Remove(pair.Key);
                foreach (var pair in mapItemsOfMeasureSchemes.Where(c => c.Value == mapItems[anObjectID].mapItem).ToArray())
                    mapItemsOfMeasureSchemes.Remove(pair.Key);

                if (mapItems.ContainsKey(anObjectID))
                {
                    mapItems.Remove(anObjectID);
                }

                return true;
            }
            // From here on a database object is needed. A string ID that was not found in mapItems
            // with a null object returns false.
            if (dbObject == null)
            {
                return false;
            }
            if (dbObject is DbNode)
            {
                workLayer = WorkLayers.GetNodeLayer();
                mapDict = mapItemsOfNodes;
                dictKey = ((DbNode)dbObject).Id;
                selectDict = selectedItemsOfNodes;

                // Coordinates are cleared only for objects the session can find by Id, so an
                // object not yet stored keeps them.
                if (session.Query<DbNode>().Where(c => c.Id == dictKey).Count() > 0)
                {
                    ((DbNode)dbObject).Latitude = null;
                    ((DbNode)dbObject).Longitude = null;
                }
            }
            else if (dbObject is DbMeasureScheme)
            {
                workLayer = WorkLayers.GetMeasureSchemeLayer();
                mapDict = mapItemsOfMeasureSchemes;
                dictKey = ((DbMeasureScheme)dbObject).Id;
                selectDict = selectedItemsOfMeasureSchemes;
                if (session.Query<DbMeasureScheme>().Where(c => c.Id == dictKey).Count() > 0)
                {
                    ((DbMeasureScheme)dbObject).Latitude = null;
                    ((DbMeasureScheme)dbObject).Longitude = null;
                }
            }
            else
            {
                return false;
            }

            // The dot leaves the layer and both Id dictionaries. Any mapItems entries that still
            // point at it are left in place.
            workLayer.MapLayer.Data.Items.Remove(mapDict[dictKey]);
            mapDict.Remove(dictKey);
            selectDict.Remove(dictKey);
            
            return true;
        }

        public void EditObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
        }

        public string FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel)
        {
            return string.Empty;
        }

        public string FindSquare(string ID)
        {
            return string.Empty;
        }

        public void FindStreet(string Street)
        {
            throw new NotImplementedException();
        }

        public List<string> GetAllObjectByLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public string[] GetFilds(string LayerID, string TableName)
        {
            throw new NotImplementedException();
        }

        public string[,] GetLayersName()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lists every layer on the control, including the tile and search layers, sorted by name
        /// descending. ID and Name both carry the layer name.
        /// </summary>
        public MapLevelInfo[] GetMapLevels() => (from c in mapControl.Layers
                                                  orderby c.Name descending
                                                  select c).Select(it => new MapLevelInfo
                                                  {
                                                      ID = it.Name.ToString(),
                                                      Name = it.Name,
                                                  }).ToArray();

        public string GetMoveEditObject()
        {
            throw new NotImplementedException();
        }

        public string[] GetTables(string LayerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the map layer name for a loaded level, or "" when the level is not a work level.
        /// </summary>
        public string GetWorkLevelName(DbMapLevel itemMapLevel)
        {
            OpenStreet.WorkLayer workLayer = WorkLayers[itemMapLevel];
            if (workLayer == null)
            {
                return "";
            }
            return workLayer.MapLayer.Name;
        }

        public bool GetWorkLevelVisible(DbMapLevel itemMapLevel)
        {
            OpenStreet.WorkLayer workLayer = WorkLayers[itemMapLevel];
            return itemMapLevel != null && workLayer.MapLayer.Visible;
        }

        public void InitParams(int? key = null)
        {
        }

        public void InitTable()
        {
        }

        /// <summary>
        /// Requires ItemMap to be set, since the level query filters on ItemMap.Id. It loads every
        /// level of that map in query order, then wires the input handlers and starts the blink
        /// timer. Calling it twice would attach each handler twice.
        /// </summary>
        public bool InitWork()
        {
            DbMapLevel[] workLayer = session.Query<DbMapLevel>().Where(c => c.MapId.Id == ItemMap.Id).ToArray();
            for (int i = 0; i < workLayer.Length; i++)
            {
                AddWorkLevel(workLayer[i]);
            }

            mapControl.MouseUp += new MouseEventHandler(mapControl_MouseUp);
            mapControl.MouseDoubleClick += new MouseEventHandler(mapControl_MouseDoubleClick);
            mapControl.MouseMove += new MouseEventHandler(mapControl_MouseMove);
            mapControl.MouseDown += new MouseEventHandler(mapControl_MouseDown);
            mapControl.SelectionChanged += new MapSelectionChangedEventHandler(mapControl_SelectionChanged);
            mapControl.KeyDown += new KeyEventHandler(MapControl_KeyDown);

            // One-shot 1000 ms timer that timer_Elapsed re-arms itself, so one tick finishes on
            // the UI thread before the next is scheduled.
            timer = new System.Timers.Timer(1000);
            timer.AutoReset = false;
            timer.SynchronizingObject = mapControl;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();

            FMapState = MapState.Init;
            return true;
        }

        /// <summary>
        /// While a map operation runs it consumes key presses; otherwise they go to MapKeyDown
        /// subscribers.
        /// </summary>
        private void MapControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (MapOperation != null)
            {
                MapOperation.OnKeyDown(e);
            }
            else
            {
                MapKeyDown?.Invoke(this, e);
            }
        }
        
        /// <summary>
        /// Rebuilds the selected-node and selected-scheme dictionaries from the control's
        /// selection. Dots that do not belong to either dictionary, such as search results, are
        /// ignored.
        /// </summary>
        private void mapControl_SelectionChanged(object sender, MapSelectionChangedEventArgs e)
        {
            selectedItemsOfNodes.Clear();
            selectedItemsOfMeasureSchemes.Clear();
            foreach (object item in e.Selection)
            {
                if (item is MapDot)
                {
                    // A dot with no clustered items is a real marker. A cluster item instead
                    // contributes each member dot, so selecting a cluster selects everything in
                    // it.
                    if (((MapDot)item).ClusteredItems.Count == 0)
                    {
                        if (mapItemsOfNodes.ContainsValue((MapDot)item))
                        {
                            var res = mapItemsOfNodes.Where(c => c.Value == (MapDot)item).FirstOrDefault();
                            selectedItemsOfNodes.Add(res.Key, res.Value);
                        }
                        else if (mapItemsOfMeasureSchemes.ContainsValue((MapDot)item))
                        {
                            var res = mapItemsOfMeasureSchemes.Where(c => c.Value == (MapDot)item).FirstOrDefault();
                            selectedItemsOfMeasureSchemes.Add(res.Key, res.Value);
                        }
                    }
                    else
                    {
                        foreach (var item1 in ((MapItem)item).ClusteredItems.OfType<MapDot>())
                        {
                            if (mapItemsOfNodes.ContainsValue(item1))
                            {
                                var res = mapItemsOfNodes.Where(c => c.Value == item1).FirstOrDefault();
                                selectedItemsOfNodes.Add(res.Key, res.Value);
                            }
                            else if (mapItemsOfMeasureSchemes.ContainsValue(item1))
                            {
                                var res = mapItemsOfMeasureSchemes.Where(c => c.Value == item1).FirstOrDefault();
                                selectedItemsOfMeasureSchemes.Add(res.Key, res.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the move to any running map operation, then, if anyone listens to MapMouseMove,
        /// reports the hovered object's map object ID. The ID is resolved with a database query on
        /// every move over a dot.
        /// </summary>
        private void mapControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (MapOperation != null)
            {
                MapOperation.OnMouseMove(e);
            }
            MapHitInfo hitInfo = mapControl.CalcHitInfo(e.Location);

            if (MapMouseMove != null)
            {
                MapMouseEventArgs e1 = new MapMouseEventArgs()
                {
                    Button = e.Button,
                    X = e.X,
                    Y = e.Y,
                    MapObjectID = string.Empty,
                };

                // Hit dots are mapped back to their Id by scanning the dictionaries, then to the
                // link row of this map and that Id.
                if (hitInfo.InMapDot && CurrentWorkLevel != null)
                {
                    if (mapItemsOfNodes.ContainsValue(hitInfo.MapDot))
                    {
                        int key = mapItemsOfNodes.Where(v => v.Value == hitInfo.MapDot).FirstOrDefault().Key;
                        DbMapNode dbMapNode = session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id && c.NodeId.Id == key).FirstOrDefault();
                        // The ID is reported only when the link's MapObjectId contains the current
                        // level's MapObjectId as a substring; otherwise MapObjectID stays empty.
                        if (dbMapNode != null && dbMapNode.MapObjectId.Contains(CurrentWorkLevel.MapObjectId))
                        {
                            e1.MapObjectID = dbMapNode.MapObjectId;
                        }
                    }
                    else if (mapItemsOfMeasureSchemes.ContainsValue(hitInfo.MapDot))
                    {
                        int key = mapItemsOfMeasureSchemes.Where(v => v.Value == hitInfo.MapDot).FirstOrDefault().Key;
                        DbMapMeasureScheme dbMapScheme = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id && c.MeasureSchemeId.Id == key).FirstOrDefault();
                        if (dbMapScheme != null && dbMapScheme.MapObjectId.Contains(CurrentWorkLevel.MapObjectId))
                        {
                            e1.MapObjectID = dbMapScheme.MapObjectId;
                        }
                    }
                }

                MapMouseMove?.Invoke(this, e1);
            }
        }

        /// <summary>
        /// Raised only when something is selected. MapObjectID is filled only when exactly one node
        /// or exactly one measure scheme is selected.
        /// </summary>
        private void mapControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MapMouseDoubleClick != null)
            {
                MapMouseEventArgs _e = new MapMouseEventArgs
                {
                    Button = e.Button,
                    X = e.X,
                    Y = e.Y,
                    MapObjectID = string.Empty
                };
                if (selectedItemsOfMeasureSchemes.Count > 0 || selectedItemsOfNodes.Count > 0)
                {
                    if (selectedItemsOfMeasureSchemes.Count == 1)
                    {
                        DbMapMeasureScheme dbMapScheme = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id 
                                                         && c.MeasureSchemeId.Id == selectedItemsOfMeasureSchemes.FirstOrDefault().Key).FirstOrDefault();
                        if (dbMapScheme != null)
                        {
                            _e.MapObjectID = dbMapScheme.MapObjectId;
                        }
                    }
                    // Checked after the measure scheme, so when one of each is selected the node's
                    // map object ID is the one reported.
                    if (selectedItemsOfNodes.Count == 1)
                    {
                        DbMapNode dbMapNode = session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id 
                                              && c.NodeId.Id == selectedItemsOfNodes.FirstOrDefault().Key).FirstOrDefault();
                        if (dbMapNode != null)
                        {
                            _e.MapObjectID = dbMapNode.MapObjectId;
                        }
                    }
                    MapMouseDoubleClick?.Invoke(this, _e);
                }
            }
        }

        /// <summary>
        /// Reports every mouse-up to MapMouseClick subscribers. When the click lands on a marker,
        /// it attaches the map object ID of the first selected object of that kind. A left click on
        /// a cluster zooms to the cluster's members.
        /// </summary>
        private void mapControl_MouseUp(object sender, MouseEventArgs e)
        {
            MapHitInfo mapHitInfo = mapControl.CalcHitInfo(e.Location);
            if (MapMouseClick != null)
            {
                MapMouseEventArgs _e = new MapMouseEventArgs
                {
                    Button = e.Button,
                    X = e.X,
                    Y = e.Y,
                    MapObjectID = string.Empty
                };
                if (mapHitInfo.InMapDot)
                {
                    // The ID comes from the first selected node, not from the dot under the
                    // cursor, so it relies on the selection having been updated for this click.
                    if (mapItemsOfNodes.ContainsValue(mapHitInfo.MapDot) && selectedItemsOfNodes.Count > 0)
                    {
                        DbMapNode dbMapNode = session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id && c.NodeId.Id == selectedItemsOfNodes.FirstOrDefault().Key).FirstOrDefault();
                        if (dbMapNode != null)
                        {
                            _e.MapObjectID = dbMapNode.MapObjectId;
                        }
                    }
                    else if (mapItemsOfMeasureSchemes.ContainsValue(mapHitInfo.MapDot) && selectedItemsOfMeasureSchemes.Count > 0)
                    {
                        DbMapMeasureScheme dbMapScheme = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id 
                                                         && c.MeasureSchemeId.Id == selectedItemsOfMeasureSchemes.FirstOrDefault().Key).FirstOrDefault();
                        if (dbMapScheme != null)
                        {
                            _e.MapObjectID = dbMapScheme.MapObjectId;
                        }
                    }
                    else if (mapHitInfo.MapDot.ClusteredItems.Count() > 0 && e.Button == MouseButtons.Left)
                    {
                        
                        // Bounds start inverted and shrink onto the members: southEast collects
                        // the smallest latitude and longitude and northWest the largest. Members
                        // at (10, 20) and (12, 25) give southEast (10, 20) and northWest (12, 25).
                        GeoPoint northWest = new GeoPoint(-90, -180);
                        GeoPoint southEast = new GeoPoint(90, 180);
                        foreach (MapItem item in mapHitInfo.MapDot.ClusteredItems)
                        {
                            if (((GeoPoint)((MapDot)item).Location).Latitude < southEast.Latitude)
                            {
                                southEast.Latitude = ((GeoPoint)((MapDot)item).Location).Latitude;
                            }
                            if (((GeoPoint)((MapDot)item).Location).Longitude < southEast.Longitude)
                            {
                                southEast.Longitude = ((GeoPoint)((MapDot)item).Location).Longitude;
                            }

                            if (((GeoPoint)((MapDot)item).Location).Latitude > northWest.Latitude)
                            {
                                northWest.Latitude = ((GeoPoint)((MapDot)item).Location).Latitude;
                            }
                            if (((GeoPoint)((MapDot)item).Location).Longitude > northWest.Longitude)
                            {
                                northWest.Longitude = ((GeoPoint)((MapDot)item).Location).Longitude;
                            }

                        }
                        // Zooms so the box fills the view, with the 0.1 margin passed to
                        // ZoomToRegion.
                        mapControl.ZoomToRegion(southEast, northWest, 0.1);
                    }
                }
                MapMouseClick?.Invoke(this, _e);
            }
        }

        public bool InsertLevel_old(int Index, string Name)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Starts dragging the first selected dot of the object's kind. ID only has to be
        /// non-blank; it does not choose the dot. Nothing starts while another operation is running
        /// or when nothing of that kind is selected.
        /// </summary>
        public void MoveMapObject(string ID, XPBaseObject dbObject = null)
        {
            if (!StringHelper.IsNullOrWhiteSpace(ID))
            {
                MapDot mapDot = null;
                if (dbObject is DbMeasureScheme)
                {
                    mapDot = selectedItemsOfMeasureSchemes.FirstOrDefault().Value;
                }
                else if (dbObject is DbNode)
                {
                    mapDot = selectedItemsOfNodes.FirstOrDefault().Value;
                }
                if (MapOperation == null && mapDot != null)
                {
                    // While the operation exists, mouse-down, mouse-move and key-down events are
                    // routed to it. Its Complete event clears the field so a new move can start.
                    MapOperation = new DevExpressMapOperationMove(mapControl, mapDot, dbObject, session);
                    MapOperation.Complete += MapOperation_Complete;
                    MapOperation.Start();
                }
            }
        }
        private void mapControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (MapOperation != null)
            {
                MapOperation.OnMouseDown(e);
            }
        }
        private void MapOperation_Complete(object sender, EventArgs e)
        {
            MapOperation = null;
        }
        /// <summary>
        /// Stops the timer and empties this object's lookup tables, disposes any running map
        /// operation, then forces a garbage collection. The control's own layer collection and the
        /// work-layer list are not touched here; StopModule clears the latter.
        /// </summary>
        public void CloseMap()
        {
            timer?.Stop();
            Layers.Clear();
            selectedItemsOfNodes.Clear();
            selectedItemsOfMeasureSchemes.Clear();
            mapItemsOfNodes.Clear();
            mapItemsOfMeasureSchemes.Clear();
            mapItems.Clear();

            if (MapOperation != null)
            {
                MapOperation.Dispose();
            }
            GC.Collect();
        }

        /// <summary>
        /// Returns false without changes when the connection parameters are missing. Otherwise it
        /// clears all marker tables and adds the OpenStreetMap tile layer and a search layer to the
        /// control. It then enables multiple selection and raises OpenMapComplete.
        /// </summary>
        public bool OpenMap()
        {
            if (ConnectParams == null)
                return false;

            selectedItemsOfNodes.Clear();
            selectedItemsOfMeasureSchemes.Clear();
            mapItemsOfNodes.Clear();
            mapItemsOfMeasureSchemes.Clear();
            mapItems.Clear();

            ImageLayer LayerImage = new ImageLayer();

            OpenStreetMapDataProvider proavider_images = new OpenStreetMapDataProvider();
            proavider_images.WebRequest += OpenStreetMapDataProvider_WebRequest;
            LayerImage.DataProvider = proavider_images;
            // Tiles are cached in a per-user folder. Expiry days and the memory and disk limits
            // come from the connection parameters.
            proavider_images.CacheOptions.DiskFolder = VspGlobal.GetPath(VspPathEnum.OSTileCache, VspPathStoreEnum.userController);
            proavider_images.CacheOptions.DiskExpireTime = new TimeSpan(ConnectParams.DiskExpireTimeDays, 0, 0, 0);
            proavider_images.CacheOptions.MemoryLimit = ConnectParams.MemoryLimit;
            proavider_images.CacheOptions.DiskLimit = ConnectParams.DiskLimit;
            mapControl.Layers.Add(LayerImage);

            // Search results appear as items on a layer named Search, at most five per query.
            OsmSearchDataProvider osmSearchDataProvider = new OsmSearchDataProvider() {
                ResultsCount = 5,
                GenerateLayerItems = true
            };
            InformationLayer informationLayer = new InformationLayer()
            {
                Name = "Search",
                DataProvider = osmSearchDataProvider                
            };
            mapControl.Layers.Add(informationLayer);
            mapControl.EnableAnimation = false;
            // Multiple selection lets a selection change carry several dots and clusters into
            // mapControl_SelectionChanged.
            mapControl.SelectionMode = ElementSelectionMode.Multiple;
            FMapState = MapState.Open;
            OpenMapComplete?.Invoke(this, new EventArgs());
            return true;
        }

        /// <summary>
        /// Every tile request carries the configured user agent, plus the referer when one is set.
        /// A blank referer is sent as null.
        /// </summary>
        private void OpenStreetMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
        {
            e.Referer = StringHelper.IsNullOrWhiteSpace(ConnectParams.Referer) ? null : ConnectParams.Referer;
            e.UserAgent = ConnectParams.UserAgent;
        }

        public DialogResult OpenStreetDefines()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Edit mode strips all clusterers. In view mode with clustering on, every vector layer
        /// gets a brand-new clusterer, which forces clusters to be recomputed even where one
        /// already existed.
        /// </summary>
        public void Redraw()
        {
            if (MapMode == MapMode.Edit)
            {
                foreach (VectorItemsLayer vectorItemsLayer in mapControl.Layers.Where(c => c is VectorItemsLayer))
                {
                    if (vectorItemsLayer.Data.Clusterer != null)
                    {
                        vectorItemsLayer.Data.Clusterer = null;
                    }
                }
            }
            else
            {
                // Assigning the field back through the property re-runs its setter, adding or
                // removing clusterers to match the current flag.
                ClusterItem = clusterItem;
                if (ClusterItem)
                {
                    foreach (VectorItemsLayer vectorItemsLayer in mapControl.Layers.Where(c => c is VectorItemsLayer))
                    {
                        vectorItemsLayer.Data.Clusterer = null;
                        DistanceBasedClusterer clusterer = new DistanceBasedClusterer()
                        {
                            ItemMinSize = 5,
                            StepInPixels = 40
                        };
                        clusterer.SetClusterItemFactory(new CustomClusterItemFactory());
                        clusterer.DisplayNonClusteredItems = true;
                        vectorItemsLayer.Data.Clusterer = clusterer;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the level's layer from the control, the name dictionary and the work-layer list.
        /// Indices of the later levels shift down by one, so a stored Level may then point at a
        /// different layer.
        /// </summary>
        public void RemoveLevel(DbMapLevel itemMapLevel)
        {
            OpenStreet.WorkLayer workLayer = WorkLayers[itemMapLevel];
            if (workLayer != null)
            {
                mapControl.Layers.Remove(workLayer.MapLayer);
                Layers.Remove(workLayer.MapLayer.Name);
                WorkLayers.Remove(workLayer);
            }
        }

        public bool RemoveLevel_old(int Index)
        {
            throw new NotImplementedException();
        }

        public void RemovePaintObject(string ID)
        {
            throw new NotImplementedException();
        }

        public bool RemoveSquares()
        {
            throw new NotImplementedException();
        }

        public void RemoveWorkLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public void SelectObject(string ID)
        {
        }

        /// <summary>
        /// Stores the geographic corners of the visible area: X and Y of the top-left client point
        /// go to Xmin and Ymin, those of the bottom-right to Xmax and Ymax. ZoomToArea reads them
        /// back.
        /// </summary>
        public void SetMapSize()
        {
            RectangleF mapCut = new RectangleF(mapControl.ClientRectangle.X, mapControl.ClientRectangle.Y, mapControl.ClientRectangle.Width, mapControl.ClientRectangle.Height);
            FMapObjectParams.Xmin = mapControl.ScreenPointToCoordPoint(new Point((int)mapCut.X, (int)mapCut.Y)).GetX();
            FMapObjectParams.Ymin = mapControl.ScreenPointToCoordPoint(new Point((int)mapCut.X, (int)mapCut.Y)).GetY();
            FMapObjectParams.Xmax = mapControl.ScreenPointToCoordPoint(new Point((int)mapCut.Right, (int)mapCut.Bottom)).GetX();
            FMapObjectParams.Ymax = mapControl.ScreenPointToCoordPoint(new Point((int)mapCut.Right, (int)mapCut.Bottom)).GetY();
        }

        /// <summary>
        /// Unknown levels are ignored.
        /// </summary>
        public void SetWorkLevelVisible(DbMapLevel itemMapLevel, bool Visible)
        {
            OpenStreet.WorkLayer workLayer = WorkLayers[itemMapLevel];
            if (workLayer != null)
            {
                workLayer.MapLayer.Visible = Visible;
            }
        }

        public bool ShowObject(string[] anObjectIDs, bool Scale)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes the map, forgets all work levels and returns the state to None, so InitWork must
        /// run again before levels exist.
        /// </summary>
        public void StopModule()
        {
            CloseMap();
            WorkLayers.Clear();
            FMapState = MapState.None;
        }

        public bool UnInitWork()
        {
            throw new NotImplementedException();
        }

        public void UpdateMoveEdit()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Applies the current UzlSize to every dot in the node and measure-scheme layers with the
        /// same integer formula used at creation; UzlSize 2000 gives size 20. Each item in those
        /// layers is expected to be a MapDot.
        /// </summary>
        public void UpdateUzlSize()
        {
            OpenStreet.WorkLayer workLayer = WorkLayers.GetNodeLayer();
            if (workLayer != null)
            {
                foreach (MapDot dot in ((MapItemStorage)(((VectorItemsLayer)workLayer.MapLayer).Data)).Items.ToArray())
                {
                    dot.Size = 10 * FMapObjectParams.UzlSize / 1000;
                }
            }
            workLayer = WorkLayers.GetMeasureSchemeLayer();
            if (workLayer != null)
            {
                foreach (MapDot dot in ((MapItemStorage)(((VectorItemsLayer)workLayer.MapLayer).Data)).Items.ToArray())
                {
                    dot.Size = 10 * FMapObjectParams.UzlSize / 1000;
                }
            }
        }

        public bool WorkLevelExist(DbMapLevel itemMapLevel)
        {
            return WorkLayers[itemMapLevel] != null;
        }

        /// <summary>
        /// An Xmax of 0 counts as no stored area and shows the whole world instead. Otherwise the
        /// stored Y values are used as latitudes and X values as longitudes.
        /// </summary>
        public void ZoomToArea()
        {
            if (FMapObjectParams.Xmax == 0)
            {
                ZoomToMapExtents();
            }
            else
            {
                GeoPoint na_1 = new GeoPoint(FMapObjectParams.Ymin, FMapObjectParams.Xmin);
                GeoPoint na_2 = new GeoPoint(FMapObjectParams.Ymax, FMapObjectParams.Xmax);
                mapControl.ZoomToRegion(na_1, na_2, 0);
            }

            mapControl.Refresh();
        }

        /// <summary>
        /// Centres on latitude 0, longitude 0 at zoom 1, the widest view.
        /// </summary>
        public virtual void ZoomToMapExtents()
        {
            mapControl.CenterPoint = new GeoPoint(0, 0);
            mapControl.ZoomLevel = 1;
        }

        public bool ZoomToObject(string ID)
        {
            return false;
        }

        public bool ZoomToObject(string ID, double Scale)
        {
            throw new NotImplementedException();
        }

        public bool ZoomToSq(string ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Counts levels from the other end: with four work layers, Level 0 reads as 3, and setting
        /// LevelInvert 0 sets Level 3.
        /// </summary>
        public int LevelInvert
        {
            get => WorkLayers.Count - FLevel - 1;
            set => Level = WorkLayers.Count - value - 1;
        }

        /// <summary>
        /// With no valid current level it zooms to the stored area and selects the last work layer
        /// through LevelInvert 0. Otherwise it moves one level up when a higher index exists. With
        /// three layers, Level 1 becomes 2, and Level 2 stays.
        /// </summary>
        public void ZoomUp()
        {
            if (!WorkLayers.Exist(Level))
            {
                ZoomToArea();
                LevelInvert = 0;
                return;
            }

            if (Level + 2 < WorkLayers.Count)
            {
                Level++;
                return;
            }
            if (Level + 1 < WorkLayers.Count)
            {
                Level++;
            }
        }

        public bool GetLevelVisible(MapLevelInfo itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public void SetLevelVisible(MapLevelInfo itemMapLevel, bool Visible)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows or hides the marker stored under the ID, looking for it in both the node and the
        /// measure-scheme layer. Unknown or blank IDs are ignored.
        /// </summary>
        public void SetMapObjectVisible(string anObjectID, bool visible)
        {
            if (!StringHelper.IsNullOrWhiteSpace(anObjectID) && mapItems.ContainsKey(anObjectID))
            {
                OpenStreet.WorkLayer workLayer = null;
                MapItem mapItem = null;
                workLayer = WorkLayers.GetNodeLayer();
                if (workLayer != null && workLayer.MapLayer.Data.Items.Contains(mapItems[anObjectID].mapItem))
                {
                    mapItem = workLayer.MapLayer.Data.Items.Where(c => c == mapItems[anObjectID].mapItem).FirstOrDefault();
                    if (mapItem != null)
                    {
                        mapItem.Visible = visible;
                    }
                }
                workLayer = WorkLayers.GetMeasureSchemeLayer();
                if (workLayer != null && workLayer.MapLayer.Data.Items.Contains(mapItems[anObjectID].mapItem))
                {
                    mapItem = workLayer.MapLayer.Data.Items.Where(c => c == mapItems[anObjectID].mapItem).FirstOrDefault();
                    if (mapItem != null)
                    {
                        mapItem.Visible = visible;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the item that stands for a group of clustered dots: it shows their count and
        /// takes the colour of the highest alarm level found among the members' fills.
        /// </summary>
        private class CustomClusterItemFactory : IClusterItemFactory
        {
            public void CustomizeCluster(MapItem cluster)
            {
            }

            public MapItem CreateClusterItem(IList<MapItem> objects)
            {
                MapDot point = new MapDot();
                point.ClusteredItems = objects.Where(c => c is MapDot).ToList();
                // Only MapDot members are counted, so ten clustered dots show the title 10.
                point.TitleOptions.Pattern = objects.ToArray().Where(c => c is MapDot).Count().ToString();
                int LevelCheck = 0;
                bool statusBlink = false;
                foreach (MapItem mapItem in objects)
                {
                    if (mapItem is MapDot)
                    {
                        // The level is decoded back from each member's current fill colour, so a
                        // blinking member counts at whatever colour the timer last gave it.
                        // statusBlink ends up holding the value from the last GetLevel call made.
                        if (LevelCheck < MyColor.GetLevel(((MapDot)mapItem).Fill.ToArgb(), out statusBlink))
                        {
                            LevelCheck = MyColor.GetLevel(((MapDot)mapItem).Fill.ToArgb(), out statusBlink);
                        }
                    }
                }
                point.Fill = this.GetColorByStatus(LevelCheck, statusBlink);
                return point;
            }
            private Color GetColorByStatus(int LevelAlarm, bool blink)
            {
                return Color.FromArgb(MyColor.GetColor(LevelAlarm, blink));
            }
        }

        /// <summary>
        /// Per-ID state read by timer_Elapsed: the dot to repaint, whether it blinks, and the alarm
        /// level that picks its colours.
        /// </summary>
        internal class ItemsData
        {
            internal MapDot mapItem;
            internal bool blink;
            internal int levelAlarm;
        }
    }

}

/*
 * Shows accounting nodes and measure schemes as pushpins on an OpenStreetMap tile map built with
 * DevExpress XtraMap. OnLoadData builds the layers, loads every permitted record that has
 * coordinates into one MapItemStorage, and subscribes to data events; DataEventToObject then adds,
 * moves or removes pins as records change. Two pairs of id-to-pin dictionaries hold the shared
 * state. Mouse handlers, the selection handler and the bar items all read the selected
 * dictionaries to drag pins, clear coordinates, open other forms and build reports. Event-log
 * polling runs through dsHelper, whose Started, Response and Stopped events fill a per-device
 * percentage table that drives the progress bar and status label.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraMap;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма карты объектов учета
    /// </summary>
    public class VspFormMap :
        VspDataForm,
        ISubscriberToObject
    {
        /// <summary>
        /// Recursive write lock shared by code that changes coordinates through Session.
        /// DeleteSelectedObject takes it for the whole change and commit.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim("VspFormMap", System.Threading.LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Holds every pushpin and callout on the items layer. It is created in OnLoadData, so
        /// OnBeginUpdate, OnEndUpdate and every handler that adds or removes items rely on the data
        /// having been loaded first.
        /// </summary>
        private MapItemStorage mapStorage;

        /// <summary>
        /// Kept in a field because the viewport handler and the cluster toggle set the layer's
        /// Clusterer to null and later need this same instance back.
        /// </summary>
        private DistanceBasedClusterer clusterer;

        // слежение за мышью при выделении объектов
        private bool mouseleaveMap;

        /// <summary>
        /// Pin lookup by record id, one dictionary per record kind. A pin is in the storage exactly
        /// when its id is in one of these two dictionaries.
        /// </summary>
        Dictionary<int, MapPushpin> mapItemsOfNodes = new Dictionary<int, MapPushpin>();
        /// <summary>
        /// Node ids and measure scheme ids are separate key spaces, so the same number can appear
        /// in both dictionaries for unrelated records.
        /// </summary>
        Dictionary<int, MapPushpin> mapItemsOfMeasureSchemes = new Dictionary<int, MapPushpin>();

        /// <summary>
        /// Ids currently selected on the map. Each is a subset of the matching mapItems dictionary
        /// and is kept in step with the map's SelectionChanged.
        /// </summary>
        Dictionary<int, MapPushpin> selectedItemsOfNodes = new Dictionary<int, MapPushpin>();
        /// <summary>
        /// clearAllSelection empties both selected dictionaries, and a Remove data event drops the
        /// matching id, so a removed record is not left selected.
        /// </summary>
        Dictionary<int, MapPushpin> selectedItemsOfMeasureSchemes = new Dictionary<int, MapPushpin>();

        // легенда отображения точки учета
        private bool IsShowLegend = false;

        /// <summary>
        /// Status to image index in imageCollection (5..9). None maps to -1, which shows no image.
        /// </summary>
        Dictionary<CommonStatusEnum, int> StatusIconIndexes = new Dictionary<CommonStatusEnum, int>();

        /// <summary>
        /// Null until the user confirms the settings dialog. After that it is attached to every
        /// event-log task started by barReadAll_ItemClick.
        /// </summary>
        DsPollDataRequestTask pollDataRequestTask;
        /// <summary>
        /// Progress per device id, 0..100, averaged by UpdateProgressBar.
        /// </summary>
        Dictionary<int, int> percents = new Dictionary<int, int>();
        /// <summary>
        /// Set by the Response and Stopped handlers and reset just before each polling run.
        /// UpdateStatusLabel reads it to choose the final caption.
        /// </summary>
        bool hasAnyError;
        /// <summary>
        /// Set by barStop_ItemClick and reset at the start of each polling run.
        /// </summary>
        bool userCancelTask;
        /// <summary>
        /// Selects which captions UpdateStatusLabel shows, both while the helper runs and after it
        /// stops.
        /// </summary>
        EquipListTaskEnum lastTask;

        /// <summary>
        /// Image indexes of the Status_Ok and Status_Warning images.
        /// </summary>
        const int OkIcon = 10;
        const int ErrorIcon = 11;

        /// <summary>
        /// The user's grouping choice. It starts true to match the checked state that OnLoadData
        /// gives barCheckItemCluster.
        /// </summary>
        bool clusterItem = true;

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormMap()
        {
            // Creates the bars, links, map control and dsHelper that the link lookups below depend
            // on; First would throw if a link were missing.
            InitializeComponent();

            // The dictionary must exist before RegBarGroupItemLink is called below.
            this.BarItemLinkGroups = new Dictionary<BarItemLink, List<BarItemLink>>();
            // Forces the bar links to be created now, so the First lookups on ItemLinks below find
            // them.
            barManager.ForceLinkCreate();
            // Each pair links a group header to the item that follows it. UpdateEnabledBarItems
            // moves the header's separator onto that item when the header is hidden.
            this.RegBarGroupItemLink(this.bar1.ItemLinks
                .First((c) => c.Item == this.barViewReport), this.bar1.ItemLinks
                        .First((c) => c.Item == this.barMakeReports));
            // The popup menu holds its own links to the same items, so every header and item pair
            // is registered a second time for that container.
            this.RegBarGroupItemLink(this.popupMenu1.ItemLinks
                        .First((c) => c.Item == this.barViewReport), this.popupMenu1.ItemLinks
                        .First((c) => c.Item == this.barMakeReports));
            // The second group pairs the open item with the remove item, in the toolbar and then
            // in the popup menu.
            this.RegBarGroupItemLink(this.bar1.ItemLinks
                .First((c) => c.Item == this.barOpen), this.bar1.ItemLinks
                        .First((c) => c.Item == this.barRemove));
            this.RegBarGroupItemLink(this.popupMenu1.ItemLinks
                        .First((c) => c.Item == this.barOpen), this.popupMenu1.ItemLinks
                        .First((c) => c.Item == this.barRemove));
            // The name editor is limited to the database column length of the list name.
            this.repositoryItemName.MaxLength = VspDataHelper.XpoClasses.DbMeasureSchemeList.FindMember("Name").MappingFieldSize;
            LookAndFeelComponents.Add(this.barManager);

            // These indexes match the EquipStatus images that InitializeComponent inserts at
            // positions 5 to 9. The selected versions sit at 35 to 39, which is why selection adds
            // 30.
            StatusIconIndexes[CommonStatusEnum.None] = -1;
            StatusIconIndexes[CommonStatusEnum.Ok] = 5;
            StatusIconIndexes[CommonStatusEnum.NoControl] = 6;
            StatusIconIndexes[CommonStatusEnum.NoData] = 7;
            StatusIconIndexes[CommonStatusEnum.Warning] = 8;
            StatusIconIndexes[CommonStatusEnum.Error] = 9;
        }

        /// <summary>
        /// The order of steps matters: the session first, then the tile layer at index 0, the
        /// loaded storage on the items layer at index 1, the search layer, the event subscriptions,
        /// and IsDataLoaded last.
        /// </summary>
        protected override void OnLoadData()
        {
            // The form's own unit of work. Pin drags and removals are committed through it.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // IsDataLoaded is still false here, so setting Checked leaves the layers untouched
            // because barCheckItemCluster_CheckedChanged returns early.
            this.barCheckItemCluster.Checked = this.clusterItem;
            this.barCheckItemCluster.Caption = "Отключить группировку";
            // Sets the starting view. The zoom level comes from the designer value of 16, where
            // VectorLayer_ViewportChanged keeps clustering off.
            this.mapControl.CenterPoint = new GeoPoint(59.887361, 30.282919);
            var layer = new ImageLayer();
            var dataProvider = new OpenStreetMapDataProvider();
            // Attached before the provider is put on the layer, so the first tile request already
            // carries the headers.
            dataProvider.WebRequest += this.OpenStreetMapDataProvider_WebRequest;
            layer.DataProvider = dataProvider;
            // Map tiles are cached locally: 64 MB in memory and 1 GB on disk, kept for up to 14
            // days.
            dataProvider.CacheOptions.DiskFolder = VspGlobal.GetPath(VspPathEnum.Cache, VspPathStoreEnum.Local);
            // The disk cache lives under the local cache path given by VspGlobal, so tiles are
            // kept between sessions.
            dataProvider.CacheOptions.DiskExpireTime = TimeSpan.FromDays(14);

            dataProvider.CacheOptions.MemoryLimit = 64; // MB
            dataProvider.CacheOptions.DiskLimit = 1024; // MB

            // The tile layer must be added first, so the items layer added below lands at index 1,
            // which the rest of the form casts Layers[1] to.
            this.mapControl.Layers.Add(layer);

            // set data
            this.mapStorage = new MapItemStorage();

            // Storage updates are batched so that loading many pins does not refresh the map for
            // each one.
            this.BeginUpdate();

            // Добавляем все объекты учета, которые видит пользователь с корректными координатами в хранилище карты
            foreach (DbNode obj in Session.Query<DbNode>()
                                          .ToArray()
                                          .Where(it => StatusInfo.Default.IsAllowedNode(it.Id) 
                                                       && it.Latitude.HasValue 
                                                       && it.Longitude.HasValue))
            {
                // ToArray loads every node into memory; the rights and coordinate filter then runs
                // on the client. UpdateDataObject creates a pin and records it in mapItemsOfNodes
                // under the node id.
                UpdateDataObject(obj);
            }

            // Добавляем все точки учета, которые видит пользователь с корректными координатами в хранилище карты
            foreach (DbMeasureScheme obj in Session.Query<DbMeasureScheme>()
                                                   .ToArray()
                                                   .Where(it => StatusInfo.Default.IsAllowedMeasureScheme(it.Id) 
                                                                && it.Latitude.HasValue 
                                                                && it.Longitude.HasValue))
            {
                // Measure schemes go through the same path into mapItemsOfMeasureSchemes. Both
                // loops fall within one BeginUpdate and EndUpdate pair.
                UpdateDataObject(obj);
            }

            // Closes the batch opened above. OnEndUpdate passes it to the storage's item
            // collection.
            this.EndUpdate();

            // Добавляем созданное хранилище в слой, который желаем отображать
            VectorItemsLayer layerItems = new VectorItemsLayer
            {
                Data = this.mapStorage
            };
            // Added second, at Layers[1].
            this.mapControl.Layers.Add(layerItems);

            // добавляем кластерную фабрику
            this.clusterer = new DistanceBasedClusterer
            {
                ItemMinSize = 5,
                StepInPixels = 100
            };
            // Clusters start at 100-pixel steps with dots at least 5 px in size. Items that are
            // not clustered are still drawn.
            this.clusterer.SetClusterItemFactory(new CustomClusterItemFactory());
            this.clusterer.DisplayNonClusteredItems = true;
            // Clustering is on from the start, and VectorLayer_ViewportChanged corrects it for the
            // zoom level.
            layerItems.Data.Clusterer = this.clusterer;
            // Each pan or zoom then decides whether the clusterer stays attached.
            layerItems.ViewportChanged += this.VectorLayer_ViewportChanged;

            // поиска информации на карте
            var searchProvider = new OsmSearchDataProvider
            {
                ResultsCount = 5,
                GenerateLayerItems = false
            };
            // The search layer is added third, at Layers[2], so the Layers[1] casts elsewhere
            // still reach the items layer.
            var searchLayer = new InformationLayer { Name = "Search" };
            this.mapControl.Layers.Add(searchLayer);
            searchLayer.DataProvider = searchProvider;

            // With animation off, the map position and zoom change at once when they are set.
            this.mapControl.EnableAnimation = false;

            // подписываемся на события объектов учета и точек учета
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Default, VspDataHelper.XpoClasses.DbMeasureScheme);
            // Subscribed only after the initial load, so events from here on are applied to the
            // existing dictionaries by DataEventToObject.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Default, VspDataHelper.XpoClasses.DbNode);

            // With nothing selected yet, UpdateEnabledBarItems hides the items that depend on the
            // selection, and UpdateProgressBar hides the progress bar.
            UpdateEnabledBarItems();
            UpdateProgressBar();

            // Set last, so barCheckItemCluster_CheckedChanged acts only once the layers exist.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Every tile request to OpenStreetMap carries this referer and user agent.
        /// </summary>
        private void OpenStreetMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
        {
            e.Referer = "https://www.openstreetmap.org/";
            e.UserAgent = @"spclient.example";
        }

        /// <summary>
        /// Событие отображения слоя при изменении просматриваемой области
        /// </summary>
        private void VectorLayer_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // Runs on every viewport change, so clustering is switched again after each zoom. This
            // has to agree with the same zoom-16 threshold in barCheckItemCluster_CheckedChanged.
            if ((mapControl.ZoomLevel >= 16) || !clusterItem)
            {
                ((VectorItemsLayer)mapControl.Layers[1]).Data.Clusterer = null;
                return;
            }
            ((VectorItemsLayer)mapControl.Layers[1]).Data.Clusterer = this.clusterer;
        }

        /// <summary>
        /// Обработчик событий объектов (изменение, добавление, удаление)
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events can come from a background thread. Map items may be changed only on the
            // UI thread, so the call is re-posted there.
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the publisher is not
                // blocked. On the UI thread InvokeRequired is false and the body runs.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            // Set by every Remove event and by a Modify that takes a pin off the map. It triggers
            // the layer data reattachment at the end.
            bool needReReg = false;

            // Only Remove and Modify are handled. A new record with coordinates reaches the map
            // through the Modify branch, and any other event type leaves the map as it is.
            if (args.EventType == DataEventTypeEnum.Remove)
            {
                // Объект удален
                if (ReferenceEquals(args.ClassInfo, VspDataHelper.XpoClasses.DbMeasureScheme))
                {
                    // удаляем из мап
                    if(this.mapItemsOfMeasureSchemes.ContainsKey(args.Id))
                    {
                        this.BeginUpdate();
                        // The pin is removed from the storage before its id is dropped from the
                        // dictionaries, while the dictionary entry can still find it.
                        this.mapStorage.Items.Remove(this.mapItemsOfMeasureSchemes[args.Id]);
                        this.EndUpdate();
                        // The pin is already out of the storage, but its Location still finds the
                        // callout that sits at the same point. The entry exists because of the
                        // ContainsKey check above.
                        this.HideLegend(this.mapItemsOfMeasureSchemes.Where((c) => c.Key == args.Id).FirstOrDefault());
                        // Removing the id from both dictionaries keeps each selected dictionary a
                        // subset of its mapItems dictionary.
                        this.mapItemsOfMeasureSchemes.Remove(args.Id);
                        this.selectedItemsOfMeasureSchemes.Remove(args.Id);
                    }
                }
                else if (ReferenceEquals(args.ClassInfo, VspDataHelper.XpoClasses.DbNode))
                {
                    // удаляем из мап
                    if (this.mapItemsOfNodes.ContainsKey(args.Id))
                    {
                        // The node branch follows the same steps as the measure scheme branch:
                        // remove the pin in a batch, hide its callout, then drop the id from both
                        // node dictionaries.
                        this.BeginUpdate();
                        this.mapStorage.Items.Remove(this.mapItemsOfNodes[args.Id]);
                        this.EndUpdate();
                        this.HideLegend(this.mapItemsOfNodes.Where((c) => c.Key == args.Id).FirstOrDefault());
                        this.mapItemsOfNodes.Remove(args.Id);
                        this.selectedItemsOfNodes.Remove(args.Id);
                    }
                }

                // After any delete the layer data is reattached below, so the clusterer rebuilds
                // its groups without the removed pin.
                needReReg = true;
            }
            else if (args.EventType == DataEventTypeEnum.Modify)
            {
                if (ReferenceEquals(args.ClassInfo, VspDataHelper.XpoClasses.DbMeasureScheme))
                {
                    // Добавить или обновить объект на карте
                    DbMeasureScheme obj = Session.GetObjectByKey<DbMeasureScheme>(args.Id, true);
                    // Both coordinates must be present; a record with only one of them is handled
                    // like a record with none.
                    if (obj.Longitude != null && obj.Latitude != null)
                    {
                        // An existing pin may only need moving. A missing pin means the record has
                        // just been given coordinates.
                        if (this.mapItemsOfMeasureSchemes.ContainsKey(args.Id))
                        {
                            // если поменялась хотя бы одна координата, скрываем легенду и обновляем объект
                            GeoPoint location = (GeoPoint)this.mapItemsOfMeasureSchemes.Where((c) => c.Key == args.Id).FirstOrDefault().Value.Location;
                            // An existing pin is moved when latitude or longitude differs from its
                            // current location. If neither differs, the pin stays where it is.
                            if (location.Latitude != obj.Latitude || location.Longitude != obj.Longitude)
                            {
                                // The callout is hidden before the pin moves, because HideLegend
                                // matches callouts by the pin's current location.
                                this.HideLegend(this.mapItemsOfMeasureSchemes.Where((c) => c.Key == args.Id).FirstOrDefault());

                                this.BeginUpdate();
                                // UpdateDataObject writes the new location and sets the icon again
                                // from the current status, which drops any +30 selected offset.
                                this.UpdateDataObject(obj);
                                this.EndUpdate();
                            }
                        }
                        else
                        {
                            // Creates the pin. needReReg stays false here, so an added pin does
                            // not cause the layer data to be reattached.
                            this.BeginUpdate();
                            this.UpdateDataObject(obj);
                            this.EndUpdate();
                        }
                    }
                    else
                    {
                        // координаты неизвестны убираем с карты
                        if (this.mapItemsOfMeasureSchemes.ContainsKey(args.Id))
                        {
                            this.HideLegend(this.mapItemsOfMeasureSchemes.Where((c) => c.Key == args.Id).FirstOrDefault());

                            this.BeginUpdate();
                            // The pin is removed in its own batch. Only mapItemsOfMeasureSchemes
                            // loses the id on this path.
                            this.mapStorage.Items.Remove(this.mapItemsOfMeasureSchemes.Where((c) => c.Key == args.Id).FirstOrDefault().Value);
                            this.EndUpdate();
                            this.mapItemsOfMeasureSchemes.Remove(args.Id);

                            needReReg = true;
                        }
                    }
                }

                // A plain if rather than else if: both class checks run, but ClassInfo is a single
                // reference, so at most one branch matches.
                if (ReferenceEquals(args.ClassInfo, VspDataHelper.XpoClasses.DbNode))
                {
                    // Добавить или обновить объект на карте
                    DbNode obj = Session.GetObjectByKey<DbNode>(args.Id, true);
                    if (obj.Longitude != null && obj.Latitude != null)
                    {
                        if (this.mapItemsOfNodes.ContainsKey(args.Id))
                        {
                            // если поменялась хотя бы одна координата, скрываем легенду и обновляем объект
                            GeoPoint location = (GeoPoint)this.mapItemsOfNodes.Where((c) => c.Key == args.Id).FirstOrDefault().Value.Location;
                            // The nullable coordinates are known to be set here, so the lifted
                            // comparison compares real values.
                            if (location.Latitude != obj.Latitude || location.Longitude != obj.Longitude)
                            {
                                this.HideLegend(this.mapItemsOfNodes.Where((c) => c.Key == args.Id).FirstOrDefault());

                                this.BeginUpdate();
                                // Moves the node pin and restores its plain status icon.
                                this.UpdateDataObject(obj);
                                this.EndUpdate();
                            }
                        }
                        else
                        {
                            this.BeginUpdate();
                            // A node that has just been given coordinates gets a new pin.
                            this.UpdateDataObject(obj);
                            this.EndUpdate();
                        }
                    }
                    else
                    {
                        // координаты неизвестны убираем с карты
                        if (this.mapItemsOfNodes.ContainsKey(args.Id))
                        {
                            this.HideLegend(this.mapItemsOfNodes.Where((c) => c.Key == args.Id).FirstOrDefault());

                            this.BeginUpdate();
                            // Takes the node pin off the map once its coordinates have been
                            // cleared.
                            this.mapStorage.Items.Remove(this.mapItemsOfNodes.Where((c) => c.Key == args.Id).FirstOrDefault().Value);
                            this.EndUpdate();
                            this.mapItemsOfNodes.Remove(args.Id);

                            needReReg = true;
                        }
                    }
                }
            }

            // Setting Data to null and back makes the layer reload the storage, so clusters are
            // rebuilt after pins are removed.
            if (needReReg)
            {
                // переназначаем точки после любых изменений
                VectorItemsLayer layerItems = (VectorItemsLayer)this.mapControl.Layers.Where((c) => c is VectorItemsLayer).FirstOrDefault();
                // The items layer is found by type rather than by index. If no such layer exists,
                // nothing is reattached.
                if (layerItems != null)
                {
                    layerItems.Data = null;
                    layerItems.Data = this.mapStorage;
                }
            }
        }

        /// <summary>
        /// These pair with BeginUpdate and EndUpdate of the base form, which batch changes to the
        /// map items.
        /// </summary>
        protected override void OnBeginUpdate()
        {
            // Every BeginUpdate of the base form reaches the storage's item collection, so a batch
            // of pin changes is redrawn once.
            this.mapStorage.Items.BeginUpdate();
        }

        protected override void OnEndUpdate()
        {
            // Must balance OnBeginUpdate. Each caller in this form pairs the two around its item
            // changes.
            this.mapStorage.Items.EndUpdate();
        }

        /// <summary>
        /// Reads the live status from StatusInfo.Default on every call. For example, a status that
        /// reduces to Warning gives index 8, and None gives -1.
        /// </summary>
        private int GetStatusIndexMeasureScheme(int measureSchemeId)
        {
            CommonStatusEnum status = StatusInfo.Default.GetMeasureSchemeCommonStatus(measureSchemeId);
            // The status is reduced to its highest common status before the icon is looked up.
            // Statuses without an icon get -1.
            if (!StatusIconIndexes.TryGetValue(status.GetMaxCommonStatus(), out int idx))
            {
                idx = -1;
            }
            return idx;
        }

        /// <summary>
        /// The node version of the same lookup, using the node status instead of the measure scheme
        /// status.
        /// </summary>
        private int GetStatusIndexNode(int NodeId)
        {
            CommonStatusEnum status = StatusInfo.Default.GetNodeCommonStatus(NodeId);
            if (!StatusIconIndexes.TryGetValue(status.GetMaxCommonStatus(), out int idx))
            {
                idx = -1;
            }
            return idx;
        }

        /// <summary>
        /// Обновляет (создает) информацию об объекте на карте
        /// </summary>
        private MapPushpin UpdateDataObjectInternal(ICoordObject obj, Dictionary<int, MapPushpin> dict, int dictKey)
        {
            // создаем объект на карте, если его нет
            if (!dict.TryGetValue(dictKey, out MapPushpin mapObj))
            {
                // Created only when the key is absent, so each record id has at most one pin.
                // StrokeWidth 0 draws no outline around the image.
                mapObj = new MapPushpin
                {
                    StrokeWidth = 0,
                    SelectedStrokeWidth = OkIcon
                };
                // The storage and the dictionary are updated together, which keeps the
                // pin-in-storage and id-in-dictionary rule.
                this.mapStorage.Items.Add(mapObj);
                dict[dictKey] = mapObj;
            }
            // Lat/long order matches GeoPoint.
            mapObj.Location = new GeoPoint(obj.Latitude.Value, obj.Longitude.Value);
            // Returns the pin whether it was new or found. Callers set its ImageIndex afterwards.
            return mapObj;
        }

        /// <summary>
        /// Обновляет (создает) информацию об объекте на карте
        /// </summary>
        private MapPushpin UpdateDataObject(ICoordObject obj)
        {
            // A null record produces no pin.
            if (obj == null)
                return null;

            MapPushpin mapObj = null;

            // Any ICoordObject that is neither a node nor a measure scheme falls through both
            // tests, and null is returned without a pin.
            if (obj is DbNode node)
            {
                mapObj = UpdateDataObjectInternal(obj, this.mapItemsOfNodes, node.Id);
                // Setting the icon here replaces any selected +30 image with the plain one.
                mapObj.ImageIndex = this.GetStatusIndexNode(node.Id);
            }
            else if (obj is DbMeasureScheme measureScheme)
            {
                mapObj = UpdateDataObjectInternal(obj, this.mapItemsOfMeasureSchemes, measureScheme.Id);
                mapObj.ImageIndex = this.GetStatusIndexMeasureScheme(measureScheme.Id);
            }

            return mapObj;
        }

        /// <summary>
        /// Decides the cursor effect while a drag passes over the map. DragDrop repeats the same
        /// checks before it writes anything.
        /// </summary>
        private void mapControl_DragOver(object sender, DragEventArgs e)
        {
            // Drops need the RootNodeWrite right. Drags that start on this form are refused.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.RootNodeWrite))
            {
                // When GetData gives null, the effect falls through to None at the end.
                var data = VspDragObject.GetData(e.Data);
                if (data != null && !ReferenceEquals(data.SourceControl, this))
                {
                    // Only a drag of exactly one measure scheme or one node is accepted.
                    if (data.DragObject is VspSelectedData selData
                        && (selData.TotalMeasureSchemeIds.Count == 1 || selData.TotalNodeIds.Count == 1))
                    {
                        // Copy is the effect that allows the drop to happen.
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }

            // Every rejected case ends here, which shows the no-drop cursor.
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Gives the dragged record the coordinates under the cursor. A node takes priority over a
        /// measure scheme. The change is written in its own unit of work, and the pin then appears
        /// through the Modify data event.
        /// </summary>
        private void mapControl_DragDrop(object sender, DragEventArgs e)
        {
            // Rights and source are checked again on drop, because DragDrop does not rely on the
            // last DragOver result.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.RootNodeWrite))
            {
                var data = VspDragObject.GetData(e.Data);
                if (data != null && !ReferenceEquals(data.SourceControl, this))
                {
                    if (data.DragObject is VspSelectedData selData)
                    {
                        // e.X and e.Y are screen coordinates and have to be turned into map client
                        // coordinates before ScreenPointToCoordPoint.
                        Point p = this.mapControl.PointToClient(new Point(e.X, e.Y));
                        // ScreenPointToCoordPoint returns a CoordPoint; only a GeoPoint result is
                        // written to the record.
                        var point = this.mapControl.ScreenPointToCoordPoint(p);

                        if (point is GeoPoint geoPoint)
                        {
                            // The change goes through a separate unit of work that is committed
                            // and disposed here, so pending changes in the form's Session are not
                            // committed with it.
                            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                            {
                                // Only the first record is placed. DragOver accepts a drag that
                                // has exactly one node or exactly one measure scheme, so one node
                                // with several schemes still places the node.
                                ICoordObject firstObj = selData.TotalNodes(uow).FirstOrDefault();
                                if (firstObj == null)
                                    firstObj = selData.TotalMeasureSchemes(uow).FirstOrDefault();

                                if (firstObj != null)
                                {
                                    firstObj.Latitude = geoPoint.Latitude;
                                    firstObj.Longitude = geoPoint.Longitude;
                                    // The commit raises the Modify data event that
                                    // DataEventToObject uses to create or move the pin.
                                    uow.CommitChanges();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Удаляет легенду
        /// </summary>
        private void DeleteAllLegend()
        {
            // The flag makes the call cheap when no callout is shown, which matters because
            // MouseDown and MouseMove call it often.
            if (!IsShowLegend)
                return;

            IsShowLegend = false;

            // The flag has already been cleared, so an empty storage simply ends the call.
            if (this.mapStorage.Items.Count == 0)
                return;

            // Callouts are collected first and removed afterwards, because removing items while
            // enumerating the storage would change the collection during the foreach.
            List<MapItem> legends = new List<MapItem>();
            foreach (MapItem legend in this.mapStorage.Items)
            {
                if (legend is MapCallout)
                    legends.Add(legend);
            }

            // All callouts are removed in one batch.
            this.BeginUpdate();
            foreach (MapItem legend in legends)
            {
                this.mapStorage.Items.Remove(legend);
            }
            this.EndUpdate();
        }

        /// <summary>
        /// Отображает легенду
        /// </summary>
        private void ShowLegend(KeyValuePair<int, MapPushpin> item, bool MeasureSheme = true)
        {
            // Only one callout is shown at a time. Callers that want another callout call
            // DeleteAllLegend first.
            if (IsShowLegend)
            {
                return;
            }

            this.BeginUpdate();

            if (MeasureSheme)
            {
                // Loads all measure schemes and picks the one whose id is the dictionary key of
                // the hovered or selected pin.
                var equip = Session.Query<DbMeasureScheme>().ToArray().Where((c) => c.Id == item.Key).FirstOrDefault();

                // The tab runs in the text indent the callout's lines.
                string itemText = $"{ equip.FullName }\r\n\t\t\t\tОбъект учета: { equip.NodeId.Name }\r\n\t\t\t\tАдрес: { equip.NodeId.FullName }\r\n\t\t\t\t";

                // The callout is placed at the pin's Location, which is how HideLegend later finds
                // it.
                this.mapStorage.Items.Add(new MapCallout()
                {
                    Location = item.Value.Location,
                    Text = itemText
                });
            }
            else
            {
                // A node callout shows only the node name, unlike the three lines shown for a
                // measure scheme.
                var equip = Session.Query<DbNode>().ToArray().Where((c) => c.Id == item.Key).FirstOrDefault();

                this.mapStorage.Items.Add(new MapCallout()
                {
                    Location = item.Value.Location,
                    Text = equip.Name + "\n"
                });
            }

            // Closes the batch before the flag is set, so the flag is set only after the callout
            // has been added.
            this.EndUpdate();

            IsShowLegend = true;
        }

        /// <summary>
        /// Убирает легенду
        /// </summary>
        private void HideLegend(KeyValuePair<int, MapPushpin> item)
        {
            // Nothing to hide when no callout is marked as shown.
            if (!IsShowLegend)
            {
                return;
            }

            // Callouts are matched to pins by location alone, so a pin at the same point as
            // another shares its callout.
            if (this.mapStorage.Items.Any((c) => (c is MapCallout) && (c as MapCallout).Location == item.Value.Location))
            {
                this.BeginUpdate();
                // Removes only the first callout at that location, even if several match.
                this.mapStorage.Items.Remove(this.mapStorage.Items.Where((c) => (c is MapCallout) && (c as MapCallout).Location == item.Value.Location).FirstOrDefault());
                this.EndUpdate();
            }

            // The flag stays true while any callout remains, so DeleteAllLegend can still clear
            // the rest.
            if (!this.mapStorage.Items.Any((c) => (c is MapCallout)))
            {
                IsShowLegend = false;
            }
        }

        /// <summary>
        /// очищает все отделенные объекты
        /// </summary>
        private void clearAllSelection()
        {
            // Plain icons are at most 9 and the selected ones are 35 to 39, so the test above 30
            // separates them.
            foreach (KeyValuePair<int, MapPushpin> it in selectedItemsOfMeasureSchemes)
            {
                // Only pins marked as selected (index above 30) are shifted back by 30. This keeps
                // the call harmless if it runs twice on the same pin.
                if (it.Value.ImageIndex > 30)
                {
                    it.Value.ImageIndex = it.Value.ImageIndex - 30;
                }
            }

            foreach (KeyValuePair<int, MapPushpin> it in selectedItemsOfNodes)
            {
                if (it.Value.ImageIndex > 30)
                {
                    it.Value.ImageIndex = it.Value.ImageIndex - 30;
                }
            }

            // Only the form's dictionaries and callouts are cleared here. The layer's
            // SelectedItems are left alone, and MouseDown clears them separately.
            this.selectedItemsOfNodes.Clear();
            this.selectedItemsOfMeasureSchemes.Clear();
            this.DeleteAllLegend();
        }

        /// <summary>
        /// Событие отделения объекта
        /// </summary>
        private void mapControl_SelectionChanged(object sender, MapSelectionChangedEventArgs e)
        {
            // Scrolling is turned back on when nothing was selected before this change.
            if((this.selectedItemsOfNodes.Count == 0) && (this.selectedItemsOfMeasureSchemes.Count == 0)) {
                this.mapControl.EnableScrolling = true;
            }

            // The old selection is always dropped first, so the two selected dictionaries mirror
            // e.Selection after this handler. Add would throw on a key that was already present.
            this.clearAllSelection();

            // The selection can hold single pins and cluster dots built by
            // CustomClusterItemFactory.
            foreach (object item in e.Selection)
            {
                if (item is MapPushpin)
                {
                    // ContainsValue and the Where lookup below both scan the whole dictionary, so
                    // finding an id costs a pass over all pins of that kind.
                    if (mapItemsOfNodes.ContainsValue(item as MapPushpin))
                    {
                        KeyValuePair<int, MapPushpin> t = this.mapItemsOfNodes.Where((c) => c.Value == item as MapPushpin).FirstOrDefault();
                        this.selectedItemsOfNodes.Add(t.Key, t.Value);
                        // Marks the pin as selected by moving its image to the "selected" copy 30
                        // slots further on: 5..9 become 35..39 in the image collection.
                        // clearAllSelection and the cluster factory undo this offset.
                        t.Value.ImageIndex = (t.Value.ImageIndex + 30);
                    }
                    else if (mapItemsOfMeasureSchemes.ContainsValue(item as MapPushpin))
                    {
                        // Measure scheme pins take the same path into their own selected
                        // dictionary and get the same +30 image.
                        KeyValuePair<int, MapPushpin> t = this.mapItemsOfMeasureSchemes.Where((c) => c.Value == item as MapPushpin).FirstOrDefault();
                        this.selectedItemsOfMeasureSchemes.Add(t.Key, t.Value);
                        t.Value.ImageIndex = (t.Value.ImageIndex + 30);
                    }
                }
                else if (item is MapDot)
                {
                    // Picking a cluster dot selects every pin inside it, but their images are not
                    // shifted. Only single pins get the selected look.
                    foreach (MapPushpin it2 in (item as MapDot).ClusteredItems.OfType<MapPushpin>())
                    {
                        // Each pin in the dot is placed in the selected dictionary of its kind. A
                        // pin in neither dictionary is skipped.
                        if (mapItemsOfNodes.ContainsValue(it2))
                        {
                            KeyValuePair<int, MapPushpin> t = this.mapItemsOfNodes.Where((c) => c.Value == it2).FirstOrDefault();
                            this.selectedItemsOfNodes.Add(t.Key, t.Value);
                        }
                        else if (mapItemsOfMeasureSchemes.ContainsValue(it2))
                        {
                            // Cluster members that are measure schemes go into the measure scheme
                            // selection without an image change.
                            KeyValuePair<int, MapPushpin> t = this.mapItemsOfMeasureSchemes.Where((c) => c.Value == it2).FirstOrDefault();
                            this.selectedItemsOfMeasureSchemes.Add(t.Key, t.Value);
                        }
                    }
                }
            }

            // The bar and menu items are recomputed for the new selection.
            UpdateEnabledBarItems();
        }

        /// <summary>
        /// Removing from the map clears the record's coordinates, not the record. The pins then
        /// disappear through the Modify data event after the commit.
        /// </summary>
        private void DeleteSelectedObject()
        {
            // Needs the RootNodeWrite right and an OK from the user. Either failing leaves the
            // selection untouched.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.RootNodeWrite) && XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить выбранные объекты?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // The write ticket holds the lock until the using block ends, which includes the
                // commit. The lock is recursive, so code on this thread may take it again inside.
                using (var lkt = this.Locker.WriteTicket())
                {
                    // Each selected node loses both coordinates. The pin itself is not touched
                    // here.
                    if (selectedItemsOfNodes.Count != 0)
                    {
                        foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfNodes)
                        {
                            // Loads all nodes and finds the one with the selected id.
                            DbNode node = Session.Query<DbNode>().ToArray().Where((c) => c.Id == keyvalue.Key).FirstOrDefault();
                            node.Latitude = null;
                            node.Longitude = null;
                        }
                    }
                    if (selectedItemsOfMeasureSchemes.Count != 0)
                    {
                        foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfMeasureSchemes)
                        {
                            // Measure schemes are cleared the same way, in the same session as the
                            // nodes.
                            DbMeasureScheme measure = Session.Query<DbMeasureScheme>().ToArray().Where((c) => c.Id == keyvalue.Key).FirstOrDefault();
                            measure.Latitude = null;
                            measure.Longitude = null;
                        }
                    }

                    // One commit covers both kinds. The Modify events that follow take the pins
                    // off the map and set needReReg.
                    Session.CommitChanges();

                    // The selected dictionaries are emptied here. The layer's own selection is not
                    // changed in this method.
                    selectedItemsOfNodes.Clear();
                    selectedItemsOfMeasureSchemes.Clear();
                }
            }
        }

        /// <summary>
        /// Событие кей даун для удаления по клавише "Del"
        /// </summary>
        private void mapControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is always consumed on the map, even when nothing is selected.
            if (e.KeyCode == Keys.Delete)
            {
                // Handled and SuppressKeyPress stop the key from reaching the map control and from
                // producing a key press.
                e.Handled = true;
                e.SuppressKeyPress = true;
                if ((selectedItemsOfNodes.Count != 0) || (selectedItemsOfMeasureSchemes.Count != 0))
                {
                    // DeleteSelectedObject still asks for rights and confirmation before it
                    // changes anything.
                    DeleteSelectedObject();
                }
            }
        }

        /// <summary>
        /// Событие нажатия кнопки на мышке для отображения контекстного меню
        /// </summary>
        private void mapControl_MouseClick(object sender, MouseEventArgs e)
        {
            // Guards against a missing event argument before its properties are read.
            if (e == null)
                return;

            if (e.Button == MouseButtons.Right)
            {
                // Opening the menu sets mouseleaveMap, so the next MouseDown, which closes the
                // menu, does not change the selection.
                this.popupMenu1.ShowPopup(this.mapControl.PointToScreen(new Point(e.X, e.Y)));
                mouseleaveMap = true;
            }
        }

        /// <summary>
        /// Событие нажатия кнопки на мышке для выделения объектов
        /// </summary>
        private void mapControl_MouseDown(object sender, MouseEventArgs e)
        {
            // The hit test is taken before anything changes, so it reflects what lies under the
            // cursor at the click.
            MapHitInfo hitInfo = this.mapControl.CalcHitInfo(e.Location);
            // Any click removes the callout before the selection is worked out.
            this.DeleteAllLegend();

            // A right click leaves the selection for the context menu, which MouseClick opens.
            if (e.Button == MouseButtons.Right)
                return;

            // This consumes one MouseDown after the popup menu or a MouseLeave and leaves the
            // selection as it was.
            if (mouseleaveMap)
            {
                mouseleaveMap = false;
                return;
            }

            // With nothing selected, a pin under the cursor joins the layer's selection and
            // scrolling is turned off, so a drag that follows moves the pin in MouseMove rather
            // than panning the map.
            if (selectedItemsOfNodes.Count == 0 && selectedItemsOfMeasureSchemes.Count == 0)
            {
                if (hitInfo.InMapPushpin)
                {
                    ((MapItemsLayerBase)mapControl.Layers[1]).SelectedItems.Add(hitInfo.MapPushpin);
                    this.mapControl.EnableScrolling = false;
                }

                // Clicking a cluster dot selects all of its items, but scrolling stays on, so the
                // map still pans.
                if (hitInfo.InMapDot)
                {
                    foreach (MapItem item in hitInfo.MapDot.ClusteredItems)
                    {
                        ((MapItemsLayerBase)mapControl.Layers[1]).SelectedItems.Add(item);
                    }
                }
                // The first-selection case is complete, and the checks below apply only when
                // something was already selected.
                return;
            }

            // With several items selected, clicks leave the selection to the map control.
            if (selectedItemsOfNodes.Count + selectedItemsOfMeasureSchemes.Count > 1)
                return;

            // Starts true and becomes false only when the click lands on the one pin that is
            // already selected.
            bool otherCollision = true;
            if (hitInfo.InMapPushpin)
            {
                if (selectedItemsOfNodes.Count != 0)
                {
                    // Compares the hit pin with the selected node pin by reference.
                    foreach (KeyValuePair<int, MapPushpin> dic in selectedItemsOfNodes)
                    {
                        if (dic.Value == hitInfo.MapPushpin)
                        {
                            otherCollision = false;
                            break;
                        }
                    }
                }
                if (selectedItemsOfMeasureSchemes.Count != 0)
                {
                    // The same reference comparison for a selected measure scheme pin.
                    foreach (KeyValuePair<int, MapPushpin> dic in selectedItemsOfMeasureSchemes)
                    {
                        if (dic.Value == hitInfo.MapPushpin)
                        {
                            otherCollision = false;
                            break;
                        }
                    }
                }
            }

            // A click elsewhere drops the old selection from both the dictionaries and the layer,
            // and turns panning back on.
            if (otherCollision)
            {
                // Restores the old pin's plain image and removes its callout before the layer
                // selection is cleared.
                clearAllSelection();
                ((MapItemsLayerBase)mapControl.Layers[1]).SelectedItems.Clear();

                this.mapControl.EnableScrolling = true;

                // If the click hit another pin, that pin becomes the new selection and scrolling
                // is turned off again for dragging.
                if (hitInfo.InMapPushpin)
                {
                    ((MapItemsLayerBase)mapControl.Layers[1]).SelectedItems.Add(hitInfo.MapPushpin);
                    this.mapControl.EnableScrolling = false;
                }
            }
            else
            {
                // Clicking the already selected pin keeps it selected and turns scrolling off, so
                // moving the mouse drags the pin.
                this.mapControl.EnableScrolling = false;
            }
        }

        /// <summary>
        /// Событие движения мыши по карте для отображения легенеды
        /// </summary>
        private void mapControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit-tests on every move to choose the callout and to drive pin dragging.
            MapHitInfo hi = mapControl.CalcHitInfo(e.Location);

            // Hover mode, when nothing is selected: the callout follows whichever pin is under the
            // cursor, and it is left in place when the cursor is not over a pin.
            if (selectedItemsOfNodes.Count == 0 && selectedItemsOfMeasureSchemes.Count == 0)
            {
                if (hi.InMapPushpin)
                {
                    DeleteAllLegend();

                    if (mapItemsOfNodes.ContainsValue(hi.MapPushpin))
                    {
                        // The false argument picks the node callout with the name only.
                        ShowLegend(this.mapItemsOfNodes.Where((c) => c.Value == hi.MapPushpin).FirstOrDefault(), false);
                    }
                    else if (mapItemsOfMeasureSchemes.ContainsValue(hi.MapPushpin))
                    {
                        ShowLegend(this.mapItemsOfMeasureSchemes.Where((c) => c.Value == hi.MapPushpin).FirstOrDefault(), true);
                    }
                }
                // Hover mode ends here, and the rest applies only to a selection.
                return;
            }

            // Several selected items are neither labelled nor dragged.
            if (selectedItemsOfNodes.Count + selectedItemsOfMeasureSchemes.Count > 1)
                return;

            // Puts the selected image back on the pin if its icon was reset, for example by a data
            // event through UpdateDataObject.
            if (selectedItemsOfNodes.Count == 1)
            {
                // ShowLegend returns at once if a callout is already shown, so the callout is
                // added only on the first move.
                ShowLegend(selectedItemsOfNodes.FirstOrDefault(), false);
                var k = selectedItemsOfNodes.First();
                if (k.Value.ImageIndex < 30) {
                    k = selectedItemsOfNodes.First();
                    k.Value.ImageIndex = k.Value.ImageIndex + 30;
                }
                
            }
            else if (selectedItemsOfMeasureSchemes.Count == 1)
            {
                // The same steps for a single selected measure scheme.
                ShowLegend(selectedItemsOfMeasureSchemes.FirstOrDefault(), true);
                var k = selectedItemsOfMeasureSchemes.First();
                if (k.Value.ImageIndex < 30)
                {
                    k = selectedItemsOfMeasureSchemes.First();
                    k.Value.ImageIndex = k.Value.ImageIndex + 30;
                }
            }

            // Scrolling on means the user has not grabbed the selected pin, so there is nothing to
            // drag.
            if (this.mapControl.EnableScrolling) // значит reset
                return;

            // The callout stays at the old location while the pin moves, so it is removed during
            // the drag.
            DeleteAllLegend();

            // Dragging pins needs only NodeWrite. Placing and removing pins through drag-drop and
            // Delete need RootNodeWrite.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.NodeWrite))
            {
                // MouseMove coordinates are already relative to mapControl, so they go straight to
                // ScreenPointToCoordPoint without the PointToClient step that DragDrop needs. The
                // result is cast to GeoPoint, which matches the pins.
                GeoPoint point = (GeoPoint)mapControl.ScreenPointToCoordPoint(new Point(e.X, e.Y));

                // Moves only the pin on screen. The record is written on MouseUp.
                this.BeginUpdate();

                if (selectedItemsOfNodes.Count != 0)
                {
                    foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfNodes)
                    {
                        // Only one item can be selected at this point, so only one pin takes the
                        // point.
                        keyvalue.Value.Location = point;
                    }
                }
                if (selectedItemsOfMeasureSchemes.Count != 0)
                {
                    foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfMeasureSchemes)
                    {
                        keyvalue.Value.Location = point;
                    }
                }

                this.EndUpdate();
            }
        }

        /// <summary>
        /// Событие опускания кнопки мыши для сброса выделения
        /// </summary>
        private void mapControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Scrolling was turned off by MouseDown only when a selected pin was grabbed. When it
            // is on, there was no drag and nothing is saved.
            if (this.mapControl.EnableScrolling)
                return;

            // Panning is turned back on before the checks below, so every exit leaves the map able
            // to scroll.
            this.mapControl.EnableScrolling = true;

            if ((this.selectedItemsOfNodes.Count == 0) && (this.selectedItemsOfMeasureSchemes.Count == 0))
                return;

            // Positions are written only when a single item was dragged.
            if (selectedItemsOfNodes.Count + selectedItemsOfMeasureSchemes.Count > 1)
                return;

            if (selectedItemsOfNodes.Count != 0)
            {
                foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfNodes)
                {
                    // Loads all nodes to find the one behind the dragged pin.
                    DbNode node = Session.Query<DbNode>().ToArray().Where((c) => c.Id == keyvalue.Key).FirstOrDefault();
                    // The pin's current location, set during the drag in MouseMove, is the value
                    // written back.
                    GeoPoint point = (GeoPoint)keyvalue.Value.Location;
                    // A record without coordinates is not given any here, even if its pin moved.
                    if (node.Latitude != null && node.Longitude != null)
                    {
                        node.Latitude = point.Latitude;
                        node.Longitude = point.Longitude;
                    }
                }
            }
            if (selectedItemsOfMeasureSchemes.Count != 0)
            {
                foreach (KeyValuePair<int, MapPushpin> keyvalue in selectedItemsOfMeasureSchemes)
                {
                    // Looks up the measure scheme behind the dragged pin.
                    DbMeasureScheme measure = Session.Query<DbMeasureScheme>().ToArray().Where((c) => c.Id == keyvalue.Key).FirstOrDefault();
                    GeoPoint point = (GeoPoint)keyvalue.Value.Location;
                    if (measure.Latitude != null && measure.Longitude != null)
                    {
                        measure.Latitude = point.Latitude;
                        measure.Longitude = point.Longitude;
                    }
                }
            }

            // Commits through the form's session. The Modify data event that follows moves the pin
            // when either coordinate changed.
            Session.CommitChanges();
        }

        /// <summary>
        /// Paired with the check at the top of MouseDown.
        /// </summary>
        private void mapControl_MouseLeave(object sender, EventArgs e)
        {
            // The next MouseDown on return to the map is ignored, so a click that brings focus
            // back does not change the selection.
            mouseleaveMap = true;
        }

        /// <summary>
        /// Возвращает выбранные объекты учета
        /// </summary>
        private HashSet<DbNode> GetSelectedNodes()
        {
            // The result is built from the selected ids, and an id whose record is not found is
            // skipped. With nothing selected the set is empty, and callers test Count.
            HashSet<DbNode> result = new HashSet<DbNode>();

            if (selectedItemsOfNodes.Count > 0)
            {
                DbNode node;
                foreach (KeyValuePair<int, MapPushpin> it in this.selectedItemsOfNodes)
                {
                    node = Session.GetObjectByKey<DbNode>(it.Key);
                    if (node != null)
                    {
                        result.Add(node);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает выбранные точки учета
        /// </summary>
        private HashSet<DbMeasureScheme> GetSelectedMeasureSchemes()
        {
            // The same lookup for measure schemes, used by most bar item handlers.
            HashSet<DbMeasureScheme> result = new HashSet<DbMeasureScheme>();

            if (selectedItemsOfMeasureSchemes.Count > 0)
            {
                DbMeasureScheme measureScheme;
                foreach (KeyValuePair<int, MapPushpin> it in this.selectedItemsOfMeasureSchemes)
                {
                    measureScheme = Session.GetObjectByKey<DbMeasureScheme>(it.Key);
                    if (measureScheme != null)
                    {
                        result.Add(measureScheme);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает все точки учета на карте
        /// </summary>
        private HashSet<DbMeasureScheme> GetAllMeasureSchemes()
        {
            // Covers every measure scheme pin on the map, not just the selected ones. barReadAll
            // uses it.
            HashSet<DbMeasureScheme> result = new HashSet<DbMeasureScheme>();

            if (mapItemsOfMeasureSchemes.Count > 0)
            {
                DbMeasureScheme measureScheme;
                foreach (KeyValuePair<int, MapPushpin> it in this.mapItemsOfMeasureSchemes)
                {
                    measureScheme = Session.GetObjectByKey<DbMeasureScheme>(it.Key);
                    if (measureScheme != null)
                    {
                        result.Add(measureScheme);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Вызывает открытия выбранных объектов учета и точек учета
        /// </summary>
        private void OpenSettingMeasureScheme()
        {
            // Opening an edit form needs the NodeWrite right. Without it the call does nothing.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.NodeWrite))
                return;

            // открываем точку учета
            var measureSchemes = this.GetSelectedMeasureSchemes();
            // A single measure scheme wins even when nodes are also selected.
            if (measureSchemes.Count == 1)
            {
                _ = VspFormManager.OpenForm<VspFormMeasureScheme>(
                    VspFormManager.MainForm,
                    VspFormShowTypeEnum.Alone,
                    VspFormReasonTypeEnum.Modify,
                    measureSchemes.First());
                return;
            }

            // открываем объект учета
            var nodes = GetSelectedNodes();
            // Reached when the number of selected measure schemes is not one. For example, two
            // schemes and one node open the node form.
            if (nodes.Count == 1)
            {
                _ = VspFormManager.OpenForm<VspFormNode>(
                   VspFormManager.MainForm,
                       VspFormShowTypeEnum.Alone,
                       VspFormReasonTypeEnum.Modify,
                        nodes.First());
            }
        }

        /// <summary>
        /// Событие для отображение диалога открытия объекта учета или точки учета
        /// </summary>
        private void barOpenMeasureScheme_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With nothing selected, the menu item does nothing.
            if ((selectedItemsOfNodes.Count == 0) && (selectedItemsOfMeasureSchemes.Count == 0))
                return;

            this.OpenSettingMeasureScheme();
        }

        /// <summary>
        /// Событие для открытия объекта учета или точки учета двойным кликом
        /// </summary>
        private void mapControl_DoubleClick(object sender, EventArgs e)
        {
            // A double click with nothing selected does nothing. Otherwise it opens the same form
            // as the open item.
            if ((this.selectedItemsOfNodes.Count == 0) && (this.selectedItemsOfMeasureSchemes.Count == 0))
                return;

            this.OpenSettingMeasureScheme();
        }

        private void barRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            // DeleteSelectedObject checks rights and asks for confirmation.
            if ((selectedItemsOfNodes.Count == 0) && (selectedItemsOfMeasureSchemes.Count == 0))
                return;

            this.DeleteSelectedObject();
        }

        /// <summary>
        /// Событие по созданию списка точек учета
        /// </summary>
        private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Measure schemes and nodes each open their own list form, so a mixed selection opens
            // two forms.
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                var data = new VspSelectedData(measureSchemes);
                // The new list opens as an MDI child, with the form's PreviousForm parameter as
                // the owner.
                _ = VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                var data = new VspSelectedData(nodes);
                // A second list form is opened for the selected nodes.
                _ = VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
            }
        }

        /// <summary>
        /// Событие по созданию списка приборов
        /// </summary>
        private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The device list form follows the same pattern as the measure scheme list: one form
            // per selected kind.
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                var data = new VspSelectedData(measureSchemes);
                _ = VspFormManager.OpenForm<VspFormEquipList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                var data = new VspSelectedData(nodes);
                _ = VspFormManager.OpenForm<VspFormEquipList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
            }
        }

        /// <summary>
        /// Событие по просмотру собранных данных
        /// </summary>
        private void barShowPollData_ItemClick(object sender, ItemClickEventArgs e)
        {
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            // Collected data is shown only for exactly one measure scheme.
            if (measureSchemes.Count == 1)
            {
                // Uses the form's ParentForm as the owner, unlike the list handlers, which use
                // Params.PreviousForm.
                _ = VspFormManager.OpenForm<VspFormPollDataView>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, measureSchemes.First());
            }
        }

        /// <summary>
        /// Событие отображения состояния
        /// </summary>
        private void barSystemMessageStatus_ItemClick(object sender, ItemClickEventArgs e)
        {
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                // Each selected record is wrapped through SystemMessageShowObject.FormDb, and one
                // status form is opened per kind.
                _ = VspFormManager.OpenForm<VspFormSystemMessageStatus>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, measureSchemes.Select((it) => SystemMessageShowObject.FormDb(it)).ToArray());
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                _ = VspFormManager.OpenForm<VspFormSystemMessageStatus>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, nodes.Select((it) => SystemMessageShowObject.FormDb(it)).ToArray());
            }
        }

        /// <summary>
        /// Событие отображения журнала сообщений
        /// </summary>
        private void barSystemMessage_ItemClick(object sender, ItemClickEventArgs e)
        {
            var measureSchemes = GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                // The message log opens in the same way, once for measure schemes and once for
                // nodes.
                _ = VspFormManager.OpenForm<VspFormSystemMessage>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, measureSchemes.Select((it) => SystemMessageShowObject.FormDb(it)).ToArray());
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                _ = VspFormManager.OpenForm<VspFormSystemMessage>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, nodes.Select((it) => SystemMessageShowObject.FormDb(it)).ToArray());
            }
        }

        /// <summary>
        /// Событие отображение диалога создания отчетов
        /// </summary>
        private void barMakeReports_ItemClick(object sender, ItemClickEventArgs e)
        {
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                var source = new VspSelectedData(measureSchemes);
                // The passport report type is used for both kinds. The last argument is false here
                // and true in barViewReport_ItemClick.
                VspFormCommonHelper.MakeReports(source, ReportTypeEnum.PassportMeasureScheme, false);
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                var source = new VspSelectedData(nodes);
                VspFormCommonHelper.MakeReports(source, ReportTypeEnum.PassportMeasureScheme, false);
            }
        }

        /// <summary>
        /// Событие отображение формирования отчетов
        /// </summary>
        private void barViewReport_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Both selections are read up front so that they can be merged into one source below.
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            HashSet<DbNode> nodes = this.GetSelectedNodes();
            if (measureSchemes.Count > 0 || nodes.Count > 0)
            {
                // Both kinds go into one source, so a single measure scheme gets its passport
                // report and anything else that has measure schemes gets the three-block report.
                var source = new VspSelectedData(measureSchemes.Cast<object>().Concat(nodes));
                // The choice depends on the merged source, so one measure scheme and no nodes
                // gives the passport report.
                if (source.SingleObject is DbMeasureScheme)
                {
                    VspFormCommonHelper.MakeReports(source, ReportTypeEnum.PassportMeasureScheme, true);
                }
                else if (source.TotalMeasureSchemeIds.Count > 0)
                {
                    // A selection with no measure schemes at all produces no report.
                    VspFormCommonHelper.MakeReports(source, ReportTypeEnum.ThreeBlock, true);
                }
            }
        }

        /// <summary>
        /// Создает документы на выполнение задачи сбора данных
        /// </summary>
        private void barReadAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only one polling run at a time. isRunning reflects dsHelper.IsRunning.
            if (isRunning)
                return;

            // The set of measure schemes whose devices will be polled.
            HashSet<DbMeasureScheme> objs;
            // The same handler serves barReadAll and barReadSelected. The clicked item decides
            // whether every measure scheme on the map is used or only the selected ones.
            if (ReferenceEquals(e.Item, this.barReadAll))
            {
                objs = this.GetAllMeasureSchemes();
            }
            else
            {
                objs = this.GetSelectedMeasureSchemes();
            }

            DbEquip[] equips;
            // When there is nothing to poll, the method returns before any state is reset.
            if (objs.Count > 0)
            {
                // TotalEquips expands the measure schemes to their devices through the form's
                // session.
                equips = new VspSelectedData(objs).TotalEquips(Session).ToArray();
            }
            else
            {
                return;
            }

            var listForPollData = new List<DbEquip>();
            var listForPollEvent = new List<DbEquip>();
            ConnectionTypeInfo cti;
            // Devices are split by connection capability. Only those whose connection type can
            // poll events get a task; the listForPollData devices are collected but no task is
            // started for them.
            foreach (DbEquip eq in equips)
            {
                // A null result from FindConnectionType counts as not able to poll events.
                cti = ConnectionTypeHelper.FindConnectionType(eq.GroupConnectionId);
                if (cti != null && cti.Capability.HasFlag(ConnectionTypeCapabilityEnum.CanPollEvents))
                {
                    listForPollEvent.Add(eq);
                }
                else
                {
                    listForPollData.Add(eq);
                }
            }

            if (listForPollEvent.Count > 0)
            {
                // Maps a system node id to the list of tasks sent to that node. Here each list
                // holds one task.
                var dictionaryEquips = new Dictionary<int, List<DsHelperTask>>();
                // One task per system node. The key is the system node id of the device's
                // connection group, and Dictionary.Add relies on GroupBy giving each key only
                // once.
                foreach (var eqGroups in listForPollEvent.GroupBy((c) => c.GroupConnectionId.SystemNodeId.Id))
                {
                    var tasks = new List<DsHelperTask>();
                    // The task polls the event log of the devices in this group.
                    var task = new DsHelperTask
                    {
                        SystemNodeId = eqGroups.Key,
                        Type = DsHelperTaskTypeEnum.PollEventLog
                    };
                    // Replace is added to whatever process style the task already has.
                    task.ProcessStyle |= RequestProcessStyleEnum.Replace;
                    // Every device in this group shares the same system node id.
                    task.Equips.AddRange(eqGroups.ToList());

                    // The settings chosen in barSettings_ItemClick are attached only if the user
                    // has set them. Otherwise the task goes out without a "task" object.
                    if (pollDataRequestTask != null)
                        task.Objects.Add("task", pollDataRequestTask);

                    tasks.Add(task);

                    // The key comes from GroupBy, which never repeats a key, so Add cannot
                    // collide.
                    dictionaryEquips.Add(eqGroups.Key, tasks);
                }

                if (dictionaryEquips.Count > 0)
                {
                    // Result flags and progress are reset before Start, because the Started and
                    // Response handlers begin filling percents for the new run.
                    this.hasAnyError = false;
                    this.userCancelTask = false;
                    this.CleanPercent();
                    // PollData is recorded as the last task, so UpdateStatusLabel shows the
                    // poll-data captions for this event-log run.
                    this.lastTask = EquipListTaskEnum.PollData;
                    // Start receives the whole dictionary. dsHelper then raises Request, which
                    // InitializeComponent wires to dsHelper_Started.
                    this.dsHelper.Start(dictionaryEquips);
                    // These three calls read dsHelper.IsRunning, so they run after Start.
                    this.UpdateEnabledBarItems();
                    this.UpdateProgressBar();
                    this.UpdateStatusLabel();
                }
            }
        }

        /// <summary>
        /// Обновление доступности кнопок
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            // Every flag starts false and is turned on only by the selection and the user's rights
            // below.
            bool e_utIsAddArmVisible = false;
            bool e_utIsAddEquipListVisible = false;
            bool e_utIsAddFileVisible = false;
            bool e_utIsRemoveVisible = false;
            bool e_utIsReportVisible = false;
            bool e_utIsMakeReportVisible = false;
            bool e_utIsOpenReportFileVisible = false;
            bool e_utIsPollingVisible = false;
            bool e_utIsOpenPollingVisibile = false;
            bool e_utIsReadVisible = false;
            bool e_utIsOpenSystemMessageVisible = false;
            bool e_utIsOpenSystemMessageStatusVisible = false;

            // точки учета
            HashSet<DbMeasureScheme> measureSchemes = GetSelectedMeasureSchemes();

            // объекты учета
            HashSet<DbNode> nodes = GetSelectedNodes();

            // The measure scheme part of the selection enables its actions here.
            if (measureSchemes.Count > 0)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.RootNodeWrite))
                {
                    e_utIsRemoveVisible = true;
                }

                // Creating a list needs no right here. Only a non-empty selection is needed.
                e_utIsAddFileVisible = true;

                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipWrite))
                {
                    e_utIsAddEquipListVisible = true;
                }

                e_utIsOpenSystemMessageVisible = true;
                e_utIsOpenSystemMessageStatusVisible = true;

                // Only the first measure scheme whose device type is known is checked. The loop
                // breaks after it, so later schemes do not affect the report and read buttons.
                foreach (DbMeasureScheme measureScheme in measureSchemes)
                {
                    if (measureScheme.NodeEquipId != null)
                    {
                        // The device type code is cast to EquipTypeCodeEnum. An unknown type gives
                        // null and the loop goes on to the next scheme.
                        EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (eti != null)
                        {
                            if (eti.IsHaveArchives)
                            {
                                e_utIsReportVisible = true;
                                e_utIsMakeReportVisible = true;
                                e_utIsOpenReportFileVisible = true;
                            }
                            if (eti.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipReadPollData))
                            {
                                e_utIsReadVisible = true;
                            }
                            break;
                        }
                    }
                }

                if (measureSchemes.Count > 0)
                {
                    e_utIsOpenPollingVisibile = true;
                }

                // Some items apply only to exactly one measure scheme.
                if (measureSchemes.Count == 1)
                {
                    DbMeasureScheme measureScheme = measureSchemes.First();
                    if (measureScheme.NodeEquipId != null)
                    {
                        EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (eti != null)
                        {
                            // Viewing collected data needs the DataRead right in addition to a
                            // device type that has poll data.
                            e_utIsPollingVisible = eti.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.DataRead);
                            // For a single measure scheme, its own device type decides whether
                            // view-report is shown, overriding the loop above.
                            e_utIsReportVisible = eti.IsHaveArchives;
                        }
                    }

                    // Opening the measure scheme needs MeasureSchemeWrite.
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeWrite))
                    {
                        e_utIsAddArmVisible = true;
                    }
                }
            }

            // Nodes enable their own set of actions, which can add to what the measure schemes
            // already enabled.
            if (nodes.Count > 0)
            {
                e_utIsOpenSystemMessageVisible = true;
                e_utIsOpenSystemMessageStatusVisible = true;

                if (VspClient.Default.UserRights.Allow(UserRightEnum.RootNodeWrite))
                {
                    e_utIsRemoveVisible = true;
                }

                e_utIsAddFileVisible = true;

                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipWrite))
                {
                    e_utIsAddEquipListVisible = true;
                }

                // Device types are taken from the measure schemes under the selected nodes. As
                // above, only the first scheme with a known type is checked.
                foreach (DbMeasureScheme measureScheme in new VspSelectedData(nodes).TotalMeasureSchemes(Session))
                {
                    if (measureScheme.NodeEquipId != null)
                    {
                        EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (eti != null)
                        {
                            if (eti.IsHaveArchives)
                            {
                                e_utIsReportVisible = true;
                                e_utIsMakeReportVisible = true;
                                e_utIsOpenReportFileVisible = true;
                            }
                            if (eti.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipReadPollData))
                            {
                                e_utIsReadVisible = true;
                            }
                            break;
                        }
                    }
                }

                // barOpen is offered for exactly one node, and its caption is chosen below.
                if (nodes.Count == 1)
                {
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeWrite))
                    {
                        e_utIsAddArmVisible = true;
                    }
                }
            }

            // Save-as depends only on the user's right, not on the selection.
            bool allowSaveAs = VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeList);
            // BarSetting.SetVisibility turns each flag into a BarItemVisibility value.
            barSaveAs.Visibility = BarSetting.SetVisibility(allowSaveAs).Visibility.Value;
            barNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(e_utIsAddFileVisible).Visibility.Value;
            barNewEquipList.Visibility = BarSetting.SetVisibility(e_utIsAddEquipListVisible).Visibility.Value;
            barOpen.Visibility = BarSetting.SetVisibility(e_utIsAddArmVisible).Visibility.Value;
            // The caption follows the selection. When neither count is 1, the last caption stays.
            if (measureSchemes.Count == 1)
            {
                this.barOpen.Caption = "Открыть точку учета";
            }
            else if (nodes.Count == 1)
            {
                this.barOpen.Caption = "Открыть объект учета";
            }

            barRemove.Visibility = BarSetting.SetVisibility(e_utIsRemoveVisible).Visibility.Value;
            // The three report items also need at least one report the user may use.
            barViewReport.Visibility = BarSetting.SetVisibility(StatusInfo.Default.IsExistAllowedReports() && e_utIsReportVisible).Visibility.Value;
            barMakeReports.Visibility = BarSetting.SetVisibility(StatusInfo.Default.IsExistAllowedReports() && e_utIsMakeReportVisible).Visibility.Value;
            barReportFiles.Visibility = BarSetting.SetVisibility(StatusInfo.Default.IsExistAllowedReports() && e_utIsOpenReportFileVisible).Visibility.Value;
            barShowPollData.Visibility = BarSetting.SetVisibility(e_utIsPollingVisible).Visibility.Value;
            // This value is replaced below: the polling block sets barReadSelected's visibility
            // again from e_utIsReadVisible.
            barReadSelected.Visibility = BarSetting.SetVisibility(e_utIsOpenPollingVisibile).Visibility.Value;
            barSystemMessageStatus.Visibility = BarSetting.SetVisibility(e_utIsOpenSystemMessageVisible).Visibility.Value;
            barSystemMessage.Visibility = BarSetting.SetVisibility(e_utIsOpenSystemMessageStatusVisible).Visibility.Value;

            // The polling buttons are shown only when some selected device can be read. Their
            // enabled state follows whether the helper is running.
            if (e_utIsReadVisible)
            {
                // Read and settings are enabled only while no run is active, and Stop is enabled
                // only during one.
                this.barReadAll.Enabled = !this.dsHelper.IsRunning;
                this.barReadSelected.Enabled = !this.dsHelper.IsRunning;
                this.barStop.Enabled = this.dsHelper.IsRunning;
                this.barSettings.Enabled = !this.dsHelper.IsRunning;
                this.barSettings.Visibility = this.barStop.Visibility = this.barReadSelected.Visibility = this.barReadAll.Visibility = BarSetting.SetVisibility(true).Visibility.Value;
            }
            else
            {
                // All four polling items are hidden together.
                this.barSettings.Visibility = this.barStop.Visibility = this.barReadSelected.Visibility = this.barReadAll.Visibility = BarSetting.SetVisibility(false).Visibility.Value;
            }

            // When a group header is hidden, the first visible item after it inherits its
            // separator, and the separator on every other item in the group is cleared. tryLock
            // turns null once it has been used.
            if (!this.DesignMode)
            {
                // tryLock holds three states: true means the header is hidden and its separator
                // must move, false means it is shown, and null means it has already been handed
                // on.
                bool? tryLock;
                foreach (KeyValuePair<BarItemLink, List<BarItemLink>> item in this.BarItemLinkGroups)
                {
                    // Links whose item is null are skipped.
                    if (item.Key.Item != null)
                    {
                        // Example: barViewReport begins a group and is hidden, so tryLock is true.
                        // If barMakeReports is visible, it takes BeginGroup true; if the header is
                        // visible, tryLock is false and barMakeReports loses its separator.
                        tryLock = item.Key.BeginGroup && (item.Key.Item.Visibility == BarItemVisibility.Never);
                        for (int j = 0; j < item.Value.Count; j++)
                        {
                            if ((item.Value[j].Item.Visibility != BarItemVisibility.Never) && tryLock != null)
                            {
                                item.Value[j].BeginGroup = tryLock.Value;
                                tryLock = null;
                            }
                            else
                            {
                                item.Value[j].BeginGroup = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the per-device percentages before a new run, so results from the last run do not
        /// count in the mean.
        /// </summary>
        private void CleanPercent()
        {
            this.percents.Clear();
        }

        /// <summary>
        /// Shows the progress bar only while the helper runs and at least one device has a
        /// percentage.
        /// </summary>
        private void UpdateProgressBar()
        {
            // isRunning reads dsHelper.IsRunning directly, so the bar hides as soon as the helper
            // stops.
            if (this.isRunning)
            {
                if (this.percents.Count > 0)
                {
                    // Integer mean of the per-device percentages. Example: 100, 50 and 0 give 150
                    // / 3 = 50. Devices that have not reported yet stay at the 0 set by
                    // dsHelper_Started, so they pull the mean down.
                    this.barStatusProgress.EditValue = this.percents.Values.Sum() / this.percents.Count;
                    // With a mean of 50, the caption reads the running word followed by 50%.
                    this.barStatusProgress.Caption = string.Format("{0} {1}%", "Выполняется", this.barStatusProgress.EditValue);
                    this.barStatusProgress.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    // Running but with no percentages yet: the bar is reset and hidden until
                    // dsHelper_Started fills the table.
                    this.barStatusProgress.EditValue = 0;
                    this.barStatusProgress.Visibility = BarItemVisibility.Never;
                    this.barStatusProgress.Caption = string.Empty;
                }
            }
            else
            {
                // Not running: the bar is reset to zero and hidden.
                this.barStatusProgress.EditValue = 0;
                this.barStatusProgress.Visibility = BarItemVisibility.Never;
                this.barStatusProgress.Caption = string.Empty;
            }
        }

        /// <summary>
        /// Chooses the status caption from lastTask, and whether the helper is running decides
        /// between the finished and the in-progress text.
        /// </summary>
        private void UpdateStatusLabel()
        {
            if (!this.isRunning)
            {
                // Any lastTask value not listed here leaves the caption as it was.
                switch (this.lastTask)
                {
                case EquipListTaskEnum.None:
                    this.barStatusLabel.Caption = "Готово";
                    break;
                case EquipListTaskEnum.PollData:
                    // hasAnyError is checked first. A stop by the user is reported as such only
                    // when an error was also recorded, and barStop alone does not set hasAnyError.
                    if (!this.hasAnyError)
                    {
                        this.barStatusLabel.Caption = "Сбор данных выполнен успешно";
                    }
                    else if (this.userCancelTask)
                    {
                        this.barStatusLabel.Caption = "Сбор данных остановлен пользователем";
                    }
                    else
                    {
                        this.barStatusLabel.Caption = "Сбор данных завершен";
                    }
                    break;
                case EquipListTaskEnum.SetAssvControlOn:
                    // The same three outcomes as polling: success, stopped by the user, or
                    // finished with errors.
                    if (!this.hasAnyError)
                    {
                        this.barStatusLabel.Caption = "Включение контроля и расписания выполнено успешно";
                    }
                    else if (this.userCancelTask)
                    {
                        this.barStatusLabel.Caption = "Включение контроля и расписания остановлено пользователем";
                    }
                    else
                    {
                        this.barStatusLabel.Caption = "Включение контроля и расписания завершено";
                    }
                    break;
                case EquipListTaskEnum.SetAssvControlOff:
                    // The turn-off captions use the same three-way choice.
                    if (!this.hasAnyError)
                    {
                        this.barStatusLabel.Caption = "Выключение контроля и расписания выполнено успешно";
                    }
                    else if (this.userCancelTask)
                    {
                        this.barStatusLabel.Caption = "Выключение контроля и расписания остановлено пользователем";
                    }
                    else
                    {
                        this.barStatusLabel.Caption = "Выключение контроля и расписания завершено";
                    }
                    break;
                case EquipListTaskEnum.SetAutoRequestOn:
                    // The auto-request captions always report success and do not read hasAnyError.
                    this.barStatusLabel.Caption = "Включение автовызова выполнено успешно";
                    break;
                case EquipListTaskEnum.SetAutoRequestOff:
                    this.barStatusLabel.Caption = "Отключение автовызова выполнено успешно";
                    break;
                }
            }
            else
            {
                // While running, each known task has its own in-progress caption.
                switch (this.lastTask)
                {
                case EquipListTaskEnum.PollData:
                    this.barStatusLabel.Caption = "Сбор данных...";
                    break;
                case EquipListTaskEnum.SetAssvControlOn:
                    this.barStatusLabel.Caption = "Включение контроля и расписания...";
                    break;
                case EquipListTaskEnum.SetAssvControlOff:
                    this.barStatusLabel.Caption = "Выключение контроля и расписания...";
                    break;
                default:
                    // While a task is running, only the three listed task kinds are expected. Any
                    // other lastTask value throws from here.
                    throw new Exception("Выполняется неизвестная задача");
                }
            }
        }

        /// <summary>
        /// The flag is set even when nothing is running. It is reset at the next start.
        /// </summary>
        private void barStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.userCancelTask = true;
            if (this.dsHelper.IsRunning)
            {
                // Stops the run with the Cancel error code. The Stopped handler then updates the
                // bars and the label.
                this.dsHelper.Stop(ErrorEnum.Cancel, "Задача остановлена пользователем");
            }
        }

        /// <summary>
        /// Maps a group header link to the links that follow it. It is created in the constructor
        /// and read by UpdateEnabledBarItems.
        /// </summary>
        private Dictionary<BarItemLink, List<BarItemLink>> BarItemLinkGroups { get; set; }

        /// <summary>
        /// Several items can be registered under one header. Their order is the order of these
        /// calls.
        /// </summary>
        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
        {
            // The first registration for a header creates its list, and later ones append to it.
            List<BarItemLink> containerList;
            if (!this.BarItemLinkGroups.TryGetValue(groupHeader, out containerList))
            {
                containerList = new List<BarItemLink>();
                this.BarItemLinkGroups.Add(groupHeader, containerList);
            }
            containerList.Add(item);
        }

        /// <summary>
        /// The current settings go into the dialog, so it opens with the last choice.
        /// </summary>
        private void barSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            if ((VspFormManager.OpenForm<VspFormPollDataSettings>(
                    this,
                    VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.Default,
                    this.pollDataRequestTask) is object[] result) && (result.Length == 1))
            {
                // The settings form returns a one-element array. Any other result keeps the
                // previous settings.
                this.pollDataRequestTask = result[0] as DsPollDataRequestTask;
            }
        }

        /// <summary>
        /// Keeps clusterItem in step with the check item, so the next viewport change applies the
        /// same rule.
        /// </summary>
        private void barCheckItemCluster_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Ignored until OnLoadData has built the layers, because the Layers[1] cast needs the
            // items layer to exist.
            if (!this.IsDataLoaded)
                return;

            // Read again on every viewport change.
            this.clusterItem = this.barCheckItemCluster.Checked;
            // Grouping is applied only below zoom 16, which matches VectorLayer_ViewportChanged.
            // At zoom 16 or more the caption offers to turn grouping on even though the check
            // state says it is on.
            if (this.clusterItem && this.mapControl.ZoomLevel < 16)
            {
                this.barCheckItemCluster.Caption = "Отключить группировку";
                ((VectorItemsLayer)this.mapControl.Layers[1]).Data.Clusterer = this.clusterer;
            }
            else
            {
                this.barCheckItemCluster.Caption = "Включить группировку";
                ((VectorItemsLayer)this.mapControl.Layers[1]).Data.Clusterer = null;
            }
        }

        /// <summary>
        /// Updates the percentage of each device listed in a poll-data response.
        /// </summary>
        private void dsHelper_Response(object sender, DsHelperResponseEventArgs args)
        {
            // Helper events may arrive off the UI thread. The handler re-posts itself through
            // BeginInvoke because it touches bar items.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperResponseEventHandler(this.dsHelper_Response), sender, args);
                return;
            }
            // Only poll-data responses update progress. Other response kinds are ignored here.
            if (args.Response.Ident.Id == "Response:Ds\\PollData")
            {
                // The response is cast to the poll-data content type only after its identifier has
                // matched.
                foreach (DsPollDataResponseEquip resEp in ((DsPollDataResponseContent)args.Response).Equips)
                {
                    // Starts at 0, so a device with no error result and no Percent counts as not
                    // started.
                    int percent = 0;
                    // Success and any error both count as finished (100%), so the bar still
                    // reaches the end when some devices fail. Only values below Success report
                    // partial progress.
                    if (resEp.Error == ErrorEnum.Ok)
                    {
                        percent = 100;
                    }
                    else if (resEp.Error > ErrorEnum.Ok)
                    {
                        this.hasAnyError = true;
                        percent = 100;
                    }
                    else if (resEp.Percent != null)
                    {
                        // Progress from the device is clamped to 0..100. A missing Percent leaves
                        // 0.
                        if (resEp.Percent.Value < 0)
                        {
                            percent = 0;
                        }
                        else if (resEp.Percent.Value > 100)
                        {
                            percent = 100;
                        }
                        else
                        {
                            percent = resEp.Percent.Value;
                        }
                    }
                    // Keyed by device id, so a later response for the same device overwrites the
                    // earlier one and does not add a second entry.
                    this.percents[resEp.Id] = percent;
                }
                // The progress bar is refreshed once per response, after all devices in it are
                // recorded.
                this.UpdateProgressBar();
            }
        }

        /// <summary>
        /// InitializeComponent wires this to dsHelper.Request, so it runs when a task is sent out.
        /// </summary>
        private void dsHelper_Started(object sender, DsHelperStartedEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperStartedEventHandler(this.dsHelper_Started), sender, args);
                return;
            }

            // Every device in the started task begins at 0%, so it counts in the average before
            // its first response.
            foreach (int id in args.Task.Equips.Select(c => c.Id).ToList())
            {
                this.percents[id] = 0;
            }

            // The label shows the polling caption as soon as a task starts, whatever lastTask
            // holds.
            this.barStatusLabel.Caption = "Сбор данных...";
        }

        /// <summary>
        /// Runs after a task ends, whether it succeeded, failed or was cancelled.
        /// </summary>
        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperStoppedEventHandler(this.dsHelper_Stopped), sender, args);
                return;
            }
            // A failed task marks all of its devices as 100%, so the average can still reach
            // completion instead of staying stuck below it.
            if (args.Task.Result > 0)
            {
                // A positive task result counts as an error, so the final caption reports
                // completion instead of success.
                this.hasAnyError = true;

                // добавляем процент выполнения для сброса
                foreach (var item in from c in args.Task.Equips select c.Id)
                {
                    this.percents[item] = 100;
                }
            }

            // Re-enables the read and settings items and disables Stop once the helper is no
            // longer running.
            this.UpdateEnabledBarItems();
            this.UpdateProgressBar();

            // The final status text is written only after the helper has fully stopped. Otherwise
            // UpdateStatusLabel would show the running caption.
            if (!this.dsHelper.IsRunning)
            {
                this.UpdateStatusLabel();
            }
        }

        /// <summary>
        /// Opens the report file list, once for measure schemes and once for nodes.
        /// </summary>
        private void barReportFiles_ItemClick(object sender, ItemClickEventArgs e)
        {
            HashSet<DbMeasureScheme> measureSchemes = this.GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                var source = new VspSelectedData(measureSchemes);
                VspFormCommonHelper.ShowReportFiles(source);
            }

            HashSet<DbNode> nodes = GetSelectedNodes();
            if (nodes.Count > 0)
            {
                var source = new VspSelectedData(nodes);
                VspFormCommonHelper.ShowReportFiles(source);
            }
        }

        /// <summary>
        /// Disposes the designer components, which include the image collection, the bar manager,
        /// the popup menu and dsHelper, before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Компоненты формы

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The map control and the bar manager both use this collection, and pins reach their
        /// images through its indexes.
        /// </summary>
        private DevExpress.Utils.ImageCollection imageCollection;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barReadAll;
        private DevExpress.XtraBars.BarButtonItem barReadSelected;
        private DevExpress.XtraBars.BarButtonItem barStop;
        private DevExpress.XtraBars.BarButtonItem barSettings;
        private DevExpress.XtraBars.BarButtonItem barSaveAs;
        private DevExpress.XtraBars.BarButtonItem barViewReport;
        private DevExpress.XtraBars.BarButtonItem barMakeReports;
        private DevExpress.XtraBars.BarButtonItem barShowPollData;
        private DevExpress.XtraBars.BarButtonItem barSystemMessageStatus;
        private DevExpress.XtraBars.BarButtonItem barSystemMessage;
        private DevExpress.XtraBars.BarButtonItem barOpen;
        private DevExpress.XtraBars.BarButtonItem barRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemName;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarStaticItem barStatusLabel;
        private DevExpress.XtraBars.BarEditItem barStatusProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraBars.BarStaticItem barStatusSelection;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraMap.MapControl mapControl;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarButtonItem barItbTest;
        private DevExpress.XtraBars.BarButtonItem barNewEquipList;
        private DevExpress.XtraBars.BarButtonItem barNewMeasureSchemeList;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox comboBoxEquips;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        /// <summary>
        /// Runs the polling tasks. Its Request, Response and Stopped events feed the progress table
        /// and the status label.
        /// </summary>
        private ObvaTo.Services.DsHelper dsHelper;
        private DevExpress.XtraBars.BarButtonItem barItemCluster;
        private DevExpress.XtraBars.BarCheckItem barCheckItemCluster;
        private DevExpress.XtraBars.BarButtonItem barOpenNode;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barReportFiles;

        /// <summary>
        /// Designer set-up. The image insertion order fixes the indexes that StatusIconIndexes, the
        /// +30 selected images and the cluster factory depend on, and each ISupportInitialize pair
        /// brackets the property changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMap));
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barReadAll = new DevExpress.XtraBars.BarButtonItem();
            this.barReadSelected = new DevExpress.XtraBars.BarButtonItem();
            this.barStop = new DevExpress.XtraBars.BarButtonItem();
            this.barSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barViewReport = new DevExpress.XtraBars.BarButtonItem();
            this.barMakeReports = new DevExpress.XtraBars.BarButtonItem();
            this.barReportFiles = new DevExpress.XtraBars.BarButtonItem();
            this.barShowPollData = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessage = new DevExpress.XtraBars.BarButtonItem();
            this.barOpen = new DevExpress.XtraBars.BarButtonItem();
            this.barRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemCluster = new DevExpress.XtraBars.BarCheckItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barStatusLabel = new DevExpress.XtraBars.BarStaticItem();
            this.barStatusProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.barStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barSaveAs = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barItbTest = new DevExpress.XtraBars.BarButtonItem();
            this.barNewEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.barNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
            this.barItemCluster = new DevExpress.XtraBars.BarButtonItem();
            this.barOpenNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.comboBoxEquips = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemName = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.mapControl = new DevExpress.XtraMap.MapControl();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEquips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mapControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();

            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertImage(Resources.Action_Save, "Action_Save", typeof(Resources), 0);
            this.imageCollection.Images.SetKeyName(0, "Action_Save");
            this.imageCollection.InsertImage(Resources.Action_SaveAs, "Action_SaveAs", typeof(Resources), 1);
            this.imageCollection.Images.SetKeyName(1, "Action_SaveAs");
            this.imageCollection.InsertImage(Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(Resources), 2);
            this.imageCollection.Images.SetKeyName(2, "Item_Delete_16x16");
            this.imageCollection.InsertImage(Resources.Equip_Settings, "Equip_Settings", typeof(Resources), 3);
            this.imageCollection.Images.SetKeyName(3, "Equip_Settings");
            this.imageCollection.InsertImage(Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Resources), 4);
            this.imageCollection.Images.SetKeyName(4, "EquipType_Common_16x16");
            this.imageCollection.InsertImage(Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(Resources), 5);
            this.imageCollection.Images.SetKeyName(5, "EquipStatus_Ok");
            this.imageCollection.InsertImage(Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(Resources), 6);
            this.imageCollection.Images.SetKeyName(6, "EquipStatus_NoControl");
            this.imageCollection.InsertImage(Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(Resources), 7);
            this.imageCollection.Images.SetKeyName(7, "EquipStatus_NoData");
            this.imageCollection.InsertImage(Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(Resources), 8);
            this.imageCollection.Images.SetKeyName(8, "EquipStatus_Warning");
            this.imageCollection.InsertImage(Resources.EquipStatus_Error, "EquipStatus_Error", typeof(Resources), 9);
            this.imageCollection.Images.SetKeyName(9, "EquipStatus_Error");
            this.imageCollection.InsertImage(Resources.Status_Ok, "Status_Ok", typeof(Resources), 10);
            this.imageCollection.Images.SetKeyName(10, "Status_Ok");
            this.imageCollection.InsertImage(Resources.Status_Warning, "Status_Warning", typeof(Resources), 11);
            this.imageCollection.Images.SetKeyName(11, "Status_Warning");
            this.imageCollection.InsertImage(Resources.Action_Clear, "Action_Clear", typeof(Resources), 12);
            this.imageCollection.Images.SetKeyName(12, "Action_Clear");
            this.imageCollection.InsertImage(Resources.Action_Exchange, "Action_Exchange", typeof(Resources), 13);
            this.imageCollection.Images.SetKeyName(13, "Action_Exchange");
            this.imageCollection.InsertImage(Resources.Action_Read, "Action_Read", typeof(Resources), 14);
            this.imageCollection.Images.SetKeyName(14, "Action_Read");
            this.imageCollection.InsertImage(Resources.Action_Stop, "Action_Stop", typeof(Resources), 15);
            this.imageCollection.Images.SetKeyName(15, "Action_Stop");
            this.imageCollection.InsertImage(Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(Resources), 16);
            this.imageCollection.Images.SetKeyName(16, "Item_Edit_16x16");
            this.imageCollection.InsertImage(Resources.Report_16x16, "Report_16x16", typeof(Resources), 17);
            this.imageCollection.Images.SetKeyName(17, "Report_16x16");
            this.imageCollection.InsertImage(Resources.EquipType_MakeReports_16x16, "EquipType_MakeReports_16x16", typeof(Resources), 18);
            this.imageCollection.Images.SetKeyName(18, "EquipType_MakeReports_16x16");
            this.imageCollection.InsertImage(Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(Resources), 19);
            this.imageCollection.Images.SetKeyName(19, "MeasureScheme_SO");
            this.imageCollection.InsertImage(Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(Resources), 20);
            this.imageCollection.Images.SetKeyName(20, "MeasureScheme_GVS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(Resources), 21);
            this.imageCollection.Images.SetKeyName(21, "MeasureScheme_SO_GVS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(Resources), 22);
            this.imageCollection.Images.SetKeyName(22, "MeasureScheme_HVS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(Resources), 23);
            this.imageCollection.Images.SetKeyName(23, "MeasureScheme_Electric");
            this.imageCollection.InsertImage(Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(Resources), 24);
            this.imageCollection.Images.SetKeyName(24, "MeasureScheme_GAS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(Resources), 25);
            this.imageCollection.Images.SetKeyName(25, "MeasureScheme_PS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(Resources), 26);
            this.imageCollection.Images.SetKeyName(26, "MeasureScheme_PS_GVS");
            this.imageCollection.InsertImage(Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Resources), 27);
            this.imageCollection.Images.SetKeyName(27, "MeasureScheme_Common");
            this.imageCollection.InsertImage(Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Resources), 28);
            this.imageCollection.Images.SetKeyName(28, "EquipType_ListOfEquips_16x16");
            this.imageCollection.InsertImage(Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(Resources), 29);
            this.imageCollection.Images.SetKeyName(29, "Action_Filter_16x16");
            this.imageCollection.InsertImage(Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(Resources), 30);
            this.imageCollection.Images.SetKeyName(30, "Action_FilterClear_16x16");
            this.imageCollection.InsertImage(Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Resources), 31);
            this.imageCollection.Images.SetKeyName(31, "EquipType_ListOfMeasureSchemes_16x16");
            this.imageCollection.InsertImage(Resources.Set_ParamArchive, "Set_ParamArchive", typeof(Resources), 32);
            this.imageCollection.Images.SetKeyName(32, "Set_ParamArchive");
            this.imageCollection.InsertImage(Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(Resources), 33);
            this.imageCollection.Images.SetKeyName(33, "Menu_SystemMessage_16x16");
            this.imageCollection.InsertImage(Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(Resources), 34);
            this.imageCollection.Images.SetKeyName(34, "Menu_SystemMessageStatus_16x16");
            this.imageCollection.Images.SetKeyName(35, "EquipStatus_Ok_selected.png");
            this.imageCollection.Images.SetKeyName(36, "EquipStatus_NoControl_selected.png");
            this.imageCollection.Images.SetKeyName(37, "EquipStatus_NoData_selected.png");
            this.imageCollection.Images.SetKeyName(38, "EquipStatus_Warning_selected.png");
            this.imageCollection.Images.SetKeyName(39, "EquipStatus_Error_selected.png");
            this.imageCollection.Images.SetKeyName(40, "MapCluster16х16.png");
            this.imageCollection.InsertImage(Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(Resources), 41);
            this.imageCollection.Images.SetKeyName(41, "Menu_ReportTasks_16x16");

            this.barManager.AllowCustomization = false;
            this.barManager.AllowItemAnimatedHighlighting = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imageCollection;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barRemove,
            this.barSaveAs,
            this.barStaticItem1,
            this.barReadAll,
            this.barReadSelected,
            this.barStop,
            this.barSettings,
            this.barStatusLabel,
            this.barStatusProgress,
            this.barOpen,
            this.barViewReport,
            this.barMakeReports,
            this.barStatusSelection,
            this.barItbTest,
            this.barNewEquipList,
            this.barNewMeasureSchemeList,
            this.barShowPollData,
            this.barSystemMessageStatus,
            this.barSystemMessage,
            this.barItemCluster,
            this.barCheckItemCluster,
            this.barOpenNode,
            this.barButtonItem1,
            this.barReportFiles});
            this.barManager.MaxItemId = 59;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.comboBoxEquips,
            this.repositoryItemProgressBar1,
            this.repositoryItemName});
            this.barManager.StatusBar = this.bar2;

            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemCluster, true)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";

            this.barReadAll.Caption = "Собрать данные со всех точек учета";
            this.barReadAll.Id = 33;
            this.barReadAll.ImageOptions.ImageIndex = 13;
            this.barReadAll.Name = "barReadAll";
            this.barReadAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReadAll_ItemClick);

            this.barReadSelected.Caption = "Собрать данные с выделенных точек учета";
            this.barReadSelected.Id = 34;
            this.barReadSelected.ImageOptions.ImageIndex = 14;
            this.barReadSelected.Name = "barReadSelected";
            this.barReadSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReadAll_ItemClick);

            this.barStop.Caption = "Остановить";
            this.barStop.Id = 35;
            this.barStop.ImageOptions.ImageIndex = 15;
            this.barStop.Name = "barStop";
            this.barStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStop_ItemClick);

            this.barSettings.Caption = "Настройки";
            this.barSettings.Id = 36;
            this.barSettings.ImageOptions.ImageIndex = 3;
            this.barSettings.Name = "barSettings";
            this.barSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSettings_ItemClick);

            this.barViewReport.Caption = "Сформировать отчет";
            this.barViewReport.Id = 41;
            this.barViewReport.ImageOptions.ImageIndex = 17;
            this.barViewReport.Name = "barViewReport";
            this.barViewReport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barViewReport_ItemClick);

            this.barMakeReports.Caption = "Сформировать отчеты";
            this.barMakeReports.Id = 42;
            this.barMakeReports.ImageOptions.ImageIndex = 18;
            this.barMakeReports.Name = "barMakeReports";
            this.barMakeReports.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMakeReports_ItemClick);

            this.barReportFiles.Caption = "Сформированные отчеты";
            this.barReportFiles.Id = 58;
            this.barReportFiles.ImageOptions.ImageIndex = 41;
            this.barReportFiles.Name = "barReportFiles";
            this.barReportFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportFiles_ItemClick);

            this.barShowPollData.Caption = "Просмотр собранных данных";
            this.barShowPollData.Id = 48;
            this.barShowPollData.ImageOptions.ImageIndex = 32;
            this.barShowPollData.Name = "barShowPollData";
            this.barShowPollData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barShowPollData_ItemClick);

            this.barSystemMessageStatus.Caption = "Состояние";
            this.barSystemMessageStatus.Id = 49;
            this.barSystemMessageStatus.ImageOptions.ImageIndex = 34;
            this.barSystemMessageStatus.Name = "barSystemMessageStatus";
            this.barSystemMessageStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageStatus_ItemClick);

            this.barSystemMessage.Caption = "Журнал сообщений";
            this.barSystemMessage.Id = 50;
            this.barSystemMessage.ImageOptions.ImageIndex = 33;
            this.barSystemMessage.Name = "barSystemMessage";
            this.barSystemMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessage_ItemClick);

            this.barOpen.Caption = "Открыть точку учета";
            this.barOpen.Id = 40;
            this.barOpen.ImageOptions.ImageIndex = 16;
            this.barOpen.Name = "barOpen";
            this.barOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenMeasureScheme_ItemClick);

            this.barRemove.Caption = "Удалить с карты";
            this.barRemove.Id = 27;
            this.barRemove.ImageOptions.ImageIndex = 2;
            this.barRemove.Name = "barRemove";
            this.barRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRemove_ItemClick);

            this.barCheckItemCluster.Caption = "Отключить группировку";
            this.barCheckItemCluster.Id = 54;
            this.barCheckItemCluster.ImageOptions.ImageIndex = 40;
            this.barCheckItemCluster.Name = "barCheckItemCluster";
            this.barCheckItemCluster.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemCluster_CheckedChanged);

            this.bar2.BarName = "Пользовательская 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusLabel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusSelection)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Пользовательская 3";

            this.barStatusLabel.Caption = "Готово";
            this.barStatusLabel.Id = 38;
            this.barStatusLabel.Name = "barStatusLabel";

            this.barStatusProgress.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barStatusProgress.Caption = "barEditItem1";
            this.barStatusProgress.Edit = this.repositoryItemProgressBar1;
            this.barStatusProgress.EditWidth = 280;
            this.barStatusProgress.Id = 39;
            this.barStatusProgress.Name = "barStatusProgress";

            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";

            this.barStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barStatusSelection.Caption = "Выделено";
            this.barStatusSelection.Id = 43;
            this.barStatusSelection.Name = "barStatusSelection";

            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(587, 24);

            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 353);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(587, 22);

            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 329);

            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(587, 24);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 329);

            this.barSaveAs.Caption = "Сохранить как...";
            this.barSaveAs.Id = 30;
            this.barSaveAs.ImageOptions.ImageIndex = 1;
            this.barSaveAs.Name = "barSaveAs";

            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 31;
            this.barStaticItem1.Name = "barStaticItem1";

            this.barItbTest.Caption = "ИТБ Тест";
            this.barItbTest.Id = 44;
            this.barItbTest.Name = "barItbTest";

            this.barNewEquipList.Caption = "Создать список приборов";
            this.barNewEquipList.Id = 45;
            this.barNewEquipList.ImageOptions.ImageIndex = 28;
            this.barNewEquipList.Name = "barNewEquipList";
            this.barNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);

            this.barNewMeasureSchemeList.Caption = "Создать список точек учета";
            this.barNewMeasureSchemeList.Id = 46;
            this.barNewMeasureSchemeList.ImageOptions.ImageIndex = 31;
            this.barNewMeasureSchemeList.Name = "barNewMeasureSchemeList";
            this.barNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewMeasureSchemeList_ItemClick);

            this.barItemCluster.Id = 55;
            this.barItemCluster.Name = "barItemCluster";

            this.barOpenNode.Caption = "Открыть объект учета";
            this.barOpenNode.Id = 56;
            this.barOpenNode.ImageOptions.ImageIndex = 16;
            this.barOpenNode.Name = "barOpenNode";
            this.barOpenNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenMeasureScheme_ItemClick);

            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 57;
            this.barButtonItem1.Name = "barButtonItem1";

            this.comboBoxEquips.AutoHeight = false;
            this.comboBoxEquips.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEquips.Name = "comboBoxEquips";

            this.repositoryItemName.AutoHeight = false;
            this.repositoryItemName.Name = "repositoryItemName";

            this.mapControl.AllowDrop = true;
            this.mapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapControl.ImageList = this.imageCollection;
            this.mapControl.Location = new System.Drawing.Point(0, 24);
            this.mapControl.Name = "mapControl";
            this.mapControl.NavigationPanelOptions.Height = 44;
            this.mapControl.NavigationPanelOptions.ShowScrollButtons = false;
            this.mapControl.NavigationPanelOptions.XCoordinatePattern = "{CP}{D:6}°";
            this.mapControl.NavigationPanelOptions.YCoordinatePattern = "{CP}{D:6}°";
            this.mapControl.Size = new System.Drawing.Size(587, 329);
            this.mapControl.TabIndex = 10;
            this.mapControl.ZoomLevel = 16D;
            this.mapControl.SelectionChanged += new DevExpress.XtraMap.MapSelectionChangedEventHandler(this.mapControl_SelectionChanged);
            this.mapControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.mapControl_DragDrop);
            this.mapControl.DragOver += new System.Windows.Forms.DragEventHandler(this.mapControl_DragOver);
            this.mapControl.DoubleClick += new System.EventHandler(this.mapControl_DoubleClick);
            this.mapControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mapControl_KeyDown);
            this.mapControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mapControl_MouseClick);
            this.mapControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mapControl_MouseDown);
            this.mapControl.MouseLeave += new System.EventHandler(this.mapControl_MouseLeave);
            this.mapControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mapControl_MouseMove);
            this.mapControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mapControl_MouseUp);

            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewMeasureSchemeList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove)});
            this.popupMenu1.Manager = this.barManager;
            this.popupMenu1.Name = "popupMenu1";

            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(587, 375);
            this.Controls.Add(this.mapControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormMap";
            this.Text = "Карта";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEquips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mapControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Внутренние элементы

        /// <summary>
        /// Cluster factory for the distance clusterer. It gives each cluster dot a count title and
        /// a fill colour taken from its member pins.
        /// </summary>
        private class CustomClusterItemFactory : IClusterItemFactory
        {
            /// <summary>
            /// Leaves each cluster exactly as CreateClusterItem built it.
            /// </summary>
            public void CustomizeCluster(DevExpress.XtraMap.MapItem cluster)
            {
                return;
            }

            /// <summary>
            /// Builds the dot that stands for a group of nearby pins. Only MapPushpin items are
            /// kept as its clustered items, and the title shows how many there are. Selection
            /// handling reads the pins back from ClusteredItems.
            /// </summary>
            public MapItem CreateClusterItem(IList<MapItem> objects)
            {
                // Non-pushpin items in the group are left out, so callouts never count in the
                // title or appear in ClusteredItems.
                MapDot dot = new MapDot
                {
                    ClusteredItems = objects.Where(c => c is MapPushpin).ToList(),
                    TitleOptions =
                    {
                        Pattern = objects.Where(c => c is MapPushpin).ToArray().Count().ToString()
                    }
                };

                // Collects an icon index from the pushpins in the group, with the selection offset
                // removed.
                int maxIcon = 0;
                foreach (MapItem item in objects)
                {
                    if (item is MapPushpin && maxIcon < (item as MapPushpin).ImageIndex)
                    {
                        // Selected pins carry their status icon index plus 30, so the offset is
                        // stripped before the value is kept. Pin 37 (selected "no data") and pin 7
                        // both give 7.
                        maxIcon = (item as MapPushpin).ImageIndex > 30 ? (item as MapPushpin).ImageIndex - 30 : (item as MapPushpin).ImageIndex;
                    }
                }

                // Status icons sit at image indexes 5..9, so subtracting 5 maps them onto 0..4 for
                // the switch. Example: 8 (warning) gives 3. If the cluster holds no pushpin,
                // maxIcon stays 0 and becomes -5, which leaves the status None.
                maxIcon -= 5;

                // Any value outside 0 to 4, such as -5 for a group with no icon, leaves the status
                // None, which is drawn black.
                CommonStatusEnum status = CommonStatusEnum.None;
                switch (maxIcon)
                {
                case 0:
                    status = CommonStatusEnum.Ok;
                    break;
                case 1:
                    status = CommonStatusEnum.NoControl;
                    break;
                case 2:
                    status = CommonStatusEnum.NoData;
                    break;
                case 3:
                    status = CommonStatusEnum.Warning;
                    break;
                case 4:
                    status = CommonStatusEnum.Error;
                    break;
                }

                // The dot colour follows the worst status among the clustered pins, using the same
                // order as the icon indexes 5..9.
                dot.Fill = this.GetColorByStatus(status.GetMaxCommonStatus());

                // The dot goes back to the clusterer, which draws it in place of its members.
                return dot;
            }

            /// <summary>
            /// Возвращает цвет по статусу
            /// </summary>
            private Color GetColorByStatus(CommonStatusEnum status)
            {
                // None and any status without a case fall through to black.
                switch (status)
                {
                case CommonStatusEnum.None:
                    break;
                case CommonStatusEnum.Ok:
                    return VspFormCommonHelper.ColorSuccess;
                case CommonStatusEnum.NoControl:
                    return System.Drawing.Color.DarkGray;
                case CommonStatusEnum.NoData:
                    return System.Drawing.Color.Purple;
                case CommonStatusEnum.Warning:
                    // Warning uses an explicit ARGB colour, while the other statuses use named or
                    // shared colours.
                    return System.Drawing.Color.FromArgb(255, 159, 31);
                case CommonStatusEnum.Error:
                    return VspFormCommonHelper.ColorDanger;
                }
                return System.Drawing.Color.Black;
            }
        }
        #endregion


#pragma warning disable IDE1006 // Адаптивное именование

        #region Свойства
        /// <summary>
        /// Reads the helper's state on each access, so it never lags behind dsHelper.
        /// </summary>
        private bool isRunning
        {
            get => this.dsHelper.IsRunning;
        }
        #endregion

        /// <summary>
        /// Forwards the subscriber's disposed state to the form, so data events are not delivered
        /// to a closed map.
        /// </summary>
        bool ISubscriber.IsDisposed => base.IsDisposed;
    }
}
#pragma warning restore IDE1006 // Стили именования

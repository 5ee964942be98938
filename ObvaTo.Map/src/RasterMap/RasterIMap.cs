/*
 * Adapts a raster map control to the IMap interface. It owns one RasterMapControl and keeps an
 * ordered list of work layers, each pairing a stored DbMapLevel with a loaded raster layer. It
 * turns interface calls that pass string IDs into operations on raster objects. A caller normally
 * sets ItemMap, calls OpenMap to load the image named by XmlConnectParams, then calls InitWork to
 * load the map's levels and hook mouse and key events, and later calls UnInitWork or StopModule to
 * release them. The Level index picks the active layer and, in View mode, also decides which
 * layers are shown; mouse events are re-raised with the ID of the object under the cursor on that
 * layer.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraMap;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ObvaTo.Forms;
using System.Data;
using ObvaTo.Services;

namespace ObvaTo.Map.RasterMap
{
    public class RasterIMap : IMap
    {
        /// <summary>
        /// The single map control this class wraps. Control exposes it to the host form, and every
        /// map operation below goes through it.
        /// </summary>
        RasterMapControl axRasterMap;

        /// <summary>
        /// Display settings stored with the map: node size, saved view extents, the square flag and
        /// the legacy layer-name list. The XmlMapObjectParams setter replaces it as a whole, and
        /// RemoveSquares and RemoveWorkLevel serialize it back into ItemMap.
        /// </summary>
        MapObjectParams FMapObjectParams = new MapObjectParams();
        /// <summary>
        /// Lifecycle state. InitWork sets it to Init, OpenMap and UnInitWork set it to Open, and
        /// StopModule sets it to None; StopModule only closes the map when the state is Init or
        /// Open.
        /// </summary>
        MapState FMapState;
        /// <summary>
        /// View or Edit mode. View mode changes what InitWork, AddWorkLevel and the Level setter
        /// do, and Edit mode overrides the status colors in SetObjectColor.
        /// </summary>
        MapMode FMapMode;

        protected bool FAllowParams;
        protected System.Drawing.Color FTextColor;
        protected double FTextSize;

        /// <summary>
        /// Connection settings. OpenMap reads its ID to find the DbRasterMapImage row, and the
        /// XmlConnectParams setter replaces it wholesale.
        /// </summary>
        RasterConnectParams ConnectParams = new RasterConnectParams();

        /// <summary>
        /// Ordered work layers; list positions are the Level values. The methods below look entries
        /// up by int index, by raster layer ID string and by DbMapLevel.
        /// </summary>
        WorkLayers<WorkLayer> WorkLayers = new WorkLayers<WorkLayer>();

        /// <summary>
        /// Stored map record. InitWork, InitParams, RemoveSquares and RemoveWorkLevel query or
        /// update by it, so it must be set before those calls.
        /// </summary>
        public DbMap ItemMap { get; set; }

        /// <summary>
        /// The UnitOfWork is kept for creating map objects, querying map records and committing
        /// changes, and the control is built with the same session.
        /// </summary>
        public RasterIMap(UnitOfWork Session)
        {
            axRasterMap = new RasterMapControl(Session);
            axRasterMap.Dock = System.Windows.Forms.DockStyle.Fill;
            axRasterMap.Location = new System.Drawing.Point(0, 0);
            axRasterMap.TabIndex = 0;
            axRasterMap.MapNavigateEvent += AxRasterMap_MapNavigateEvent;
            session = Session;
        }

        private void AxRasterMap_MapNavigateEvent(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Index of the active work layer, where -1 means none is active. Only the Level setter
        /// changes it.
        /// </summary>
        int FLevel = -1;

        /// <summary>
        /// добавление уровня в конец
        /// </summary>
        /// <param name="Name">имя слоя</param>
        /// <returns></returns>
        public bool AddLevel_old(string Name)
        {
            // Only records the name in the legacy list that NamesLevel returns; no layer is
            // created on the control.
            FMapObjectParams.ListLayerName.Add(Name);
            return true;
        }

        /// <summary>
        /// включение уровня
        /// </summary>
        /// <param name="Index">положение включаемого слоя</param>
        /// <param name="Name">имя слоя</param>
        /// <returns></returns>
        public bool InsertLevel_old(int Index, string Name)
        {
            FMapObjectParams.ListLayerName.Insert(Index, Name);
            return true;
        }

        /// <summary>
        /// Label text for nodes, keyed by the node's database Id (NodeId.Id), not by the map object
        /// ID. InitParams reads it whenever a node record is found, so it must be assigned before
        /// that call.
        /// </summary>
        public SortedList<int, StringBuilder> NodeListTextParams { get; set; }
        /// <summary>
        /// Label text for measure schemes, keyed by MeasureSchemeId.Id and read by InitParams in
        /// the same way.
        /// </summary>
        public SortedList<int, StringBuilder> MeasureListTextParams { get; set; }
    
        /// <summary>
        /// отображение объекта
        /// </summary>
        /// <param name="ID">ID объекта</param>
        /// <returns></returns>
        public bool AddPaintObject(string ID, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            // A blank ID returns false, and a non-numeric ID throws from int.Parse. typeGroup and
            // dbObject are not used.
            if (ID.IsNullOrWhiteSpace() ) return false;
            // The contains check keeps FilterMapObject free of duplicates, so adding the same ID
            // twice leaves one entry; the buffer is repainted in either case.
            if (!axRasterMap.FilterMapObject.Contains(int.Parse(ID)))
            {
                axRasterMap.FilterMapObject.Add(int.Parse(ID));
            }
            axRasterMap.PaintObjectBuffer();
            return true;
        }

        public bool AddPaintObjects(string[] IDs, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            // Works like AddPaintObject for many IDs, but repaints once at the end. There is no
            // blank check here, so an empty or non-numeric entry throws from int.Parse, and IDs
            // earlier in the array stay added.
            for (int i = 0; i < IDs.Length; i++)
            {
                if (!axRasterMap.FilterMapObject.Contains(int.Parse(IDs[i])))
                    axRasterMap.FilterMapObject.Add(int.Parse(IDs[i]));
            }
            axRasterMap.PaintObjectBuffer();
            return true;
        }

        /// <summary>
        /// добавление выделенного объекта
        /// </summary>
        /// <param name="ID">ID объекта</param>
        /// <returns></returns>
        public bool AddSelectObject(string ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// добавление квадратов
        /// </summary>
        /// 
        public void AddSquares()
        {
            // Covers the map with a grid of semi-transparent grey rectangles on the square layer,
            // one tile per visible screen area. Nothing happens if no square layer is loaded.
            var MapLayer = WorkLayers.GetSquareLayer();
            if (MapLayer == null) return;

            // Tile size is the visible area in map units, clipped to the map size so that no tile
            // is wider or taller than the map itself.
            SizeF SizeSq = axRasterMap.GetMapRectangle(axRasterMap.ClientRectangleEx).Size;
          
            if (SizeSq.Width > axRasterMap.MapRectangle.Width) SizeSq.Width = axRasterMap.MapRectangle.Width;
            if (SizeSq.Height > axRasterMap.MapRectangle.Height) SizeSq.Height = axRasterMap.MapRectangle.Height;

            var rectangles = new List<RasterMapObject>();
            // Tiles start at the origin and step by the tile size. Example: a 1000 by 800 map
            // viewed 300 by 300 gives columns at 0, 300, 600 and 900 and rows at 0, 300 and 600,
            // which is 12 tiles. The last column and row run past the map edge.
            for (float x = 0; x < axRasterMap.MapRectangle.Width; x += SizeSq.Width)
            {
                for (float y = 0; y < axRasterMap.MapRectangle.Height; y += SizeSq.Height)
                {
                    RasterMapRectangle MapRectangle = axRasterMap.NewMapObject<RasterMapRectangle>(session);
                    MapRectangle.Center = new PointF(x + SizeSq.Width / 2, y + SizeSq.Height / 2);
                    MapRectangle.Width = SizeSq.Width;
                    MapRectangle.Height = SizeSq.Height;
                    MapRectangle.Style.FillColor = Color.FromArgb(100, 192, 192, 192);
                    MapRectangle.Style.FillColorBlink = Color.FromArgb(100, 192, 192, 192);
                    rectangles.Add(MapRectangle);
                }
            }
            // All tiles are added in one call. isCreatedSquare changes only in memory here;
            // RemoveSquares and RemoveWorkLevel are where the parameters are written back to
            // ItemMap.
            MapLayer.MapLayer.AddMapObject(rectangles.ToArray());
            FMapObjectParams.isCreatedSquare = true;
        }

        /// <summary>
        /// добавление УЗЛа
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="type"></param>
        /// <param name="dbObject"></param>
        /// <returns></returns>
        public string AddUzl(int X, int Y, TypeLevelEnum type, XPBaseObject dbObject)
        {
            // The Node type goes to the node layer, and every other type goes to the
            // measure-scheme layer.
            WorkLayer MapLayer;
            if (type == TypeLevelEnum.Node)
            {
                MapLayer = WorkLayers.GetNodeLayer();
            }
            else
            {
                MapLayer = WorkLayers.GetMeasureSchemeLayer();
            }

            // An empty string means no layer of that type is loaded, so no object is created.
            if (MapLayer == null) return "";

            RasterMapElipse MapUzl = axRasterMap.NewMapObject<RasterMapElipse>(session);
            // X and Y are screen coordinates; GetMapPoint converts them to map units before they
            // become the ellipse center.
            PointF Pt = axRasterMap.GetMapPoint(new PointF(X, Y));
            MapUzl.Center = Pt;
            // UzlSize is an int, so this is integer division: a size of 250 gives an ellipse 2 map
            // units wide and high. UpdateUzlSize uses the same rule.
            MapUzl.Width = FMapObjectParams.UzlSize / 100;
            MapUzl.Height = FMapObjectParams.UzlSize / 100;
            MapUzl.Style.BorderWidth = 2;
            MapUzl.Style.FillColor = Color.FromArgb(192, 192, 192);
            MapUzl.Style.FillColorBlink = Color.FromArgb(192, 192, 192);
            MapLayer.MapLayer.AddMapObject(MapUzl);

            // The new control object ID, as a string, is the handle that every ID-taking method of
            // this class parses back with int.Parse.
            return MapUzl.ID.ToString();
        }

        /// <summary>
        /// Pair this with EndUpdate, which ends the block with false. OpenMap and ZoomToSq run
        /// their own blocks and end them with true.
        /// </summary>
        public void BeginUpdate()
        {
            axRasterMap.BeginUpdate();
        }

        public void ClearSelectobject()
        {
            throw new NotImplementedException();
        }

        public Control Control
        {
            get
            {
                return axRasterMap;
            }
        }

        /// <summary>
        /// A running move or edit on this object is stopped before the object is removed. The
        /// method returns true on every path, including blank IDs and unknown objects.
        /// </summary>
        public bool DeleteMapObject(string anObjectID, XPBaseObject dbObject = null)
        {
            if (!anObjectID.IsNullOrWhiteSpace())
            {
                var MapObject = axRasterMap.GetResterMapObject(int.Parse(anObjectID));
                if (MapObject != null)
                {
                    if (axRasterMap.MapOperation != null && axRasterMap.MapOperation.MapObject == MapObject)
                    {
                        axRasterMap.StopOperation();
                    }
                    MapObject.Remove();
                }
            }
            return true;
        }

        /// <summary>
        /// Any running operation is stopped, not only one on this object, so only one edit is
        /// active at a time.
        /// </summary>
        public void EditObject(string ID)
        {
            if (!ID.IsNullOrWhiteSpace())
            {
                var MapObject = axRasterMap.GetResterMapObject(int.Parse(ID));
                if (MapObject != null)
                {
                    if (axRasterMap.MapOperation != null)
                    {
                        axRasterMap.StopOperation();
                    }
                    axRasterMap.EditMapObject(MapObject);
                }
            }
        }

        public void EndUpdate()
        {
            axRasterMap.EndUpdate(false);
        }

        /// <summary>
        /// найти квадрат
        /// </summary>
        /// <param name="ID">ID-объекта типа УЗЕЛ</param>
        /// <returns>ID- объекта типа КВАДРАТ</returns>
        public string FindSquare(string ID)
        {
            // Both the measure-scheme layer and the square layer must be loaded, and the ID must
            // belong to an object on the measure-scheme layer; in any other case the result is an
            // empty string.
            var MeasureSchemeLayer = WorkLayers.GetMeasureSchemeLayer();
            var SquareLayer = WorkLayers.GetSquareLayer();
            if (MeasureSchemeLayer == null || SquareLayer == null) return "";

            var Element = axRasterMap.GetResterMapObject(int.Parse(ID));
            if (Element == null || (Element.MapLayer != MeasureSchemeLayer.MapLayer))
            {
                return "";
            }
            // Only the object's center is hit-tested against the square layer. If tiles overlap
            // there, the first one GetMapObjectsByPoint yields is returned.
            var ElementPoint = Element.Center;

            var MapObject = SquareLayer.MapLayer.GetMapObjectsByPoint(ElementPoint).FirstOrDefault<RasterMapObject>();
            if (MapObject == null) return "";
            return MapObject.ID.ToString();
        }

        /// <summary>
        /// Поиск улицы
        /// </summary>
        /// <param name="Street"></param>
        public void FindStreet(string Street)
        {
        }

        /// <summary>
        /// получить перечень полей выбранной таблицы выбранного слоя
        /// </summary>
        /// <param name="LayerID"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public string[] GetFilds(string LayerID, string TableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// получить перечень имен уровней
        /// </summary>
        public string[,] GetLayersName()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// получить всех таблиц выбранного слоя
        /// </summary>
        /// <param name="LayerID"></param>
        /// <returns></returns>
        public string[] GetTables(string LayerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Инициализация текстовых параметров
        /// </summary>
        /// <param name="key">Id базового объекта</param>
        public void InitParams(int? key = null)
        {
            // Sets or clears label text on the ellipse objects of the first node layer, then of
            // the first measure-scheme layer. Each ellipse's database record is found by ItemMap's
            // Id and the object ID, with one query per ellipse.
            var MapLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node);
            var MapObjects = MapLayer == null ? new RasterMapObject[0] : MapLayer.MapLayer.RasterMapObjects.Values.Where(it => it.MapObjectType == RasterMapObjectTypeEnum.Elipse).ToArray();
            for (int i = 0; i < MapObjects.Length; i++)
            {
                var Node =
                            session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == MapObjects[i].ID.ToString()).FirstOrDefault();
                // With a key, only objects whose record has that database Id are changed, and all
                // others keep their current label. Without a key, every ellipse is relabelled.
                if (key != null && (Node == null || Node.NodeId.Id != key)) continue;

                // A record with an entry in NodeListTextParams gets that text plus the current
                // TextColor and TextSize. An ellipse with no record, or with no entry, gets an
                // empty label.
                if (Node != null && NodeListTextParams.ContainsKey(Node.NodeId.Id))
                {
                    MapObjects[i].FTextParam = NodeListTextParams[Node.NodeId.Id].ToString();
                    MapObjects[i].FTextColor = FTextColor;
                    MapObjects[i].FTextSize = FTextSize;
                }
                else
                {
                    MapObjects[i].FTextParam = "";
                }
            }

            // The same pass for the measure-scheme layer, matched through DbMapMeasureScheme
            // records and MeasureListTextParams.
            MapLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme);
            MapObjects = MapLayer == null ? new RasterMapObject[0] : MapLayer.MapLayer.RasterMapObjects.Values.Where(it => it.MapObjectType == RasterMapObjectTypeEnum.Elipse).ToArray();
            for (int i = 0; i < MapObjects.Length; i++)
            {
                var MeasureScheme =
                            session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == MapObjects[i].ID.ToString()).FirstOrDefault();
                if (key != null && (MeasureScheme == null || MeasureScheme.MeasureSchemeId.Id != key)) continue;

                if (MeasureScheme != null && MeasureListTextParams.ContainsKey(MeasureScheme.MeasureSchemeId.Id))
                {
                    MapObjects[i].FTextParam = MeasureListTextParams[MeasureScheme.MeasureSchemeId.Id].ToString();
                    MapObjects[i].FTextColor = FTextColor;
                    MapObjects[i].FTextSize = FTextSize;
                }
                else
                {
                    MapObjects[i].FTextParam = "";
                }
            }
        }

        /// <summary>
        /// Инициализация работы модуля
        /// </summary>
        /// <returns></returns>
        public bool InitWork()
        {
            // Every level stored for ItemMap is offered to AddWorkLevel. That method can skip a
            // level, so WorkLayers may end up shorter than MapLevels while keeping the query
            // order.
            var MapLevels = session.Query<DbMapLevel>().Where(c=>c.MapId.Id == ItemMap.Id).ToArray();
            for (int i = 0; i < MapLevels.Length; i++)
            {
                AddWorkLevel(MapLevels[i]);
            }

            // Handlers are added on every call and removed by UnInitWork, so InitWork and
            // UnInitWork should alternate; otherwise each event is raised more than once.
            axRasterMap.MouseUp += axRasterMap_MouseUp;
            axRasterMap.MouseDoubleClick += axRasterMap_MouseDoubleClick;
            axRasterMap.MouseMove += axRasterMap_MouseMove;
            axRasterMap.KeyDown += axRasterMap_KeyDown;

            // In View mode the control's object filter and object view are switched on. The filter
            // list is the one that AddPaintObject, SetObjectColor and AddWorkLevel fill.
            if (FMapMode == MapMode.View)
            {
                axRasterMap.UseFilterMapObject = true;
                axRasterMap.UseMapObjectView = true;
            }
            FMapState = MapState.Init;
            return true;
        }

        /// <summary>
        /// Forwards key presses unchanged, with this map as the sender.
        /// </summary>
        private void axRasterMap_KeyDown(object sender, KeyEventArgs e)
        {
            if (MapKeyDown != null)
            {
                MapKeyDown(this, e);
            }
        }

        /// <summary>
        /// Re-raises a double click with the object under the cursor. The cursor is converted to
        /// map units and hit-tested only against the active layer; MapObjectID stays empty when no
        /// layer is active or nothing is hit.
        /// </summary>
        private void axRasterMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MapMouseDoubleClick != null)
            {
                var Eventrgs = new MapMouseEventArgs();
                Eventrgs.Button = e.Button;
                Eventrgs.X = e.X;
                Eventrgs.Y = e.Y;
                Eventrgs.MapObjectID = "";
                if (axRasterMap.LayerActive != null)
                {
                    var EPoint = axRasterMap.GetMapPoint((PointF)e.Location);
                    var MapObject = axRasterMap.LayerActive.GetMapObjectsByPoint(EPoint).FirstOrDefault<RasterMapObject>();
                    if (MapObject != null)
                    {
                        Eventrgs.MapObjectID = MapObject.ID.ToString();
                    }
                }
                MapMouseDoubleClick(this, Eventrgs);
            }
        }

        /// <summary>
        /// Uses the same hit test as the double click, run on every mouse move while a listener is
        /// attached.
        /// </summary>
        private void axRasterMap_MouseMove(object sender, MouseEventArgs e)
        {
            if (MapMouseMove != null)
            {
                var Eventrgs = new MapMouseEventArgs();
                Eventrgs.Button = e.Button;
                Eventrgs.X = e.X;
                Eventrgs.Y = e.Y;
                Eventrgs.MapObjectID = "";
                if (axRasterMap.LayerActive != null)
                {
                    var EPoint = axRasterMap.GetMapPoint((PointF)e.Location);
                    var MapObject = axRasterMap.LayerActive.GetMapObjectsByPoint(EPoint).FirstOrDefault<RasterMapObject>();
                    if (MapObject != null)
                    {
                        Eventrgs.MapObjectID = MapObject.ID.ToString();
                    }
                }
                MapMouseMove(this, Eventrgs);
            }
        }

        /// <summary>
        /// A click is reported on mouse up, with the same hit test against the active layer.
        /// </summary>
        void axRasterMap_MouseUp(object sender, MouseEventArgs e)
        {
            if (MapMouseClick != null)
            {
                var Eventrgs = new MapMouseEventArgs();
                Eventrgs.Button = e.Button;
                Eventrgs.X = e.X;
                Eventrgs.Y = e.Y;
                Eventrgs.MapObjectID = "";
                if (axRasterMap.LayerActive != null)
                {
                    var EPoint = axRasterMap.GetMapPoint((PointF)e.Location);
                    var MapObject = axRasterMap.LayerActive.GetMapObjectsByPoint(EPoint).FirstOrDefault<RasterMapObject>();
                    if (MapObject != null)
                    {
                        Eventrgs.MapObjectID = MapObject.ID.ToString();
                    }
                }
                MapMouseClick(this, Eventrgs);
            }
        }

        /// <summary>
        /// Setting a level always clears temporary and selected objects and stops any operation,
        /// even when the same index is set again.
        /// </summary>
        public int Level
        {
            get
            {
                return FLevel;
            }
            set
            {
                axRasterMap.TempMapObjects.Clear();
                axRasterMap.SelectedObjects.Clear();
                axRasterMap.StopOperation();

                // An index with no work layer deactivates the control's layer and resets the level
                // to -1.
                var FWorkLayer = WorkLayers[value];
                if (FWorkLayer == null)
                {
                    axRasterMap.LayerActive = null;
                    FLevel = -1;
                    return;
                }

                FLevel = value;
                axRasterMap.LayerActive = FWorkLayer.MapLayer;

                // In View mode the chosen index splits the list. Earlier layers are hidden and the
                // chosen one is shown. Later layers are shown with transparent fill, unless they
                // are node or measure-scheme layers, which are hidden. Example with four layers
                // and Level 1: layer 0 is hidden, layer 1 is shown, and layers 2 and 3 are
                // transparent or hidden by type.
                if (FMapMode == MapMode.View)
                {
                    for (int i = 0; i < WorkLayers.Count; i++)
                    {
                        WorkLayer it = WorkLayers[i];

                        // Level here reads FLevel, which was already set to the new value above.
                        if (i < Level)
                            it.MapLayer.Visible = false;
                        else
                            if (i == Level)
                            {
                                // Node and measure-scheme layers keep their fill untouched; any
                                // other active layer is switched back to opaque fill.
                                if (it.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node
                                    && it.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                                {
                                    SetNormalView(it.MapLayer);
                                }
                                it.MapLayer.Visible = true;
                            }
                            else
                            {
                                if (it.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node
                                    && it.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                                {
                                    SetTranspentView(it.MapLayer);
                                    it.MapLayer.Visible = true;
                                }
                                else
                                {
                                    it.MapLayer.Visible = false;
                                }
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Clears FillTranspent on every object of the layer; SetTranspentView sets it.
        /// </summary>
        private void SetNormalView(RasterMapLayer MapLayer)
        {
            for (int i = 0; i < MapLayer.RasterMapObjects.Count; i++)
            {
                MapLayer.RasterMapObjects.Values[i].Style.FillTranspent = false;
            }
        }

        private void SetTranspentView(RasterMapLayer MapLayer)
        {
            for (int i = 0; i < MapLayer.RasterMapObjects.Count; i++)
            {
                MapLayer.RasterMapObjects.Values[i].Style.FillTranspent = true;
            }
        }

        /// <summary>
        /// Перевернутый уровень. От 0 и далее
        /// </summary>
        public int LevelInvert
        {
            get
            {
                // Counts from the end of the list. With 5 work layers, Level 1 reads as 3, and
                // setting 0 selects Level 4, the last layer.
                return WorkLayers.Count - Level - 1;
            }
            set
            {
                Level = WorkLayers.Count - 1 - value;
            }
        }

        public MapMode MapMode
        {
            get
            {
                return FMapMode;
            }
            set
            {
                // The mode is stored here and mirrored to the control. InitWork and AddWorkLevel
                // read the stored value, so set the mode before InitWork.
                FMapMode = value;
                axRasterMap.MapMode = FMapMode;
            }
        }

        /// <summary>
        /// Only InitParams applies this color to labels, so changing it does not restyle existing
        /// labels until InitParams runs again.
        /// </summary>
        public System.Drawing.Color TextColor
        {
            get
            {
                return FTextColor;
            }
            set
            {
                FTextColor = value;
            }
        }

        /// <summary>
        /// Like TextColor, it takes effect on the next InitParams call.
        /// </summary>
        public double TextSize
        {
            get
            {
                return FTextSize;
            }
            set
            {
                FTextSize = value;
            }
        }

        public MapState MapState
        {
            get
            {
                return FMapState;
            }
        }

        /// <summary>
        /// Starts a move operation on the object; blank or unknown IDs do nothing.
        /// </summary>
        public void MoveMapObject(string ID, XPBaseObject dbObject = null)
        {
            if (!ID.IsNullOrWhiteSpace())
            {
                var MapObject = axRasterMap.GetResterMapObject(int.Parse(ID));
                if (MapObject != null)
                {
                    axRasterMap.MoveMapObject(MapObject);
                }
            }
        }

        /// <summary>
        /// Наименование объекта отображения (свойство позволяет установить произвольный объект на форму из компонента-элиптической фигуры)
        /// </summary>
        public string NameObject
        {
            set
            {
            }
        }

        /// <summary>
        /// Returns the legacy name list filled by AddLevel_old and InsertLevel_old, not the names
        /// of the loaded raster layers, which GetMapLevels lists.
        /// </summary>
        public string[] NamesLevel
        {
            get
            {
                return FMapObjectParams.ListLayerName.ToArray();
            }
        }

        /// <summary>
        /// Получает информацию их БД и загружает карту
        /// </summary>
        /// <returns></returns>
        public bool OpenMap()
        {
            // Looks up the image row by the connection ID. It returns false when there are no
            // connection settings or no matching row, and the state stays as it was.
            if (ConnectParams == null) return false;

            var MapDef = session.Query<DbRasterMapImage>().Where(c => c.Id == ConnectParams.ID).FirstOrDefault();
            if (MapDef == null)
                return false;

            // The load runs inside an update block, and OpenMapComplete handlers run before
            // EndUpdate(true), so their changes are drawn together with the new map.
            axRasterMap.BeginUpdate();
            axRasterMap.OpenMap(MapDef);
            FMapState = MapState.Open;
            if (OpenMapComplete != null)
            {
                OpenMapComplete(this, new EventArgs());
            }
            axRasterMap.EndUpdate(true);

            return true;
        }

        public System.Windows.Forms.DialogResult OpenStreetDefines()
        {
            return System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// перерисовать объект
        /// </summary>
        public void Redraw()
        {
            axRasterMap.PaintObjectBuffer();
        }

        public bool RemoveLevel_old(int Index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only an ID already in the filter list causes any change and repaint. A non-numeric ID
        /// throws from int.Parse.
        /// </summary>
        public void RemovePaintObject(string ID)
        {
            if (axRasterMap.FilterMapObject.Contains(int.Parse(ID)))
            {
                axRasterMap.FilterMapObject.Remove(int.Parse(ID));
                // The marker that ZoomToSq adds carries the object ID in its Tag. If the marker
                // belongs to this object, all temporary objects are cleared along with it.
                if (axRasterMap.TempMapObjects.Any(it => it.Tag != null && it.Tag is int && (int)it.Tag == int.Parse(ID)))
                {
                    axRasterMap.TempMapObjects.Clear();
                }
                axRasterMap.PaintObjectBuffer();
            }
        }


        /// <summary>
        /// Удалить квадраты
        /// </summary>
        /// <returns></returns>
        public bool RemoveSquares()
        {
            // Removes every object from the square layer, then writes the updated parameters to
            // ItemMap and commits the session. Returns false when no square layer is loaded.
            var MapLayer = WorkLayers.GetSquareLayer();
            if (MapLayer == null) return false;
            MapLayer.MapLayer.Clear();
            this.FMapObjectParams.isCreatedSquare = false;

            this.ItemMap.MapObjectParams = FMapObjectParams.ToString();
            this.session.CommitChanges();
            return true;
        }

        /// <summary>
        /// установить масштаб (от 0-1)
        /// </summary>
        public double Scale
        {
            // The interface scale is the reciprocal of the control's: setting 0.5 stores 2 on the
            // control, and reading it back gives 0.5.
            set
            {
                axRasterMap.Scale = 1 / (float)value;
            }
            get
            {
                return 1 / axRasterMap.Scale;
            }
        }

        /// <summary>
        /// выделение объекта
        /// </summary>
        /// <param name="ID"></param>
        public void SelectObject(string ID)
        {
            // The old selection is dropped first, so after the call at most this one object is
            // selected.
            axRasterMap.SelectedObjects.Clear();
            if (!ID.IsNullOrWhiteSpace())
            {
                var MapObject = axRasterMap.GetResterMapObject(int.Parse(ID));
                if (MapObject != null)
                {
                    // The object is selected only if its layer is a loaded work layer that is
                    // visible and sits at the current Level; otherwise the selection stays empty.
                    // The buffer is repainted in every case.
                    WorkLayer WorkLayer = WorkLayers[MapObject.MapLayer.ID.ToString()];
                    if (WorkLayer != null && WorkLayer.MapLayer.Visible && WorkLayers.IndexOf(WorkLayer) == Level)
                        axRasterMap.SelectedObjects.Add(MapObject);
                }
            }
            axRasterMap.PaintObjectBuffer();
        }

        public void SetMapSize()
        {
            // Saves the current visible extents, in map units, into the parameters so that
            // ZoomToArea can restore them. Does nothing before a map is open.
            if (axRasterMap == null) return;
            if (!axRasterMap.MapOpened) return;

            {
                RectangleF MapRect = axRasterMap.GetMapRectangle(axRasterMap.ClientRectangleEx);

                FMapObjectParams.Xmin = MapRect.X;
                FMapObjectParams.Ymin = MapRect.Y;
                FMapObjectParams.Xmax = MapRect.Right;
                FMapObjectParams.Ymax = MapRect.Bottom;
            }
        }

        /// <summary>
        /// установить цвет выбранного объекта
        /// </summary>
        /// <param name="ID">ID объекта</param>
        /// <param name="LevelAlarm">статус</param>
        /// <param name="Blink">мигание</param>
        /// <returns></returns>
        public bool SetObjectColor(string ID, int LevelAlarm, bool Blink, XPBaseObject dbObject = null)
        {
            // A non-numeric ID throws here, before any lookup.
            int IDMapObj = int.Parse(ID);
            var MapObject = axRasterMap.GetResterMapObject(IDMapObj);

            // In Edit mode the given status is ignored, and every object is colored as
            // StatusEnum.Edit.
            if (FMapMode == MapMode.Edit)
            {
                LevelAlarm = (int)StatusEnum.Edit;
            }
            if (MapObject != null)
            {
                var WLayer = WorkLayers[MapObject.MapLayer.ID.ToString()];
                if (WLayer == null)
                {
                    return false;
                }

                // Coloring also adds the object to the filter list, so it is painted like an
                // object passed to AddPaintObject.
                if (!axRasterMap.FilterMapObject.Contains(IDMapObj))
                    axRasterMap.FilterMapObject.Add(IDMapObj);

                if (WLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node
                    || WLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                {
                    // Alpha is kept from the current style and only the RGB comes from the status
                    // color, so semi-transparent fills stay semi-transparent. The normal and blink
                    // colors come from the same status, with the blink flag false and true.
                    MapObject.Style.FillColor = Color.FromArgb(MapObject.Style.FillColor.A, MyColor.GetColor((StatusEnum)LevelAlarm, false));
                    MapObject.Style.FillColorBlink = Color.FromArgb(MapObject.Style.FillColorBlink.A, MyColor.GetColor((StatusEnum)LevelAlarm, true));
                    // Outside Edit mode the border follows the status color; in Edit mode it is
                    // black. Objects on other layer types only get a fill color.
                    if (FMapMode != MapMode.Edit)
                    {
                        MapObject.Style.BorderColor = Color.FromArgb(MapObject.Style.BorderColor.A, MyColor.GetColor((StatusEnum)LevelAlarm, false));
                        MapObject.Style.BorderColorBlink = Color.FromArgb(MapObject.Style.BorderColorBlink.A, MyColor.GetColor((StatusEnum)LevelAlarm, true));
                    }
                    else
                    {
                        MapObject.Style.BorderColor = Color.Black;
                        MapObject.Style.BorderColorBlink = Color.Black;
                    }
                }
                else
                {
                    MapObject.Style.FillColor = Color.FromArgb(MapObject.Style.FillColor.A, MyColor.GetColor((StatusEnum)LevelAlarm, false));
                    MapObject.Style.FillColorBlink = Color.FromArgb(MapObject.Style.FillColorBlink.A, MyColor.GetColor((StatusEnum)LevelAlarm, true));
                }
                MapObject.Style.Blink = Blink;
                axRasterMap.PaintObjectBuffer();
            }

            // Returns false only when the object's layer is not a work layer; an unknown ID still
            // returns true.
            return true;
        }

        /// <summary>
        /// показать объект
        /// </summary>
        /// <param name="anObjectIDs">массив ID объектов</param>
        /// <param name="Scale">true - зум (показать объект), false - не зумить</param>
        /// <returns></returns>
        public bool ShowObject(string[] anObjectIDs, bool Scale)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// размер УЗЛа
        /// </summary>
        public int SizeUzl
        {
            get
            {
                return FMapObjectParams.UzlSize;
            }
            set
            {
                FMapObjectParams.UzlSize = value;
            }
        }

       

        public bool AllowParams
        {
            get
            {
                return FAllowParams;
            }
        }
        
        /// <summary>
        /// завершение работы модуля
        /// </summary>
        public void StopModule()
        {
            // Closing happens only from the Init or Open state. Work layers are dropped in every
            // case, and the state ends as None.
            if (FMapState == MapState.Init || FMapState == MapState.Open)
            {
                axRasterMap.CloseMap();
            }
            WorkLayers.Clear();
            FMapState = MapState.None;
        }

        /// <summary>
        /// отображение результата запроса в табличном виде
        /// </summary>
        public DataTable Table
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// Остановка работы модуля
        /// </summary>
        /// <returns></returns>
        public bool UnInitWork()
        {
            // Undoes InitWork: it unhooks the input handlers, empties the filter list and
            // temporary objects, and drops the work layers.
            axRasterMap.MouseUp -= axRasterMap_MouseUp;
            axRasterMap.MouseDoubleClick -= axRasterMap_MouseDoubleClick;
            axRasterMap.MouseMove -= axRasterMap_MouseMove;
            axRasterMap.KeyDown -= axRasterMap_KeyDown;

            axRasterMap.FilterMapObject.Clear();

            // The state goes back to Open because the map itself stays loaded; only StopModule
            // sets None.
            FMapState = MapState.Open;
            axRasterMap.TempMapObjects.Clear();
            WorkLayers.Clear();
            return true;
        }

        public void UpdateUzlSize()
        {
            // Applies the current node size to every ellipse on the node and measure-scheme layers
            // and passes each one to RasterMapObject.UpdateBase with the session. One repaint
            // follows at the end.
            var MapLayer = WorkLayers.GetNodeLayer();
            if (MapLayer != null)
            {
                var MapObjects = MapLayer.MapLayer.RasterMapObjects.Values.OfType<RasterMapElipse>().ToArray();
                for (int i = 0; i < MapObjects.Length; i++)
                {
                    MapObjects[i].Width = FMapObjectParams.UzlSize / 100;
                    MapObjects[i].Height = FMapObjectParams.UzlSize / 100;
                    RasterMapObject.UpdateBase(MapObjects[i], session);
                }
            }

            MapLayer = WorkLayers.GetMeasureSchemeLayer();
            if (MapLayer != null)
            {
                var MapObjects = MapLayer.MapLayer.RasterMapObjects.Values.OfType<RasterMapElipse>().ToArray();
                for (int i = 0; i < MapObjects.Length; i++)
                {
                    MapObjects[i].Width = FMapObjectParams.UzlSize / 100;
                    MapObjects[i].Height = FMapObjectParams.UzlSize / 100;
                    RasterMapObject.UpdateBase(MapObjects[i], session);
                }
            }
            axRasterMap.PaintObjectBuffer();
        }

        /// <summary>
        /// строкавый хранитель параметров подключений
        /// </summary>
        public string XmlConnectParams
        {
            set
            {
                // Parsing replaces the whole settings object, and OpenMap then looks up the image
                // by its ID.
                ConnectParams = RasterConnectParams.Parse(value);
            }
            get
            {
                return ConnectParams.ToString();
            }
        }

        private DevExpress.Xpo.UnitOfWork session;
        /// <summary>
        /// строковое значение хранимых параметров отображения карты
        /// </summary>
        public string XmlMapObjectParams
        {
            set
            {
                // Replaces all display parameters at once, including node size, saved extents and
                // the square flag.
                FMapObjectParams = MapObjectParams.Parse(value);
            }
            get
            {
                if (FMapObjectParams == null) return "";
                return FMapObjectParams.ToString();
            }
        }

        /// <summary>
        /// строковое значение хранимых параметров преобразования определения улиц
        /// </summary>
        public string XmlStreetDefines
        {
            set
            {
            }
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Увеличить (область)
        /// </summary>
        public void ZoomToArea()
        {
            // An Xmax of 0 is taken to mean no saved extents, and the whole map is shown instead.
            if (FMapObjectParams.Xmax == 0)
            {
                axRasterMap.DrawInMapExtents();
                return;
            }
            axRasterMap.DrawInDrawInContourExtents(RectangleF.FromLTRB((float)FMapObjectParams.Xmin, (float)FMapObjectParams.Ymin,
                                                                     (float)FMapObjectParams.Xmax, (float)FMapObjectParams.Ymax));
        }

        /// <summary>
        /// Увеличить до заданного масштаба
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Scale"></param>
        /// <returns></returns>
        public bool ZoomToObject(string ID, double Scale)
        {
            // Zooms to a rectangle centered on the object whose area is the object's bounding area
            // times Scale; see GetGontourForScale. An unknown ID leaves the view unchanged.
            var MapObject = axRasterMap.GetResterMapObject(int.Parse(ID));
            if (MapObject != null)
            {
                axRasterMap.DrawInDrawInContourExtents(GetGontourForScale(MapObject, Scale));
            }
            return false;
        }

        RectangleF GetGontourForScale(RasterMapObject MapObject, double Scale)
        {
            // Sets the area to width times height times Scale and takes k as the client height
            // divided by width. The width is the square root of k times the area, and the height
            // is that width divided by k, so width times height equals the area. Example: a 10 by
            // 20 object with Scale 3 has area 600; if k is 2, the width is about 34.64 and the
            // height about 17.32.
            var SizeMap = MapObject.Rectangle.Size;
            var Mapwxh = SizeMap.Width * SizeMap.Height * Scale;
            var Mapkow = axRasterMap.ClientSizeEx.Height / axRasterMap.ClientSizeEx.Width;
            double mapw = Math.Sqrt(Mapkow * Mapwxh);
            double maph = mapw / Mapkow;

            return RectangleF.FromLTRB(MapObject.Center.X - (float)mapw / 2, MapObject.Center.Y - (float)maph / 2,
                                       MapObject.Center.X + (float)mapw / 2, MapObject.Center.Y + (float)maph / 2);

        }

        /// <summary>
        /// Увеличить до заданного объекта
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool ZoomToObject(string ID)
        {
            // Fits the view to the object's bounding rectangle and returns false for an unknown
            // ID.
            var MapObject = axRasterMap.GetResterMapObject(int.Parse(ID));
            if (MapObject != null)
            {
                axRasterMap.DrawInDrawInContourExtents(MapObject.Rectangle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Увеличить до заданного центра квадрата, уровень уровни квадратов
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool ZoomToSq(string ID)
        {
            // The ID must name an object on the node layer; otherwise it returns false before the
            // view changes.
            var NodeLayer = WorkLayers.GetNodeLayer();
            if (NodeLayer == null) return false;

            var MapObject = NodeLayer.MapLayer.GetResterMapObject(int.Parse(ID));
            if (MapObject == null) return false;

            axRasterMap.BeginUpdate();

            var SquareLayer = WorkLayers.GetSquareLayer();
            // With squares present, the scale is chosen so that one square fills the view.
            // Example: a 1000 by 600 square in an 500 by 400 client gives ratios of 2 and 1.5, so
            // the scale is 2, and the view is then centered on the node.
            if (SquareLayer != null && SquareLayer.MapLayer.RasterMapObjects.Count > 0)
            {
                var SquareRect = SquareLayer.MapLayer.RasterMapObjects.Values[0].Rectangle;
                var ZoomWidth = SquareRect.Width / axRasterMap.ClientSizeEx.Width;
                var ZoomHeight = SquareRect.Height / axRasterMap.ClientSizeEx.Height;
                var Zoom = Math.Max(ZoomWidth, ZoomHeight);

                axRasterMap.Scale = Zoom;
                axRasterMap.MapCenter = MapObject.Center;
                // Level 0 is set after zooming in this branch. Without squares, the level is set
                // first and the view falls back to a fixed object zoom of 3000.
                Level = 0;
            }
            else
            {
                Level = 0;
                ZoomToObject(ID, 3000);
            }

            // Only one marker is kept: earlier temporary objects are cleared before the new one is
            // added.
            axRasterMap.TempMapObjects.Clear();

            RasterMapSymbol RasterMapSymbol = axRasterMap.NewMapObject<RasterMapSymbol>(session);
            RasterMapSymbol.Center = MapObject.Center;
            // Points are offsets from the center: a pole from (0,0) to (0,-14) and a notched flag
            // between -14 and -8.
            RasterMapSymbol.Points.Add(new PointF(0, 0));
            RasterMapSymbol.Points.Add(new PointF(0, -14));
            RasterMapSymbol.Points.Add(new PointF(10, -14));
            RasterMapSymbol.Points.Add(new PointF(7, -11));
            RasterMapSymbol.Points.Add(new PointF(10, -8));
            RasterMapSymbol.Points.Add(new PointF(0, -8));
            RasterMapSymbol.Style.FillColor = Color.FromArgb(0, 255, 255);
            // The Tag holds the node's object ID so that RemovePaintObject can find and clear this
            // marker.
            RasterMapSymbol.Tag = MapObject.ID;
            axRasterMap.TempMapObjects.Add(RasterMapSymbol);

            axRasterMap.EndUpdate(true);
            return true;
        }

        /// <summary>
        /// Увеличить уровень
        /// </summary>
        public void ZoomUp()
        {
            // With no work layer at the current Level, the view resets to the saved extents and
            // LevelInvert 0 selects the last layer. Otherwise Level moves one step toward the end
            // and stops at the last index.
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
                return;
            }
        }

        public bool isCreateSquares
        {
            get
            {
                // This reflects what the square layer actually contains, not the isCreatedSquare
                // parameter.
                var SquareLayer = WorkLayers.GetSquareLayer();
                if (SquareLayer == null) return false;
                return SquareLayer.MapLayer.RasterMapObjects.Count > 0;
            }
        }

        public bool isTableInit
        {
            get {
                return false;
            }
        }

        /// <summary>
        /// кол-во загруженных слоев
        /// </summary>
        public int CountWorkLevel { get => WorkLayers.Count; }

        public Version MapObjectParamsVersion {get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        #region RasterMap methods
        /// <summary>
        /// Все уровни
        /// </summary>
        /// <returns></returns>
        public MapLevelInfo[] GetMapLevels()
        {
            // Lists every layer on the control, not only work layers, highest Index first.
            return axRasterMap.Layers.OrderByDescending(c => c.Index).Select(it => new MapLevelInfo() { ID = it.ID.ToString(), Name = it.Name }).ToArray();
        }

        public void AddWorkLevel(DbMapLevel itemMapLevel)
        {
            // Null records are skipped, and so are Other-type levels in View mode.
            if (itemMapLevel == null || (FMapMode == MapMode.View && itemMapLevel.TypeLevel == (int)TypeLevelEnum.Other)) return;

            WorkLayer WLayer = new WorkLayer();
            WLayer.itemMapLevel = itemMapLevel;


            int IDLayer;
            // The level's MapObjectId holds the raster layer ID; a non-numeric value skips the
            // level without a message.
            if (!int.TryParse(itemMapLevel.MapObjectId, out IDLayer))
            {
                return;
            }
            // A layer not yet on the control is loaded from its DbRasterMapLayer row and then
            // looked up again. If it is still missing, a warning is shown and the level is
            // skipped.
            WLayer.MapLayer = axRasterMap.Layers.FirstOrDefault(it => it.ID == IDLayer);
            if (WLayer.MapLayer == null)
            {
                var MapDef = session.Query<DbRasterMapLayer>().Where(c => c.Id == IDLayer).FirstOrDefault();
                if (MapDef != null)
                {
                    axRasterMap.LoadLayer(MapDef);
                }
            }

            WLayer.MapLayer = axRasterMap.Layers.FirstOrDefault(it => it.ID == IDLayer);
            if (WLayer.MapLayer == null)
            {
                XtraMessageBox.Show(axRasterMap, "Не найден слой '" + itemMapLevel.MapObjectId + "'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Object updates on this layer are re-raised as UpdateObjectEvent, carrying the level
            // record.
            WLayer.MapLayer.UpdateRasterMapObjectEvent += MapLayer_UpdateRasterMapObjectEvent;

            WorkLayers.Add(WLayer);

            // In View mode every square already on the layer is added to the filter list.
            if (FMapMode == MapMode.View && itemMapLevel.TypeLevel == (int)TypeLevelEnum.Square)
            {
                var Squares = WLayer.MapLayer.RasterMapObjects.Values.Select(it => it.ID).ToArray();
                for (int i = 0; i < Squares.Length; i++)
                {
                    axRasterMap.FilterMapObject.Add(Squares[i]);
                }
            }
            if (AddWorkLevelEvent != null)
            {
                AddWorkLevelEvent(this, new WorkLevelEventArgs() { item = itemMapLevel });
            }
        }

        private void MapLayer_UpdateRasterMapObjectEvent(object sender, UpdateRasterMapObjectEventArgs e)
        {
            // Maps the sending raster layer back to its work layer by ID. Events from layers no
            // longer in the list are dropped.
            WorkLayer WLayer = WorkLayers[(sender as RasterMapLayer).ID.ToString()];
            if (WLayer != null && UpdateObjectEvent != null)
            {
                UpdateObjectEvent(this, new UpdateObjectEventArgs() { item = WLayer.itemMapLevel, IDObject = e.ID.ToString() });
            }
        }

        public void RemoveWorkLevel(DbMapLevel itemMapLevel)
        {
            // The removed level is matched by record reference. The current layer is remembered
            // before removal because indices shift.
            WorkLayer WLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel == itemMapLevel);
            var OldWorkLayer = WorkLayers[Level];
            if (WLayer != null)
            {
                WLayer.MapLayer.UpdateRasterMapObjectEvent -= MapLayer_UpdateRasterMapObjectEvent;

                var isSetLevelToBase = false;
                if (WLayer == OldWorkLayer)
                {
                    axRasterMap.StopOperation();
                    isSetLevelToBase = true;
                }
                // Example: layers A, B and C with Level 2 on C; removing A moves C to index 1, and
                // Level is reset to 1. Removing the current layer instead selects the last layer
                // through LevelInvert 0.
                WorkLayers.Remove(WLayer);

                if (isSetLevelToBase)
                {
                    LevelInvert = 0;
                }
                else
                {
                    Level = WorkLayers.IndexOf(OldWorkLayer);
                }

                // When no square layer remains, the square flag is cleared and saved to ItemMap
                // with a commit.
                if (WorkLayers.GetSquareLayer() == null)
                {
                    FMapObjectParams.isCreatedSquare = false;
                    ItemMap.MapObjectParams = FMapObjectParams.ToString();
                    session.CommitChanges();
                }

                if (RemoveWorkLevelEvent != null)
                {
                    RemoveWorkLevelEvent(this, new WorkLevelEventArgs() { item = itemMapLevel });
                }
            }
        }

        public DbMapLevel CurrentWorkLevel
        {
            get
            {
                // Returns the record of the active work layer, or null when no layer is active.
                var it = WorkLayers[Level];
                if (it != null)
                {
                    return it.itemMapLevel;
                }
                return null;
            }
            set
            {
                // Setting a record that is not loaded sets Level to -1.
                var it = WorkLayers[value];
                if (it != null)
                {
                    Level = WorkLayers.IndexOf(it);
                    return;
                }
                Level = -1;
            }
        }

        public bool WorkLevelExist(DbMapLevel itemMapLevel)
        {
            return WorkLayers[itemMapLevel] != null;
        }

        public bool GetWorkLevelVisible(DbMapLevel itemMapLevel)
        {
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            // Returns false for a null record, a record that is not loaded, or a hidden layer.
            return (itemMapLevel != null && WLayer != null && WLayer.MapLayer.Visible == true);
        }

        public void SetWorkLevelVisible(DbMapLevel itemMapLevel, bool Visible)
        {
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            if (WLayer != null)
            {
                // Hiding a layer stops any running operation first. Both the runtime layer and its
                // stored record are changed and the session is committed, so the choice persists.
                if (!Visible)
                {
                    axRasterMap.StopOperation();
                }
                WLayer.MapLayer.Visible = Visible;
                WLayer.MapLayer.itemRasterMapLayer.Visible = Visible;
                session.CommitChanges();
            }
        }

        public string FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel)
        {
            // Converts screen coordinates to map units and returns the first object on that
            // level's layer at the point, or an empty string.
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            if (WLayer == null)
            {
                return "";
            }
            PointF PtF = axRasterMap.GetMapPoint(new PointF(aX, aY));
            var MapObject = WLayer.MapLayer.GetMapObjectsByPoint(PtF).FirstOrDefault<RasterMapObject>();
            if (MapObject != null)
            {
                return MapObject.ID.ToString();
            }
            return "";
        }

        public string AddArea(int aX, int aY, DbMapLevel itemMapLevel)
        {
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            if (WLayer == null)
            {
                return "";
            }
            // Creates a rectangle polygon anchored at the click, half the visible width and height
            // in size. Example: with a visible area of 400 by 300, the polygon spans 200 by 150
            // toward larger X and Y.
            PointF PtF = axRasterMap.GetMapPoint(new PointF(aX, aY));
            var Rect = axRasterMap.GetMapRectangle(axRasterMap.ClientRectangleEx);

            RasterMapPolygon Area = axRasterMap.NewMapObject<RasterMapPolygon>(session);
            Area.Points.Add(PtF);
            Area.Points.Add(new PointF(PtF.X, PtF.Y + Rect.Height / 2));
            Area.Points.Add(new PointF(PtF.X + Rect.Width / 2, PtF.Y + Rect.Height / 2));
            Area.Points.Add(new PointF(PtF.X + Rect.Width / 2, PtF.Y));
            Area.Style.FillColor = Color.FromArgb(100, 192, 192, 192);
            Area.Style.FillColorBlink = Color.FromArgb(100, 192, 192, 192);
            Area.Style.BorderWidth = 2;

            WLayer.MapLayer.AddMapObject(Area);

            // The new polygon becomes the only selection and goes straight into edit mode through
            // EditObject, which stops any other operation.
            var MapObject = axRasterMap.GetResterMapObject(Area.ID);
            axRasterMap.SelectedObjects.Clear();
            axRasterMap.SelectedObjects.Add(MapObject);
            EditObject(MapObject.ID.ToString());

            return Area.ID.ToString();
        }

        public List<string> GetAllObjectByLevel(DbMapLevel itemMapLevel)
        {
            // Returns the IDs of every object on the level's layer, or an empty list for a level
            // that is not loaded.
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            if (WLayer != null)
            {
                return WLayer.MapLayer.RasterMapObjects.Values.Select(it => it.ID.ToString()).ToList();
            }
            return new List<string>();
        }

        /// <summary>
        /// создание слоя
        /// </summary>
        /// <param name="LevelItem"></param>
        public void CreateLevel(LevelItem LevelItem)
        {
            try
            {
                // The control creates the layer, Save stores its ID and returns the DbMapLevel Id,
                // and that record is then added as a work level. Any exception is caught, and the
                // method returns without a work level.
                int ID = axRasterMap.AddLayer(LevelItem.GetDefLevelName());
                ID = LevelItem.Save(ID.ToString());
                AddWorkLevel(session.Query<DbMapLevel>().FirstOrDefault(c => c.Id == ID));
            }
            catch
            {
                return;
            }
        }

        public string GetWorkLevelName(DbMapLevel itemMapLevel)
        {
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            if (WLayer == null)
            {
                return "";
            }
            return WLayer.MapLayer.Name;
        }

        public void RemoveLevel(DbMapLevel itemMapLevel)
        {
            WorkLayer WLayer = WorkLayers[itemMapLevel];
            // Removes the layer from the control and from the work list, then repaints. No
            // RemoveWorkLevelEvent is raised and Level is left as it is.
            if (WLayer != null)
            {
                axRasterMap.RemoveLayer(WLayer.MapLayer);
                WorkLayers.Remove(WLayer);
                axRasterMap.PaintObjectBuffer();
            }
        }

        public DbMapLevel[] WorkLevels
        {
            get
            {
                // Returns the records in work-list order, so each array index matches a Level
                // value.
                return WorkLayers.Select(it => it.itemMapLevel).ToArray();
            }
        }

        public int IndexCurrentWorkLevel
        {
            get
            {
                return Level;
            }
            set
            {
                Level = value;
            }
        }

        /// <summary>
        /// Raised at the end of AddWorkLevel for each level that is actually added.
        /// </summary>
        public event AddWorkLevelHandler AddWorkLevelEvent;

        /// <summary>
        /// Raised by RemoveWorkLevel after the level is removed and the level index is reset.
        /// </summary>
        public event RemoveWorkLevelHandler RemoveWorkLevelEvent;

        /// <summary>
        /// Raised when an object on a work layer reports an update.
        /// </summary>
        public event UpdateObjectHandler UpdateObjectEvent;

        /// <summary>
        /// Raised on mouse up, with the ID of the hit object on the active layer or an empty
        /// string.
        /// </summary>
        public event MapMouseEventHandler MapMouseClick;

        public event MapMouseEventHandler MapMouseDoubleClick;

        public event MapMouseEventHandler MapMouseMove;

        public event KeyEventHandler MapKeyDown;

        /// <summary>
        /// Raised by OpenMap inside its update block, after the map is loaded.
        /// </summary>
        public event EventHandler OpenMapComplete;

        public event EventHandler DataLoadComplete;

        #endregion

        public string GetMoveEditObject()
        {
            // Returns the ID of the object under a running move or edit, or an empty string when
            // no operation runs or no work layer is active.
            if (WorkLayers[Level] == null || axRasterMap.MapOperation == null) return string.Empty;
            return axRasterMap.MapOperation.MapObject.ID.ToString();
        }

        public void CancelMoveEdit()
        {
            // Stops a running move or edit; does nothing when no operation runs.
            if (axRasterMap.MapOperation != null)
            {
                axRasterMap.StopOperation();
            }
        }

        public void UpdateMoveEdit()
        {

        }

        public void InitTable()
        {
            
        }

        public void DataLoad()
        {
            // Only raises DataLoadComplete; nothing is loaded here.
            if (DataLoadComplete != null)
            {
                DataLoadComplete(this, new EventArgs());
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

        public void SetMapObjectVisible(string anObjectID, bool visible)
        {
            // Hides or shows one object through its style. A running operation on that object is
            // stopped.
            if (!anObjectID.IsNullOrWhiteSpace())
            {
                var MapObject = axRasterMap.GetResterMapObject(int.Parse(anObjectID));
                if (MapObject != null)
                {
                    MapObject.Style.Visible = visible;
                    if (axRasterMap.MapOperation != null && axRasterMap.MapOperation.MapObject == MapObject)
                        {
                            axRasterMap.StopOperation();
                        }
                }
            }
        }
    }
}

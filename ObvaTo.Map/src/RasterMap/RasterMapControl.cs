/*
 * Shows a raster map image with vector layers on top, and lets the user scroll, zoom, pan and run
 * one move or edit operation at a time. The view is a center point (X, Y) plus FScale, which is
 * map units per device pixel; GetMapPoint and GetDevicePoint convert between map and control
 * coordinates using that pair. Painting has two stages: PaintImageBuffer draws the raster into
 * ImageBuffer, then PaintObjectBuffer copies it into ObjectBuffer, draws the layers, operation and
 * temporary objects, and pushes the result to the window. BeginUpdate/EndUpdate suppress painting
 * while several view changes are applied. OpenMap must run before most members, because they read
 * MapImage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Drawing = System.Drawing;
using WinForms = System.Windows.Forms;
using SizeF = System.Drawing.SizeF;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Img = ObvaTo.Data.SpDef;
using ObvaTo;
using ObvaTo.Data;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using DevExpress.XtraMap;

namespace ObvaTo.Map.RasterMap
{
    public partial class RasterMapControl : Forms.VspUserControl
    {
        /// <summary>
        /// Bounds that the Scale setter clamps to; 0.01 is heavily zoomed in (100 device pixels per
        /// map unit), 500 is heavily zoomed out.
        /// </summary>
        public const float MinScale = 0.01F;
        public const float MaxScale = 500F;

        /// <summary>
        /// Shared buffered graphics context from which both buffers below are allocated; they are
        /// reallocated in OnResize.
        /// </summary>
        private BufferedGraphicsContext context;
        /// <summary>
        /// Raster background only, sized to the whole control; it is redrawn only by
        /// PaintImageBuffer.
        /// </summary>
        private BufferedGraphics ImageBuffer;
        /// <summary>
        /// Final frame (background copy plus objects), sized to ClientSizeEx; OnPaint and
        /// PaintObjectBuffer render it to the screen.
        /// </summary>
        private BufferedGraphics ObjectBuffer;
        /// <summary>
        /// Holds the MemoryStream the bitmap was loaded from, so CloseMap can dispose it together
        /// with the image.
        /// </summary>
        private IDisposable Stream;
        private RasterMapImage MapImage;
        /// <summary>
        /// Map units per device pixel; larger values show more of the map.
        /// </summary>
        private float FScale;//Масштаб карты
        /// <summary>
        /// X and Y form the map point drawn at the center of ClientSizeEx.
        /// </summary>
        private float X;//Координата X карты в местных координатах
        private float Y;//Координата Y карты в местных координатах
        /// <summary>
        /// While true, PaintImageBuffer and PaintObjectBuffer return at once and
        /// UpdateMapRectangleEx skips unless forced.
        /// </summary>
        private bool Updating;//Режим запрета отрисовки

        /// <summary>
        /// The single active operation; while it is non-null, mouse and key input is routed to it
        /// and new Move/Edit requests are ignored.
        /// </summary>
        public RasterMapOperation MapOperation;//Выполняемая операция с картой

        //Позиция мыши на карте
        private PointF StartMousePoint;

        //Начальные координаты центра при прокруте мышью
        private PointF StartCenter;

        //Режим карты
        private MapMode FMapMode;

        //Шаг моргания выделенных объектов
        public bool Blink = true;

        /// <summary>
        /// The database record of the open map; its Id filters which layer records belong to this
        /// control.
        /// </summary>
        public Img.DbRasterMapImage itemRasterMapImage { get; private set; }

        /// <summary>
        /// Layers are painted in descending Position order, so a layer with Position 0 is drawn
        /// last and appears on top.
        /// </summary>
        public List<RasterMapLayer> Layers = new List<RasterMapLayer>();

        public List<RasterMapObject> SelectedObjects = new List<RasterMapObject>();

        /// <summary>
        /// Cleared by OnItemRemoved when the layer it points to is removed from the data source.
        /// </summary>
        public RasterMapLayer LayerActive;

        public HashSet<int> FilterMapObject = new HashSet<int>();

        public bool UseFilterMapObject = false;

        public bool UseMapObjectView = false;

        /// <summary>
        /// Extra objects painted after all layers and the active operation's temporary graphics.
        /// </summary>
        public List<RasterMapObject> TempMapObjects = new List<RasterMapObject>();

        UnitOfWork session;


        /// <summary>
        /// Scale must start at 1, because the buffers allocated below and the first paint already
        /// depend on it.
        /// </summary>
        public RasterMapControl(UnitOfWork Session)
        {
            FScale = 1;

            // Пользовательская отрисовка, запрет прорисовки фона, двойная буферизация
            SetStyle(WinForms.ControlStyles.UserPaint | WinForms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(WinForms.ControlStyles.OptimizedDoubleBuffer, true);

            // Инициализация контекста "рисующего" экземпляра
            context = BufferedGraphicsManager.Current;

            InitializeComponent();

            // Pins the scroll bars to the bottom and right edges of the actual client area,
            // replacing the designer coordinates; each bar stops short of the other bar's
            // thickness.
            hScrollBar1.Location = new Point(0, ClientSize.Height - hScrollBar1.Height);
            hScrollBar1.Width = ClientSize.Width - vScrollBar1.Width;

            vScrollBar1.Location = new Point(ClientSize.Width - vScrollBar1.Width, 0);
            vScrollBar1.Height = ClientSize.Height - hScrollBar1.Height;

            // Keeps the control at least large enough to show both scroll bars: the bar thickness,
            // plus half the border difference between Size and ClientSize, plus one pixel.
            MinimumSize = new Size(vScrollBar1.Width + (Size.Width - ClientSize.Width) / 2 + 1, hScrollBar1.Height + (Size.Height - ClientSize.Height) / 2 + 1);

            //Создание буфера
            context.MaximumBuffer = new Size(Width, Height);
            //Буфер изображения карты
            ImageBuffer = context.Allocate(this.CreateGraphics(), new Rectangle(0, 0, Width, Height));
            //Буфер объектов карты
            ObjectBuffer = context.Allocate(this.CreateGraphics(), new Rectangle(0, 0, (int)ClientSizeEx.Width, (int)ClientSizeEx.Height));
            //Отрисовка буфера
            PaintImageBuffer();

            // No map is open yet, so the PaintImageBuffer call above only clears the background
            // and copies it to the screen.
            session = Session;
        }

        /// <summary>
        /// Открытие карты
        /// </summary>
        /// <param name="itemRasterMapImage"></param>
        public void OpenMap(Img.DbRasterMapImage itemRasterMapImage)
        {
            // Stored first because LoadLayers below queries layers by this record's Id.
            this.itemRasterMapImage = itemRasterMapImage;

            byte[] data = null;
            // The cache key is "<Id>_<Name>", checked against the record's Hash; when the lookup
            // returns null, the bytes are read from the database by FileId and written back to the
            // cache under the same key.
            data = RasterMapImageFile.LoadData(itemRasterMapImage.Id.ToString() + "_" + itemRasterMapImage.Name, itemRasterMapImage.Hash);
            if (data == null)
            {
                data = RasterMapImageFile.LoadDataFromBase(itemRasterMapImage.FileId.Id);
                RasterMapImageFile.SaveData(itemRasterMapImage.Id.ToString() + "_" + itemRasterMapImage.Name, data);
            }
            // The stream stays open in the Stream field for the lifetime of MapImage and is
            // released in CloseMap.
            MemoryStream ms = new MemoryStream(data);
            Stream = ms;
            MapImage = new RasterMapImage(new Bitmap(ImageHelper.LoadFromStream(ms)));

            //Загрузка слоёв
            LoadLayers();

            //Обновление размера карты
            UpdateMapRectangleEx(true);

            //Принудительный сбор мусора
            for (int n = 0; n < 3; n++)
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }

            // The view opens centered on the middle of the image at the current scale.
            X = MapImage.Width / 2F;
            Y = MapImage.Height / 2F;

            //Нарисовать карту
            PaintImageBuffer();
        }

        /// <summary>
        /// Перевод преобразования из координат формы в координаты карты
        /// </summary>
        /// <param name="DevicePoint">Точка на юзерконтроле</param>
        /// <returns>точка в местных координатах</returns>
        public PointF GetMapPoint(PointF DevicePoint)
        {
            // The conversions need an open map and throw otherwise.
            if (MapImage == null)
                throw new Exception("Карта не загружена");

            // The offset from the view center in pixels is multiplied by FScale. Example:
            // ClientSizeEx 400x300, center (1000, 800), FScale 2; device (0, 0) gives x = 1000 -
            // 200*2 = 600 and y = 800 - 150*2 = 500.
            float x = X - (ClientSizeEx.Width / 2 - DevicePoint.X) * FScale;
            float y = Y - (ClientSizeEx.Height / 2 - DevicePoint.Y) * FScale;
            return new PointF(x, y);
        }

        /// <summary>
        /// Перевод преобразования местные координаты в координаты юзерконтрола
        /// </summary>
        /// <param name="MapPoint">Точка на карте</param>
        /// <returns>Точка на юзер контроле</returns>
        public PointF GetDevicePoint(PointF MapPoint)
        {
            if (MapImage == null)
                throw new Exception("Карта не загружена");

            // Exact inverse of GetMapPoint. With the same numbers, map (600, 500) gives x = (600 -
            // 1000 + 200*2)/2 = 0 and y = (500 - 800 + 150*2)/2 = 0.
            float x = (MapPoint.X - X + ClientSizeEx.Width / 2 * FScale) / FScale;
            float y = (MapPoint.Y - Y + ClientSizeEx.Height / 2 * FScale) / FScale;
            return new PointF(x, y);
        }

        /// <summary>
        /// Перевод преобразования Rect из координат формы в координаты карты
        /// </summary>
        /// <param name="Rect">Прямоугольник на юзерконтроле</param>
        /// <returns></returns>
        public RectangleF GetMapRectangle(RectangleF Rect)
        {
            // Only the location is shifted by the view center; the size is just multiplied by
            // FScale, because the transform has no rotation or axis flip.
            PointF Loc = GetMapPoint(Rect.Location);
            float Width = Rect.Width * FScale;
            float Height = Rect.Height * FScale;
            return new RectangleF(Loc, new SizeF(Width, Height));
        }
        /// <summary>
        /// Перевод преобразования Rect из координаты на карте в координаты экрана
        /// </summary>
        /// <param name="Rect">Прямоугольник на карте</param>
        /// <returns></returns>
        public RectangleF GetDeviceRectangle(RectangleF Rect)
        {
            // Width and height are divided by FScale, mirroring GetMapRectangle.
            PointF Loc = GetDevicePoint(Rect.Location);
            float Width = Rect.Width / FScale;
            float Height = Rect.Height / FScale;
            return new RectangleF(Loc, new SizeF(Width, Height));
        }

        /// <summary>
        /// Создание объекта карты
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T NewMapObject<T>(UnitOfWork Session) where T : RasterMapObject, new()
        {
            // Wires the new object to this control, the given session and a fresh style that
            // points back to the object; it is not added to any layer here.
            T Res = new T();
            Res.MapControl = this;
            Res.session = Session;
            Res.Style = new RasterMapStyle();
            Res.Style.MapObject = Res;

            return Res;
        }

        /// <summary>
        /// Maps the enum value to the matching object class through the generic overload; any other
        /// value throws.
        /// </summary>
        public RasterMapObject NewMapObject(RasterMapObjectTypeEnum MapObjectType, UnitOfWork Session)
        {
            RasterMapObject Result;
            switch (MapObjectType)
            {
                case RasterMapObjectTypeEnum.Elipse:
                    Result = NewMapObject<RasterMapElipse>(Session);
                    break;
                case RasterMapObjectTypeEnum.Rectangle:
                    Result = NewMapObject<RasterMapRectangle>(Session);
                    break;
                case RasterMapObjectTypeEnum.Polygon:
                    Result = NewMapObject <RasterMapPolygon>(Session);
                    break;
                case RasterMapObjectTypeEnum.Symbol:
                    Result = NewMapObject<RasterMapSymbol>(Session);
                    break;

                default:
                    throw new Exception("Неизвестный тип объекта");
            }
            return Result;
        }

        /// <summary>
        /// Закрытие карты
        /// </summary>
        public void CloseMap()
        {
            // Requires an open map, because MapImage and Stream are dereferenced without checks.
            MapImage.Dispose();
            MapImage = null;
            Stream.Dispose();
            Stream = null;

            // Each layer is disposed before the list is emptied.
            for (int i = 0; i < Layers.Count; i++)
                Layers[i].Dispose();
            Layers.Clear();
            if (MapOperation != null)
                MapOperation.Dispose();

            GC.Collect();

            // With MapImage now null, this only clears the background and redraws the empty object
            // buffer.
            PaintImageBuffer();
        }
        
        /// <summary>
        /// Добавление слоя
        /// </summary>
        /// <param name="Name">Имя слоя</param>
        public int AddLayer(string Name)
        {
            // The new layer gets Position = current maximum + 1 (0 for the first layer). Because
            // painting runs in descending Position, it is drawn first, beneath the existing
            // layers.
            RasterMapLayer Layer = new RasterMapLayer(session);
            Layer.MapControl = this;
            Layer.Name = Name;
            if (Layers.Count == 0)
                Layer.Position = 0;
            else
                Layer.Position = Layers.Max(it => it.Position) + 1;
            // The record is saved through AddBase before its objects are loaded and before the
            // layer is added to Layers.
            RasterMapLayer.AddBase(Layer, session);

            Layer.LoadObjects();

            Layers.Add(Layer);

            // Returns the layer's ID after it has been saved.
            return Layer.ID;
        }

        /// <summary>
        /// Удаление слоя
        /// </summary>
        /// <param name="MapLayer"></param>
        public void RemoveLayer(RasterMapLayer MapLayer)
        {
            // Removes the layer from the in-memory list only if it is present, then always deletes
            // and commits its database record in this control's session.
            if (Layers.Contains(MapLayer))
                Layers.Remove(MapLayer);
            session.Delete(MapLayer.itemRasterMapLayer);
            session.CommitChanges();
        }

        private void LoadLayers()
        {
            // Reads all layer records of the open map, sorted by Position, and loads them in that
            // order.
            ObvaTo.Data.SpDef.DbRasterMapLayer[] rml = session.Query<ObvaTo.Data.SpDef.DbRasterMapLayer>().Where(c => c.RasterMapImageId.Id == itemRasterMapImage.Id).OrderBy(it => it.Position).ToArray();
            for (int i = 0; i < rml.Length; i++)
                LoadLayer(rml[i]);
        }

        /// <summary>
        /// Matches an existing layer by reference to its record. A match is only refreshed from the
        /// row and keeps its loaded objects; a record with no match becomes a new layer with its
        /// objects loaded and is appended to Layers.
        /// </summary>
        internal void LoadLayer(Img.DbRasterMapLayer itemRasterMapLayer)
        {
            RasterMapLayer Layer = Layers.FirstOrDefault(it => it.itemRasterMapLayer == itemRasterMapLayer);
            if (Layer != null)
                Layer.FromRow(itemRasterMapLayer);
            else
            {
                Layer = new RasterMapLayer(session);
                Layer.MapControl = this;
                Layer.FromRow(itemRasterMapLayer);
                Layer.LoadObjects();
                Layers.Add(Layer);
            }

        }

        public void MoveMapObject(RasterMapObject MapObject)
        {
            // Starts only when a map is open, no other operation is running and an object is
            // given; otherwise the call does nothing.
            if (MapOpened && MapOperation == null && MapObject != null)
            {
                MapOperation = new RasterMapOperationMove(this, MapObject, session);
                // The Complete handler clears MapOperation, which lets the next Move or Edit
                // request start.
                MapOperation.Complete += MapOperation_Complete;
                MapOperation.Start();
            }
        }

        public void EditMapObject(RasterMapObject MapObject)
        {
            if (MapOpened && MapOperation == null && MapObject != null)
            {
                MapOperation = new RasterMapOperationEdit(this, MapObject, session);
                MapOperation.Complete += MapOperation_Complete;
                MapOperation.Start();
            }
        }

        public void StopOperation()
        {
            // Only disposes the operation; MapOperation becomes null again when the operation
            // raises Complete.
            if(MapOperation != null)
                MapOperation.Dispose();
        }

        private void MapOperation_Complete(object sender, EventArgs e)
        {
            MapOperation = null;
        }

        /// <summary>
        /// Масштаб карты
        /// </summary>
        [DefaultValue(1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Scale
        {
            get
            {
                return FScale;
            }
            set
            {
                // Writes are ignored in design mode and when no map is open. Otherwise the value
                // is clamped to [MinScale, MaxScale] and the view is repainted, including the
                // scroll bars.
                if (!DesignMode)
                    if (MapOpened)
                    {
                        if (value < MinScale)
                            FScale = MinScale;
                        else if (value > MaxScale)
                            FScale = MaxScale;
                        else
                            FScale = value;

                        MapNavigate();
                    }
            }
        }

        /// <summary>
        /// Центр карты 
        /// </summary>
        public PointF MapCenter
        {
            get
            {
                return new PointF(X, Y);
            }
            set
            {
                // Unlike Scale, the center may be set without an open map; the value is not
                // clamped to the map bounds.
                if (!DesignMode)
                {
                    X = value.X;
                    Y = value.Y;
                    MapNavigate();
                }
            }
        }

        /// <summary>
        /// Окрыта ли карта
        /// </summary>
        public bool MapOpened { get { return MapImage != null; } }

        /// <summary>
        /// Короткий вариант границ карты
        /// </summary>
        public RectangleF MapRectangle
        {
            get
            {
                // Image bounds in map units, with the origin at the image's top-left pixel;
                // reading it needs an open map.
                return RectangleF.FromLTRB(0, 0, MapImage.Width, MapImage.Height);
            }
        }

        /// <summary>
        /// Image bounds grown to include every object rectangle on every layer; it is recomputed by
        /// UpdateMapRectangleEx and drives the scroll bar ranges.
        /// </summary>
        public RectangleF MapRectangleEx{ get; private set; } = new RectangleF();

        /// <summary>
        /// Клиентская область элемента без полос прокрутки
        /// </summary>
        public RectangleF ClientRectangleEx
        {
            get
            {
                // The client rectangle minus the vertical scroll bar width and the horizontal
                // scroll bar height, i.e. the area the map is drawn into.
                return new RectangleF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - vScrollBar1.Width, ClientRectangle.Height - hScrollBar1.Height);
            }
        }

        /// <summary>
        /// Клиентская область элемента без полос прокрутки
        /// </summary>
        public SizeF ClientSizeEx
        {
            get
            {
                return new SizeF(ClientSize.Width - vScrollBar1.Width, ClientSize.Height - hScrollBar1.Height);
            }
        }

        /// <summary>
        /// Режим карты.
        /// </summary>
        public MapMode MapMode
        {
            get { return FMapMode; }
            set
            {
                FMapMode = value;                
            }
        }

        /// <summary>
        /// Урорядоченные слои
        /// </summary>
        public RasterMapLayer[] LayersOrder { get { return Layers.OrderBy(it => it.Position).ToArray(); } }

        /// <summary>
        /// Событие изменения размера карты
        /// </summary>
        public event EventHandler MapNavigateEvent;

        //Выбор прокручиваемой области по горизонтали
        private void hScrollBar1_Scroll(object sender, WinForms.ScrollEventArgs e)
        {
            if (MapOpened)
            {
                // A scroll bar Value can only reach Maximum + 1 - Minimum - LargeChange, so this
                // turns the new value into a fraction from 0 to 1. A zero span gives NaN or
                // Infinity and is skipped below.
                float Pr = (float)e.NewValue / (hScrollBar1.Maximum + 1 - hScrollBar1.Minimum - hScrollBar1.LargeChange);
                if (!float.IsNaN(Pr) && !float.IsInfinity(Pr))
                {
                    // The center can travel from half a view width inside the left edge of
                    // MapRectangleEx to half a view width inside the right edge. Example: span
                    // 750, NewValue 375 gives Pr 0.5, so X lands midway between Min and Max.
                    float Min = MapRectangleEx.Left + ClientSizeEx.Width / 2 * Scale;
                    float Max = MapRectangleEx.Right - ClientSizeEx.Width / 2 * Scale;
                    X = (Max - Min) * Pr + Min;
                    // Passes false so the bar being dragged is not repositioned by SetScrollBar
                    // while the user moves it.
                    MapNavigate( false);
                }
            }
        }
        //Выбор прокручиваемой области по вертикали
        private void vScrollBar1_Scroll(object sender, WinForms.ScrollEventArgs e)
        {
            if (MapOpened)
            {
                // The same mapping as the horizontal bar, applied along Y with the top and bottom
                // edges of MapRectangleEx.
                float Pr = (float)e.NewValue / (vScrollBar1.Maximum + 1 - vScrollBar1.Minimum - vScrollBar1.LargeChange);
                if (!float.IsNaN(Pr) && !float.IsInfinity(Pr))
                {
                    float Min = MapRectangleEx.Top + ClientSizeEx.Height / 2 * Scale;
                    float Max = MapRectangleEx.Bottom - ClientSizeEx.Height / 2 * Scale;
                    Y = (Max - Min) * Pr + Min;
                    MapNavigate( false);
                }
            }
        }

        //Изменение позиции полос прокрутки
        private void SetScrollBar()
        {
            try
            {
                if (MapOpened)
                {
                    // The fraction of the extended map that is visible. Example: ClientSizeEx
                    // width 400, MapRectangleEx width 2000, FScale 2 gives 400 / 1000 = 0.4, so
                    // LargeChange = ceil(1001 * 0.4) = 401 and the usable span is 600.
                    float Pr = ClientSizeEx.Width / (MapRectangleEx.Width / FScale);
                    hScrollBar1.LargeChange = (int)Math.Ceiling((hScrollBar1.Maximum + 1 - hScrollBar1.Minimum) * Pr);
                    float Min = MapRectangleEx.Left + ClientSizeEx.Width / 2 * Scale;
                    float Max = MapRectangleEx.Right - ClientSizeEx.Width / 2 * Scale;
                    // The position of the center between its limits. NaN arises only when X equals
                    // both limits and is left alone. A view wider than the map can push Pr below 0
                    // or above 1, and those cases are clamped to the ends of the bar.
                    Pr = (X - Min) / (Max - Min);
                    if (!float.IsNaN(Pr))
                    {
                        if (Pr < 0)
                            hScrollBar1.Value = hScrollBar1.Minimum;
                        else if (Pr > 1)
                            hScrollBar1.Value = hScrollBar1.Maximum + 1 - hScrollBar1.Minimum - hScrollBar1.LargeChange;
                        else
                            hScrollBar1.Value = (int)((hScrollBar1.Maximum + 1 - hScrollBar1.Minimum - hScrollBar1.LargeChange) * Pr);
                    }
                    // The same calculation for the vertical bar, using heights and Y.
                    Pr = ClientSizeEx.Height / (MapRectangleEx.Height / FScale);
                    vScrollBar1.LargeChange = (int)Math.Ceiling((vScrollBar1.Maximum + 1 - vScrollBar1.Minimum) * Pr);
                    Min = MapRectangleEx.Top + ClientSizeEx.Height / 2 * Scale;
                    Max = MapRectangleEx.Bottom - ClientSizeEx.Height / 2 * Scale;
                    Pr = (Y - Min) / (Max - Min);
                    if (!float.IsNaN(Pr))
                    {
                        if (Pr < 0)
                            vScrollBar1.Value = vScrollBar1.Minimum;
                        else if (Pr > 1)
                            vScrollBar1.Value = vScrollBar1.Maximum + 1 - vScrollBar1.Minimum - vScrollBar1.LargeChange;
                        else
                            vScrollBar1.Value = (int)((vScrollBar1.Maximum + 1 - vScrollBar1.Minimum - vScrollBar1.LargeChange) * Pr);
                    }
                }
            }
            catch (DivideByZeroException) 
            {
            }
        }

        /// <summary>
        /// Перерисовка карты
        /// </summary>
        /// <param name="ScrollBar">Перерисовать полосы прокрутки</param>
        public void MapNavigate( bool ScrollBar = true)
        {
            // Repaints the full background and objects before the scroll bars and listeners are
            // updated.
            PaintImageBuffer();
            if (ScrollBar)
                SetScrollBar();

            //Событие смены размера
            if (MapNavigateEvent != null)
                MapNavigateEvent(this, new EventArgs());
        }

        //Курсор мыши нажат
        protected override void OnMouseDown(WinForms.MouseEventArgs e)
        {
            if (MapOpened)
            {
                // An active operation sees the press first; a middle press also records the start
                // of a pan.
                if (MapOperation != null)
                    MapOperation.OnMouseDown(e);

                if (e.Button == WinForms.MouseButtons.Middle)
                {
                    // Panning in OnMouseMove is computed from these two values, not step by step,
                    // so rounding does not build up during a drag.
                    StartMousePoint = e.Location;
                    StartCenter = new PointF(X, Y);
                }
                base.OnMouseDown(e);
            }
        }
        //Курсор мыши отжат
        protected override void OnMouseUp(WinForms.MouseEventArgs e)
        {
            if (MapOpened)
            {

                // An active operation takes the release; otherwise base handlers get it, except
                // for the middle button, which is used only for panning.
                if (MapOperation != null)
                    MapOperation.OnMouseUp(e);
                else if (e.Button != WinForms.MouseButtons.Middle)
                    base.OnMouseUp(e);

                // Restores the cursor that OnMouseMove switched to the closed hand during a
                // middle-button drag.
                if (e.Button == WinForms.MouseButtons.Middle)
                    Cursor = WinForms.Cursors.Default;

            }
        }

        protected override void OnMouseMove(WinForms.MouseEventArgs e)
        {
            if (MapOpened)
            {
                // Moves go to the active operation; without one they reach base handlers, except
                // while the middle button is held.
                if (MapOperation != null)
                    MapOperation.OnMouseMove(e);
                else if (e.Button != WinForms.MouseButtons.Middle)
                    base.OnMouseMove(e);

                if (e.Button == WinForms.MouseButtons.Middle)
                {
                    if (Cursor != RasterMapCursors.HAND_CLOSED)
                        Cursor = RasterMapCursors.HAND_CLOSED;
                    PointF Pt = GetMapPoint(e.Location);
                    // The new center is the starting center minus the mouse offset in map units,
                    // so the map follows the cursor. Example: dragging 10 pixels right at FScale 2
                    // moves X 20 units left.
                    X = StartCenter.X + (StartMousePoint.X - e.X) * FScale;
                    Y = StartCenter.Y + (StartMousePoint.Y - e.Y) * FScale;
                    MapNavigate(true);
                }
            }
        }

        //Двойной щелчок мыши
        protected override void OnMouseDoubleClick(WinForms.MouseEventArgs e)
        {
            if (MapOpened)
            {
                // Double clicks go either to the active operation or to base handlers, never to
                // both.
                if (MapOperation != null)
                    MapOperation.OnMouseDoubleClick(e);
                else
                    base.OnMouseDoubleClick(e);
            }
        }

        //Вращение колесиком
        protected override void OnMouseWheel(WinForms.MouseEventArgs e)
        {
            if (MapOpened)
            {
                // Wheel down (negative Delta) multiplies Scale by 1.3, which shows more map per
                // pixel (zoom out); wheel up divides it by 1.3. The setter clamps the value and
                // repaints.
                if (e.Delta < 0)
                    Scale = Scale * 1.3F;
                else
                    Scale = Scale / 1.3F;

                MapNavigate( true);
                base.OnMouseWheel(e);
            }
        }

        //Перехват
        protected override void OnPreviewKeyDown(WinForms.PreviewKeyDownEventArgs e)
        {
            if (MapOpened)
            {
                // While an operation runs, it receives preview key events instead of base
                // handlers.
                if (MapOperation != null)
                    MapOperation.OnPreviewKeyDown(e);
                else
                    base.OnPreviewKeyDown(e);
            }
        }
        //Клавиша нажата
        protected override void OnKeyDown(WinForms.KeyEventArgs e)
        {
            if (MapOpened)
            {
                // Unlike the mouse handlers, base key handlers always run, even when an operation
                // also received the key.
                if (MapOperation != null)
                    MapOperation.OnKeyDown(e);
            }
            base.OnKeyDown(e);
        }
        //Клавиша отжата
        protected override void OnKeyUp(WinForms.KeyEventArgs e)
        {
            if (MapOpened)
            {
                if (MapOperation != null)
                    MapOperation.OnKeyUp(e);
            }
            base.OnKeyUp(e);
        }
        //Отрисовка юзерконтрола
        protected override void OnPaint(WinForms.PaintEventArgs e)
        {
            // Only the finished object buffer is copied to the screen; painting is done ahead of
            // time in PaintObjectBuffer.
            if (!DesignMode)
            {
                ObjectBuffer.Render(e.Graphics);
            }
            else
            {
                base.OnPaint(e);
            }
        }

        //Перезагрузка буфера при изменении размера
        protected override void OnResize(EventArgs e)
        {
            // BufferedGraphics have a fixed size, so both buffers are reallocated at the new
            // dimensions. The context maximum is raised first so it can hold buffers of that size.
            context.MaximumBuffer = new Size(Width, Height);
            if (ImageBuffer != null)
            {
                ImageBuffer.Dispose();
                ImageBuffer = null;
            }
            ImageBuffer = context.Allocate(CreateGraphics(), new Rectangle(0, 0, Width, Height));

            if (ObjectBuffer != null)
            {
                ObjectBuffer.Dispose();
                ObjectBuffer = null;
            }
            // The object buffer matches the client area without scroll bars, the same area PaintIm
            // and the layers draw into.
            ObjectBuffer = context.Allocate(CreateGraphics(), new Rectangle(0, 0, (int)ClientSizeEx.Width, (int)ClientSizeEx.Height));

            // Refills the new buffers and recomputes the scroll bars for the new view size.
            MapNavigate(true);

            base.OnResize(e);
        }

        /// <summary>
        /// Окончание режима обновления карты
        /// </summary>
        /// <param name="Full">Перерисовать картографический фон</param>
        public void EndUpdate(bool Full = false)
        {
            // The flag must be cleared before the calls below, because they return early while it
            // is set. UpdateMapRectangleEx reads MapImage, so an open map is needed here.
            Updating = false;
            UpdateMapRectangleEx();
            // By default only objects are redrawn over the existing background; pass true after
            // the center or scale has changed, so the raster is drawn again as well.
            if (!Full)
                //ВАРИАНТ ОБНОВЛЕНИЯ БЕЗ ОБНОВЛЕНИЯ ФОНА
                PaintObjectBuffer();
            else
                PaintImageBuffer();
        }

        /// <summary>
        /// Режим обновленияя карты
        /// </summary>
        public void BeginUpdate()
        {
            Updating = true;
        }
        

        /// <summary>
        /// Перерисовка картографического фона
        /// </summary>
        public void PaintImageBuffer()
        {
            if (Updating)//Блокировка перерисовки при включенном режиме обновлений
                return;

            // The background color is painted first, so areas outside the image, or a closed map,
            // show a plain color.
            ImageBuffer.Graphics.Clear(BackColor);

            if(MapOpened)
                PaintIm();

            // The object buffer is built from ImageBuffer, so it must be refreshed after every
            // background change.
            PaintObjectBuffer();
        }

        private void PaintIm()
        {
            //Область отрисовки на карте
            RectangleF MapRect = GetMapRectangle(ClientRectangleEx);

            //Выделение из области отрисовки контекста экрана.
            Rectangle r = new Rectangle((int)MapRect.X, (int)MapRect.Y, (int)Math.Ceiling(MapRect.Width), (int)Math.Ceiling(MapRect.Height));
            // The visible map area is cut down to the image bounds; an empty result means the view
            // lies entirely outside the image.
            r.Intersect(new Rectangle(Point.Empty, new Size(MapImage.Width - 1, MapImage.Height - 1)));

            if (r.Width <= 0 || r.Height <= 0)
                return;

            // The clipped integer rectangle is converted back to device coordinates, so the raster
            // lands exactly where the clipped area appears on screen.
            RectangleF Rect = r;
            RectangleF DevRect = GetDeviceRectangle(Rect);

            // фрагмент изображения карты для вывода
            Bitmap imageToDisplay = null;

            try
            {

                // MapImage returns a bitmap for region r at the current scale; it is stretched
                // over DevRect. Any exception is drawn as text in the top-left corner of the
                // background.
                imageToDisplay = MapImage.GetRasterImage(r, Scale);

                ImageBuffer.Graphics.DrawImage(imageToDisplay, DevRect, 
                    new RectangleF(new Point(0, 0), imageToDisplay.Size), GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {
                ImageBuffer.Graphics.DrawString(ex.Message, Font, new SolidBrush(Color.Black), new Point(0, 0));
            }
            finally
            {
                //Освобождение памяти
                if (imageToDisplay != null)
                    imageToDisplay = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Перерисовка объектной графики
        /// </summary>
        public void PaintObjectBuffer()
        {
            if (Updating)//Блокировка перерисовки при включенном режиме обновлений
                return;

            //Переход к буферному контексту объектной графики
            ImageBuffer.Render(ObjectBuffer.Graphics);

            if (MapOpened)
            {
                ObjectBuffer.Graphics.SmoothingMode = Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Descending Position means the layer with the lowest Position is drawn last and
                // is visible on top.
                foreach (RasterMapLayer Layer in Layers.OrderByDescending(it => it.Position))
                    Layer.Paint(ObjectBuffer.Graphics);

                // The active operation's temporary graphics are drawn over all layers, and
                // TempMapObjects over those.
                if (MapOperation != null)
                    MapOperation.PaintTempObject(ObjectBuffer.Graphics);

                foreach (RasterMapObject Obj in TempMapObjects)
                    Obj.Paint(ObjectBuffer.Graphics);
            }
            // Pushes the frame straight to the window, so changes appear without waiting for a
            // WM_PAINT.
            if(!DesignMode)
                ObjectBuffer.Render(Drawing.Graphics.FromHwnd(Handle));
        }

        /// <summary>
        /// Updates are skipped during BeginUpdate unless Always is true.
        /// </summary>
        public void UpdateMapRectangleEx(bool Always = false)
        {
            //Если включен режим обновления, расширеный размер карты не обновлять
            if (Updating && !Always)
                return;

            //Установка размера карты как размер картинки
            float L = MapRectangle.Left;
            float R = MapRectangle.Right;
            float T = MapRectangle.Top;
            float B = MapRectangle.Bottom;

            //Проверка границ объектов
            for (int i = 0; i < Layers.Count; i++)
                for (int j = 0; j < Layers[i].RasterMapObjects.Count; j++)
                {
                    // Grows the image bounds to the union with each object's rectangle. Example:
                    // an object spanning x from -50 to 20 on a 1000-pixel-wide image gives L = -50
                    // and R = 1000.
                    RectangleF Rect = Layers[i].RasterMapObjects.Values[j].Rectangle;
                    if (Rect.Left < L)
                        L = Rect.Left;
                    if (Rect.Right > R)
                        R = Rect.Right;
                    if (Rect.Top < T)
                        T = Rect.Top;
                    if (Rect.Bottom > B)
                        B = Rect.Bottom;
                }

            //Установка
            RectangleF Res = RectangleF.FromLTRB(L, T, R, B);
            // The scroll bars are recomputed only when the extents actually change.
            if (!MapRectangleEx.Equals(Res))
            {
                MapRectangleEx = Res;
                SetScrollBar();
            }
        }

        //Мерцание
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Blinking stops in Edit mode; in any other mode each tick inverts Blink and repaints
            // objects without redrawing the raster.
            if (FMapMode == ObvaTo.Map.MapMode.Edit)
                return;
            Blink = !Blink;
            PaintObjectBuffer();
        }

        public void DrawInMapExtents()
        {
            // Fits the view to the image plus all objects.
            DrawInDrawInContourExtents(MapRectangleEx);
        }

        /// <summary>
        /// Отрисовка по заданным границам
        /// </summary>
        /// <param name="Rect">Границы на карте</param>
        public void DrawInDrawInContourExtents(RectangleF Rect)
        {
            // Painting is held off while the center and scale are set in turn, so only one
            // background repaint happens at EndUpdate(true). Scroll bars and MapNavigateEvent
            // still update during the calls.
            BeginUpdate();

            MapCenter = new PointF(Rect.X + Rect.Width / 2, Rect.Y + Rect.Height / 2);

            //Коэффициент масштабирования по горизонатли
            float Pr1 = Rect.Width / ClientSizeEx.Width;
            //Коэфициент масштабирования по вертикали
            float Pr2 = Rect.Height / ClientSizeEx.Height;
            //Проверка какую сторону нужно выбрать
            float Scale = Math.Max(Pr1, Pr2);

            // The setter clamps to MinScale and MaxScale and ignores the value when no map is
            // open.
            this.Scale = Scale;
            EndUpdate(true);

        }

        public RasterMapObject GetResterMapObject(int ID)
        {
            // The object record is read from the database, and its layer is looked up among the
            // loaded layers by ID.
            Img.DbRasterMapObject item = session.Query<Img.DbRasterMapObject>().Where(c => c.Id == ID).FirstOrDefault<Img.DbRasterMapObject>();
            if (item != null)
            {
                RasterMapLayer Layer = Layers.FirstOrDefault<RasterMapLayer>(it => it.ID == item.RasterMapLayerId.Id);
                if (Layer != null)
                {
                    // If the layer has not loaded the object yet, it is offered through the
                    // layer's OnItemAdded; the result is returned only if the object then exists
                    // in the layer's collection.
                    if (!Layer.RasterMapObjects.ContainsKey(ID))
                        Layer.OnItemAdded(session.Query<Img.DbRasterMapObject>(), item);
                    if (Layer.RasterMapObjects.ContainsKey(ID))
                        return Layer.RasterMapObjects[ID];
                }
            }
            // Returns null when the record, its layer or the loaded object is missing.
            return null;
        }
        
        public void OnItemAdded(Object sender, Object item)
        {
            // Reacts only to layer records (exact type match) that belong to the open map; other
            // items are ignored. Both new and updated records go through LoadLayer, which either
            // refreshes an existing layer or creates one.
            if (item.GetType() == typeof(ObvaTo.Data.SpDef.DbRasterMapLayer) && (item as ObvaTo.Data.SpDef.DbRasterMapLayer).RasterMapImageId.Id == itemRasterMapImage.Id)
                LoadLayer(item as ObvaTo.Data.SpDef.DbRasterMapLayer);
        }
        
        public void OnItemUpdated(Object sender, Object item)
        {
            if (item.GetType() == typeof(ObvaTo.Data.SpDef.DbRasterMapLayer) && (item as ObvaTo.Data.SpDef.DbRasterMapLayer).RasterMapImageId.Id == itemRasterMapImage.Id)
                LoadLayer(item as ObvaTo.Data.SpDef.DbRasterMapLayer);
        }
       
        public void OnItemRemoved(Object sender, Object item)
        {
            // Unlike LoadLayer, the layer is matched here by ID, not by record reference.
            if (item.GetType() == typeof(ObvaTo.Data.SpDef.DbRasterMapLayer) && (item as ObvaTo.Data.SpDef.DbRasterMapLayer).RasterMapImageId.Id == itemRasterMapImage.Id)
            {
                RasterMapLayer Layer = Layers.FirstOrDefault(it => it.ID == (item as ObvaTo.Data.SpDef.DbRasterMapLayer).Id);
                if (Layer != null)
                {
                    // The removed layer is disposed and dropped from Layers; if it was the active
                    // layer, LayerActive is cleared as well.
                    Layer.Dispose();
                    Layers.Remove(Layer);
                    if (LayerActive == Layer)
                        LayerActive = null;
                }
            }
        }

        public void OnCollectionChanged(Object sender, CollectionChangedEventArgs e)
        {
        }
    }
}

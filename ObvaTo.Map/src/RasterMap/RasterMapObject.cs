using System;
using System.Linq;
using System.Drawing;
using System.Xml.Linq;
using ObvaTo.Services.Clients;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using System.ComponentModel;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Базовый клас объекта карты
    /// </summary>
    public abstract class RasterMapObject
    {
        /// <summary>
        /// Пороговый раiус в котором срабатывает ХитТест
        /// </summary>
        public const float HitTestDist = 5;

        /// <summary>
        /// Событие при изменение объекта
        /// </summary>
        public event EventHandler Update;

        /// <summary>
        /// Свойство что в данный момент объект выделен
        /// </summary>
        public bool IsSelected
        {
            // True only while this exact instance is in the control's selection list; a clone made
            // for editing is a different instance and reads as not selected.
            get
            {
                if (MapControl.SelectedObjects.Contains(this)) 
                    return true;
                else 
                    return false;
            }
        }

        /// <summary>
        /// Место элемнта
        /// </summary>
        public virtual PointF Center { get; set; }

        /// <summary>
        /// Размеры элемента
        /// </summary>
        public abstract RectangleF Rectangle { get; }
         
        /// <summary>
        /// Тип данного элемента(Листать его перечисление)
        /// </summary>
        public abstract RasterMapObjectTypeEnum MapObjectType { get; }

        /// <summary>
        /// Свойство отображения
        /// </summary>
        public RasterMapStyle Style;

        /// <summary>
        /// Переменная Tag
        /// </summary>
        public object Tag;

        /// <summary>
        /// Номер элемента карты - уникальный локальный
        /// </summary>
        public int ID 
        {
            // An object never saved or loaded has no database record and reports 0, so two unsaved
            // objects share the same ID.
            get 
            {
                if (itemRasterMapObject != null)
                {
                    return itemRasterMapObject.Id;
                }
                return 0;
            }
        }

        //Ссылка на запись объекта в базе
        private DbRasterMapObject itemRasterMapObject;
        
        /// <summary>
        /// Элемент отоброжения текста
        /// </summary>
        public string FTextParam;
        /// <summary>
        /// Цвет элемента отоброжения текста
        /// </summary>
        public Color FTextColor;
        /// <summary>
        /// Размер элемента отоброжения текста
        /// </summary>
        public double FTextSize;


        /// <summary>
        /// Ссылка на элемент отображения карты
        /// </summary>
        public RasterMapControl MapControl;
        
        /// <summary>
        /// Ссылка на Слой отображения
        /// </summary>
        public RasterMapLayer MapLayer;

        /// <summary>
        /// Сессия для работы с базой
        /// </summary>
        public UnitOfWork session;

        /// <summary>
        /// конструктор
        /// </summary>
        public RasterMapObject()
        {
            // The field is never set before the constructor body runs, so every object opens its
            // own unit of work here; static AddBase/UpdateBase take the session to commit as a
            // parameter instead.
            if (session == null)
                session = VspClient.Default.CreateUnitOfWork(true);
        }

        #region Функции работы с базовым элементом
        /// <summary>
        /// Функция отвечает за отображения элемента карты
        /// </summary>
        /// <param name="g">"Карандаш" для рисования на карте</param>
        public abstract void Paint(Graphics g);

        //Признак первой загрузки из базы
        private bool FirstLoad = true;
        //Последние загруженные данные объекта
        private string oldData = "";

        /// <summary>
        /// Загрузка данных из базы для конкртного элемента
        /// </summary>
        public void FromRow (DbRasterMapObject itemRasterMapObject)
        {
            // The record is kept so that later FillRow and RemoveBase act on this same row.
            this.itemRasterMapObject = itemRasterMapObject;

            // With UseMapObjectView on, the style is taken from the database only on the first
            // load; later reloads keep whatever style is already shown.
            if (!MapControl.UseMapObjectView || FirstLoad)
            {
                // Only the editor shows the stored colours; other modes use the default style,
                // filled only for polygons and rectangles.
                if (MapControl.MapMode == MapMode.Edit)
                {
                    Style.BorderColor = Color.FromArgb(itemRasterMapObject.BorderColor);
                    Style.BorderColorBlink = Color.FromArgb(itemRasterMapObject.BorderColorBlink);
                    Style.FillColor = Color.FromArgb(itemRasterMapObject.FillColor);
                    Style.FillColorBlink = Color.FromArgb(itemRasterMapObject.FillColorBlink);
                    Style.Blink = itemRasterMapObject.Blink;
                    Style.Visible = itemRasterMapObject.Visible;
                }
                else
                {
                    bool fill = false;
                    if (MapObjectType == RasterMapObjectTypeEnum.Polygon || MapObjectType == RasterMapObjectTypeEnum.Rectangle)
                        fill = true;

                    RasterMapStyle style = RasterMapStyle.getDefaultSetting(fill);
                    Style.BorderColor = style.BorderColor;
                    Style.BorderColorBlink = style.BorderColorBlink;
                    Style.FillColor = style.FillColor;
                    Style.FillColorBlink = style.FillColorBlink;
                    Style.FillTranspent = style.FillTranspent;
                    Style.Blink = style.Blink;
                    Style.Visible = style.Visible;
                    Style.BorderWidth = style.BorderWidth;
                    Style.ScaleBorder = style.ScaleBorder;
                }
            }
            // In editor mode border width and scaling always follow the record, even after the
            // first load.
            if (MapControl.MapMode == MapMode.Edit)
            {
                Style.BorderWidth = itemRasterMapObject.BorderWidth;
                Style.ScaleBorder = itemRasterMapObject.ScaleBorder;
            }

            // Geometry is parsed again only when the stored XML text changes, so an Update event
            // fires only for a real data change and not for a style-only reload.
            if (oldData != itemRasterMapObject.Data)
            {
                // Throws if the stored text is not well-formed XML; oldData then stays unchanged
                // and the next load tries again.
                XElement Data = XElement.Parse(itemRasterMapObject.Data);
                LoadData(Data);

                oldData = itemRasterMapObject.Data;

                if (Update != null)
                {
                    Update(this, new EventArgs());
                }
            }
            FirstLoad = false;
        }

        /// <summary>
        /// Заполнение параметров для вставки в базу
        /// </summary>
        public void FillRow()
        {
            // Requires the object to already have a record and a layer; FillRow writes fields only
            // and leaves committing to the caller.
            itemRasterMapObject.RasterMapLayerId = MapLayer.itemRasterMapLayer;
            itemRasterMapObject.RasterMapObjectType = (int)MapObjectType;
            itemRasterMapObject.BorderColor = Style.BorderColor.ToArgb();
            itemRasterMapObject.BorderColorBlink = Style.BorderColorBlink.ToArgb();
            itemRasterMapObject.FillColor = Style.FillColor.ToArgb();
            itemRasterMapObject.FillColorBlink = Style.FillColorBlink.ToArgb();
            itemRasterMapObject.BorderWidth = Style.BorderWidth;
            itemRasterMapObject.ScaleBorder = Style.ScaleBorder;
            itemRasterMapObject.Blink = Style.Blink;
            itemRasterMapObject.Visible = Style.Visible;

            // The geometry is kept as an XML string under a "Data" root, the same form FromRow
            // parses back.
            XElement Data = new XElement("Data");
            SaveData(Data);
            itemRasterMapObject.Data = Data.ToString();
        }

        public static void AddBase(RasterMapObject item, UnitOfWork session)
        {
            // The new record belongs to the session passed in, which must be the one committed
            // just below.
            item.itemRasterMapObject = new DbRasterMapObject(session);
            item.FillRow();
            session.CommitChanges();
        }

        public static void AddBase(RasterMapObject[] items, UnitOfWork session)
        {
            // All records go into one session and are saved in a single commit.
            for (int i = 0; i < items.Length; i++)
            {
                items[i].itemRasterMapObject = new DbRasterMapObject(session);
                items[i].FillRow();
            }
            session.CommitChanges();
        }

        public static void UpdateBase(RasterMapObject item, UnitOfWork session)
        {
            item.FillRow();
            session.CommitChanges();
        }

        public static void RemoveBase(RasterMapObject item, UnitOfWork session)
        {
            session.Delete(item.itemRasterMapObject);
            session.CommitChanges();
        }

        public static void RemoveBase(RasterMapObject[] item, UnitOfWork session)
        {
            // All records are deleted in one call and committed together.
            session.Delete(item.Select(it => it.itemRasterMapObject).ToArray());
            session.CommitChanges();
        }
        #endregion

        #region Реактирование элемента карты
        /// <summary>
        /// Определяем места где на карте
        /// находится точк или вершина
        /// </summary>
        public abstract HitTestData HitTest(PointF P);

        /// <summary>
        /// Вставка вершины на карте
        /// </summary>
        public virtual void InsertVertex(int Index, PointF P) { MapControl.PaintObjectBuffer(); }

        /// <summary>
        /// Удаление вершины на карте
        /// </summary>
        public virtual bool RemoveVertex(int Index) { MapControl.PaintObjectBuffer(); return false; }

        /// <summary>
        /// Пермещение вершины на карте
        /// </summary>
        public virtual void MoveToVertex(int Index, PointF P) { MapControl.PaintObjectBuffer(); }

        /// <summary>
        /// Пермещение линии на карте
        /// </summary>
        public virtual void MoveToLine(int Index, PointF P) { MapControl.PaintObjectBuffer(); }

        /// <summary>
        /// Опредиление на карте находится ли криусор у элемента
        /// </summary>
        public virtual bool PointInObject(PointF P) { return Rectangle.Contains(P); }
        #endregion

        #region Функции вершин
        /// <summary>
        /// Функция обработки вершин
        /// </summary>
        public abstract PointF GetVertex(int Index);

        /// <summary>
        /// Количество вершин
        /// </summary>
        public abstract int VertexCount { get; }

        /// <summary>
        /// Перемещение объекта на карте (поменять местоположение)
        /// </summary>
        /// <param name="P">Место куда надо переместить</param>
        public virtual void MoveTo(PointF P) 
        {
            // Derived classes define what setting Center does; the polygon shifts every point by
            // the same offset.
            this.Center = P;
            MapControl.PaintObjectBuffer();
        }

        /// <summary>
        /// Копирование объекта карты
        /// </summary>
        public abstract RasterMapObject Clone();
         #endregion 

        #region XML - В ХМЛ функции
        /// <summary>
        /// Загрузка данных из входного параметра - ХМЛ= Xml
        /// </summary>
        public abstract void LoadData(XElement Data);

        /// <summary>
        /// Перегрузка данных в XML
        /// </summary>
        public abstract void SaveData(XElement Data);

        /// <summary>
        /// Сериализация объекта в XML
        /// </summary>
        public override string ToString()
        {
            // The full type name is stored so Parse can recreate the same subclass by reflection.
            XElement Element = new XElement("RasteMapObject");
            Element.Add(new XAttribute("Type", this.GetType().FullName));

            XElement ElementData = new XElement("Data");
            this.SaveData(ElementData);
            

            Element.Add(ElementData);
            Element.Add(XElement.Parse(Style.ToString()));
            
            return Element.ToString();
        }

        /// <summary>
        /// Разбитие на парсер - данных для загрузки из XML
        /// </summary>
        public static RasterMapObject Parse(string text)
        {
            XElement Element = XElement.Parse(text);
            
            // Type.GetType must resolve the stored name; if it cannot, CreateInstance gets null
            // and throws.
            RasterMapObject Item = (RasterMapObject)Activator.CreateInstance(Type.GetType(Element.Attribute("Type").Value));
            Item.LoadData(Element.Element("Data"));
            // The style element is looked up by the name "RasterMapStyle", so Style.ToString must
            // produce a root with that name.
            Item.Style = RasterMapStyle.Parse(Element.Element("RasterMapStyle").ToString());
            
            return Item;
        }
        #endregion

        /// <summary>
        /// Удаление что завершиться удалением с базы
        /// </summary>
        public void Remove()
        {
            // Removal goes by ID, so an unsaved object (ID 0) is looked up as ID 0.
            MapLayer.RemoveMapObject(this.ID);
        }
    }
}

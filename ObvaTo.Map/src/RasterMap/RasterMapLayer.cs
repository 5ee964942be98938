/*
 * Keeps one map layer's primitives in memory, keyed by object ID, and mirrors them with the
 * database through an XPO UnitOfWork. The layer's own row comes from FromRow or AddBase, and
 * LoadObjects needs it to select the layer's objects. The add and remove methods write through
 * RasterMapObject's static AddBase and RemoveBase before changing the in-memory list and redrawing
 * through MapControl. The OnItem handlers apply database-side changes to the list without writing
 * back. Paint and GetMapObjectsByPoint both honor the control's object filter.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Слой карты - содержит объекты
    /// </summary>
    public class RasterMapLayer : IDisposable
    {
        public RasterMapControl MapControl;
        public DbRasterMapLayer itemRasterMapLayer { get; private set; }

        public int Index
        {
            get
            {
                // Returns the position in the control's layer list, or -1 when the layer is not
                // attached to a control.
                if (MapControl != null) return MapControl.Layers.IndexOf(this);
                else return -1;
            }
        }

        /// <summary>
        /// идентификатор слоя карты в базе данных
        /// </summary>
        public int ID
        {
            get
            {
                // Stays 0 until the layer has a database row from FromRow or AddBase.
                if (itemRasterMapLayer != null) return itemRasterMapLayer.Id;
                else return 0;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public String Name;

        /// <summary>
        /// Видимость объектов слоя
        /// </summary>
        bool FVisible;

        /// <summary>
        /// Видимость объектов слоя
        /// </summary>
        public bool Visible
        {
            get { return FVisible; }
            set
            {
                FVisible = value;
                // Redraws only when the layer is attached. The constructor's Visible = true runs
                // before MapControl is set, so it does not repaint.
                if (MapControl != null) MapControl.PaintObjectBuffer();
            }
        }

        /// <summary>
        /// Позиция
        /// </summary>
        public Int32 Position;

        /// <summary>
        /// Объекты
        /// </summary>
        public SortedList<int, RasterMapObject> RasterMapObjects = new SortedList<int, RasterMapObject>();

        UnitOfWork session;

        /// <summary>
        /// Создать объект
        /// </summary>
        public RasterMapLayer(UnitOfWork Session)
        {
            RasterMapObjects = new SortedList<int, RasterMapObject>();
            Visible = true;

            session = Session;
        }

        /// <summary>
        /// Добавить примитив на карту
        /// </summary>
        /// <param name="MapObject">примитив</param>
        public void AddMapObject(RasterMapObject MapObject)
        {
            // MapLayer is set before AddBase, and the list key is read after it. SortedList.Add
            // throws on an ID that is already present. This overload writes with the object's own
            // session, while the array overload uses the layer's session.
            MapObject.MapLayer = this;
            RasterMapObject.AddBase(MapObject, MapObject.session);
            RasterMapObjects.Add(MapObject.ID, MapObject);
            MapControl.PaintObjectBuffer();
        }

        /// <summary>
        /// Добавить список примитивов на карту
        /// </summary>
        /// <param name="MapObject">массив примитивов</param>
        public void AddMapObject(RasterMapObject[] MapObject)
        {
            // All objects are written with one AddBase call before any of them enters the list,
            // and the buffer is redrawn once.
            for (int i = 0; i < MapObject.Length; i++) MapObject[i].MapLayer = this;
            RasterMapObject.AddBase(MapObject, session);
            for (int i = 0; i < MapObject.Length; i++) RasterMapObjects.Add(MapObject[i].ID, MapObject[i]);
            MapControl.PaintObjectBuffer();
        }

        /// <summary>
        /// Загрузка объектов
        /// </summary>
        public void LoadObjects()
        {
            // Requires itemRasterMapLayer, and selects the rows whose layer reference matches this
            // layer's row ID.
            var res = session.Query<DbRasterMapObject>().Where(c => c.RasterMapLayerId.Id == itemRasterMapLayer.Id).ToArray();
            for (int i = 0; i < res.Length; i++)
            {
                LoadObject(res[i]);
            }
        }

        /// <summary>
        /// Загрузка объекта
        /// </summary>
        /// <param name="itemRasterMapObject">Данные объекта</param>
        public void LoadObject(DbRasterMapObject itemRasterMapObject)
        {
            RasterMapObject o = null;
            // An object that is already loaded is refreshed in place and keeps its instance.
            // Otherwise a new object of the row's type is created.
            if (RasterMapObjects.ContainsKey(itemRasterMapObject.Id))
            {
                o = RasterMapObjects[itemRasterMapObject.Id];
                o.FromRow(itemRasterMapObject);
            }
            else
            {
                o = MapControl.NewMapObject((RasterMapObjectTypeEnum)itemRasterMapObject.RasterMapObjectType, session);
                o.MapLayer = this;
                o.FromRow(itemRasterMapObject);
                // The object is added after FromRow, so the key is the ID it reports once it has
                // been filled from the row.
                RasterMapObjects.Add(o.ID, o);
            }
        }

        /// <summary>
        /// Удалить примитив
        /// </summary>
        /// <param name="ID">идентификатор примитива</param>
        public void RemoveMapObject(int ID)
        {
            // An unknown ID is ignored, and nothing is redrawn.
            if (RasterMapObjects.ContainsKey(ID))
            {
                RasterMapObject.RemoveBase(RasterMapObjects[ID], session);
                RasterMapObjects.Remove(ID);
                MapControl.PaintObjectBuffer();
            }
        }

        /// <summary>
        /// Удалить примитивы
        /// </summary>
        /// <param name="IDs">массив идентификаторов примитивов</param>
        public void RemoveMapObject(int[] IDs)
        {
            // Unknown IDs are dropped first so the indexer below cannot throw. The buffer is
            // redrawn even when no IDs remain.
            IDs = IDs.Where((it) => RasterMapObjects.ContainsKey(it)).ToArray();
            RasterMapObject.RemoveBase(IDs.Select((it) => RasterMapObjects[it]).ToArray(), session);
            for (int i = 0; i < IDs.Length; i++) RasterMapObjects.Remove(IDs[i]);
            MapControl.PaintObjectBuffer();
        }

        /// <summary>
        /// Найти примитивы, котороми принадлежит точка
        /// </summary>
        /// <param name="P">координаты точки</param>
        /// <returns>массив примитивов</returns>
        public RasterMapObject[] GetMapObjectsByPoint(PointF P)
        {
            List<RasterMapObject> lst = new List<RasterMapObject>();
            // The walk goes from the highest ID down, so the result starts with the object painted
            // last, which is the one on top.
            for (int i = RasterMapObjects.Count - 1; i >= 0; i--)
            {
                if (!MapControl.UseFilterMapObject || MapControl.FilterMapObject.Contains(RasterMapObjects.Values[i].ID))
                {
                    if (RasterMapObjects.Values[i].PointInObject(P))
                    {
                        lst.Add(RasterMapObjects.Values[i]);
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Найти примитив в БД
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public RasterMapObject GetResterMapObject(int ID)
        {
            session.Query<DbRasterMapObject>().Where(c => c.Id == ID).FirstOrDefault();

            // The result comes from the in-memory list only, and is null when the ID is not loaded
            // in this layer.
            if (RasterMapObjects.ContainsKey(ID)) return RasterMapObjects[ID];
            return null;
        }

        /// <summary>
        /// Нарисовать слой
        /// </summary>
        /// <param name="g">полотно</param>
        public void Paint(Graphics g)
        {
            if (!Visible) return;

            // SortedList keeps the objects in ascending ID order, so higher IDs are painted over
            // lower ones.
            for (int i = 0; i < RasterMapObjects.Count; i++)
            {
                if (!MapControl.UseFilterMapObject || MapControl.FilterMapObject.Contains(RasterMapObjects.Values[i].ID))
                {
                    RasterMapObjects.Values[i].Paint(g);
                }
            }
        }

        /// <summary>
        /// Удалить все объекты
        /// </summary>
        public void Clear()
        {
            // Removes the rows from the database as well. Dispose, by contrast, only empties the
            // in-memory list.
            RasterMapObject.RemoveBase(RasterMapObjects.Values.ToArray(), session);
            RasterMapObjects.Clear();
            MapControl.PaintObjectBuffer();
        }

        public override string ToString()
        {
            return Name;
        }

        public void Dispose()
        {
            RasterMapObjects.Clear();
        }

        public void FromRow(DbRasterMapLayer itemRasterMapLayer)
        {
            this.itemRasterMapLayer = itemRasterMapLayer;

            Name = itemRasterMapLayer.Name;
            // FVisible is set directly, which bypasses the Visible setter and its repaint.
            FVisible = itemRasterMapLayer.Visible;
            Position = itemRasterMapLayer.Position;
        }

        public void FillRow()
        {
            // Also links the row to the control's current image row.
            itemRasterMapLayer.RasterMapImageId = MapControl.itemRasterMapImage;
            itemRasterMapLayer.Name = Name;
            itemRasterMapLayer.Visible = FVisible;
            itemRasterMapLayer.Position = Position;
        }

        public static void AddBase(RasterMapLayer item, UnitOfWork session)
        {
            item.itemRasterMapLayer = new DbRasterMapLayer(session);
            item.FillRow();
            // Creates a new row and commits it. The array overload commits all its new rows
            // together.
            session.CommitChanges();
        }

        public static void AddBase(RasterMapLayer[] items, UnitOfWork session)
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].itemRasterMapLayer = new DbRasterMapLayer(session);
                items[i].FillRow();
            }
            session.CommitChanges();
        }

        public static void UpdateBase(RasterMapLayer item, UnitOfWork session)
        {
            item.FillRow();
            session.CommitChanges();
        }

        /// <summary>
        /// Обработка события добавления объекта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        public void OnItemAdded(object sender, object item)
        {
            // Only rows of this layer are handled. The object is loaded or refreshed, then the map
            // bounds are recalculated and the buffer redrawn.
            if (item is DbRasterMapObject && (item as DbRasterMapObject).RasterMapLayerId.Id == ID)
            {
                LoadObject(item as DbRasterMapObject);
                MapControl.UpdateMapRectangleEx(false);
                MapControl.PaintObjectBuffer();
            }
        }

        public event UpdateRasterMapObjectHandler UpdateRasterMapObjectEvent;

        /// <summary>
        /// Обработка события обновления объекта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        public void OnItemUpdated(object sender, object item)
        {
            if (item is DbRasterMapObject && (item as DbRasterMapObject).RasterMapLayerId.Id == ID)
            {
                LoadObject(item as DbRasterMapObject);
                MapControl.UpdateMapRectangleEx(false);
                MapControl.PaintObjectBuffer();

                // Raised after the redraw, carrying the row's ID.
                UpdateRasterMapObjectEvent?.Invoke(this, new UpdateRasterMapObjectEventArgs() { ID = (item as DbRasterMapObject).Id });
            }
        }

        /// <summary>
        /// Обработка события удаления объекта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        public void OnItemRemoved(object sender, object item)
        {
            if (item is DbRasterMapObject)
            {
                // The layer ID is not checked here. Any row whose ID is in this layer's list is
                // removed from it, and RemoveBase is not called, so nothing is written back.
                if (RasterMapObjects.ContainsKey((item as DbRasterMapObject).Id))
                {
                    RasterMapObjects.Remove((item as DbRasterMapObject).Id);
                    MapControl.UpdateMapRectangleEx(false);
                    MapControl.PaintObjectBuffer();
                }
            }
        }

        public void OnCollectionChanged(object sender, CollectionChangedEventArgs e)
        {

        }
    }
}

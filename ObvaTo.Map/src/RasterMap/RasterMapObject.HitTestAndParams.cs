using System;
using System.Drawing;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.RasterMap
{
#if RASTER_MAP_OLD_ENUMS // older numbering of RasterMapObjectTypeEnum and HitTestEnum; RasterMapObject.Enums.cs holds the ones the code uses
    /// <summary>
    /// Типы объектов в растровых картах
    /// </summary>
    public enum RasterMapObjectTypeEnum
    {
        /// <summary>
        /// Ломаная линия
        /// </summary>
        PolyLine = 0,

        /// <summary>
        /// Многоугольник
        /// </summary>
        Polygon = 1,

        /// <summary>
        /// Прямоугольник. Хитзона только закрашенная область (без прозрачности)
        /// </summary>
        Rectangle = 2,

        /// <summary>
        /// Квадрат
        /// </summary>
        Square = 3,

        /// <summary>
        /// Овал
        /// </summary>
        Elipse = 4,
    }

    /// <summary>
    /// Типы границ объектов
    /// </summary>
    [Flags]
    public enum HitTestEnum
    {
        /// <summary>
        /// Не попали
        /// </summary>
        None = -1,

        /// <summary>
        /// Попали внутрь объекта
        /// </summary>
        Inside = 0,

        /// <summary>
        /// Попали в ребро объекта
        /// </summary>
        Edge = 1,

        /// <summary>
        /// Попали в вершину объекта
        /// </summary>
        Vertex = 2,
    }
#endif

    /// <summary>
    /// Событие попадания на границу карты
    /// </summary>
    /// <param name="HitType">Тип попадания</param>
    /// <param name="P">Точка попадания</param>
    /// <param name="IsCreatedNewObject">Создание нового объекта</param>
    public delegate void RasterMapMouseHitTestHandler(HitTestEnum HitType, PointF P, bool IsCreatedNewObject);

    /// <summary>
    /// Данные о попадании на границу карты
    /// </summary>
    public class HitTestData
    {
        /// <summary>
        /// Номер вершины попадания, для вершин
        /// </summary>
        public int Vertex;

        /// <summary>
        /// Тип попадания
        /// </summary>
        public HitTestEnum HitTest;

        /// <summary>
        /// Координаты попадания
        /// </summary>
        public PointF P;

        /// <summary>
        /// Создание объекта
        /// </summary>
        public HitTestData()
        {
            // -1 and None mark "no hit", so callers can check HitTest alone without knowing
            // whether Vertex was set.
            Vertex = -1;
            HitTest = HitTestEnum.None;
        }

        /// <summary>
        /// Создать пустой класс
        /// </summary>
        public static HitTestData Empty
        {
            // Returns a new instance on every call, so callers may change the result without
            // affecting other callers.
            get { return new HitTestData(); }
        }
    }

    /// <summary>
    /// Параметры объекта карты
    /// </summary>
    public class MapObjectParams
    {
        /// <summary>
        /// Defaults to 2.0. The layer list is written and read only for version 1.0, so version 2.0
        /// text never carries layer names.
        /// </summary>
        public Version Version = new Version(2, 0);

        /// <summary>
        /// Список слоев, в которые добавляется примитив
        /// </summary>
        public System.Collections.Generic.List<String> ListLayerName = new System.Collections.Generic.List<String>();

        /// <summary>
        /// Левый угол примитива
        /// </summary>
        public Double Xmin;

        /// <summary>
        /// Верхний угол примитива
        /// </summary>
        public Double Ymin;

        /// <summary>
        /// Правый угол примитива
        /// </summary>
        public Double Xmax;

        /// <summary>
        /// Нижний угол примитива
        /// </summary>
        public Double Ymax;

        /// <summary>
        /// Размер узла сетки
        /// </summary>
        public Int32 UzlSize = 1000;

        /// <summary>
        /// Создавать примитив квадратом
        /// </summary>
        public Boolean isCreatedSquare;

        public override string ToString()
        {
            XElement m = new XElement("MapObjectParams");
            m.Add(new XAttribute("Version", Version));

            // The version comparison is exact, so any version other than 1.0 leaves ListLayerName
            // out of the text.
            if (Version == new Version(1, 0))
            {
                for (Int32 i = 0; i < ListLayerName.Count; i++) m.Add(new XElement("ListLayerName", ListLayerName[i]));
            }
            // Numbers are written with the Russian number format, and Parse reads them back
            // through StringToDouble, so both sides must agree on the decimal separator.
            m.Add(new XAttribute("Xmin", Xmin.ToString(VspGlobal.CultureRu.NumberFormat)));
            m.Add(new XAttribute("Ymin", Ymin.ToString(VspGlobal.CultureRu.NumberFormat)));
            m.Add(new XAttribute("Xmax", Xmax.ToString(VspGlobal.CultureRu.NumberFormat)));
            m.Add(new XAttribute("Ymax", Ymax.ToString(VspGlobal.CultureRu.NumberFormat)));
            m.Add(new XAttribute("UzlSize", UzlSize.ToString(VspGlobal.CultureRu.NumberFormat)));
            m.Add(new XAttribute("isCreatedSquare", isCreatedSquare.ToString()));
            return m.ToString();
        }

        public static MapObjectParams Parse(String str)
        {
            MapObjectParams r = new MapObjectParams();
            if (!StringHelper.IsNullOrWhiteSpace(str))
            {
                XElement m = XElement.Parse(str);
                // Text without a Version attribute is treated as version 1.0, which turns on
                // reading ListLayerName below.
                if (m.Attribute("Version") != null) r.Version = new Version(m.Attribute("Version").Value);
                else r.Version = new Version(1, 0);
                if (r.Version == new Version(1, 0))
                {
                    foreach (var el in m.Elements("ListLayerName")) r.ListLayerName.Add(el.Value);
                }
                // Xmin, Ymin, Xmax, Ymax and UzlSize are required. A missing attribute throws on
                // .Value, while isCreatedSquare is optional and defaults to false.
                r.Xmin = m.Attribute("Xmin").Value.StringToDouble().Value;
                r.Ymin = m.Attribute("Ymin").Value.StringToDouble().Value;
                r.Xmax = m.Attribute("Xmax").Value.StringToDouble().Value;
                r.Ymax = m.Attribute("Ymax").Value.StringToDouble().Value;
                r.UzlSize = Int32.Parse(m.Attribute("UzlSize").Value, VspGlobal.CultureRu.NumberFormat);
                if (m.Attribute("isCreatedSquare") != null) r.isCreatedSquare = Boolean.Parse(m.Attribute("isCreatedSquare").Value);
            }
            return r;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using DevExpress.XtraBars;
using AxZuluOcx;
using ZuluLib;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    /// <summary>
    /// Класс хранения параметров отрисовки контура
    /// </summary>
    public class ContourInfo
    {
        /// <summary>
        /// Отрисованная координата Х
        /// </summary>
        public double realX;
        /// <summary>
        /// Отрисованная координата Y
        /// </summary>
        public double realY;
        /// <summary>
        /// Номер вершины в закраске сверху
        /// </summary>
        public int TopNum;
        /// <summary>
        /// Признак того, что вершина является точкой доступа
        /// </summary>
        public bool isPoint;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ContourInfo()
        {
            // -1 means the vertex has not yet been given a number in the top fill.
            this.TopNum = -1;
        }
    }

    /// <summary>
    /// Объект с описанием параметров карты
    /// </summary>
    public class MapObjectParams
    {
        /// <summary>
        /// Версия параметров
        /// </summary>
        public Version Version = new Version(2, 0);
        /// <summary>
        /// Слои карты
        /// </summary>
        public List<string> ListLayerName = new List<string>();
        /// <summary>
        /// Высота узла
        /// </summary>
        public int UzlSize = 1000;
        /// <summary>
        /// Координата Х угла прямоугольника
        /// </summary>
        public double Xmin;
        /// <summary>
        /// Координата Y угла прямоугольника
        /// </summary>
        public double Ymin;
        /// <summary>
        /// Координата Х угла прямоугольника
        /// </summary>
        public double Xmax;
        /// <summary>
        /// Координата Y угла прямоугольника
        /// </summary>
        public double Ymax;

        /// <summary>
        /// Ширина ячейки
        /// </summary>
        public double SquareWidth;
        /// <summary>
        /// Высота ячейки
        /// </summary>
        public double SquareHeight;
        /// <summary>
        /// Координата Х угла ячейки
        /// </summary>
        public double SquareXmin;
        /// <summary>
        /// Координата Y угла ячейки
        /// </summary>
        public double SquareYmin;
        /// <summary>
        /// Координата Х угла ячейки
        /// </summary>
        public double SquareXmax;
        /// <summary>
        /// Координата Y угла ячейки
        /// </summary>
        public double SquareYmax;

        /// <summary>
        /// Десериализация
        /// </summary>
        /// <param name="str">стрка в которой находятся описатели</param>
        public static MapObjectParams Parse(string str)
        {
            // An empty or whitespace string gives the defaults: Version 2.0, UzlSize 1000, all
            // coordinates 0 and an empty layer list.
            MapObjectParams ret = new MapObjectParams();

            if (!StringHelper.IsNullOrWhiteSpace(str))
            {
                XElement xml = XElement.Parse(str);
                if (xml.Attribute("Version") != null)
                {
                    ret.Version = new Version(xml.Attribute("Version").Value);
                }
                else
                {
                    // Older XML has no Version attribute and is read as version 1.0. Only that
                    // version carries ListLayerName.
                    ret.Version = new Version(1, 0);
                }
                if (ret.Version == new Version(1, 0))
                {
                    XElement ListLayerName = xml.Element("ListLayerName");
                    if (ListLayerName != null)
                    {
                        // Undoes the UTF-8 conversion that ToString applies to version 1.0 layer
                        // names, so that a name can be saved and read back unchanged.
                        foreach (string s in ListLayerName.Elements("string").Select(it => it.Value))
                        {
                            byte[] ss = Encoding.Default.GetBytes(s);
                            ss = Encoding.Convert(Encoding.UTF8, Encoding.Default, ss);
                            string ss1 = Encoding.Default.GetString(ss);
                            ret.ListLayerName.Add(ss1);
                        }
                    }
                }

                // Each element is optional and a missing one keeps its default. A value that
                // StringToDouble cannot convert fails at .Value instead of being skipped.
                if (xml.Element("Xmin") != null)
                {
                    ret.Xmin = StringHelper.StringToDouble(xml.Element("Xmin").Value).Value; ;
                }
                if (xml.Element("Ymin") != null)
                {
                    ret.Ymin = StringHelper.StringToDouble(xml.Element("Ymin").Value).Value; ;
                }
                if (xml.Element("Xmax") != null)
                {
                    ret.Xmax = StringHelper.StringToDouble(xml.Element("Xmax").Value).Value; ;
                }
                if (xml.Element("Ymax") != null)
                {
                    ret.Ymax = StringHelper.StringToDouble(xml.Element("Ymax").Value).Value; ;
                }
                if (xml.Element("UzlSize") != null)
                {
                    // UzlSize is read with int.Parse under the current culture, while the doubles
                    // go through StringHelper. A non-integer value throws here.
                    ret.UzlSize = int.Parse(xml.Element("UzlSize").Value);
                }
                if (xml.Element("SquareWidth") != null)
                {
                    ret.SquareWidth = StringHelper.StringToDouble(xml.Element("SquareWidth").Value).Value; ;
                }
                if (xml.Element("SquareHeight") != null)
                {
                    ret.SquareHeight = StringHelper.StringToDouble(xml.Element("SquareHeight").Value).Value; ;
                }
                if (xml.Element("SquareXmin") != null)
                {
                    ret.SquareXmin = StringHelper.StringToDouble(xml.Element("SquareXmin").Value).Value; ;
                }
                if (xml.Element("SquareYmin") != null)
                {
                    ret.SquareYmin = StringHelper.StringToDouble(xml.Element("SquareYmin").Value).Value; ;
                }
                if (xml.Element("SquareXmax") != null)
                {
                    ret.SquareXmax = StringHelper.StringToDouble(xml.Element("SquareXmax").Value).Value; ;
                }
                if (xml.Element("SquareYmax") != null)
                {
                    ret.SquareYmax = StringHelper.StringToDouble(xml.Element("SquareYmax").Value).Value; ;
                }

            }
            return ret;
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        /// <returns>строка</returns>
        public override string ToString()
        {
            XElement ret = new XElement("MapObjectParams");
            ret.Add(new XAttribute("Version", Version));
            // The layer list is written only for version 1.0. New objects default to 2.0, so
            // normally no layer names are saved.
            if (Version == new Version(1, 0))
            {
                XElement ListLayerName = new XElement("ListLayerName");
                for (int i = 0; i < this.ListLayerName.Count; i++)
                {
                    // Converts the text from the Default code page to UTF-8 bytes and then reads
                    // it back as Default. Parse reverses this for version 1.0 data.
                    byte[] ss = Encoding.Default.GetBytes(this.ListLayerName[i]);
                    ss = Encoding.Convert(Encoding.Default, Encoding.UTF8, ss);
                    string ss1 = Encoding.Default.GetString(ss);
                    ListLayerName.Add(new XElement("string", ss1));
                }
                ret.Add(ListLayerName);
            }

            // Numbers are written in the Russian number format, with a comma as the decimal
            // separator. Parse has to read them with StringHelper.StringToDouble, because
            // double.Parse under an invariant culture would not accept this text.
            ret.Add(new XElement("Xmin", Xmin.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("Ymin", Ymin.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("Xmax", Xmax.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("Ymax", Ymax.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("UzlSize", UzlSize.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareWidth", SquareWidth.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareHeight", SquareHeight.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareXmin", SquareXmin.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareYmin", SquareYmin.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareXmax", SquareXmax.ToString(VspGlobal.CultureRu.NumberFormat)));
            ret.Add(new XElement("SquareYmax", SquareYmax.ToString(VspGlobal.CultureRu.NumberFormat)));
            return ret.ToString();
        }
    }

    /// <summary>
    /// Объект для рисования на карте
    /// </summary>
    public class MapPaintObject
    {
        /// <summary>
        /// ID узла или приобора учета
        /// </summary>
        public int ID;
        /// <summary>
        /// Уровень тревоги
        /// </summary>
        public int AlarmLevel;
        /// <summary>
        /// Признак мигания
        /// </summary>
        public bool Blink;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="AlarmLevel">Уровень тревоги</param>
        /// <param name="Blink">Признак мигания</param>
        public MapPaintObject(int ID, int AlarmLevel, bool Blink = false)
        {
            this.ID = ID;
            this.AlarmLevel = AlarmLevel;
            this.Blink = Blink;
        }
            
    }

    /// <summary>
    /// Расширение типа данных Layer возвращаемое методом интерфейса ILayout
    /// </summary>
    public class WorkLayer : IMapLevel
    {
        /// <summary>
        /// Слой
        /// </summary>
        public Layer Layer;
        /// <summary>
        /// Слой с раскраской точек
        /// </summary>
        public Layer TempLayer;
        /// <summary>
        /// Слой для процесса редактирования
        /// </summary>
        public Layer EditLayer;
        /// <summary>
        /// ID отображаемого символа для точек со СФИ
        /// </summary>
        public int SymbolFlagID = -1;
        /// <summary>
        /// ID отображаемого символа для элементов со СФИ
        /// </summary>
        public int ElemFlagID = -1;
        /// <summary>
        /// ID объекта редактирования для флага в виде стрелки
        /// </summary>
        public int IDObjectToFlag = -1;

        /// <summary>
        /// Кэш объектов для окраски
        /// </summary>
        public SortedList<int, MapPaintObject> SListPaintNodeObjects = new SortedList<int, MapPaintObject>();
        /// <summary>
        /// Кэш текстовых объектов
        /// </summary>
        public SortedList<int, int> SListNodeTextObjects = new SortedList<int, int>();
        /// <summary>
        /// Кэш объектов для окраски
        /// </summary>
        public SortedList<int, MapPaintObject> SListPaintMeasureSchemeObjects = new SortedList<int, MapPaintObject>();

        /// <summary>
        /// Ключ ID-элемента отображенного на слое
        /// </summary>
        public int SymbolEditPointID;
        /// <summary>
        /// [Description("Уровень раскрутки")]
        /// </summary>
        public DbMapLevel itemMapLevel { get; set; }

        /// <summary>
        /// Key is the Zulu layer's user name. It throws if Layer has not been assigned.
        /// </summary>
        public string Key { get { return Layer.UserName; } }
    }

    /// <summary>
    /// Расширённые возможности Зулу 
    /// </summary>
    public static class MyZuluTools
    {
        /// <summary>
        /// Получение индекса элемента исходя из имени его имени
        /// </summary>
        /// <param name="UserName">Пользовательское имя</param>
        /// <returns>Возвращает индекс элемента или (-1), если такого имени нет</returns>
        public static short GetIndexByUserNameEx(this Layers Layers, string UserName)
        {
            // Zulu layer collections are 1-based, so i runs from 1 to Count inclusive. The result
            // is short, matching Zulu's index type.
            for (short i = 1; i < Layers.Count + 1; i++)
            {
                if (Layers[i].UserName == UserName)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Получить координаты вьюхи для географических карт
        /// </summary>
        /// <param name="Rect">Прямоугольник координат. Указанные координаты будут перезаписаны на актуальные</param>
        public static void GetViewBoundsRectangle(this AxZuluOcx.AxMapCtrl MapControl, ref ZuluLib.ZRectangle Rect)
        {
            double y1, y2, x1, x2;
            // The arguments to SetRectangle are taken as they stand: the bottom pixel row goes
            // through GetRealX, and the width through GetRealY.
            y1 = MapControl.Map.Views.Active.GetRealX(MapControl.ClientSize.Height);
            y2 = MapControl.Map.Views.Active.GetRealY(0);
            x1 = MapControl.Map.Views.Active.GetRealX(0);
            x2 = MapControl.Map.Views.Active.GetRealY(MapControl.ClientSize.Width);
            Rect.SetRectangle(y1, y2, x1, x2);
        }

        /// <summary>
        /// Получить элемент Зулу по месту его размещения в слое, для случаев когда в слое не ключ, а индекс
        /// </summary>
        /// <param name="ID">Место размещения элемента в слое</param>
        /// <returns></returns>
        public static ZuluLib.Element GetElement(this ZuluLib.Layer Layer, int ID)
        {
            // This method applies only to layers whose element count reads -1, which are layers
            // that are not addressed by key. Any other layer throws.
            if (Layer.Elements.Count != -1)
                throw new Exception("Доступ к элементам слоя не по ключу");

            /// Попробуем обратиться как к обычному элеменется, если не получится то это из базы данных -- итерировать все объекты с ValueKey = ID
            try
            {
                return Layer.Elements[ID];
            }
            catch
            {
                // Elements of a database layer may not be readable until a write cycle has run. An
                // empty sequential write is started and finished, and then the lookup is retried
                // once. For in-memory layers the original exception is rethrown.
                if (!Layer.InMemory)
                {
                    /// Запустим временно запись чтобы тригер SQLSERVER отработал
                    Layer.StartSequentialWriteMode();
                    Layer.FinishSequentialWriteMode();
                    // If the retry also fails, this exception is not caught and goes to the
                    // caller.
                    return Layer.Elements[ID];
                }
                else
                    throw;
            }
            
        }
    }
}

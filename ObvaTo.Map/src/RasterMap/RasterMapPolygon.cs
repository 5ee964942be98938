/*
 * A closed polygon map object: its shape is a list of map-space points, with an edge from the last
 * point back to the first. The bounding box of the points supplies Rectangle and Center, and
 * setting Center translates all points. HitTest reports a vertex or edge index, and InsertVertex,
 * RemoveVertex, MoveToVertex and MoveToLine change Points, then ask the control to repaint through
 * the base methods. LoadData and SaveData read and write the points as a Points element of PointF
 * children with X and Y attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpo;
using System.Xml.Linq;

namespace ObvaTo.Map.RasterMap
{
    public class RasterMapPolygon : RasterMapObject
    {
        public List<PointF> Points { get; private set; }

        #region Override RasterMapObject
        public override RasterMapObjectTypeEnum MapObjectType
        {
            get
            {
                return RasterMapObjectTypeEnum.Polygon;
            }
        }

        #region Вершины
        public override int VertexCount
        {
            get
            {
                return Points.Count;
            }
        }

        public override PointF GetVertex(int Index)
        {
            return Points[Index];
        }
        #endregion

        #region Координаты
        /// <summary>
        /// Координата центра объекта
        /// </summary>
        public override PointF Center
        {
            get
            {
                // This is the centre of the bounding box, not the average of the vertices.
                return new PointF(Rectangle.X + Rectangle.Width / 2, Rectangle.Y + Rectangle.Height / 2);
            }
            set
            {
                // The old centre is read once before the loop, since it comes from Rectangle,
                // which changes as points are rewritten. Example: (0,0), (4,0), (4,2) have centre
                // (2,1); setting (10,10) gives (8,9), (12,9), (12,11).
                PointF Center1 = Center;

                for (int i = 0; i < Points.Count; i++)
                {
                    float dX = Center1.X - Points[i].X;
                    float dY = Center1.Y - Points[i].Y;
                    Points[i] = new PointF(value.X - dX, value.Y - dY);
                }
            }
        }

        public override RectangleF Rectangle
        {
            get
            {
                // With no points the result is RectangleF.Empty; LINQ Min and Max would throw on
                // an empty sequence.
                if (Points.Count > 0)
                {
                    float minX = Points.Select(it => it.X).Min();
                    float maxX = Points.Select(it => it.X).Max();
                    float minY = Points.Select(it => it.Y).Min();
                    float maxY = Points.Select(it => it.Y).Max();

                    return RectangleF.FromLTRB(minX, minY, maxX, maxY);
                }
                else
                {
                    return RectangleF.Empty;
                }
            }
        }

        #endregion
        #endregion

        public RasterMapPolygon() { Points = new List<PointF>(); }
        public override void Paint(Graphics g)
        {
            if (!Style.Visible)
                return;

            // Culling is done in device pixels. A polygon outside the client area, or at most 1
            // pixel wide or high, is not drawn.
            RectangleF DeviceBounds = MapControl.GetDeviceRectangle(Rectangle);

            //Фильтрация на сожержимое видимой области и размеры
            if (DeviceBounds.IntersectsWith(MapControl.ClientRectangle) && DeviceBounds.Width > 1 && DeviceBounds.Height > 1)
            {
                //Рисование
                PointF[] P = Points.Select(it => MapControl.GetDevicePoint(it)).ToArray();
                // The fill is drawn first so the outline stays on top of it.
                g.FillPolygon(Style.Brush, P);
                g.DrawPolygon(Style.Pen, P);
            }
        }

        public override bool PointInObject(PointF P)
        {
            // Uses an exact polygon test in place of the base bounding-box check, so points inside
            // the box but outside the shape count as outside.
            return RasterMapHelper.PointInPoligon(P, Points.ToArray());
        }

        #region Поменять объекты
        public override HitTestData HitTest(PointF P) //Попадание в вершины и линии полигона
        {
            //Обработка вершин
            for (int i = 0; i < VertexCount; i++)
            {
                // Vertices are tested before edges, so a point near a vertex is reported as that
                // vertex even though it is also near both edges meeting there. The tolerance grows
                // with MapControl.Scale.
                if (RasterMapHelper.GetDistance(P, GetVertex(i)) <= 5 * MapControl.Scale)
                {
                    return new HitTestData()
                    {
                        HitTest = HitTestEnum.Vertex,
                        Vertex = i
                    };
                }
            }

            //Обработка линий
            for (int i = 0; i < VertexCount - 1; i++)
            {
                // P1 is the point GetPoint derives from P and edge i. On a hit it is returned in
                // P, and the edit operation inserts a new vertex there at index i + 1.
                PointF P1 = RasterMapHelper.GetPoint(P, GetVertex(i), GetVertex(i + 1));
                if (RasterMapHelper.GetDistance(P, P1) <= 5 * MapControl.Scale)
                {
                    return new HitTestData()
                    {
                        HitTest = HitTestEnum.Line,
                        Vertex = i,
                        P = P1
                    };
                }
            }

            //Обработка замыкающей линии полигона
            PointF Plast = RasterMapHelper.GetPoint(P, GetVertex(VertexCount - 1), GetVertex(0));
            // The closing edge reports Vertex = VertexCount - 1. Insertion at Vertex + 1 then
            // appends, and MoveToLine wraps its second vertex to index 0.
            if (RasterMapHelper.GetDistance(P, Plast) <= 5 * MapControl.Scale)
            {
                return new HitTestData()
                {
                    HitTest = HitTestEnum.Line,
                    Vertex = VertexCount - 1,
                    P = Plast
                };
            }

            return HitTestData.Empty;
        }

        /// <summary>
        /// Функция для вставки на форму
        /// </summary>
        /// <param name="Index">Ее индекс</param>
        /// <param name="P">Значение</param>
        public override void InsertVertex(int Index, PointF P)
        {
            Points.Insert(Index, P);
            base.InsertVertex(Index, P);
        }

        /// <summary>
        /// Функция для удаление
        /// </summary>
        /// <param name="Index">Индекс функции</param>
        /// <returns></returns>
        public override bool RemoveVertex(int Index)
        {
            // A polygon never drops below three vertices. On false nothing changes and no repaint
            // is requested, and the edit operation keeps its marker.
            if (Points.Count > 3) //если вершин больше 3
            {
                Points.RemoveAt(Index); //убрать вершину
                base.RemoveVertex(Index); //перерисовать
                return true;
            }
            return false;
        }

        /// <summary>
        /// Функция для перемещение на карте
        /// Для вершин
        /// </summary>
        /// <param name="Index">Индекс вершины</param>
        /// <param name="P">Значение вершины</param>
        public override void MoveToVertex(int Index, PointF P)
        {
            Points[Index] = P;
            base.MoveToVertex(Index, P);
        }

        /// <summary>
        /// Линии перемещении
        /// </summary>
        /// <param name="Index">Индекс значении</param>
        /// <param name="P">Значении</param>
        public override void MoveToLine(int Index, PointF P)
        {
            // i is the edge's end vertex, wrapping to 0 for the closing edge. The edge moves as a
            // whole: with (0,0) and (4,0) and P = (1,2), Pnext = (5,2). Pnext must be computed
            // before Points[Index] is overwritten.
            int i = (Index < VertexCount - 1 ? Index + 1 : 0);
            PointF Pnext = new PointF(P.X + GetVertex(i).X - GetVertex(Index).X, P.Y + GetVertex(i).Y - GetVertex(Index).Y);

            Points[Index] = P;
            Points[i] = Pnext;

            base.MoveToLine(Index, P);
        }
        #endregion

        /// <summary>
        /// Копирование объекта карты
        /// </summary>
        /// <returns>Элемент карти</returns>
        public override RasterMapObject Clone()
        {
            // Only the points are copied, into a new list, so moving the clone leaves this
            // object's Points unchanged; the clone comes from MapControl.NewMapObject with this
            // object's session.
            RasterMapPolygon MapObject = MapControl.NewMapObject<RasterMapPolygon>(session);
            MapObject.Points = Points.ToList();

            return MapObject;
        }

        #region XML - Хмл ХМЛ
        /// <summary>
        /// Загрузка XML данных
        /// </summary>
        /// <param name="Data">Вся Хмл функций</param>
        public override void LoadData(XElement Data)
        {
            // Clearing first makes a reload replace the shape rather than append to it.
            Points.Clear();

            //Чтение точек
            foreach (var E in Data.Element("Points").Elements("PointF"))
            {
                float X = StringHelper.StringToFloat(E.Attribute("X").Value).Value;
                float Y = StringHelper.StringToFloat(E.Attribute("Y").Value).Value;
                Points.Add(new PointF(X, Y));
            }
        }

        /// <summary>
        /// Перегрузка данных карты
        /// </summary>
        /// <param name="Data">Хмл = элемент загрузки</param>
        public override void SaveData(XElement Data)
        {
            //Пошаблон = Точки
            XElement EPoints = new XElement("Points");
            for (int i = 0; i < Points.Count; i++)
            {
                XElement EPoint = new XElement("PointF");
                // Coordinates are formatted with VspGlobal.CultureRu's number format; LoadData
                // reads the same Points/PointF/X/Y layout back.
                EPoint.Add(new XAttribute("X", Points[i].X.ToString(VspGlobal.CultureRu.NumberFormat)));
                EPoint.Add(new XAttribute("Y", Points[i].Y.ToString(VspGlobal.CultureRu.NumberFormat)));
                EPoints.Add(EPoint);
            }
            Data.Add(EPoints);
        }
        #endregion
    }
}

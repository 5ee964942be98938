/*
 * Represents an ellipse on the raster map by its center, which the base class holds, and its full
 * width and height in map units. The bounding rectangle, hit testing and the three drag handles
 * are all derived from these three values, and MoveToVertex turns a dragged handle back into them.
 * Paint converts the bounds to device coordinates through the map control and draws the fill, the
 * outline and an optional caption. LoadData and SaveData read and write the same four XML
 * attributes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Овал
    /// </summary>
    public class RasterMapElipse : RasterMapObject
    {
        /// <summary>
        /// Ширина овала
        /// </summary>
        public float Width;
        /// <summary>
        /// Высота овала
        /// </summary>
        public float Height;

        /// <summary>
        /// Создание объекта
        /// </summary>
        public RasterMapElipse() : base() { }

        /// <summary>
        /// Тип объекта
        /// </summary>
        public override RasterMapObjectTypeEnum MapObjectType
        {
            get { return RasterMapObjectTypeEnum.Elipse; }
        }

        /// <summary>
        /// Количество вершинов
        /// </summary>
        public override int VertexCount
        {
            // There are three handles: index 0 is the center, 1 is the top point and 2 is the left
            // point. GetVertex, HitTest and MoveToVertex all use this numbering.
            get { return 3; }
        }

        /// <summary>
        /// Получить вершин
        /// </summary>
        /// <param name="Index">номер вершины</param>
        /// <returns>координаты вершины</returns>
        public override PointF GetVertex(int Index)
        {
            // Example: Center (100,50), Width 40 and Height 20 give 0 → (100,50), 1 → (100,40) and
            // 2 → (80,50). Any other index yields (0,0).
            switch (Index)
            {
                case 0: return Center;
                case 1: return new PointF(Center.X, Center.Y - Height / 2);
                case 2: return new PointF(Center.X - Width / 2, Center.Y);
                default: return Point.Empty;
            }

        }

        /// <summary>
        /// Размер объекта
        /// </summary>
        public override RectangleF Rectangle
        {
            get
            {
                // This is a bounding box centered on Center. With the example above it spans
                // (80,40) to (120,60).
                return RectangleF.FromLTRB(Center.X - Width / 2, Center.Y - Height / 2, Center.X + Width / 2, Center.Y + Height / 2);
            }
        }

        /// <summary>
        /// Нарисовать объект
        /// </summary>
        /// <param name="g">полотно</param>
        public override void Paint(Graphics g)
        {
            if (!Style.Visible) return;
            RectangleF r = MapControl.GetDeviceRectangle(Rectangle);
            // Shapes that are off screen, or one pixel or smaller on screen, are skipped, and
            // their caption with them.
            if (r.IntersectsWith(MapControl.ClientRectangle) && r.Width > 1 && r.Height > 1)
            {
                g.FillEllipse(Style.Brush, r);
                g.DrawEllipse(Style.Pen, r);

                if (!StringHelper.IsNullOrWhiteSpace(FTextParam))
                {
                    var list_text = FTextParam.Split(new[] { "\n" }, StringSplitOptions.None);
                    Int32 CntStr = list_text.Count();
                    Int32 LenghtStr = list_text.Max((it) => it.Length);
                    Font drawFont;
                    // The font size is the ellipse's screen height times FTextSize, truncated,
                    // with 5 as the floor. For example, a height of 100 px and FTextSize 0.1 give
                    // 10.
                    if ((int)(r.Height * FTextSize) > 5)
                        drawFont = new Font("Microsoft Sans Serif", (int)(r.Height * FTextSize), FontStyle.Bold);
                    else
                        drawFont = new Font("Microsoft Sans Serif", 5, FontStyle.Bold);

                    // The caption sits above the ellipse. It is raised by one font height per
                    // line, and shifted left by a quarter font height per character of the longest
                    // line as an estimate of half its width.
                    Point p = new Point((int)(r.X + r.Width * 0.5 - LenghtStr * drawFont.GetHeight() * 0.25), (int)(r.Y - CntStr * drawFont.GetHeight()));
                    g.DrawString(FTextParam, drawFont, new SolidBrush(FTextColor), p);
                }
            }
        }

        /// <summary>
        /// Попадает ли точка в примитив
        /// </summary>
        /// <param name="P">точка</param>
        /// <returns>true - попадает, false - нет</returns>
        public override bool PointInObject(PointF P)
        {
            float fMidx = Rectangle.X + Rectangle.Width / 2;  //到椭圆中心点的水平距离
            float fMidy = Rectangle.Y + Rectangle.Height / 2; //到椭圆中心点的垂直距离
            float fRx = Rectangle.Width / 2;  //计算椭圆上的点到椭圆x轴长
            float fRy = Rectangle.Height / 2; //计算椭圆上的点到椭圆y轴长
            // The offsets are truncated to whole map units before the absolute value is taken.
            float fx = Math.Abs((int)(fMidx - P.X));
            float fy = Math.Abs((int)(fMidy - P.Y));
            // A cheap bounding check runs first. A zero width or height always ends in false,
            // either here or through 0/0 giving NaN in the formula below.
            if (fx > fRx || fy > fRy)
            {
                return false;
            }
            else
            {
                // This is the ellipse equation. For example, radii 20 and 10 with offsets 10 and 3
                // give 0.25 + 0.09 = 0.34, so the point is inside.
                return (((double)(fx * fx)) / ((double)(fRx * fRx)) + ((double)(fy * fy) / (double)(fRy * fRy))) <= 1;
            }
        }

        /// <summary>
        /// Провека попадаения курсора мыши на границу объекта
        /// </summary>
        /// <param name="P">текущий курсор</param>
        /// <returns>тип попадания</returns>
        public override HitTestData HitTest(PointF P)
        {
            for (int I = 0; I < VertexCount; I++)
            {
                // The tolerance is 5 times MapControl.Scale in map units. The center is tested
                // first, so when handles overlap the lowest index wins. Only vertex hits are
                // reported.
                if (RasterMapHelper.GetDistance(P, GetVertex(I)) <= 5 * MapControl.Scale)
                {
                    return new HitTestData() { HitTest = HitTestEnum.Vertex, Vertex = I };
                }
            }

            return HitTestData.Empty;
        }

        /// <summary>
        /// Переместить вершину
        /// </summary>
        /// <param name="Index">номер вершины</param>
        /// <param name="P">координаты</param>
        public override void MoveToVertex(int Index, PointF P)
        {
            switch (Index)
            {
                // Moving the center shifts the whole ellipse and keeps its size.
                case 0: Center = P; break;
                // The new size is twice the distance from the center along one axis. Abs keeps it
                // positive past the center: with center Y 50, dragging to 30 or to 70 both give
                // Height 40.
                case 1: Height = Math.Abs((Center.Y - P.Y) * 2); break;
                case 2: Width = Math.Abs((Center.X - P.X) * 2); break;
            }
            // Other indices change nothing here, but they still reach the base implementation.
            base.MoveToVertex(Index, P);
        }

        /// <summary>
        /// Создать новый объект
        /// </summary>
        /// <returns></returns>
        public override RasterMapObject Clone()
        {
            // Only Width, Height and Center are copied. Everything else is as NewMapObject creates
            // it for this session.
            RasterMapElipse o = MapControl.NewMapObject<RasterMapElipse>(session);
            o.Width = Width;
            o.Height = Height;
            o.Center = Center;

            return o;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <param name="Data">xml-данные объекта</param>
        public override void LoadData(XElement Data)
        {
            // All four attributes must be present, and a missing one throws on .Value.
            // StringToFloat must agree with the Russian-culture format that SaveData writes.
            float x = Data.Attribute("X").Value.StringToFloat().Value;
            float y = Data.Attribute("Y").Value.StringToFloat().Value;
            Center = new PointF(x, y);

            Width = Data.Attribute("Width").Value.StringToFloat().Value;
            Height = Data.Attribute("Height").Value.StringToFloat().Value;
        }

        /// <summary>
        /// Сохраниение данных
        /// </summary>
        /// <param name="Data">xml-данные объекта</param>
        public override void SaveData(XElement Data)
        {
            Data.Add(new XAttribute("X", Center.X.ToString(VspGlobal.CultureRu)));
            Data.Add(new XAttribute("Y", Center.Y.ToString(VspGlobal.CultureRu)));
            Data.Add(new XAttribute("Width", Width.ToString(VspGlobal.CultureRu)));
            Data.Add(new XAttribute("Height", Height.ToString(VspGlobal.CultureRu)));
        }
    }
}

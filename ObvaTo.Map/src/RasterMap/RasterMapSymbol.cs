/*
 * Draws a map symbol as a polygon whose Points are offsets in device pixels around Center, which
 * is in map coordinates. Rectangle, Paint and PointInObject each first map Center to a device
 * point and add the offsets. They then either draw at those points or convert them back to map
 * coordinates, so the symbol keeps a fixed on-screen size at any scale. Editing treats the symbol
 * as a single vertex at Center, and LoadData and SaveData carry Center and the offsets as XML
 * attributes.
 */
using System.Drawing;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

namespace ObvaTo.Map.RasterMap
{
    public class RasterMapSymbol : RasterMapObject
    {
        public override RasterMapObjectTypeEnum MapObjectType { get { return RasterMapObjectTypeEnum.Symbol; } }

        public List<PointF> Points { get; private set; }

        public RasterMapSymbol()
        {
            Points = new List<PointF>();
        }

        
        public override RectangleF Rectangle
        {
            get
            {
                // Example: if Center maps to device (100, 50), an offset of (-5, -5) gives the
                // corner (95, 45); the minima and maxima of all such points form the box, which is
                // then converted back to map units, and an empty Points list makes Min throw
                // InvalidOperationException.
                PointF P = this.MapControl.GetDevicePoint(Center);
                PointF[] p = Points.Select(it => new PointF(it.X + P.X, it.Y + P.Y)).ToArray();

                float minX = p.Select(it => it.X).Min();
                float maxX = p.Select(it => it.X).Max();
                float minY = p.Select(it => it.Y).Min();
                float maxY = p.Select(it => it.Y).Max();

                return this.MapControl.GetMapRectangle(RectangleF.FromLTRB(minX, minY, maxX, maxY));
            }
        }

        /// <summary>
        /// The whole symbol counts as one vertex, and GetVertex returns Center for any Index
        /// without a range check.
        /// </summary>
        public override int VertexCount { get { return 1; } }

        public override PointF GetVertex(int Index)
        {
            return Center;
        }


        public override void Paint(Graphics g)
        {
            if (!Style.Visible)
                return;

            // Skips symbols whose box lies outside the visible client area; the fill is drawn
            // before the outline, so the border stays on top.
            if (this.MapControl.GetDeviceRectangle(Rectangle).IntersectsWith(MapControl.ClientRectangle))
            {
                PointF P = this.MapControl.GetDevicePoint(Center);
                PointF[] p = Points.Select(it => new PointF(it.X + P.X, it.Y + P.Y)).ToArray();

                g.FillPolygon(Style.Brush, p);
                g.DrawPolygon(Style.Pen, p.ToArray());
            }
        }

        public override bool PointInObject(PointF P)
        {
            // The offsets are added in device space and each corner is then converted to map
            // units, so P must be given in map coordinates.
            PointF P1 = this.MapControl.GetDevicePoint(Center);
            PointF[] p = Points.Select(it =>
                this.MapControl.GetMapPoint(new PointF(it.X + P1.X, it.Y + P1.Y))).ToArray();

            return RasterMapHelper.PointInPoligon(P, p.ToArray());
        }

        public override HitTestData HitTest(PointF P)
        {
            // Returns HitTestData.Empty for every point, so the symbol offers no vertex or edge
            // handle.
            return HitTestData.Empty;
        }


        public override RasterMapObject Clone()
        {
            // Creates the copy through the control's factory with the same session, then copies
            // Points into a new list, so changing one list does not change the other.
            RasterMapSymbol sym = MapControl.NewMapObject< RasterMapSymbol>(session);
            sym.Points = Points.ToList();
            return sym;
        }


        public override void LoadData(XElement Data)
        {
            // X and Y are required, and a missing attribute throws when .Value is read.
            float x = StringHelper.StringToFloat(Data.Attribute("X").Value).Value;
            float y = StringHelper.StringToFloat(Data.Attribute("Y").Value).Value;
            Center = new PointF(x, y);

            // Points are appended to the existing list, so loading into a symbol that already has
            // points keeps the old ones.
            foreach (XElement it in Data.Element("Points").Elements("PointF"))
            {
                x = StringHelper.StringToFloat(it.Attribute("X").Value).Value;
                y = StringHelper.StringToFloat(it.Attribute("Y").Value).Value;
                Points.Add(new PointF(x, y));
            }
        }

        public override void SaveData(XElement Data)
        {
            // Center is written with CultureRu and the points with its NumberFormat, and both
            // produce the same number text.
            Data.Add(new XAttribute("X", Center.X.ToString(VspGlobal.CultureRu)));
            Data.Add(new XAttribute("Y", Center.Y.ToString(VspGlobal.CultureRu)));

            XElement Points = new("Points");

            for (int i = 0; i < this.Points.Count; i++)
            {
                XElement P = new("PointF");
                P.Add(new XAttribute("X", this.Points[i].X.ToString(VspGlobal.CultureRu.NumberFormat)));
                P.Add(new XAttribute("Y", this.Points[i].Y.ToString(VspGlobal.CultureRu.NumberFormat)));
                Points.Add(P);
            }
            Data.Add(Points); ;
        }
    }
}

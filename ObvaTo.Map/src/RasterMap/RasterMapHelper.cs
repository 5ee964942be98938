/*
 * Geometry helpers for map primitives, working in floating-point map coordinates. PointInPoligon
 * tells whether a point lies inside a closed polygon. GetPoint projects a point onto a segment,
 * and the three-argument GetDistance measures from the point to that projection.
 */
using System.Drawing;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Вспомогательные функции
    /// </summary>
    public static class RasterMapHelper
    {
        /// <summary>
        /// Инвертировать цвет
        /// </summary>
        /// <param name="c"></param>
        public static Color Invert(this Color c)
        {
            // Sets the top bit of each color channel and keeps alpha, so every channel ends at 128
            // or more. For example, R 10 becomes 138, while R 200 stays 200.
            return Color.FromArgb(c.A, (c.R | 128), (c.G | 128), (c.B | 128));
        }

        /// <summary>
        /// Точка попадает в полигон
        /// </summary>
        /// <param name="P">точка</param>
        /// <param name="Points">полигон</param>
        /// <returns>true - попала, false - нет</returns>
        public static bool PointInPoligon(PointF P, PointF[] Points)
        {
            // Zero or one point forms no edges.
            if (Points.Length <= 1) return false;

            int InPointCount = 0;
            // The walk starts with the edge from the last point to the first, which closes the
            // polygon.
            int p1 = Points.Length - 1;
            bool bStateP1 = Points[p1].Y < P.Y;

            for (int p2 = 0; p2 < Points.Length; p2++)
            {
                bool bStateP2 = Points[p2].Y < P.Y;
                PointF p1Rel = new PointF(Points[p1].X - P.X, Points[p1].Y - P.Y);
                PointF p2Rel = new PointF(Points[p2].X - P.X, Points[p2].Y - P.Y);
                // d is the X offset from P where the edge crosses P's horizontal line, times the
                // edge's change in Y. The two tests below use its sign to count only crossings
                // left of P.
                double d = p1Rel.X * (p2Rel.Y - p1Rel.Y) - p1Rel.Y * (p2Rel.X - p1Rel.X);

                if (bStateP2 && !bStateP1 && d > 0)
                {
                    InPointCount += 1;
                }
                if (!bStateP2 && bStateP1 && d < 0)
                {
                    InPointCount += 1;
                }
                p1 = p2;
                bStateP1 = bStateP2;
            }

            // An odd count means inside. Square (0,0),(10,0),(10,10),(0,10) with P (5,5) has one
            // counted crossing, at X 0, so the result is true.
            return (InPointCount & 1) != 0;
        }

        /// <summary>
        /// Ближайшая к отрезку точка между двумя точками
        /// </summary>
        /// <param name="p">текущая точка</param>
        /// <param name="l1">первая точка отрезка</param>
        /// <param name="l2">вторая точка отрезка</param>
        /// <returns></returns>
        public static PointF GetPoint(PointF p, PointF l1, PointF l2)
        {
            float X;
            float Y;
            // Vertical and horizontal segments are handled apart because k or -1/k would divide by
            // zero.
            if (l1.X == l2.X)
            {
                Y = p.Y;

                if (l1.Y < l2.Y)
                {
                    if (Y < l1.Y) Y = l1.Y;
                    if (Y > l2.Y) Y = l2.Y;
                }
                else
                {
                    if (Y > l1.Y) Y = l1.Y;
                    if (Y < l2.Y) Y = l2.Y;
                }

                return new PointF(l1.X, Y);
            }

            if (l1.Y == l2.Y)
            {
                X = p.X;

                if (l1.X < l2.X)
                {
                    if (X < l1.X) X = l1.X;
                    if (X > l2.X) X = l2.X;
                }
                else
                {
                    if (X > l1.X) X = l1.X;
                    if (X < l2.X) X = l2.X;
                }

                return new PointF(X, l1.Y);
            }

            float k = ((float)l1.Y - (float)l2.Y) / ((float)l1.X - (float)l2.X);
            float b = (float)l1.Y - k * (float)l1.X;

            float k2 = -1 / k;
            X = ((float)p.Y + (1 / k) * (float)p.X - b) / (k - k2);
            // Clamping X to the segment's range and then recomputing Y on the line turns a
            // projection beyond the segment into its endpoint. For example, l1 (0,0), l2 (10,10)
            // and p (0,10) give (5,5).
            if (l1.X < l2.X)
            {
                if (X < l1.X) X = l1.X;
                if (X > l2.X) X = l2.X;
            }
            else
            {
                if (X > l1.X) X = l1.X;
                if (X < l2.X) X = l2.X;
            }
            Y = k * X + b;

            return new PointF(X, Y);
        }

        /// <summary>
        /// Найти длину отрезка
        /// </summary>
        /// <param name="p1">первая точка</param>
        /// <param name="p2">вторая точка</param>
        public static float GetDistance(PointF p1, PointF p2)
        {
            return (float)System.Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Найти расстояние между точкой и отрезком
        /// </summary>
        /// <param name="p">точка</param>
        /// <param name="l1">первая точка отрезка</param>
        /// <param name="l2">вторая точка отрезка</param>
        /// <returns></returns>
        public static float GetDistance(PointF p, PointF l1, PointF l2)
        {
            PointF p_t = GetPoint(p, l1, l2);
            return GetDistance(p_t, p);
        }
    }

}

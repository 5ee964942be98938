/*
 * Paints a filled right triangle into one corner of a cell rectangle through a DevExpress
 * GraphicsCache, with a solid brush that the cache supplies for the requested color; the caller
 * picks the corner, the color and the leg length.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace ObvaTo.Forms
{
    /// <summary>Draws a small triangle in a corner of a grid cell (error marks).</summary>
    public static class CellCornerHelper
    {
        public static Color ColorRed => Color.Red;

        /// <summary>Fills a right triangle with legs of <paramref name="width"/> pixels in the given corner.</summary>
        public static void DrawCorner(CellCornerPositionEnum corner, GraphicsCache cache, Rectangle bounds, Color color, int width)
        {
            Point a, b, c;
            // Point a is the corner itself, b lies width pixels along the horizontal edge and c
            // lies width pixels along the vertical edge; for TopRight with bounds (10, 20, 100,
            // 30) and width 6 the points are (110,20), (104,20) and (110,26).
            switch (corner)
            {
                case CellCornerPositionEnum.TopLeft:
                    a = new Point(bounds.Left, bounds.Top); b = new Point(bounds.Left + width, bounds.Top); c = new Point(bounds.Left, bounds.Top + width); break;
                case CellCornerPositionEnum.TopRight:
                    a = new Point(bounds.Right, bounds.Top); b = new Point(bounds.Right - width, bounds.Top); c = new Point(bounds.Right, bounds.Top + width); break;
                case CellCornerPositionEnum.BottomLeft:
                    a = new Point(bounds.Left, bounds.Bottom); b = new Point(bounds.Left + width, bounds.Bottom); c = new Point(bounds.Left, bounds.Bottom - width); break;
                case CellCornerPositionEnum.BottomRight:
                    a = new Point(bounds.Right, bounds.Bottom); b = new Point(bounds.Right - width, bounds.Bottom); c = new Point(bounds.Right, bounds.Bottom - width); break;
                default:
                    // Any other enum value draws nothing.
                    return;
            }
            cache.Graphics.FillPolygon(cache.GetSolidBrush(color), new[] { a, b, c });
        }
    }
}

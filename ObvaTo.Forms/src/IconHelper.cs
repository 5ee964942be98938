using System.Drawing;

namespace ObvaTo.Forms
{
    public static class IconHelper
    {
        /// <summary>
        /// A 16x16 copy of the image with a shortcut mark (a small arrow in a white box) in the
        /// lower left corner, for items that stand for another object.
        /// </summary>
        public static Image GetImageWithShortcut_16x16(this Image image)
        {
            var result = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(result))
            {
                if (image != null)
                    g.DrawImage(image, new Rectangle(0, 0, 16, 16));
                g.FillRectangle(Brushes.White, 0, 9, 7, 7);
                g.DrawRectangle(Pens.Black, 0, 9, 6, 6);
                g.DrawLine(Pens.Black, 2, 13, 5, 10);
                g.DrawLine(Pens.Black, 3, 10, 5, 10);
                g.DrawLine(Pens.Black, 5, 10, 5, 12);
            }
            return result;
        }
    }
}

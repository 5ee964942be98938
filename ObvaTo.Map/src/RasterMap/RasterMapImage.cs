/*
 * Holds a raster image together with a chain of halved copies. The constructor builds the chain.
 * GetRasterImage picks a level from the display scale and copies the requested area out of it.
 * Dispose releases every level, including the bitmap passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObvaTo.Data;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Класс загрузки изображения в карту
    /// </summary>
    public class RasterMapImage : IDisposable
    {
        /// <summary>
        /// Ширина изображения
        /// </summary>
        public int Width
        {
            // Width and Height are read from level 0, which is the caller's bitmap. They fail
            // after Dispose.
            get { return ListImage[0].Width; }
        }

        /// <summary>
        /// Высота изображения
        /// </summary>
        public int Height
        {
            get { return ListImage[0].Height; }
        }

        private List<Bitmap> ListImage = new List<Bitmap>();

        public RasterMapImage(Bitmap Image)
        {
            for (int i = 0; i < 3; i++) GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
            try
            {
                ImageHelper.CopyFrom(Image, new Rectangle(0, 0, 1, 1));
                Bitmap bmp = Image;
                ListImage.Add(bmp);
                // At least one halved copy is always made, and halving repeats while the width
                // exceeds 1000. For example, 5000 px gives levels 5000, 2500, 1250 and 625.
                do
                {
                    bmp = new Bitmap(bmp, bmp.Width / 2, bmp.Height / 2);
                    ListImage.Add(bmp);
                } while (bmp.Width > 1000);
            }
            catch
            {
                // Any failure is replaced by a new exception that carries only a message.
                if (Image.Width * Image.Height > 10000 * 10000) throw new Exception("Не удалось загрузить изображение. Размер изображения слишком большой.");
                else throw new Exception("Не удалось загрузить изображение."); ;
            }
        }

        /// <summary>
        /// Получить частб растрового изображения
        /// </summary>
        /// <param name="MapRect">выбранная область изображения</param>
        /// <param name="Scale">масштаб изображения</param>
        public Bitmap GetRasterImage(Rectangle MapRect, float Scale)
        {
            int n = 0;
            // Picks the largest level i ≥ 1 with Scale ≥ 2^i, otherwise level 0. For example,
            // Scale 5 with four levels picks level 2 and divides the rectangle by 4.
            for (int i = ListImage.Count - 1; i > 0; i--)
            {
                if (Scale >= Math.Pow(2, i))
                {
                    n = i;
                    break;
                }
            }

            int Sc = (int)Math.Pow(2, n);
            int nx = MapRect.X / Sc;
            int ny = MapRect.Y / Sc;
            int nw = MapRect.Width / Sc;
            int nh = MapRect.Height / Sc;
            MapRect = new Rectangle(nx, ny, nw, nh);

            MapRect.Intersect(new Rectangle(0, 0, ListImage[n].Width - 1, ListImage[n].Height - 1));

            return ImageHelper.CopyFrom(ListImage[n], MapRect);
        }

        public void Dispose()
        {
            for (int i = 0; i < ListImage.Count; i++) ListImage[i].Dispose();

            ListImage.Clear();
            ListImage = null;
            System.GC.Collect();
        }
    }
}

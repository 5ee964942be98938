/*
 * Extension helpers for System.Drawing images: finding the format an image was decoded from,
 * copying a rectangular region of a bitmap byte for byte together with its palette, and loading an
 * image from a stream. CopyFrom locks the source region and a new bitmap of the same pixel format.
 * It then copies rows through a managed buffer and unlocks both in a finally block.
 */
using DevExpress.Xpo;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вспомогательный класс для работы с Bitmap
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Определяет формат изображения
        /// </summary>
        /// <param name="Bit"></param>
        /// <returns></returns>
        public static FileTypeEnum GetFileType(this Image Bit)
        {
            if (Bit == null)
                throw new NullReferenceException("Bit is null");
            
            // RawFormat is the format the image was decoded from. A bitmap created in memory, or a
            // format such as Tiff or Icon, matches none of these four and gives Unknown.
            if (Bit.RawFormat.Equals(ImageFormat.Bmp))
            {
                return FileTypeEnum.Bmp;
            }
            if (Bit.RawFormat.Equals(ImageFormat.Jpeg))
            {
                return FileTypeEnum.Jpeg;
            }
            if (Bit.RawFormat.Equals(ImageFormat.Gif))
            {
                return FileTypeEnum.Gif;
            }
            if (Bit.RawFormat.Equals(ImageFormat.Png))
            {
                return FileTypeEnum.Png;
            }
            return FileTypeEnum.Unknown;
        }

        /// <summary>
        /// Копирование изображения.
        /// Аналог Clone, но с копирование Индексов.
        /// Требуется т.к. Clone не копирует индексы.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Bitmap CopyFrom(this Bitmap src, Rectangle rect)
        {
            Bitmap bitmap = null;
            BitmapData srcData = null, destData = null;

            try
            {
                // The new bitmap has exactly the region's size and the source pixel format. Both
                // locked buffers therefore use the same bytes per pixel, and indexed formats keep
                // their raw index values.
                bitmap = new Bitmap(rect.Width, rect.Height, src.PixelFormat);
                // The rect must lie inside src, or LockBits throws; the finally block then unlocks
                // only what was locked.
                srcData = src.LockBits(rect, ImageLockMode.ReadOnly, src.PixelFormat);
                destData = bitmap.LockBits(new Rectangle(Point.Empty, rect.Size), ImageLockMode.WriteOnly, src.PixelFormat);
                byte[] buff = new byte[srcData.Stride * srcData.Height];
                Marshal.Copy(srcData.Scan0, buff, 0, buff.Length);

                // The destination row address is computed in an integer of the process's pointer
                // size, because ToInt32 on a 64-bit address can overflow.
                if (System.Environment.Is64BitProcess == true)
                {
                    for (int i = 0; i < rect.Height; i++)
                    {
                        // Each pass copies destData.Stride bytes, starting at buffer offset
                        // srcData.Stride * i, to destination row i. For example, with both strides
                        // 32 and i = 2, bytes 64 onwards go to Scan0 + 64.
                        Marshal.Copy(buff, srcData.Stride * i, new IntPtr(destData.Scan0.ToInt64() + destData.Stride * i), destData.Stride);
                    }
                }
                else
                {
                    for (int i = 0; i < rect.Height; i++)
                    {
                        Marshal.Copy(buff, srcData.Stride * i, new IntPtr(destData.Scan0.ToInt32() + destData.Stride * i), destData.Stride);
                    }
                }

                // An indexed bitmap's palette is copied so its indices keep mapping to the same
                // colours. Non-indexed formats have zero entries and skip this.
                if (src.Palette.Entries.Length > 0)
                {
                    bitmap.Palette = src.Palette;
                }
            }
            finally
            {
                // Each unlock is guarded by its own BitmapData, so a failure part way through
                // unlocks only what was actually locked. The returned bitmap belongs to the
                // caller.
                if (src != null && srcData != null)
                {
                    src.UnlockBits(srcData);
                }
                if (bitmap != null && destData != null)
                {
                    bitmap.UnlockBits(destData);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Загружает изображение из потока
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static Image LoadFromStream(Stream stream)
        {
            // GDI+ may read from the stream after loading, so the stream has to stay open for as
            // long as the image is used.
            return Image.FromStream(stream);
        }
    }
}

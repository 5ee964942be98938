using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpo;

namespace ObvaTo.Map.RasterMap
{
    public class RasterMapRectangle : RasterMapElipse
    {
        /// <summary>
        /// Тип структуры на карте
        /// </summary>
        public override RasterMapObjectTypeEnum MapObjectType
        {
            get
            {
                return RasterMapObjectTypeEnum.Rectangle;
            }
        }

        /// <summary>
        /// Отображение объекта карты
        /// </summary>
        public override void Paint(Graphics g)
        {
            if (!Style.Visible)
                return;

            RectangleF DeviceBounds = MapControl.GetDeviceRectangle(Rectangle); //Получает координаты Геодезии и переводит на носитель
            
            //Фильтрация на сожержимое видимой области и размеры
            if (DeviceBounds.IntersectsWith(MapControl.ClientRectangle) && DeviceBounds.Width > 1 && DeviceBounds.Height > 1)
            {
                //Рисование прямоугольника
                g.FillRectangle(Style.Brush, DeviceBounds);
                // The outline is drawn with the same device bounds as the fill, so both line up.
                g.DrawRectangle(Style.Pen, DeviceBounds.X, DeviceBounds.Y, DeviceBounds.Width, DeviceBounds.Height);
            }
        }

        //Принадлежть ли прямоугольник поинту
        public override bool PointInObject(PointF P)
        {
            return Rectangle.Contains(P);
        }

        /// <summary>
        /// Копирование элемента карты. Метод Клон. (Стандартный для всех многоугольников)
        /// </summary>
        public override RasterMapObject Clone()
        {
            // Only size and centre are copied; style and the database record are not.
            RasterMapRectangle MapObject = MapControl.NewMapObject<RasterMapRectangle>(session);
            MapObject.Width = this.Width;
            MapObject.Height = this.Height;
            // The centre is set after width and height.
            MapObject.Center = this.Center;

            return MapObject;
        }
    }
}

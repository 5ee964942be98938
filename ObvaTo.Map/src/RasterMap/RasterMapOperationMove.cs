/*
 * Moves a whole map object with the mouse. Start hides the original and makes a clone that follows
 * the cursor. The next left click moves the real object there, shows it again, saves it through
 * RasterMapObject.UpdateBase and ends the operation via Stop. Escape makes the original visible
 * again and disposes without saving, so the object stays where it was.
 */
using DevExpress.Xpo;
using System.Windows.Forms;
using System.Drawing;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Функция перемещение
    /// </summary>
    public class RasterMapOperationMove : RasterMapOperation
    {
        /// <summary>
        /// Статус объекта
        /// </summary>
        private enum StatusEnum
        {
            None = 0,
            Moved = 1
        }

        private StatusEnum Status = StatusEnum.None;

        /// <summary>
        /// Интерфейс операторе для управления карты
        /// </summary>
        public RasterMapOperationMove(RasterMapControl MapControl, RasterMapObject MapObject, UnitOfWork Session) : base(MapControl, MapObject, Session) { }

        public override void Start()
        {
            MapControl.Cursor = RasterMapCursors.CR_MOVE;
            if (Status == StatusEnum.None)
            {
                // With zero offsets the clone's Center, as each subclass defines it, snaps to the
                // cursor instead of keeping a grab offset.
                dX = 0;
                dY = 0;

                Status = StatusEnum.Moved;
                TempMapObject = MapObject.Clone();

                //Скрытие оригинального объекта
                MapObject.Style.Visible = false;
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                switch (Status)
                {
                    // Reached only when Status is None. It starts a move with zero offsets, like
                    // Start, but does not hide the original.
                    case StatusEnum.None:
                        {
                            PointF P = MapControl.GetDevicePoint(MapObject.Center);
                            dX = 0;
                            dY = 0;

                            Status = StatusEnum.Moved;
                            TempMapObject = MapObject.Clone();
                        }
                        break;
                    case StatusEnum.Moved:
                        {
                            // The click point becomes the object's new Center. For a polygon,
                            // every vertex is translated so that the bounding-box centre lands
                            // there.
                            PointF P = MapControl.GetMapPoint(new PointF(e.X - dX, e.Y - dY));
                            Status = StatusEnum.None;

                            MapControl.BeginUpdate();

                            MapObject.MoveTo(P);

                            // Visibility is restored before UpdateBase because FillRow copies
                            // Style.Visible into the row; saving first would store the object as
                            // hidden.
                            MapObject.Style.Visible = true;
                            RasterMapObject.UpdateBase(MapObject, this.session);

                            TempMapObject = null;

                            MapControl.EndUpdate(false);

                            Stop();
                        }
                        break;
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            switch (Status)
            {
                // Only the preview clone follows the mouse; the hidden original is not touched
                // until the placing click.
                case StatusEnum.Moved:
                    {
                        PointF P = MapControl.GetMapPoint(new PointF(e.X - dX, e.Y - dY));
                        TempMapObject.MoveTo(P);
                    }
                    break;
            }
        }

        public override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                //Возврат видимости оригинального объекта
                MapObject.Style.Visible = true;
                // Without a click nothing was moved or saved, so disposing simply drops the clone
                // and raises Complete.
                Dispose();
            }
        }
    }
}

/*
 * Defines interactive map edits driven by forwarded input. The owner creates an operation for a
 * map dot and its database object, calls Start, then passes mouse and key events to the matching
 * virtual hooks, which do nothing in the base class. An operation ends through Stop or Dispose,
 * which refreshes the control, restores the default cursor and raises Complete. The move operation
 * drags the dot under the pointer and, on a left click, writes the position to the object's
 * Longitude and Latitude and commits; on Escape it puts the dot back from the stored coordinates
 * without committing.
 */
using DevExpress.Map;
using DevExpress.XtraMap;
using Microsoft.Data.SqlClient;
using System;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;

#pragma warning disable 618
namespace ObvaTo.Map
{
    public abstract class DevExpressMapOperation : IDisposable
    {
        public event EventHandler Complete;

        public DevExpress.XtraMap.MapControl MapControl;

        public MapDot MapObject { get; private set; }
        public DevExpress.Xpo.XPBaseObject dbObject { get; private set; }

        public DevExpress.Xpo.UnitOfWork session;

        public DevExpressMapOperation(DevExpress.XtraMap.MapControl MapControl, MapDot MapObject, 
            DevExpress.Xpo.XPBaseObject dbObject, DevExpress.Xpo.UnitOfWork Session)
        {
            this.MapControl = MapControl;
            this.MapObject = MapObject;
            this.dbObject = dbObject;
            this.session = Session;
        }

        public virtual void Start()
        {
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnMouseMove(MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
        }

        public virtual void OnMouseDoubleClick(MouseEventArgs e)
        {

        }


        public virtual void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
        }
        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }
        public virtual void OnKeyUp(KeyEventArgs e)
        {
        }


        public virtual void Stop()
        {
            Dispose();
        }

        /// <summary>
        /// Complete is raised on every call, and Stop also ends up here.
        /// </summary>
        public virtual void Dispose()
        {
            MapControl.Refresh();
            MapControl.Cursor = Cursors.Default;
            Complete?.Invoke(this, new EventArgs());
        }
    }

    public class DevExpressMapOperationMove : DevExpressMapOperation
    {
        StatusEnumDevExpress Status;

        public DevExpressMapOperationMove(DevExpress.XtraMap.MapControl MapControl, MapDot MapObject, DevExpress.Xpo.XPBaseObject dbObject,
            DevExpress.Xpo.UnitOfWork Session)
            : base(MapControl, MapObject, dbObject, Session)
        {
        }

        public override void Start()
        {
            MapControl.Cursor = RasterMap.RasterMapCursors.CR_MOVE;
            // Only an operation still in None is switched to Moved, so dragging begins without a
            // first click.
            if (Status == StatusEnumDevExpress.None)
                Status = StatusEnumDevExpress.Moved;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                switch (Status)
                {
                    // A left click in None arms dragging, and a click while Moved saves the drop
                    // point.
                    case StatusEnumDevExpress.None:
                        Status = StatusEnumDevExpress.Moved;
                        break;
                    case StatusEnumDevExpress.Moved:
                        if (dbObject is DbMeasureScheme ms)
                        {
                            // The cast requires Location to be a GeoPoint; any other CoordPoint
                            // type throws InvalidCastException here.
                            ms.Longitude = ((GeoPoint)MapObject.Location).Longitude;
                            ms.Latitude = ((GeoPoint)MapObject.Location).Latitude;
                        }
                        else if (dbObject is DbNode node)
                        {
                            node.Longitude = ((GeoPoint)MapObject.Location).Longitude;
                            node.Latitude = ((GeoPoint)MapObject.Location).Latitude;
                        }
                        // The commit comes before Stop, so the new coordinates are saved before
                        // Complete reaches listeners.
                        session.CommitChanges();
                        Stop();
                        break;
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (Status == StatusEnumDevExpress.Moved)
            {
                // Converts the pointer's pixel position to a map coordinate so the dot follows the
                // cursor.
                DevExpress.Map.CoordPoint coordPoint = MapControl.ScreenPointToCoordPoint(new System.Drawing.Point(e.X, e.Y));
                MapObject.Location = coordPoint;
            }
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (dbObject is DbMeasureScheme)
                {
                    // Restores the dot from the stored Latitude and Longitude; Value throws
                    // InvalidOperationException if either is null.
                    GeoPoint point = new GeoPoint(((DbMeasureScheme)dbObject).Latitude.Value, ((DbMeasureScheme)dbObject).Longitude.Value);
                    MapObject.Location = point;
                }
                else if (dbObject is DbNode)
                {
                    GeoPoint point = new GeoPoint(((DbNode)dbObject).Latitude.Value, ((DbNode)dbObject).Longitude.Value);
                    MapObject.Location = point;
                }
                // Ends without CommitChanges, so nothing from the drag is written.
                Dispose();
            }
        }
    }
}
#pragma warning restore 618

/*
 * Lists the map editing operation states: none, start or end of a move, contour editing and point
 * moving.
 */
using System.Drawing.Drawing2D;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;


namespace ObvaTo.Map
{
    public enum CupOp
    {
        None,
        BeginMove,
        EndMove,
        EditContour,
        MovePoint
    }
}

/*
 * Lists the four corners of a cell, plus None as the default zero value.
 */
namespace ObvaTo.Forms
{
    public enum CellCornerPositionEnum
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}

/*
 * Lists four object kinds; All is zero, so an unset value defaults to All.
 */
namespace ObvaTo.Data
{
    public enum SystemMessageObjectTypeEnum
    {
        All,
        AllEquips,
        AllMeasureSchemes,
        DbObject
    }
}

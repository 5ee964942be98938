/*
 * Name, set type and equipment type shared by wrapper objects.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public interface IWrapCommon
    {
        string Name             { get; set; }
        SetTypeEnum Type        { get; set; }
        EquipTypeDef EquipType  { get; set; }
    }
}

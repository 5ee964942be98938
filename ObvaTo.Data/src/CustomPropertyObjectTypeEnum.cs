using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    [Flags]
    public enum CustomPropertyObjectTypeEnum
    {
        /// <summary>
        /// EquipAndMeasureScheme equals 3, the union of both object types.
        /// </summary>
        [Description("Не задан")]
        None                    = 0,
        [Description("Прибор")]
        Equip                   = 0x00000001,
        [Description("Точка учета")]
        MeasureScheme           = 0x00000002,
        [Description("Прибор и точка учета")]
        EquipAndMeasureScheme   = (Equip | MeasureScheme),
        // Members used by other parts ([Flags]: the next free powers of two)
        Equipment = 0x00000004,
        Point = 0x00000008,
        Resource = 0x00000010,
    }
}

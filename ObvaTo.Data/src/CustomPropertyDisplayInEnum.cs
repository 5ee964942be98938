/*
 * Bit flags for where a custom property is displayed; each member is a distinct single bit, so a
 * property shown in List and Counter stores 0x3.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    [Flags]
    public enum CustomPropertyDisplayInEnum
    {
        /// <summary>
        /// Zero means displayed nowhere; HasFlag(None) is true for any value, so test it by
        /// equality.
        /// </summary>
        None            = 0,
        [Description("Списки")]
        List            = 0x00000001,
        [Description("Показания счетчиков")]
        Counter         = 0x00000002,
        [Description("Анализ температурных графиков")]
        TGA             = 0x00000004,
        // Members used by other parts ([Flags]: the next free powers of two)
        ByThemself = 0x00000008,
        EquipList = 0x00000010,
        ListOfMeasureScheme = 0x00000020,
        MeasureSchemeList = 0x00000040,
        PointList = 0x00000080,
        Table = 0x00000100,
        TemperatureGraphAnanlysis = 0x00000200,
    }
}

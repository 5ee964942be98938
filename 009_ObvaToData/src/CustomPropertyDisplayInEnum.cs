using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    [Flags]
    public enum CustomPropertyDisplayInEnum
    {
        /// <summary>
        /// None has no Description, unlike the other members.
        /// </summary>
        None            = 0,
        /// <summary>
        /// Values are bit flags, so a property can show in several places at once; for example,
        /// List | TGA equals 5.
        /// </summary>
        [Description("Списки")]
        List            = 0x00000001,
        [Description("Показания счетчиков")]
        Counter         = 0x00000002,
        [Description("Анализ температурных графиков")]
        TGA             = 0x00000004,
    }
}

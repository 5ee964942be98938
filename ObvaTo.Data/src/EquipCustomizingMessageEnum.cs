using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип сообщения по результатам проверки настроек прибора
    /// </summary>
    public enum EquipCustomizingMessageEnum : short
    {
        /// <summary>
        /// Несоответствие эталонным настройкам
        /// </summary>
        [Description("Несоответствие эталонным настройкам")]
        Standart = 1,
        /// <summary>
        /// Несоответствие проектным настройкам
        /// </summary>
        [Description("Несоответствие проектным настройкам")]
        Project = 2,
        // Members used by other parts
        ProjectSetUsed = 3, StanderdSetUsed,
    }
}

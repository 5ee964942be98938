using System.ComponentModel;

namespace ObvaTo.Data.SymbolSchema
{
    /// <summary>
    /// Тип XML-описания схемы
    /// </summary>
    public enum TypeXml
    {
        [Description("Схема")]
        Schema = 0,
        [Description("Шаблон схемы")]
        Shablon = 1,
        // Members used by other parts (appended after the existing values; no existing value changed)
        DataBase = 2,
        OnlyProperties,
        Vzbase,
    }
}

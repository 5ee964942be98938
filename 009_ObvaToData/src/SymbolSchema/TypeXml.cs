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
        Shablon = 1
    }
}

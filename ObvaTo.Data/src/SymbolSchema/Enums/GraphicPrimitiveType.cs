/*
 * Numbers four graphic primitive kinds 0 to 3, each with a Russian display name in its Description
 * attribute.
 */
using System.ComponentModel;

namespace ObvaTo.Data.SymbolSchema.Enums
{
    /// <summary>
    /// Тип графического примитива
    /// </summary>
    public enum GraphicPrimitiveType
    {
        [Description("Дуга")]
        Arc = 0,
        [Description("Конус")]
        Cone = 1,
        [Description("Сфера")]
        Sphere = 2,
        [Description("Полусфера")]
        Hemisphere = 3
    }
}

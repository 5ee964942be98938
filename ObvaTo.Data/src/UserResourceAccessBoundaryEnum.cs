using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Границы доступа к объектам (приборам, точкам учета) для пользователя или уведомления.
    /// </summary>
    public enum UserResourceAccessBoundaryEnum
    {
        [Description("Все")]
        Total = 0,
        [Description("Выбранные")]
        Selected = 1,
        [Description("Нет")]
        None = 2,
    }
}

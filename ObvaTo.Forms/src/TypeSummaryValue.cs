using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
  /// <summary>
  /// тип суммирования Сумма, Среднее, Максимальное ...
  /// </summary>
  public enum TypeSummaryValue
  {
    /// <summary>
    /// нет суммирования
    /// </summary>
    [System.ComponentModel.Description("Нет")]
    None = 0,
    /// <summary>
    /// Сумма
    /// </summary>
    [System.ComponentModel.Description("Сумма")]
    Sum = 1,
    /// <summary>
    ///Среднее
    /// </summary>
    [System.ComponentModel.Description("Среднее")]
    Avg = 2,
    /// <summary>
    /// Максимальное
    /// </summary>
    [System.ComponentModel.Description("Максимальное")]
    Max = 3,
    /// <summary>
    /// Минималбное
    /// </summary>
    [System.ComponentModel.Description("Минимальное")]
    Min = 4,
    /// <summary>
    /// Количество
    /// </summary>
    [System.ComponentModel.Description("Количество записей")]
    Count =5
  }
}

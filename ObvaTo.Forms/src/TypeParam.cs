using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
  /// <summary>
  /// тип параметра
  /// </summary>
  public enum TypeParam
  {
    /// <summary>
    /// адаптер
    /// </summary>
    [System.ComponentModel.Description("Адаптер")]
    Adapter = -3,
    /// <summary>
    /// журналы
    /// </summary>
    [System.ComponentModel.Description("Журналы")]
    Jornal = -2,
    /// <summary>
    /// Текущие
    /// </summary>
    [System.ComponentModel.Description("Текущие значения")]
    Real = -1,
    /// <summary>
    /// Суточные архивы
    /// </summary>
    [System.ComponentModel.Description("Суточный архив")]
    ArchDay = 0,
    /// <summary>
    /// часовые архивы
    /// </summary>
    [System.ComponentModel.Description("Часовой архив")]
    ArchHour = 1,
    /// <summary>
    /// месячные архивы
    /// </summary>
    [System.ComponentModel.Description("Месячный архив")]
    ArchMonth = 2
  }

}

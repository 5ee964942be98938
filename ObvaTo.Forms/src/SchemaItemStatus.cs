using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Status of a reading on a diagram. The numbers are explicit and may be stored or compared, so
  /// keep them stable.
  /// </summary>
  public enum SchemaItemStatus
  {
    /// <summary>
    /// Нормальное состояние
    /// </summary>
    [Description("Нормальное состояние")]
    Normal = 0,
    /// <summary>
    /// Ошибка получения данных
    /// </summary>
    /// <summary>
    /// Последнее получение данных было не успешным, но есть последнее успешное получение данных.
    /// Будет показано последнее успеное полученное значение + признак ошибки.
    /// </summary>
    [Description("Ошибка получения данных")]
    NotCriticalError=1,
    /// <summary>
    /// Критическая ошибка получения данных
    /// </summary>
    /// <summary>
    /// Последнее получение данных было не успешным.
    /// И нет НИКАКИХ данных для отображения.
    /// </summary>
    [Description("Критическая ошибка получения данных")]
    CriticalError=2,
    /// <summary>
    /// Данные получены
    /// </summary>
    /// <summary>
    /// Успешное получение данных.
    /// Будет отображены полученые данные, которые не прошли проверки имени параметра, плохой формат данных и т.п.
    /// </summary>
    [Description("Данные получены")]
    ShowValue=3,
    /// <summary>
    /// На вход пришлиданные не соответствующие формату
    /// </summary>
    /// <summary>
    /// Неверный формат полученых данных
    /// </summary>
    [Description("Неверный формат полученых данных")]
    BadFormat=4,
    /// <summary>
    /// Нет активного обмена (устаревшие данные).
    /// </summary>
    [Description("Нет активного обмена (устаревшие данные)")]
    Disabled=5,
    /// <summary>
    ///  Выход за границы диапазона
    /// </summary>
    [Description("Выход за границы диапазона")]
    HLDFormat=6,
    /// <summary>
    /// Выход за аварийные границы
    /// </summary>
    [Description("Выход за аварийные границы")]
    HLAGFormat=7,
    /// <summary>
    /// Выход за регламентные границы
    /// </summary>
    [Description("Выход за регламентные границы")]
    HLRGFormat=8,
    /// <summary>
    ///  включен
    /// </summary>
    [Description("Включен")]
    OnFormat = 9,
    /// <summary>
    ///  выключен
    /// </summary>
    [Description("Выключен")]
    OffFormat = 10,
  }
 
}

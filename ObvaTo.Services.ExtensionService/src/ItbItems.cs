using System;

namespace ObvaTo.Services.ExtensionService
{
  // Records of the ITB reference service (JSON arrays) that the Itb*List/Itb*Archive readers key by.

  /// <summary>
  /// Прибор точки учета
  /// </summary>
  public class ItbMeasurePoint
  {
  }

  /// <summary>
  /// Модель прибора
  /// </summary>
  public class ItbModelEquip
  {
    public int ModelId { get; set; }
  }

  /// <summary>
  /// Режим за сутки
  /// </summary>
  public class ItbCurrentState
  {
    public DateTime Date { get; set; }
  }

  /// <summary>
  /// Температура наружного воздуха за сутки
  /// </summary>
  public class ItbCurrentOutdoorTemperature
  {
    public DateTime Date { get; set; }
  }
}

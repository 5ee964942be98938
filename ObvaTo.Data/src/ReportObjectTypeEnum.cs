using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип объекта для построения отчетов
  /// </summary>
  public enum ReportObjectTypeEnum
  {
    /// <summary>
    /// Не определен
    /// </summary>
    [Description("Не определен")]
    None = 0,
    /// <summary>
    /// Прибор
    /// </summary>
    [Description("Прибор")]
    Equip = 1,
    /// <summary>
    /// Схема учета
    /// </summary>
    [Description("Точка учета")]
    MeasureScheme = 2,
    /// <summary>
    /// Список схем учета
    /// </summary>
    [Description("Список точек учета")]
    ListOfMeasureSchemes = 3,
    /// <summary>
    /// Балансовая группа
    /// </summary>
    [Description("Балансовая группа")]
    BalanceObject = 4,
    /// <summary>
    /// Группа схем учета
    /// </summary>
    [Description("Группа точек учета")]
    MeasureSchemeGroup = 5,
    /// <summary>
    /// Группа приборов
    /// </summary>
    [Description("Группа приборов")]
    EquipGroup = 6,
    /// <summary>
    /// Объект учета
    /// </summary>
    [Description("Объект учета")]
    Node = 7,
    SummaryNode = 8,
    Initiator = 9,
    Проводник = 10,
    // Members used by other parts
    Any = 11, BalanceGroup, Daily, Device = Equip, Event = Daily + 2, Group, LimitedByCustom, LimitedByDate, LimitedByString,
    MeasureSchemeList, Monthly, MultiPoint,
    Obj, ObjGroup, Point, ReflectedWave, Scheme, ScmHarmonic, ScmMinMax, ScmSeconds, ScmSettings,
    Station, Undefined, Yearly,
    // The report parameters screen's names of the objects above (its object pickers: "Прибор:", "Точка учета:",
    // "Точки учета:", "Балансовая группа:", "Группа точек учета:")
    SingleEquipReport = Equip, MeasureSchemeReport = MeasureScheme, MultipleMeasureSchemeReport = ListOfMeasureSchemes,
    PointReport = BalanceObject, MeasureSchemeReportGuard = MeasureSchemeGroup,
  }
}

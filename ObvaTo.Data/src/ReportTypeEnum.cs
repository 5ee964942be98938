using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип отчета
  /// </summary>
  public enum ReportTypeEnum
  {
    /// <summary>
    /// Не определено
    /// </summary>
    [Description("Не определено")]
    None = 0,
    /// <summary>
    /// Ведомость параметров
    /// </summary>
    [Description("Ведомость параметров")]
    ParametersSheet = 1,
    /// <summary>
    /// Обобщенный отчет
    /// </summary>
    [Description("Балансовый отчет")]
    Balance = 2,
    /// <summary>
    /// Сводный отчет
    /// </summary>
    [Description("Сводный отчет")]
    Summary = 3,
    /// <summary>
    /// Ведомость параметров группы
    /// </summary>
    [Description("Ведомость параметров группы")]
    ParametersSheetGroup = 4,
    /// <summary>
    /// Explicit value 5. Keep the number when reordering, because report types may be stored by
    /// value.
    /// </summary>
    [Description("МОЭК")]
    Brarerel = 5,
    /// <summary>
    /// Explicit value 6 and the highest one in use. Give a new report type a higher number.
    /// </summary>
    [Description("Паспорт")]
    Passport = 6,
    // Виды актов (базовая отчетная форма)
    Akt_Pub = 7,
    Akt_Commerz = 8,
    Akt_Gov = 9,
    Akt_Tech = 10,
    APR_Commerz_GovToP = 11,
    APR_Commerz_GovToP_Enegro = 12,
    // Members used by other parts
    Base = 13, Brarerel2019, ChannelArchive, ChannelArchiveBrarerel,
    Current = ChannelArchiveBrarerel + 2, Daily, DailyReport, DefaultReport, EndOfMonth, Express = EndOfMonth + 2, Groups,
    HourReport, ListMeasureScheme, LivingRepProtocol, Mailing, MeasureParSheet,
    Monitoring = MeasureParSheet + 2, Month, Monthly, MoscowReport, Operative, PassportMeasureScheme,
    ProtocolOther = PassportMeasureScheme + 2, ProtocolTest, RegimeExploitationSummary, RegimeExploitationSummaryDaysH,
    RegimeExploitationSummaryDaysW, ReportOfConsolidated, ReportOfMonitoringEnergyConsumption, Schematic,
    SummarySheet, ThreeBlock, Trend, Yearly = Trend + 2,
    // Other names of the catalogue's report kinds (ReportHelper.AllReportTypeInfos), as the services library's
    // selection (VspSelectedData), the web service, the device list, the devices screen, the report wizard and the
    // device's and measure point's report lists use them
    ConsistencyData = ParametersSheet, Equip = ParametersSheet, EquipReport = ParametersSheet, Archive = ParametersSheet,
    Form = ParametersSheet, MeasureSchemeGroup = ParametersSheetGroup, BalanceScheme = Balance, SummaryNode = Summary,
    RegimeConsumption = Passport, Common = ParametersSheet, Equipment = ParametersSheet, MeasureScheme = ParametersSheet,
    View = ParametersSheet, PresentData = ParametersSheet,
  }
}

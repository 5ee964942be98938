namespace ObvaTo.Data
{
    /// <summary>
    /// Причины проверки настроек
    /// </summary>
    public enum EquipSettingsCheckReasonEnum
    {
        /// <summary>
        /// Настройки наличия
        /// </summary>
        Present = 1,
        /// <summary>
        /// Расширенных настроек
        /// </summary>
        Extended = 2,
        // Members used by other parts
        ActionRequest = 3, Analysis, BeforeArchivePoll, Configurate, ContractHour, DataAnalysis, EquipSettings,
        ExportData, IntegrationTGraph, Komm, MeasureSchemeManage, ReadArchive, ReadArchives, Request, SettingNotFound,
        SingleVersionHaveArchivesData, TableType, ViewArchive, Workplace, BeforeRequest,
    }
}

namespace ObvaTo.External
{
    public enum ExternalWorkTypeEnum
    {
        /// <summary>
        /// Zero is the default, so an unset work type reads as Unknown.
        /// </summary>
        Unknown,

        Export_Sp4_Files,
        LoadDefines,
        LoadTables,
        Save_DefinesAndTables,

        // Шаги, которые задают и читают окна импорта и экспорта (ObvaTo.Forms).
        OpenConnectionToSource,
        Import,
        Save,
        ImportLoad,
        ExportLoad,
        ExportSave
    }

    public enum ExternalWorkItemTypeEnum
    {
        Unknown,

        Defines,
        EquipTables,
        AlritroExcelFiles,

        // Те же элементы под именами окон импорта и экспорта (ObvaTo.Forms).
        EquipDefines = Defines,
        EquipTable = EquipTables,
        AlritroExcelTable = AlritroExcelFiles,
        Equip
    }
}

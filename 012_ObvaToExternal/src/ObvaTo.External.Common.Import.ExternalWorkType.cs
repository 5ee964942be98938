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
        Save_DefinesAndTables
    }

    public enum ExternalWorkItemTypeEnum
    {
        Unknown,

        Defines,
        EquipTables,
        AlritroExcelFiles
    }
}

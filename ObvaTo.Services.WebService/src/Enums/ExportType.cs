namespace ObvaTo.Services.WebService.Enums
{
    /// <summary>
    /// Тип файла, в который будет происходить экспорт
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// Формат MS Word 97-2003 (.doc)
        /// </summary>
        Doc,

        Csv,
        Pdf,
        Rtf,

        /// <summary>
        /// Формат MS Excel 97-2003 (.xls)
        /// </summary>
        Xls,

        /// <summary>
        /// Формат MS Excel 2007 (.xlsx)
        /// </summary>
        Xlsx,
        Jpeg,
        Png,

        /// <summary>
        /// Формат Scalable Vector Graphics (.svg)
        /// </summary>
        Svg
    }
}

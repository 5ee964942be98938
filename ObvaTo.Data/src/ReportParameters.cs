using System;
using System.Collections.Generic;
using System.Linq;


namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о параметрах печати отчета
    /// </summary>
    public class ReportParameters : ICloneable
    {
        public ReportParameters()
        {
            // Конец прошлого месяца
            DateTime currDateTime = DateTime.Now;
            // First day of the current month minus one second gives 23:59:59 on the last day of
            // the previous month, so the default period covers exactly last month.
            PeriodTimeEnd = new DateTime(currDateTime.Year, currDateTime.Month, 1, 0, 0, 0).AddSeconds(-1);

            // Начало прошлого месяца
            currDateTime = currDateTime.AddMonths(-1);
            // Going back one month before taking day 1 avoids day-of-month overflow, and AddMonths
            // also rolls January back to December of the previous year.
            PeriodTimeStart = new DateTime(currDateTime.Year, currDateTime.Month, 1, 0, 0, 0);
        }

        /// <summary>
        /// Id записи в базе
        /// </summary>
        public int DbReportId { get; set; }

        /// <summary>
        /// Текущий выбранный объект
        /// </summary>
        public ReportObject ReportObject { get; set; }

        /// <summary>
        /// Выбранный тип отчета
        /// </summary>
        public ReportTypeEnum ReportType { get; set; }

        /// <summary>
        /// Информация о таблице для получения данных
        /// </summary>
        public ReportTableInfo ReportTableInfo { get; set; }

        /// <summary>
        /// Тип данных архива для получения данных
        /// </summary>
        public ArchiveTypeEnum ArchiveType { get; set; }

        public ReportPeriodTypeEnum PeriodType { get; set; } = ReportPeriodTypeEnum.Reporting;

        public DateTime PeriodTimeStart { get; set; }

        public DateTime PeriodTimeEnd { get; set; }

        public bool AddEmptyRows { get; set; }

        public bool EnableCalcWhenIdle { get; set; }

        /// <summary>
        /// Считать средневзвешенную по массе температуру.
        /// </summary>
        public bool AverageMassTemperature { get; set; }

        public ReportTimeTypeEnum ReportTimeType { get; set; } = ReportTimeTypeEnum.ContractEnd;

        public ArchiveTableTypeEnum ArchiveTableType { get; private set; } = ArchiveTableTypeEnum.Present;

        public object[] SelectedObjects { get; set; }

        public bool Landscape { get; set; } = true;

        public ExportDestEnum ExportDest { get; set; }

        public string ExportFilePath { get; set; }

        /// <summary>
        /// Информация о формате для файла вывода, например, CSV, XLS и т.д.
        /// </summary>
        public FileFormatInfo ExportFormatInfo { get; set; }

        /// <summary>
        /// This is a public field, not a property; Clone replaces it with a copy so clone and
        /// source never share the dictionary.
        /// </summary>
        public Dictionary<ReportTypeInfo, int> FileNameTemplateIds = new Dictionary<ReportTypeInfo, int>();

        public PrinterInfo PrinterInfo { get; set; }

        public SeasonTypeEnum EquipSeasons { get; set; }

        /// <summary>
        /// MeasureUnits is replaced by a new dictionary in Clone. The MeasureUnitInfo values inside
        /// it stay shared between the clone and the source.
        /// </summary>
        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnits { get; private set; } = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();

        public PrinterSettingsInfo PrinterSettingsInfo { get; private set; } = new PrinterSettingsInfo();

        public object Clone()
        {
            // MemberwiseClone shares every reference member. The three lines below give the clone
            // its own copies of the collections and printer settings so edits do not leak back to
            // the source.
            ReportParameters clone = (ReportParameters)MemberwiseClone();
            clone.MeasureUnits = MeasureUnits.ToDictionary(c => c.Key, c => c.Value);
            clone.PrinterSettingsInfo = (PrinterSettingsInfo)PrinterSettingsInfo.Clone();
            clone.FileNameTemplateIds = FileNameTemplateIds.ToDictionary(c => c.Key, c => c.Value);
            return clone;
        }

        /// <summary>
        /// Проверка равенства параметров архива объектов печати. Данные с разных типов архива, не пересекаются. Также разные таблицы тоже.
        /// </summary>
        public static bool IsArchiveDataEquals(ReportParameters obj1, ReportParameters obj2)
        {
            // Table info is compared by reference, so two equal-looking but separate table objects
            // count as different archive data.
            return obj1.ArchiveType == obj2.ArchiveType
                && obj1.ReportTableInfo == obj2.ReportTableInfo
                && obj1.PeriodTimeStart == obj2.PeriodTimeStart
                && obj1.PeriodTimeEnd == obj2.PeriodTimeEnd;
        }
    }
}

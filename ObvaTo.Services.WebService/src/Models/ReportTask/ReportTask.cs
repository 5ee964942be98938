/*
 * Describes a report task with its active state and time span, season flags, archive and period
 * types, contract day and time, run type and run schedule, output options, measures, equipment and
 * point sources, mailing settings, and the equipment, points, lists and users it covers.
 */
using System.Reflection;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.ReportTask
{
    [Obfuscation]
    public class ReportTask
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public bool Active { get; set; }

        public double? TimeStart { get; set; }

        public double? TimeEnd { get; set; }

        public bool Winter { get; set; }

        public bool Summer { get; set; }

        public ArchiveTypeEnum ArchiveType { get; set; }

        public int PeriodType { get; set; }

        /// <summary>
        /// Contract day, month, hours and minutes are separate nullable parts, so each part can be
        /// left out on its own.
        /// </summary>
        public int? ContractDay { get; set; }

        public int? ContractMonth { get; set; }

        public int? ContractHours { get; set; }

        public int? ContractMinutes { get; set; }

        public ReportTaskRunTypeEnum RunType { get; set; }

        public bool RunDataWait { get; set; }

        public int? RunDataHours { get; set; }

        public int? RunDataMinutes { get; set; }

        public ReportTaskRunPeriodEnum RunPeriod { get; set; }

        /// <summary>
        /// Run month, day, hours and minutes are separate nullable parts next to RunPeriod, so
        /// parts the chosen period leaves unused can stay null.
        /// </summary>
        public int? RunMonth { get; set; }

        public int? RunDay { get; set; }

        public int? RunHours { get; set; }

        public int? RunMinutes { get; set; }

        public ReportTimeTypeEnum TimeType { get; set; }

        public bool Idle { get; set; }

        public bool Amt { get; set; }

        public bool AddEmptyRows { get; set; }

        /// <summary>
        /// A jagged array: each inner array is a separate group of ints, and the groups can differ
        /// in length, e.g. [[1,2],[5]].
        /// </summary>
        public int[][] Measures { get; set; }

        public ReportTaskSourceEquip SourceEquip { get; set; }

        public ReportTaskSourceMeasureScheme SourcePoint { get; set; }

        public bool IsMailingEnabled { get; set; }

        public string MailingSubject { get; set; }

        public FileFormatEnum MailingFileFormat { get; set; }

        public bool MailingAllowZip { get; set; }

        /// <summary>
        /// Targets are given as arrays of ids, one array per kind of target.
        /// </summary>
        public int[] Equips { get; set; }

        public int[] EquipLists { get; set; }

        public int[] Points { get; set; }

        public int[] PointLists { get; set; }

        public int[] Users { get; set; }
    }
}

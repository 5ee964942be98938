/*
 * Holds the period settings of a report request with an Id, for IReportPeriodParams: period and
 * time type, start and end, measure units per group, and two flags.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.Interfaces;

namespace ObvaTo.Services.WebService.Models.Report
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class ReportBrarerelParams : IReportPeriodParams
    {
        public Int32 Id { get; set; }

        public ReportPeriodTypeEnum PeriodType { get; set; }

        public ReportTimeTypeEnum TimeType { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        /// <summary>
        /// This property has no setter and has an initializer, so every instance returns Day
        /// whatever the input.
        /// </summary>
        public ArchiveTypeEnum ArchiveType { get; } = ArchiveTypeEnum.Day;

        public KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>[] Measures { get; set; }

        public Boolean InitStartTime { get; set; }

        public Boolean Amt { get; set; }
    }
}

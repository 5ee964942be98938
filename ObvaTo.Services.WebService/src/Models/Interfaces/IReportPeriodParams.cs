/*
 * Report period parameters whose start and end callers may reassign, while the period type,
 * archive type and InitStartTime flag stay read-only.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Interfaces
{
    [System.Reflection.Obfuscation]
    public interface IReportPeriodParams
    {
	    ReportPeriodTypeEnum PeriodType { get; }

	    DateTime PeriodStart { get; set; }

	    DateTime PeriodEnd { get; set; }

	    ArchiveTypeEnum ArchiveType { get; }

        bool InitStartTime { get; }
    }
}

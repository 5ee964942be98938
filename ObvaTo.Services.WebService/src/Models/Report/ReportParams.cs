/*
 * Carries a full report request: the target items and object type, report type and id, the page
 * name, archive and time settings, the period, the measure units and the display flags. It
 * implements IReportPeriodParams, as ReportBrarerelParams does, and serializes all public
 * properties in camelCase. FormFile carries an uploaded file through form binding.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Models.Interfaces;

namespace ObvaTo.Services.WebService.Models.Report
{
    [JsonObject(MemberSerialization.OptOut, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    public class ReportParams : IReportPeriodParams
    {

        public Int32[] Items { get; set; }

        /// <summary>
        /// Тип объекта
        /// </summary>
        public ReportObjectTypeEnum Type { get; set; }

        /// <summary>
        /// Тип отчета
        /// </summary>
        public ReportTypeEnum ReportType { get; set; }

        /// <summary>
        /// Тип архива из вычисляемых данных
        /// </summary>
        public ArchiveTypeEnum ArchiveType { get; set; }

        /// <summary>
        /// Тип времени отчета
        /// </summary>
        public ReportTimeTypeEnum ReportTimeType { get; set; }

        /// <summary>
        /// Тип периода
        /// </summary>
        public ReportPeriodTypeEnum PeriodType { get; set; }

        /// <summary>
        /// Перечень групп и типов единиц измерений
        /// </summary>
        public KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>[] Measures { get; set; }

        public Int32 Report { get; set; }

        public String Pattern { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public Boolean InitStartTime { get; set; }

        public Boolean EmptyRows { get; set; }

        public Boolean Idle { get; set; }

        public Boolean Amt { get; set; }

        /// <summary>
        /// Defaults to true when the request leaves it out, like the default orientation in
        /// ReportModel.
        /// </summary>
        public Boolean Landscape { get; set; } = true;

        /// <summary>
        /// Nullable, so a request without an export format stays distinguishable from one that
        /// names a format.
        /// </summary>
        public ExportType? ExportType { get; set; }

        public String User { get; set; }

        public IFormFile FormFile { get; set; }
    }
}

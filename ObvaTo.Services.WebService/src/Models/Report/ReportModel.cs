/*
 * Builds the JSON view of one report for a given report object. The view holds its id and name,
 * whether it is base or default, the archive types and sources from its data source, its pages
 * with a default page, and its orientation. Every constructor runs GetPatterns, which also sets
 * DefaultPattern. The two richer constructors then read Landscape from the stored report link of
 * the measure scheme or the equipment, but only for base reports.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.EquipTypeHelper;
using static ObvaTo.Data.ReportHelper;

namespace ObvaTo.Services.WebService.Models.Report
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    internal class ReportModel
    {
        /// <summary>
        /// Most of the public properties read this report on each access rather than copying values
        /// at construction.
        /// </summary>
        private DbReport Report;
        private ReportObject ReportObject;

        public Boolean Landscape { get; private set; } = true;

        public ReportModel(DbReport report, ReportObject reportObject)
        {
            Report = report;
            ReportObject = reportObject;
            // Patterns is get-only, so it is set once here; the call also assigns DefaultPattern
            // as a side effect.
            Patterns = GetPatterns(ReportObject);
        }

        public ReportModel(DbReport report, DbMeasureScheme schema, ReportObject reportObject) : this(report, reportObject)
        {
            // Only base reports look up a stored orientation; other reports keep Landscape true.
            if (IsBase)
            {
                // Takes the first row linking this scheme to this report. If no row is found, or
                // its value is null, Landscape stays true.
                var s = schema.Session.Query<DbMeasureSchemeReport>().FirstOrDefault(r => r.MeasureSchemeId == schema && r.ReportId == report);
                if (s != null)
                {
                    Landscape = s.Landscape ?? true;
                }

            }
        }

        public ReportModel(DbReport report, DbEquip equip, ReportObject reportObject) : this(report, reportObject)
        {
            if (IsBase)
            {
                // Same lookup as for schemes, but through the equipment's report links.
                var s = equip.Session.Query<DbEquipReport>().FirstOrDefault(item => item.EquipId == equip && item.ReportId == report);
                if (s != null)
                {
                    Landscape = s.Landscape ?? true;
                }
            }
        }

        public int Id => Report.Id;

        public bool IsBase => ReportHelper.ReportIsBase(Report);

        public string Name => Report.Name;

        /// <summary>
        /// True when GetDefaultReport returns this report for this ReportObject.
        /// </summary>
        public bool Default => Equals(ReportHelper.GetDefaultReport(Report.Session, ReportObject), Report);

        public string DefaultPattern { get; private set; }

        public IEnumerable<ArchiveTypeEnum> ArchiveTypes => ReportHelper.GetArchiveTypes((ReportDataSourceEnum)Report.DataSource);

        /// <summary>
        /// Maps the same archive types as ArchiveTypes one to one, so both sequences have the same
        /// length and order.
        /// </summary>
        public IEnumerable<ReportDataSourceEnum> Sources => ReportHelper.GetArchiveTypes((ReportDataSourceEnum)Report.DataSource).Select(i => i.GetReportDataSource());

        public IEnumerable<PatternModel> Patterns { get; }

        private IEnumerable<PatternModel> GetPatterns(ReportObject reportObject)
        {
            var patterns = new List<ReportTableInfo>();

            // Only base reports get pages. For others the list stays empty, Patterns is empty and
            // DefaultPattern stays null.
            if (Report != null && Report.ReportIsBase())
            {
                // The combined flags ask for tables that cover any of hour, day or month data.
                patterns.AddRange(reportObject.FindReportTables(ReportDataSourceEnum.Hour | ReportDataSourceEnum.Day | ReportDataSourceEnum.Month));
            }

            // This Select is deferred. Each enumeration of Patterns, as well as the Any and
            // ToArray calls below, builds new PatternModel objects and runs GetReportDataSources
            // again.
            var result = patterns.Select(r => new PatternModel { Name = r.Name, ArchiveTypes = r.DataSource.GetArchiveTypes(), Sources = GetReportDataSources(reportObject, r.DataSource) });
            if (result.Any())
            {
                // By default the first page is used; for pages A then B, this gives A.
                DefaultPattern = result.ToArray()[0].Name;
                // OrderBy is stable and Last takes the end, so with a tie the later page wins. For
                // example, flag counts 3, 5, 5 pick the third page.
                if (reportObject.Type == ReportObjectTypeEnum.Station || reportObject.Type == ReportObjectTypeEnum.Group)
                {
                    //для схем в отчете по умолчанию будет выбрана страница, которая содержит больше всего устройств
                    DefaultPattern = patterns.OrderBy(r => r.ReportItem.SystemType.Value.GetEnumUsedFlagValues().Count).Last().Name;
                }
            }

            return result;
        }

        /// <summary>
        /// Sources keep the order Hour, Day, Month. Each needs its flag in the pattern and an
        /// archive table in the equipment type. The list is empty unless the object is equipment or
        /// a measure scheme.
        /// </summary>
        private List<ReportDataSourceEnum> GetReportDataSources(ReportObject reportObject, ReportDataSourceEnum reportDataSource)
        {
            DbEquip equip = null;
            if (reportObject.Object is DbEquip)
            {
                equip = (DbEquip)reportObject.Object;
            }
            else if (reportObject.Object is DbMeasureScheme)
            {
                // A measure scheme contributes the equipment linked through its node.
                equip = ((DbMeasureScheme)reportObject.Object).NodeEquipId.EquipId;
            }

            var result = new List<ReportDataSourceEnum>();
            if (equip != null)
            {
                // The equipment type is found by its code. For example, pattern flags Hour|Month
                // with only a month archive table give [Month].
                var equipType = FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (reportDataSource.HasFlag(ReportDataSourceEnum.Hour) && equipType.FindArchiveTable(ArchiveTypeEnum.Hour) != null)
                {
                    result.Add(ReportDataSourceEnum.Hour);
                }

                if (reportDataSource.HasFlag(ReportDataSourceEnum.Day) && equipType.FindArchiveTable(ArchiveTypeEnum.Day) != null)
                {
                    result.Add(ReportDataSourceEnum.Day);
                }

                if (reportDataSource.HasFlag(ReportDataSourceEnum.Month) && equipType.FindArchiveTable(ArchiveTypeEnum.Month) != null)
                {
                    result.Add(ReportDataSourceEnum.Month);
                }
            }

            return result;
        }

    }
}

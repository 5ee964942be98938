/*
 * Builds the server side of a report screen: for a selected object (equipment, one measure scheme,
 * a list of schemes, a balance group or a scheme group) it produces the JSON the client needs,
 * checks report access, renders DevExpress reports from stored templates, and exports or signs
 * them. GetParams dispatches by object type to a builder that collects the allowed reports, picks
 * a default report, and fills a filter through BuildParam, UpdatePeriod and GetMeasures. Report is
 * the central renderer: GetPdfToSign, Sign, SignCert and Export all start from it. The signing
 * paths store the result through SaveSignedReport, which uses Convert to rebuild the key that
 * ReportFile also uses for lookups. Each public entry point opens its own unit of work or session
 * bag from VspClient and disposes it before returning.
 */
using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.Xpo;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.WebEncoders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ObvaTo;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Interfaces;
using ObvaTo.Services.WebService.Models.Report;
using ExportType = ObvaTo.Services.WebService.Enums.ExportType;

namespace ObvaTo.Services.WebService.Infrastructure.Report
{
    /// <summary>
    /// Report service built on BaseService. VspClient and StatusInfo come from the base class:
    /// VspClient supplies database sessions, the user id and the license, and StatusInfo is passed
    /// into every VspSelectedData and decides which measure schemes are allowed.
    /// </summary>
    [Obfuscation]
    class ReportService : BaseService
    {
        /// <summary>
        /// Passes the client and status info straight to BaseService and keeps no state of its own,
        /// so every method reads them through the base members.
        /// </summary>
        public ReportService(VspClient client, StatusInfo statusInfo)
            : base(client, statusInfo)
        { }

        /// <summary>
        /// One unit of work serves the whole call and goes to the builder that matches objType. A
        /// type with no case returns the empty JObject created first. The session is disposed when
        /// the builder returns, so the result must hold only values copied out of it;
        /// JObject.FromObject serializes values, so it does.
        /// </summary>
        public JObject GetParams(int[] ids, ReportObjectTypeEnum objType, ReportTypeEnum reportType)
        {
            // Fallback result for an objType that none of the cases below handles.
            var result = new JObject();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                switch (objType)
                {
                    case ReportObjectTypeEnum.Equip:
                        result = GetEquipParams(ids, reportType, session);
                        break;
                    case ReportObjectTypeEnum.MeasureScheme:
                        result = GetMeasureSchemaParams(ids, reportType, session);
                        break;
                    case ReportObjectTypeEnum.MeasureSchemeList:
                        result = GetMeasureSchemaListParams(ids, reportType, session);
                        break;
                    case ReportObjectTypeEnum.BalanceGroup:
                        result = GetBalanceGroupParams(ids, reportType, session);
                        break;
                    case ReportObjectTypeEnum.MeasureSchemeGroup:
                        result = GetMeasureSchemaGroupParams(ids, reportType, session);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Only items[0] is read. The result has five keys: reports (report models keyed by id
        /// string), measures (unit groups for the chosen archive type), filter (the default
        /// ReportParams), archiveTypes (the archive types the data source offers) and showIdle,
        /// which is always false for equipment. If no equipment has the id, equip is null and the
        /// member accesses further down throw.
        /// </summary>
        JObject GetEquipParams(int[] items, ReportTypeEnum reportType, UnitOfWork session)
        {
            var reports = new JObject();

            var equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == items[0]);

            // GetReportObjects returns a list for the report type, and only its first entry is
            // used as the report object for filtering and for the report models.
            var reportObject = 
                new VspSelectedData(
                    this.StatusInfo, equip).GetReportObjects(session, reportType)[0];
            
            // The equipment type code selects the report data source. That source decides which
            // archive types are offered and which default period BuildParam picks.
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            var reportSource = equipType.GetReportDataSource();
            var reportParam = BuildParam(reportSource, items, reportObject, SystemPropertiesReportPeriod.FromDb(session));
            var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
            // Reads the current user's property access from the same session as the user record.
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(session, user);
            var reportFilter = new ReportFilter(reportType, reportObject, user, reportSource);

            // All DbReport rows are loaded with ToList, and AllowObject then runs in memory as a
            // plain C# method. The Where stays deferred, so every later enumeration (ForEach,
            // First) runs AllowObject over the list again.
            var dbReports =
                session.Query<DbReport>().ToList().
                Where(r => reportFilter.AllowObject(r));
            // Each allowed report is serialized under its id as a string key, so a repeated id
            // would overwrite the earlier entry rather than add a second one.
            dbReports.
                ForEach(r => reports[r.Id.ToString()] =
                    JObject.FromObject(
                        new ReportModel(r, reportObject)));
            // HasValues is true once at least one report was added, which matches the
            // dbReports.Any() test used by the sibling builders.
            if (reports.HasValues)
            {
                // A default report configured for this object wins. Otherwise the first allowed
                // report is used. Example: allowed reports 7 and 12 and no default gives Report =
                // 7. When nothing is allowed, Report keeps whatever BuildParam left in it.
                var defRep = session.GetDefaultReport(ReportObject.FromDb(equip));

                reportParam.Report =
                    defRep?.Id ?? dbReports.First().Id;
            }

            // Only the measures array uses this camel-case serializer. The filter goes through
            // JObject.FromObject with default settings, so its property names follow the
            // ReportParams model as declared.
            var jsr = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            return new JObject
            {
                ["reports"] = reports,
                ["measures"] =
                    JArray.FromObject(GetMeasures(items, ReportObjectTypeEnum.Equip, reportParam.ArchiveType), jsr),
                ["filter"] = JObject.FromObject(reportParam),
                ["archiveTypes"] = new JArray(reportSource.GetArchiveTypes()),
                ["showIdle"] = false,
            };
        }

        /// <summary>
        /// Same result shape as GetEquipParams, but for one measure scheme. For Passport reports
        /// the data source stays Unknown, so BuildParam gets no archive-type preference from it and
        /// the showIdle and showAMT keys are left out. For other report types the data source comes
        /// from the equipment behind the scheme's node.
        /// </summary>
        JObject GetMeasureSchemaParams(int[] items, ReportTypeEnum reportType, UnitOfWork session)
        {
            var reports = new JObject();

            var measureScheme = session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == items[0]);

            var reportObject = 
                new VspSelectedData(
                    this.StatusInfo, measureScheme).GetReportObjects(session, reportType)[0];

            ReportDataSourceEnum reportSource = 
                ReportDataSourceEnum.Unknown;
            // Passport reports skip the node-equipment chain entirely. Every other report type
            // needs NodeEquipId and its equipment to be present, because the chain is dereferenced
            // without null checks.
            if (reportType != ReportTypeEnum.Passport)
            {
                reportSource = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code).GetReportDataSource();
            }
            var reportParam = BuildParam(reportSource, items, reportObject, SystemPropertiesReportPeriod.FromDb(session));

            var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(session, user);
            var reportFilter = new ReportFilter(reportType, reportObject, user, reportSource);
            var dbReports =
                session.Query<DbReport>().ToList().
                Where(r => reportFilter.AllowObject(r));
            dbReports.
                ForEach(r => reports[r.Id.ToString()] =
                    JObject.FromObject(
                        new ReportModel(r, reportObject)));
            // Same default-report choice as for equipment: a configured default for the scheme,
            // otherwise the first allowed report.
            if (dbReports.Any())
            {
                var defRep = session.GetDefaultReport(ReportObject.FromDb(measureScheme));

                reportParam.Report =
                    defRep?.Id ?? dbReports.First().Id;
            }

            var jsr = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var result = new JObject
            {
                ["reports"] = reports,
                ["measures"] =
                    JArray.FromObject(GetMeasures(items, ReportObjectTypeEnum.MeasureScheme, reportParam.ArchiveType), jsr),
                ["filter"] = JObject.FromObject(reportParam),
                ["archiveTypes"] = new JArray(reportSource.GetArchiveTypes())
            };
            // Visibility flags are added only for non-passport reports, so a passport result has
            // no showIdle or showAMT key at all.
            if (reportType != ReportTypeEnum.Passport)
            { SetControlsVisibilityFlags(result, measureScheme); }
            return result;
        }

        /// <summary>
        /// Sets showIdle and showAMT to true when at least one of the given schemes' system types
        /// allows the feature. Example: two schemes where only one has heat gives showIdle = true.
        /// An empty array makes Any return false, so both flags are false.
        /// </summary>
        void SetControlsVisibilityFlags(JObject obj, params DbMeasureScheme[] dbMeasureSchemes)
        {
            obj["showIdle"] = dbMeasureSchemes.Any(measureScheme => SchemeHelper.IsHaveHeat((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType));
            obj["showAMT"] = dbMeasureSchemes.Any(measureScheme => SchemeHelper.AllowCalcAverageMassTemperature((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType));
        }

        /// <summary>
        /// The list of schemes is treated as one report object with data source MeasureScheme.
        /// Every id is looked up in a single GetObjectsByKey call, and the null entries that call
        /// returns for missing keys are dropped before ReportObject.FromDb, so stale ids are
        /// skipped instead of failing.
        /// </summary>
        JObject GetMeasureSchemaListParams(int[] items, ReportTypeEnum reportType, UnitOfWork session)
        {
            var reports = new JObject();

            ReportDataSourceEnum reportSource = ReportDataSourceEnum.MeasureScheme;
            var reportObject = ReportObject.FromDb(session.
                GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, items.ToArray(), true).
                Cast<DbMeasureScheme>().
                Where(it => it != null));

            var reportParam = BuildParam(reportSource, items, reportObject, SystemPropertiesReportPeriod.FromDb(session));

            var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(session, user);

            // The schemes collected in the combined report object drive the showIdle and showAMT
            // flags at the end.
            var reportObjects = reportObject.GetMeasureSchemes();
            var reportFilter = new ReportFilter(reportType, reportObject, user, reportSource);

            var dbReports =
                session.Query<DbReport>().ToList().
                Where(r => reportFilter.AllowObject(r));
            dbReports.
                ForEach(r => reports[r.Id.ToString()] =
                    JObject.FromObject(
                        new ReportModel(r, reportObject)));
            if (dbReports.Any())
            {
                // Here the default report is looked up for the combined report object itself, not
                // for any single scheme.
                var defRep = session.GetDefaultReport(reportObject);

                reportParam.Report =
                    defRep?.Id ?? dbReports.First().Id;
            }

            var jsr = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var result = new JObject
            {
                ["reports"] = reports,
                ["measures"] =
                    JArray.FromObject(GetMeasures(items, ReportObjectTypeEnum.MeasureSchemeList, reportParam.ArchiveType), jsr),
                ["filter"] = JObject.FromObject(reportParam),
                ["archiveTypes"] = new JArray(reportSource.GetArchiveTypes()),
            };
            // Flags are set for every report type here, including passport.
            SetControlsVisibilityFlags(result, reportObjects);
            return result;
        }

        /// <summary>
        /// Balance group variant: it resolves the group by items[0] through VspSelectedData and
        /// uses data source MeasureScheme. The measure schemes the group's report object holds feed
        /// the visibility flags. Measures come from the group's TCDWAT schemes in GetMeasures.
        /// </summary>
        JObject GetBalanceGroupParams(int[] items, ReportTypeEnum reportType, UnitOfWork session)
        {
            var reports = new JObject();

            ReportDataSourceEnum reportSource = ReportDataSourceEnum.MeasureScheme;
            var reportObject =
                new VspSelectedData(
                    this.StatusInfo, session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == items[0])).GetReportObjects(session, reportType)[0];
            var reportParam = BuildParam(reportSource, items, reportObject, SystemPropertiesReportPeriod.FromDb(session));

            var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(session, user);
            var reportObjects = reportObject.GetMeasureSchemes();
            var reportFilter = new ReportFilter(reportType, reportObject, user, reportSource);

            var dbReports =
                session.Query<DbReport>().ToList().
                Where(r => reportFilter.AllowObject(r));
            dbReports.
                ForEach(r => reports[r.Id.ToString()] =
                    JObject.FromObject(
                        new ReportModel(r, reportObject)));
            if (dbReports.Any())
            {
                var defRep = session.GetDefaultReport(reportObject);

                reportParam.Report =
                    defRep?.Id ?? dbReports.First().Id;
            }

            var jsr = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var result = new JObject
            {
                ["reports"] = reports,
                ["measures"] =
                    JArray.FromObject(GetMeasures(items, ReportObjectTypeEnum.BalanceGroup, reportParam.ArchiveType), jsr),
                ["filter"] = JObject.FromObject(reportParam),
                ["archiveTypes"] = new JArray(reportSource.GetArchiveTypes()),
            };
            SetControlsVisibilityFlags(result, reportObjects);
            return result;
        }

        /// <summary>
        /// Scheme-group variant, built the same way as the balance-group one. GetMeasures restricts
        /// the group's schemes to those StatusInfo allows.
        /// </summary>
        JObject GetMeasureSchemaGroupParams(int[] items, ReportTypeEnum reportType, UnitOfWork session)
        {
            var reports = new JObject();

            ReportDataSourceEnum reportSource = ReportDataSourceEnum.MeasureScheme;
            var reportObject =
                new VspSelectedData(
                    this.StatusInfo, session.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == items[0])).GetReportObjects(session, reportType)[0];
            var reportParam = BuildParam(reportSource, items, reportObject, SystemPropertiesReportPeriod.FromDb(session));

            var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(session, user);
            var reportObjects = reportObject.GetMeasureSchemes();
            var reportFilter = new ReportFilter(reportType, reportObject, user, reportSource);

            var dbReports =
                session.Query<DbReport>().ToList().
                Where(r => reportFilter.AllowObject(r));
            dbReports.
                ForEach(r => reports[r.Id.ToString()] =
                    JObject.FromObject(
                        new ReportModel(r, reportObject)));
            if (dbReports.Any())
            {
                var defRep = session.GetDefaultReport(reportObject);

                reportParam.Report =
                    defRep?.Id ?? dbReports.First().Id;
            }

            var jsr = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var result = new JObject
            {
                ["reports"] = reports,
                ["measures"] =
                    JArray.FromObject(GetMeasures(items, ReportObjectTypeEnum.MeasureSchemeGroup, reportParam.ArchiveType), jsr),
                ["filter"] = JObject.FromObject(reportParam),
                ["archiveTypes"] = new JArray(reportSource.GetArchiveTypes()),
            };
            SetControlsVisibilityFlags(result, reportObjects);
            return result;
        }

        /// <summary>
        /// Builds the default filter. The period type is Day, the time type is Work, and the
        /// archive type is the first of Day, Hour, Month that the source offers, with All as the
        /// fallback. Example: a source offering Hour and Month gets Hour. The window is set from
        /// the data-source flags and then moved to the equipment's contract time by UpdatePeriod.
        /// </summary>
        ReportParams BuildParam(ReportDataSourceEnum source, int[] items, ReportObject reportObject,
            SystemPropertiesReportPeriod systemPropertiesReportPeriod)
        {
            var reportArchiveTypes = source.GetArchiveTypes();
            var result = new ReportParams
            {
                Items = items,
                Type = reportObject.Type,
                PeriodType = ReportPeriodTypeEnum.Day,
                ArchiveType =
                    reportArchiveTypes.Contains(ArchiveTypeEnum.Day) ? ArchiveTypeEnum.Day :
                    reportArchiveTypes.Contains(ArchiveTypeEnum.Hour) ? ArchiveTypeEnum.Hour :
                    reportArchiveTypes.Contains(ArchiveTypeEnum.Month) ? ArchiveTypeEnum.Month :
                    ArchiveTypeEnum.All,
                ReportTimeType = ReportTimeTypeEnum.Work
            };

            // DateTime.Today is local midnight, so every window below starts at 00:00 unless
            // UpdatePeriod moves it.
            var now = DateTime.Today;

            // PeriodType was just set to Day, so this branch is always taken here. The test
            // mirrors the Day/Interval condition that GetPeriod and Report use.
            if (result.PeriodType == ReportPeriodTypeEnum.Day ||
                result.PeriodType == ReportPeriodTypeEnum.Interval)
            {
                // The flags are tested in order MonthA, DayA, YearA, so a source carrying several
                // of them gets the monthly window. If none matches, this method leaves PeriodStart
                // and PeriodEnd unset, and UpdatePeriod still runs.
                if (source.HasFlag(ReportDataSourceEnum.MonthA))
                {
                    // Previous calendar month. Example: on the 15th of month M, the start is the
                    // 1st of M−1 at 00:00 and the end is the last day of M−1 at 23:59:59, one
                    // second before the 1st of M.
                    result.PeriodStart =
                        new DateTime(now.Year, now.Month, 1).
                        AddMonths(-1);
                    result.PeriodEnd =
                        result.PeriodStart.AddMonths(1).AddSeconds(-1);
                }
                else
                if (source.HasFlag(ReportDataSourceEnum.DayA))
                {
                    // Yesterday from 00:00:00 to 23:59:59.
                    result.PeriodStart =
                        now.AddDays(-1);
                    result.PeriodEnd =
                        result.PeriodStart.AddDays(1).AddSeconds(-1);
                }
                else
                if (source.HasFlag(ReportDataSourceEnum.YearA))
                {
                    // Whole previous calendar year, from January 1 00:00:00 to December 31
                    // 23:59:59.
                    result.PeriodStart =
                        new DateTime(now.AddYears(-1).Year, 1, 1);
                    result.PeriodEnd =
                        result.PeriodStart.AddYears(1).AddSeconds(-1);
                }

                UpdatePeriod(reportObject, result, systemPropertiesReportPeriod);
            }

            return result;
        }

        /// <summary>
        /// Moves a default window onto the equipment's contract (reporting) time and then
        /// normalizes it. It returns without changes when the object has no single equipment, the
        /// equipment type is unknown, or the type has no archive table for the chosen archive type.
        /// Each shift applies only when the table's used span is at least as coarse as the unit
        /// being shifted.
        /// </summary>
        void UpdatePeriod(ReportObject reportObject, IReportPeriodParams param,
            SystemPropertiesReportPeriod systemPropertiesReportPeriod)
        {
            var equip = reportObject?.GetEquip();
            if (equip == null)
                return;

            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType == null)
                return;

            var table = equipType.FindArchiveTable(param.ArchiveType);
            if (table == null)
                return;

            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(equip.Session, equip.Id);
            // A table whose Span is Empty gets a span computed from the latest equipment settings.
            // Tables with their own span pass null instead. UsedSpan below is compared against the
            // standard month, day and hour spans.
            var tableBag = table.Span == ArchiveTimeSpan.Empty ?
                new TableInfoBag(table, table.EquipTypeInfo.GetTableSpan(equipSettings, table)) :
                new TableInfoBag(table, null);
            var contractTime = equipType.GetTableContractTime(equipSettings, tableBag).ContractTime;

            // A contract month above 1 shifts both ends forward by month−1. Example: contract
            // month 3 on monthly or coarser archives gives AddMonths(2). Month 1 means no shift.
            if (contractTime.Month > 1 &&
                tableBag.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
            {
                param.PeriodStart = param.PeriodStart.AddMonths(contractTime.Month - 1);
                param.PeriodEnd = param.PeriodEnd.AddMonths(contractTime.Month - 1);
            }

            // The day of both ends is set to the contract day, clamped to the month's length.
            // Example: contract day 31 gives 30 in a 30-day month and 28 in a non-leap February.
            // Contract day 1 leaves the dates as they are.
            if (contractTime.Day > 1 &&
                tableBag.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
            {
                var start = param.PeriodStart;
                param.PeriodStart = new DateTime(start.Year, start.Month,
                    Math.Min(contractTime.Day, DateTime.DaysInMonth(start.Year, start.Month)));
                var end = param.PeriodEnd;
                param.PeriodEnd = new DateTime(end.Year, end.Month,
                    Math.Min(contractTime.Day, DateTime.DaysInMonth(end.Year, end.Month)));
            }

            // The time of day on both ends is replaced by the contract time. Example: a contract
            // time of 10:00 turns yesterday 00:00 to 23:59:59 into yesterday 10:00 to yesterday
            // 10:00, and ReportPeriodData below then turns that into the final range.
            if (contractTime.TimeSpan > TimeSpan.Zero &&
                tableBag.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
            {
                param.PeriodStart = param.PeriodStart.Date.Add(contractTime.TimeSpan);
                param.PeriodEnd = param.PeriodEnd.Date.Add(contractTime.TimeSpan);
            }

            // ReportPeriodData computes the final start and end from the archive type, period
            // type, init-start time and the system report-period settings, and its result replaces
            // both ends.
            var reportPeriod =
                ReportPeriodData.FromParameters(
                    reportObject,
                    param.ArchiveType,
                    param.PeriodType,
                    param.PeriodStart,
                    param.PeriodEnd,
                    param.InitStartTime,
                    systemPropertiesReportPeriod);

            param.PeriodStart = reportPeriod.TimeStart;
            param.PeriodEnd = reportPeriod.TimeEnd;
        }

        /// <summary>
        /// Returns the unit groups the client can choose for the objects, sorted by caption with
        /// one entry per group type. It returns an empty list when VspClient is null or not opened.
        /// Equipment takes its groups from its archive table. Schemes, lists, balance groups and
        /// scheme groups take them from each distinct scheme definition loaded from the file store.
        /// </summary>
        public List<MeasureUnitGroup> GetMeasures(int[] ids, ReportObjectTypeEnum objType, ArchiveTypeEnum archiveType)
        {
            var measures = new List<MeasureUnitGroup>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    // Maps each group type to its default unit type. The First calls below need
                    // every group type they meet to have an entry here; a missing type makes First
                    // throw InvalidOperationException.
                    var measures1 = MeasureUnitHelper.GetDefaultMeasureUnitsForView().
                        Select(r => new KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>(r.Key, r.Value.Type)).
                        ToList();

                    switch (objType)
                    {
                        // Equipment is resolved by ids[0] only. An unknown type or an archive
                        // table missing for archiveType leaves the list empty.
                        case ReportObjectTypeEnum.Equip:
                            {
                                var equip = session.GetObjectByKey<DbEquip>(ids[0]);
                                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                                if (equipType != null)
                                {
                                    var table = equipType.FindArchiveTable(archiveType);
                                    if (table != null)
                                        measures =
                                            (from r in table.GetUsedMeasureUnitGroups(true)
                                             where r.Type != MeasureUnitGroupTypeEnum.DateAndTime
                                             select new MeasureUnitGroup(r.Type,
                                                new HtmlString(r.Caption).Value,
                                                r.MeasureUnits,
                                                measures1.First(kvp => kvp.Key == r.Type).Value
                                            )).ToList();
                                }
                                break;
                            }
                        case ReportObjectTypeEnum.MeasureScheme:
                        case ReportObjectTypeEnum.MeasureSchemeList:
                            // Each scheme id is mapped to its scheme definition, and Distinct
                            // loads a definition shared by several schemes only once. Definitions
                            // that fail to load come back null and are skipped. A list of ids and
                            // a single scheme take the same path.
                            foreach (var gr in ids.Select(r => session.GetObjectByKey<DbMeasureScheme>(r).SchemeId).
                                Distinct().
                                Select(r => SchemeInfo.Load(FileStore.FromDatabase(r))).
                                Where(r => r != null).
                                Select(r => r.GetUsedMeasureUnitGroups(MeasureTypeEnum.Measure, true).
                                    Where(x => x.Type != MeasureUnitGroupTypeEnum.DateAndTime)).
                                Distinct())
                            {
                                // HtmlString.Value returns the caption string as given. Each group
                                // gets the default unit for its type from measures1.
                                measures.AddRange(
                                    gr.
                                    Select(r => new MeasureUnitGroup(r.Type,
                                                                new HtmlString(r.Caption).Value,
                                                                r.MeasureUnits,
                                        measures1.First(kvp => kvp.Key == r.Type).Value
                                        ))
                                    );
                            }
                            break;
                        case ReportObjectTypeEnum.BalanceGroup:
                            {
                                // The balance group's schemes come from StatusInfo for ids[0] with
                                // subgroup TCDWAT. GetObjectsByKeys then loads them in one call
                                // before their definitions are deduplicated and loaded as above.
                                foreach (var gr in session.GetObjectsByKeys<DbMeasureScheme>(
                                        StatusInfo.GetMeasureSchemesByBalanceGroup(ids[0], true, BalanceSubGroupEnum.TCDWAT), true, true).
                                    Select(r => r.SchemeId).
                                    Distinct().
                                    Select(r => SchemeInfo.Load(FileStore.FromDatabase(r))).
                                    Where(r => r != null).
                                    Select(r => r.GetUsedMeasureUnitGroups(MeasureTypeEnum.Measure, true).
                                        Where(x => x.Type != MeasureUnitGroupTypeEnum.DateAndTime)).
                                    Distinct())
                                {
                                    measures.AddRange(
                                        gr.
                                        Select(r => new MeasureUnitGroup(r.Type,
                                                                    new HtmlString(r.Caption).Value,
                                                                    r.MeasureUnits,
                                            measures1.First(kvp => kvp.Key == r.Type).Value
                                            ))
                                            );
                                }
                            }
                            break;
                        case ReportObjectTypeEnum.MeasureSchemeGroup:
                            {
                                // Group items are fetched by group id and materialized with
                                // ToArray before the StatusInfo permission check, which runs in
                                // memory. The HashSet collapses schemes that share a definition.
                                var sch = session.Query<DbMeasureSchemeGroupItem>().
                                    Where(r => r.MeasureSchemeGroupId.Id == ids[0]).ToArray().
                                    Where(r => StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id)).
                                    Select(r => r.MeasureSchemeId.SchemeId).ToHashSet();

                                foreach (var gr in sch
                                        .Select(r => SchemeInfo.Load(FileStore.FromDatabase(r)))
                                        .Where(r => r != null)
                                    .Select(r => r.GetUsedMeasureUnitGroups(MeasureTypeEnum.Measure, true).
                                        Where(x => x.Type != MeasureUnitGroupTypeEnum.DateAndTime))
                                    .Distinct())
                                {
                                    measures.AddRange(
                                        gr.
                                        Select(r => new MeasureUnitGroup(r.Type,
                                                                    new HtmlString(r.Caption).Value,
                                                                    r.MeasureUnits,
                                            measures1.First(kvp => kvp.Key == r.Type).Value
                                            ))
                                            );
                                }
                            }
                            break;
                    }
                }
            }

            // Sorting comes before Distinct, and Distinct keeps the first item of each group type.
            // Example: two groups of the same type captioned B and A leave only A.
            return measures.
                OrderBy(r => r.Caption).
                Distinct(new mugComparer()).
                ToList();
        }

        /// <summary>
        /// Treats two unit groups as equal when their Type matches, whatever their captions or
        /// units. The hash is built from Type alone, which keeps it consistent with Equals. Two
        /// nulls count as equal, and null never equals a non-null group.
        /// </summary>
        class mugComparer : IEqualityComparer<MeasureUnitGroup>
        {
            public bool Equals(MeasureUnitGroup x, MeasureUnitGroup y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Type == y.Type)
                {
                    return true;
                }

                return false;
            }

            public int GetHashCode(MeasureUnitGroup obj)
            {
                return ((int)obj.Type).GetHashCode();
            }
        }

        /// <summary>
        /// Normalizes a period for the client. The object is resolved from Items[0], or from all
        /// Items for a scheme list, and the period is passed through ReportPeriodData for Day and
        /// Interval periods. Any other period type, an unmatched object type or a closed client
        /// returns the given start and end unchanged. The parameters object is changed in place
        /// before being echoed back.
        /// </summary>
        public JObject GetPeriod(ReportParams parameters)
        {
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    IEnumerable<object> reportObjects = null;
                    if (parameters.Type == ReportObjectTypeEnum.MeasureScheme)
                    {
                        reportObjects =
                            new[] { session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == parameters.Items[0]) };
                    }
                    else
                    if (parameters.Type == ReportObjectTypeEnum.Equip)
                    {
                        reportObjects =
                            new[] { session.Query<DbEquip>().FirstOrDefault(r => r.Id == parameters.Items[0]) };
                    }
                    else
                    if (parameters.Type == ReportObjectTypeEnum.BalanceGroup)
                    {
                        reportObjects =
                            new[] { session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == parameters.Items[0]) };
                    }
                    else
                    if (parameters.Type == ReportObjectTypeEnum.MeasureSchemeGroup)
                    {
                        reportObjects =
                            new[] { session.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == parameters.Items[0]) };
                    }
                    else
                    if (parameters.Type == ReportObjectTypeEnum.MeasureSchemeList)
                    {
                        // Only the scheme list uses every id. The other types read Items[0] alone.
                        reportObjects = session.GetObjectsByKeys<DbMeasureScheme>(
                                    parameters.Items, true, false).Cast<object>();
                    }
                    if (reportObjects != null &&
                        (parameters.PeriodType == ReportPeriodTypeEnum.Day ||
                        parameters.PeriodType == ReportPeriodTypeEnum.Interval))
                    {
                        // VspSelectedData accepts the collection of resolved objects, and its
                        // first report object drives the period calculation, as in the builders
                        // above.
                        var reportObject = new VspSelectedData(this.StatusInfo, reportObjects).GetReportObjects(session, parameters.ReportType)[0];

                        var reportPeriod =
                            ReportPeriodData.FromParameters(
                                reportObject,
                                parameters.ArchiveType,
                                parameters.PeriodType,
                                parameters.PeriodStart,
                                parameters.PeriodEnd,
                                parameters.InitStartTime,
                               SystemPropertiesReportPeriod.FromDb(session));

                        parameters.PeriodStart = reportPeriod.TimeStart;
                        parameters.PeriodEnd = reportPeriod.TimeEnd;
                    }
                }
            }

            return new JObject
            {
                ["periodStart"] = parameters.PeriodStart,
                ["periodEnd"] = parameters.PeriodEnd
            };
        }

        /// <summary>
        /// Checks whether the user may run reportId on the given objects, by applying the same
        /// ReportFilter used for listing but with report type DefaultReport. The data source
        /// defaults to MeasureScheme and is replaced by the equipment type's source for equipment,
        /// and for a scheme with node equipment. If the object cannot be resolved, reportObject
        /// stays null and the result is false.
        /// </summary>
        public bool AllowReport(int reportId, int[] items, ReportObjectTypeEnum type)
        {
            var result = false;
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                var dbReport = session.Query<DbReport>().FirstOrDefault(r => r.Id == reportId);

                ReportObject reportObject = null;
                EquipTypeInfo equipTypeInfo = null;
                ReportDataSourceEnum dataSource =
                    ReportDataSourceEnum.MeasureScheme;
                switch (type)
                {
                    case ReportObjectTypeEnum.Equip:
                        {
                            var dbEquip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == items[0]);

                            if (dbEquip != null)
                            {
                                reportObject = ReportObject.FromDb(dbEquip);
                                // TryFindEquipType leaves the MeasureScheme data source in place
                                // when the code maps to no known equipment type, instead of
                                // throwing.
                                if (EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code, out equipTypeInfo))
                                    dataSource = equipTypeInfo.GetReportDataSource();
                            }
                            break;
                        }
                    case ReportObjectTypeEnum.MeasureScheme:
                        {
                            var dbMeasureScheme = session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == items[0]);

                            if (dbMeasureScheme != null)
                            {
                                reportObject = ReportObject.FromDb(dbMeasureScheme);
                                // A scheme without node equipment keeps the MeasureScheme data
                                // source.
                                if (dbMeasureScheme.NodeEquipId != null)
                                    if (EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code, out equipTypeInfo))
                                        dataSource = equipTypeInfo.GetReportDataSource();
                            }
                            break;
                        }
                    case ReportObjectTypeEnum.MeasureSchemeList:
                        {
                            // The scheme list resolves every id, and the materialized array
                            // becomes one combined report object.
                            var dbMeasureSchemes = session.GetObjectsByKeys<DbMeasureScheme>(items, true, false).ToArray();
                            reportObject = ReportObject.FromDb(dbMeasureSchemes);
                            break;
                        }
                    case ReportObjectTypeEnum.BalanceGroup:
                        {
                            var dbBalanceGroup = session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == items[0]);

                            reportObject = ReportObject.FromDb(dbBalanceGroup);
                            break;
                        }
                    case ReportObjectTypeEnum.MeasureSchemeGroup:
                        {
                            var dbMeasureGroup = session.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == items[0]);

                            if (dbMeasureGroup != null)
                            {
                                reportObject = ReportObject.FromDb(dbMeasureGroup);
                            }
                            break;
                        }
                }
                if (reportObject != null)
                {
                    var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
                    var reportFilter = new ReportFilter(ReportTypeEnum.DefaultReport, reportObject, user, dataSource);
                    if (reportFilter.AllowObject(dbReport))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Renders a report from its stored template. The archive type maps to a data source
        /// (Hour→DayA, Day→MonthA, Month→YearA, anything else→MonthA), which is used only to look
        /// up the named table pattern. When the stored template has no source, an empty XtraReport
        /// is returned. Every exception is rethrown as a ResponseException that carries only the
        /// message.
        /// </summary>
        public DevExpress.XtraReports.UI.XtraReport Report(ReportParams model)
        {
            try
            {
                var reportDataSource = ReportDataSourceEnum.Unknown;
                switch (model.ArchiveType)
                {
                    case ArchiveTypeEnum.Hour:
                        reportDataSource = ReportDataSourceEnum.DayA;
                        break;
                    case ArchiveTypeEnum.Day:
                        reportDataSource = ReportDataSourceEnum.MonthA;
                        break;
                    case ArchiveTypeEnum.Month:
                        reportDataSource = ReportDataSourceEnum.YearA;
                        break;
                    default:
                        reportDataSource = ReportDataSourceEnum.MonthA;
                        break;
                }

                DevExpress.XtraReports.UI.XtraReport ret = new DevExpress.XtraReports.UI.XtraReport();
                // A session bag is used here instead of a unit of work. Its SessionSpDef serves
                // every query, and the bag itself goes to PrepareReport.
                using (var session = VspClient.CreateSessionBag(false))
                {
                    DbReport dbReport = session.SessionSpDef.GetObjectByKey<DbReport>(model.Report);

                    FileStore fileStore = FileStore.FromDatabase(dbReport);

                    if (fileStore.Source != null)
                    {
                        ReportInfo reportInfo = ReportInfo.Load(fileStore);
                        // The returned report starts as the stored layout. CreateReport and
                        // PrepareReport below add to it.
                        ret = DevExpress.XtraReports.UI.XtraReport.FromStream(reportInfo.Template, true);

                        ReportParameters reportParams = new ReportParameters
                        {
                            ArchiveType = model.ArchiveType,
                            DbReportId = model.Report,
                            PeriodType = model.PeriodType,
                            ReportTimeType = model.ReportTimeType
                        };

                        VspSelectedData selectedData = null;
                        switch (model.Type)
                        {
                            case ReportObjectTypeEnum.MeasureScheme:
                                selectedData =
                                    new VspSelectedData(this.StatusInfo, session.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == model.Items[0]));

                                // Only single schemes and equipment have their period normalized
                                // here. This writes back into model, so callers see the adjusted
                                // PeriodStart and PeriodEnd afterwards. Lists and groups use the
                                // period exactly as the client sent it.
                                if (model.PeriodType == ReportPeriodTypeEnum.Day ||
                                    model.PeriodType == ReportPeriodTypeEnum.Interval)
                                {
                                    var reportPeriod =
                                        ReportPeriodData.FromParameters(
                                            selectedData.GetReportObjects(session.SessionSpDef, model.ReportType)[0],
                                            model.ArchiveType,
                                            model.PeriodType,
                                            model.PeriodStart,
                                            model.PeriodEnd,
                                            model.InitStartTime,
                                    SystemPropertiesReportPeriod.FromDb(session.SessionSpDef));

                                    model.PeriodStart = reportPeriod.TimeStart;
                                    model.PeriodEnd = reportPeriod.TimeEnd;
                                }
                                break;
                            case ReportObjectTypeEnum.Equip:
                                selectedData =
                                    new VspSelectedData(this.StatusInfo, session.SessionSpDef.Query<DbEquip>().FirstOrDefault(r => r.Id == model.Items[0]));

                                if (model.PeriodType == ReportPeriodTypeEnum.Day ||
                                    model.PeriodType == ReportPeriodTypeEnum.Interval)
                                {
                                    var reportPeriod =
                                        ReportPeriodData.FromParameters(
                                            selectedData.GetReportObjects(session.SessionSpDef, model.ReportType)[0],
                                            model.ArchiveType,
                                            model.PeriodType,
                                            model.PeriodStart,
                                            model.PeriodEnd,
                                            model.InitStartTime,
                                    SystemPropertiesReportPeriod.FromDb(session.SessionSpDef));

                                    model.PeriodStart = reportPeriod.TimeStart;
                                    model.PeriodEnd = reportPeriod.TimeEnd;
                                }
                                break;
                            case ReportObjectTypeEnum.MeasureSchemeList:
                                // As in GetMeasureSchemaListParams, missing ids come back null and
                                // are dropped before the combined selection is built.
                                selectedData =
                                    new VspSelectedData(
                                        this.StatusInfo, session.SessionSpDef.
                                        GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme,
                                        model.Items, true).
                                        Cast<DbMeasureScheme>().
                                        Where(r => r != null));
                                break;
                            case ReportObjectTypeEnum.BalanceGroup:
                                selectedData =
                                    new VspSelectedData(
                                        this.StatusInfo, session.SessionSpDef.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == model.Items[0]));
                                break;
                            case ReportObjectTypeEnum.MeasureSchemeGroup:
                                selectedData =
                                    new VspSelectedData(
                                        this.StatusInfo, session.SessionSpDef.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == model.Items[0]));
                                break;
                        }

                        // The first report object for the requested report type is what the
                        // template, the data set and the license check all work against.
                        reportParams.ReportObject = selectedData.GetReportObjects(session.SessionSpDef, model.ReportType)[0];
                        
                        // Passport reports carry no period, so PeriodTimeStart and PeriodTimeEnd
                        // stay at their defaults.
                        if (model.ReportType != ReportTypeEnum.Passport)
                        {
                            reportParams.PeriodTimeStart = model.PeriodStart;
                            reportParams.PeriodTimeEnd = model.PeriodEnd;
                        }
                        reportParams.AddEmptyRows = model.EmptyRows;
                        reportParams.EnableCalcWhenIdle = model.Idle;
                        reportParams.AverageMassTemperature = model.Amt;
                        reportParams.Landscape = model.Landscape;
                        reportParams.ReportType = model.ReportType;
                        // Each client choice maps a group type to a unit type, and the unit type
                        // is turned into the unit object through MeasureUnitHelper.MeasureUnits.
                        foreach (var item in model.Measures)
                        {
                            reportParams.MeasureUnits.Add(item.Key,
                                   ObvaTo.Data.MeasureUnitHelper.MeasureUnits[item.Value]);
                        }

                        //time
                        reportParams.MeasureUnits[MeasureUnitGroupTypeEnum.DateAndTime] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Hour];

                        // A named pattern picks the report table with that name among the tables
                        // for the object and data source. An unknown name leaves ReportTableInfo
                        // null.
                        if (!StringHelper.IsNullOrWhiteSpace(model.Pattern))
                        {
                            reportParams.ReportTableInfo =
                                ReportHelper.FindReportTables(reportParams.ReportObject,
                                    reportDataSource).FirstOrDefault(r => r.Name == model.Pattern);
                        }

                        // Only the base report, whose id FindReportBaseId returns, has its layout
                        // generated in code. Every other report renders its template as stored.
                        if (model.Report == ReportHelper.FindReportBaseId(session.SessionSpDef))
                        {
                            ReportHelper.CreateReport(reportParams, ret);
                        }

                        ReportDataSet dataSet = ReportHelper.CreateReportDataSet(reportInfo, reportParams);
                        // The license decides whether this report object is allowed, and
                        // PrepareReport receives that flag together with the data set and
                        // parameters.
                        var allowedObject = VspLicenseHelper.IsAllowedReportObject(
                            VspLicense.LoadFromAppService(VspClient), reportParams.ReportObject);
                        ReportHelper.PrepareReport(allowedObject, session, ret, dataSet, reportInfo, reportParams);

                        // Commas are removed from the display name, and Export uses that name as
                        // the downloaded file name.
                        ret.DisplayName = ret.DisplayName.Replace(",", "");
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw new ResponseException(ex.Message);
            }
        }

        /// <summary>
        /// Passport variant of Report. It always renders a single scheme from Items[0] with report
        /// type Passport and no period. Each measure entry is a pair with the group type at index 0
        /// and the unit type at index 1. It has no try/catch, so failures reach the caller as the
        /// original exceptions. A template without source returns an empty report.
        /// </summary>
        public DevExpress.XtraReports.UI.XtraReport Passport(PassportParams model)
        {
            DevExpress.XtraReports.UI.XtraReport ret = new DevExpress.XtraReports.UI.XtraReport();
            using (var session = VspClient.CreateSessionBag(false))
            {
                DbReport dbReport = session.SessionSpDef.GetObjectByKey<DbReport>(model.Report);

                FileStore fileStore = FileStore.FromDatabase(dbReport);

                if (fileStore.Source != null)
                {
                    ReportInfo reportInfo = ReportInfo.Load(fileStore);
                    ret = DevExpress.XtraReports.UI.XtraReport.FromStream(reportInfo.Template, true);

                    ReportParameters reportParams = new ReportParameters()
                    {
                        DbReportId = model.Report
                    };
                    VspSelectedData selectedData =
                        new VspSelectedData(this.StatusInfo, session.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == model.Items[0]));
                    reportParams.ReportObject = selectedData.GetReportObjects(session.SessionSpDef, ReportTypeEnum.Passport)[0];
                    reportParams.ReportType = ReportTypeEnum.Passport;

                    foreach (var item in model.Measures)
                    {
                        // Both values are cast from the pair's elements into the group and unit
                        // enums before the unit object is looked up.
                        reportParams.MeasureUnits.Add((MeasureUnitGroupTypeEnum)item[0],
                                ObvaTo.Data.MeasureUnitHelper.MeasureUnits[(MeasureUnitTypeEnum)item[1]]);
                    }
                    //time
                    reportParams.MeasureUnits[MeasureUnitGroupTypeEnum.DateAndTime] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Hour];

                    if (model.Report == ReportHelper.FindReportBaseId(session.SessionSpDef))
                    {
                        ReportHelper.CreateReport(reportParams, ret);
                    }

                    var dataSet = ReportHelper.CreateReportDataSet(reportInfo, reportParams);
                    var allowedObject = VspLicenseHelper.IsAllowedReportObject(
                        VspLicense.LoadFromAppService(VspClient), reportParams.ReportObject);
                    ReportHelper.PrepareReport(allowedObject, session, ret, dataSet, reportInfo, reportParams);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reports whether a signed PDF already exists for these parameters. It looks only when the
        /// report type is Archive and the license allows crypto signing, and it returns null
        /// otherwise or when nothing is stored. The lookup key is built by Convert, the same key
        /// SaveSignedReport uses, so the two find the same record.
        /// </summary>
        public async Task<JObject> ReportFile(ReportParams parameters, CancellationTokenSource cancellationTokenSource)
        {
            JObject data = null;
            // The database lookup runs on a thread-pool task, and data is assigned inside the
            // lambda before the task returns it.
            var task = Task.Run(() =>
            {
                if (parameters.ReportType == ReportTypeEnum.Archive &&
                    VspLicenseHelper.IsAllowedCryptSign(VspLicense.LoadFromAppService(VspClient)))
                {
                    using (var session = VspClient.CreateUnitOfWork(true))
                    {
                        var reportFile = ReportFileHelper.FindReportFileInDb(Convert(parameters, session),
                            session, ReportTaskStoreTypeEnum.Database, FileFormatEnum.SignPdf);
                        if (reportFile != null)
                        {
                            data = new JObject()
                            {
                                ["id"] = reportFile.Id,
                                ["hasFile"] = reportFile.SignFile != null
                            };
                        }
                    }
                }
                return data;
            });

            return await task;
        }

        /// <summary>
        /// Returns the stored signed report as a file, or an Error result with a message. The name
        /// is the scheme's or else the equipment's full name, then the report name, the template
        /// name if any, and the extension. Example: scheme S1, report Daily, template T and ext pdf
        /// give "S1, Daily, T.pdf". A missing record, an unsigned record and a closed client each
        /// set Type to Error and their own Text.
        /// </summary>
        public Result LoadReportFile(int reportFileId, string ext)
        {
            var result = new Result()
            {
                Title = "Выгрузка отчета",
                Text = "завершена.",
                Data = new JObject
                {
                    ["fileName"] = null,
                    ["file"] = null
                }
            };
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    DbReportFile reportFile = session.Query<DbReportFile>().FirstOrDefault(r => r.Id == reportFileId);
                    if (reportFile != null)
                    {
                        if (reportFile.SignFile != null)
                        {
                            result.Data["fileName"] = (reportFile.MeasureSchemeId != null ?
                            reportFile.MeasureSchemeId.FullName + ", " : reportFile.EquipId != null ? reportFile.EquipId.FullName + ", " : "") + reportFile.ReportId.Name
                             + (StringHelper.IsNullOrWhiteSpace(reportFile.ReportTemplateName) ? "" : ", " + reportFile.ReportTemplateName) + "." + ext;
                            // For pdf the value of SignFile.GetSourceFile() is returned. Any other
                            // extension returns the stored SignFile bytes themselves.
                            result.Data["file"] = ext == "pdf" ? reportFile.SignFile.GetSourceFile() : reportFile.SignFile;
                        }
                        else
                        {
                            result.Type = Api.Enums.ResultType.Error;
                            result.Text = "Отчет не подписан.";
                        }
                    }
                    else
                    {
                        result.Type = Api.Enums.ResultType.Error;
                        result.Text = string.Format("Отчет {0} не найден.", reportFileId);
                    }
                }
            }
            else
            {
                result.Type = Api.Enums.ResultType.Error;
                result.Text = "VspClient закрыт.";
            }
            return result;
        }

        /// <summary>
        /// Renders the report, stamps the signed watermark and returns the PDF bytes, all in
        /// memory. CreateDocument is not called first, so the per-page loop in SetWatermark has no
        /// pages yet, and the watermark reaches the PDF through report.Watermark.
        /// </summary>
        public byte[] GetPdfToSign(ReportParams parameters)
        {
            var arr = Array.Empty<byte>();

            var report = Report(parameters);

            SetWatermark(report);

            using (var stream = new System.IO.MemoryStream())
            {
                report.ExportToPdf(stream);
                arr = stream.ToArray();
            }

            return arr;
        }

        /// <summary>
        /// Signs a rendered report with a server-held certificate. It reads the root-certificate
        /// system node (a default settings object when none is stored), renders and watermarks the
        /// report, and saves it in the DevExpress document format. It then hands a SignReport task
        /// to AsHelper and polls every 150 ms until the helper stops or cancellation is requested.
        /// The signature arrives through the Request event and is stored by SaveSignedReport.
        /// </summary>
        public async Task<JObject> SignCert(SignCertParams parameters, CancellationTokenSource source)
        {
            try
            {
                var isRunning = true;
                ResponseException exception = null;
                JObject obj = null;

                await Task.Run(async () =>
                {
                    int rootCertSystemNodeId;
                    // The session is closed before rendering starts, because Report and
                    // SaveSignedReport each open their own.
                    using (var session = VspClient.CreateUnitOfWork(true))
                    {
                        var systemPropertiesRootCert = SystemPropertiesRootCertificateServer.FromDb(session) ??
                            new SystemPropertiesRootCertificateServer();
                        rootCertSystemNodeId = systemPropertiesRootCert.RootCertificateSystemNode;
                    }

                    var report = this.Report(parameters);
                    // CreateDocument builds the pages first, so SetWatermark can stamp each
                    // generated page as well as the report.
                    report.CreateDocument();
                    SetWatermark(report);

                    byte[] reportInformation = new byte[0];
                    using (var stream = new System.IO.MemoryStream())
                    {
                        report.PrintingSystem.SaveDocument(stream);
                        reportInformation = stream.ToArray();
                    }

                    var asTask = new AsHelperTask
                    {
                        SystemNodeId = rootCertSystemNodeId,
                        SubjectName = parameters.Certificate.Subject,
                        Thumbprint = parameters.Certificate.Thumbprint,
                        Password = parameters.Certificate.Password,
                        Report = reportInformation,
                        Type = AsHelperTaskTypeEnum.SignReport
                    };

                    var helper = new AsHelper
                    {
                        Client = VspClient
                    };
                    // Stopped ends the polling loop. A failed request is recorded and only thrown
                    // after Task.Run completes, from the calling context.
                    helper.Stopped += (o, e) =>
                    {
                        isRunning = false;
                        if (!e.GoodRequest)
                        {
                            exception = new ResponseException("Подписать отчет не удалось.");
                        }
                    };
                    // The signature bytes come back under the "SignReport" key and are saved
                    // together with the unsigned document bytes. If that key never arrives, obj
                    // stays null and null is returned.
                    helper.Request += (o, e) =>
                    {
                        if (e.Task.Objects.ContainsKey("SignReport"))
                        {
                            obj = SaveSignedReport(parameters, reportInformation
                                , e.Task.Objects["SignReport"] as byte[]
                                );
                        }
                    };
                    helper.Start(asTask);

                    while (isRunning && !source.IsCancellationRequested)
                    {
                        await Task.Delay(150);
                    }
                });

                // A failed signing stops here. A cancelled wait with no failure returns whatever
                // obj holds, which may be null.
                if (exception != null)
                {
                    throw exception;
                }
                return obj;
            }
            catch (ResponseException re)
            {

                throw new ResponseException(re.Message);
            }
            catch (Exception ex)
            {
                throw new ResponseException(ex.Message) { Type = ErrorType.SimpleError };
            }
        }

        /// <summary>
        /// Stores a signature produced on the client. The report is rendered and watermarked the
        /// same way as in SignCert, the uploaded FormFile supplies the signature bytes, and both go
        /// to SaveSignedReport. Errors are wrapped the same way as in SignCert.
        /// </summary>
        public async Task<JObject> Sign(ReportParams parameters, CancellationTokenSource source)
        {
            try
            {
                var obj = await Task.Run(() =>
                {
                    var report = this.Report(parameters);
                    report.CreateDocument();
                    SetWatermark(report);

                    byte[] data = null;
                    using (var stream = new System.IO.MemoryStream())
                    {
                        report.PrintingSystem.SaveDocument(stream);
                        data = stream.ToArray();
                    }

                    byte[] signFile = null;
                    using (var stream = new System.IO.MemoryStream())
                    {
                        parameters.FormFile.CopyTo(stream);
                        signFile = stream.ToArray();
                    }

                    return SaveSignedReport(parameters, data, signFile);
                });

                return obj;
            }
            catch (ResponseException re)
            {

                throw new ResponseException(re.Message);
            }
            catch (Exception ex)
            {
                throw new ResponseException(ex.Message) { Type = ErrorType.SimpleError };
            }
        }

        /// <summary>
        /// Creates or updates the signed-PDF record for these parameters. It finds an existing
        /// record by the Convert key, and otherwise creates one with a data source mapped from the
        /// archive type (Hour→DayA, Month→YearA, everything else→MonthA). Only a single scheme or
        /// equipment is linked on the record. Data and SignFile are always overwritten, so signing
        /// again replaces the stored pair.
        /// </summary>
        JObject SaveSignedReport(ReportParams parameters, byte[] data, byte[] signFile)
        {
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                ReportParameters reportParams = Convert(parameters, session);

                DbReportFile dbReportFile = ReportFileHelper.FindReportFileInDb(reportParams,
                    session, ReportTaskStoreTypeEnum.Database, FileFormatEnum.SignPdf);

                if (dbReportFile == null)
                {
                    ReportDataSourceEnum ds;

                    switch (parameters.ArchiveType)
                    {
                        case ArchiveTypeEnum.Hour:
                            ds = ReportDataSourceEnum.DayA;
                            break;
                        case ArchiveTypeEnum.Day:
                        // The default label shares the Day case, so any unlisted archive type is
                        // stored as MonthA, the same mapping Report uses.
                        default:
                            ds = ReportDataSourceEnum.MonthA;
                            break;
                        case ArchiveTypeEnum.Month:
                            ds = ReportDataSourceEnum.YearA;
                            break;
                    }

                    dbReportFile = new DbReportFile(session)
                    {
                        ReportId = session.GetObjectByKey<DbReport>(parameters.Report, true),
                        ReportTemplateName = parameters.Pattern,
                        DataSource = (int)ds,
                        TimeStart = parameters.PeriodStart,
                        TimeEnd = parameters.PeriodEnd,
                        MeasureSchemeId = parameters.Type == ReportObjectTypeEnum.MeasureScheme ?
                            session.Query<DbMeasureScheme>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]) : null,
                        EquipId = parameters.Type == ReportObjectTypeEnum.Equip ?
                            session.Query<DbEquip>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]) : null,

                        StoreType = (int)ReportTaskStoreTypeEnum.Database,
                        FileFormat = (int)FileFormatEnum.SignPdf,
                        Error = (int)ReportTaskErrorEnum.None,
                    };
                }

                dbReportFile.Data = data;
                dbReportFile.SignFile = signFile;

                // Id is read after CommitChanges, so a newly created record reports the key it was
                // saved under.
                session.CommitChanges();

                return new JObject()
                {
                    ["id"] = dbReportFile.Id,
                    ["hasFile"] = dbReportFile.SignFile != null
                };
            }
        }

        /// <summary>
        /// Builds the minimal ReportParameters used to find stored report files: the archive type,
        /// report id, period, report object and optional pattern table. The pattern table is always
        /// looked up with the MeasureScheme data source. An unhandled object type leaves the report
        /// object null.
        /// </summary>
        ReportParameters Convert(ReportParams parameters, UnitOfWork session)
        {
            ReportObject reportObject = null;

            switch (parameters.Type)
            {
                case ReportObjectTypeEnum.BalanceGroup:
                    reportObject =
                        ReportObject.FromDb(
                            session.Query<DbBalanceGroup>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]));
                    break;
                case ReportObjectTypeEnum.Equip:
                    reportObject =
                        ReportObject.FromDb(
                            session.Query<DbEquip>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]));
                    break;
                case ReportObjectTypeEnum.MeasureScheme:
                    reportObject =
                        ReportObject.FromDb(
                            session.Query<DbMeasureScheme>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]));
                    break;
                case ReportObjectTypeEnum.MeasureSchemeGroup:
                    reportObject =
                        ReportObject.FromDb(
                            session.Query<DbMeasureSchemeGroup>().
                            FirstOrDefault(r => r.Id == parameters.Items[0]));
                    break;
                case ReportObjectTypeEnum.MeasureSchemeList:
                    reportObject =
                        ReportObject.FromDb(
                            session.GetObjectsByKeys<DbMeasureScheme>(parameters.Items, false, false));
                    break;
            }

            return new ReportParameters
            {
                ArchiveType = parameters.ArchiveType,
                DbReportId = parameters.Report,
                ReportTableInfo =
                    !StringHelper.IsNullOrWhiteSpace(parameters.Pattern) ?
                    ReportHelper.FindReportTables(reportObject,
                        ReportDataSourceEnum.MeasureScheme).FirstOrDefault(r => r.Name == parameters.Pattern) : null,
                PeriodTimeStart = parameters.PeriodStart,
                PeriodTimeEnd = parameters.PeriodEnd,
                ReportObject = reportObject
            };
        }

        /// <summary>
        /// Stamps the signed-report text on the report. The watermark is copied to report.Watermark
        /// and assigned to every page that already exists, which covers both rendered and not yet
        /// rendered reports. TextTransparency is on the DevExpress 0–255 scale, and the font keeps
        /// the default family at size 40.
        /// </summary>
        void SetWatermark(DevExpress.XtraReports.UI.XtraReport report)
        {
            var watermark =
                new Watermark
                {
                    Text = "Отчет подписан",
                    TextDirection = DirectionMode.Horizontal,
                    TextTransparency = 150,
                    ForeColor = System.Drawing.Color.DodgerBlue,
                    ShowBehind = false
                };
            watermark.Font = new System.Drawing.Font(watermark.Font.FontFamily, 40);

            report.Watermark.CopyFrom(watermark);

            foreach (var page in report.Pages)
                page.AssignWatermark(watermark);
        }

        /// <summary>
        /// Renders the report and exports it in the format ExportType asks for. The extension is
        /// appended to the display name, which Report has already stripped of commas. An ExportType
        /// not listed gives empty data and the bare name. A null ExportType makes .Value throw, and
        /// that error, like any other, is rethrown as a plain Exception carrying only the message.
        /// </summary>
        public async Task<(byte[] data, string fileName)> Export(ReportParams param, CancellationTokenSource tokenSource)
        {
            try
            {
                var report = this.Report(param);

                var fileName = report.DisplayName;
                // With a using declaration the stream lives until the method ends, so ToArray at
                // the return still reads the exported bytes.
                using var stream = new System.IO.MemoryStream();
                switch (param.ExportType.Value)
                {
                    case ExportType.Doc:
                        fileName += ".docx";
                        await report.ExportToDocxAsync(stream);
                        break;
                    case ExportType.Csv:
                        fileName += ".csv";
                        await report.ExportToCsvAsync(stream);
                        break;
                    case ExportType.Pdf:
                        fileName += ".pdf";
                        await report.ExportToPdfAsync(stream);
                        break;
                    case ExportType.Rtf:
                        fileName += ".rtf";
                        await report.ExportToRtfAsync(stream);
                        break;
                    case ExportType.Xls:
                        fileName += ".xls";
                        await report.ExportToXlsAsync(stream);
                        break;
                    case ExportType.Xlsx:
                        fileName += ".xlsx";
                        await report.ExportToXlsxAsync(stream);
                        break;
                }

                return (stream.ToArray(), fileName);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

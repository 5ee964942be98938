/*
 * Produces three results for one measure scheme in the energy-consumption monitoring report: a
 * default filter with selectable measure units, the rendered HTML report, and recalculated period
 * bounds. Each public method runs its database work inside Task.Run and opens its own unit of work
 * or session bag from VspClient, so calls share no state. All three key on the same scheme Id.
 * Params builds a filter preset to a fact DayApr period. Report and Period take a
 * ReportBrarerelParams: Report validates the archive and renders the document, and Period
 * recomputes only the approximate period types.
 */
using DevExpress.Xpo;
using Microsoft.AspNetCore.Html;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Builders;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Infrastructure.Report
{
    internal class BrarerelService : BaseService
    {
        public BrarerelService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Builds the initial filter JSON. It holds the measures array, a filter object with
        /// DayApr, Fact, the computed period bounds and amt switched off, and showAMT, which
        /// depends on the scheme's system type.
        /// </summary>
        public async Task<JObject> Params(int id)
        {
            var result = await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork(true))
                {
                    var scheme = uow.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);
                    var si = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                    // Flattens the default view unit of each group into group/unit-type pairs,
                    // used below to preselect a unit per measure group. First throws if the scheme
                    // uses a group that has no default entry.
                    var measures = MeasureUnitHelper.GetDefaultMeasureUnitsForView()
                        .Select(r => new KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>(r.Key, r.Value.Type)).ToList();
                    // A camelCase serializer is needed so that the MeasureUnitGroup objects reach
                    // the client with the same lowercase-first keys as the hand-built filter
                    // object.
                    var jsonSerializer = new JsonSerializer() { ContractResolver = new CamelCasePropertyNamesContractResolver() };
                    var param = new ReportBrarerelParams()
                    {
                        Id = id,
                        TimeType = ReportTimeTypeEnum.Fact,
                        PeriodType = ReportPeriodTypeEnum.DayApr
                    };
                    var sysPatternPeriod = SystemPropertiesReportPeriod.FromDb(uow);
                    // UpdatePeriod fills param.PeriodStart and PeriodEnd from the DayApr type and
                    // the system period pattern. It must run before the ReportPeriodData call,
                    // which reads those two values.
                    new ReportFilterBuilder().UpdatePeriod(ReportObject.FromDb(scheme), param, sysPatternPeriod);
                    var reportObject = ReportObject.FromDb(uow.GetObjectByKey<DbMeasureScheme>(id));
                    // Turns the param bounds into day-archive TimeStart and TimeEnd, and those
                    // become the periodStart and periodEnd sent to the client.
                    var reportPeriodData = ReportPeriodData.FromParameters(reportObject, ArchiveTypeEnum.Day, param.PeriodType, param.PeriodStart, param.PeriodEnd, true, SystemPropertiesReportPeriod.FromDb(uow));
                    var json = new JObject
                    {
                        ["measures"] = new JArray(),
                        ["filter"] = new JObject
                        {
                            ["periodType"] = (int)ReportPeriodTypeEnum.DayApr,
                            ["timeType"] = (int)ReportTimeTypeEnum.Fact,
                            ["periodEnd"] = reportPeriodData.TimeEnd,
                            ["periodStart"] = reportPeriodData.TimeStart,
                            ["amt"] = false
                        },
                        ["showAMT"] = SchemeHelper.AllowCalcAverageMassTemperature(si.SystemType),
                    };

                    if (si != null)
                    {
                        // The Mass group is left out of the choices because Report always forces
                        // mass to tons, whatever the client sends.
                        json["measures"] = JArray.FromObject(si.GetUsedMeasureUnitGroups(MeasureTypeEnum.Heat, true)
                                .Where(r => r.Type != MeasureUnitGroupTypeEnum.Mass)
                                .Select(r => new MeasureUnitGroup(r.Type, new HtmlString(r.Caption).Value, r.MeasureUnits, measures.First(kvp => kvp.Key == r.Type).Value))
                                .ToList(), jsonSerializer);
                    }

                    return json;
                }
            });

            return result;
        }

        /// <summary>
        /// Returns the report HTML together with a file name built from the document name plus
        /// ".html".
        /// </summary>
        public async Task<(string, string)> Report(ReportBrarerelParams param)
        {
            var result = await Task.Run(() =>
            {
                using (var uow = VspClient.CreateSessionBag(false))
                {
                    // An Id that matches no scheme throws before any report work starts.
                    var reportObject = ReportObject.FromDb(uow.SessionSpDef.GetObjectByKey<DbMeasureScheme>(param.Id)
                                      ?? throw new Exception("Не удалось найти точку учета."));
                    // Checks the present archive table for this object over the requested period.
                    // Any result other than Ok aborts with status 550 and the error's description
                    // followed by a period.
                    var check = ReportViewHelper.CheckOfView(uow.SessionSpDef, reportObject, param.ArchiveType, ArchiveTableTypeEnum.Present, param.PeriodStart, param.PeriodEnd);
                    if (check != ErrorEnum.Ok)
                    {
                        throw new ResponseException(check.GetDescription() + ".") { Status = 550 };
                    }
                    var reportParameters = new ReportParameters()
                    {
                        ArchiveType = param.ArchiveType,
                        PeriodTimeStart = param.PeriodStart,
                        PeriodTimeEnd = param.PeriodEnd,
                        PeriodType = param.PeriodType,
                        ReportTimeType = param.TimeType,
                        ReportObject = reportObject,
                        Landscape = false,
                        AddEmptyRows = true,
                        EnableCalcWhenIdle = false,
                        ReportType = ReportTypeEnum.ReportOfMonitoringEnergyConsumption,
                        AverageMassTemperature = param.Amt,
                    };

                    // Each requested group gets the unit object looked up by the chosen unit type.
                    foreach (var kvp in param.Measures)
                    {
                        reportParameters.MeasureUnits.Add(kvp.Key, MeasureUnitHelper.MeasureUnits[kvp.Value]);
                    }
                    // Uses the indexer rather than Add, so Mass becomes tons whether or not the
                    // client sent a Mass entry.
                    reportParameters.MeasureUnits[MeasureUnitGroupTypeEnum.Mass] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Ton];

                    // The object bag is only used to derive the document name. The HTML itself is
                    // rendered from the session bag and the parameters.
                    var bag = ReportHelper.GetReportObjectBag(uow.SessionSpDef, reportParameters);
                    var name = ReportHelper.GetDocumentName(uow.SessionSpDef, bag, reportParameters);

                    return (new ReportHTML(true, uow, reportParameters).ToHTML(), name + ".html");
                }
            });

            return result;
        }

        /// <summary>
        /// Returns an anonymous object holding only PeriodStart and PeriodEnd. For types other than
        /// DayApr and MountApr, these are the incoming values echoed unchanged.
        /// </summary>
        public async Task<object> Period(ReportBrarerelParams param)
        {
            var result = await Task.Run(() =>
            {
                using (var uow = VspClient.CreateSessionBag(false))
                {
                    var scheme = uow.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == param.Id);

                    if (param.PeriodType == ReportPeriodTypeEnum.DayApr || param.PeriodType == ReportPeriodTypeEnum.MountApr)
                    {
                        // UpdatePeriod changes param in place.
                        new ReportFilterBuilder().UpdatePeriod(ReportObject.FromDb(scheme), param, SystemPropertiesReportPeriod.FromDb(uow.SessionSpDef));
                    }
                }
            
                // param was already changed inside the using block, so reading it after the
                // session is disposed still gives the recalculated bounds.
                return new { param.PeriodStart, param.PeriodEnd };
            });

            return result;
        }
    }
}

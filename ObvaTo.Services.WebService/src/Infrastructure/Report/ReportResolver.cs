/*
 * Turns the viewer's report string, a JSON-encoded Query, into an XtraReport. Query.User picks a
 * connection from MapConnections, and its client and status are passed to ReportService or
 * ReportFileService. Query.Type decides which service runs and what Param is deserialized into.
 * Non-consolidated reports are validated first: period order, report form and pattern, the report
 * object built from Items, and archive coverage. Every failure in Resolve, including those checks,
 * is rethrown as a ResponseException that carries only the original message.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.ReportFile;
using ObvaTo.Services.WebService.Models.Report;
using ObvaTo.Services.WebService.Models.ReportFile;

namespace ObvaTo.Services.WebService.Infrastructure.Report
{
    [Obfuscation]
    public class ReportResolver : IWebDocumentViewerReportResolver
    {
        /// <summary>
        /// Looks up connections by the user string taken from the query.
        /// </summary>
        private readonly MapConnections Connections;

        public ReportResolver(MapConnections connections)
        {
            Connections = connections;
        }

        /// <summary>
        /// The url argument is not an address. It is the JSON text of a Query.
        /// </summary>
        public XtraReport Resolve(string url)
        {
            try
            {
                var query = JsonConvert.DeserializeObject<Query>(url);
                var client = Connections[query.User]?.VspClient.Client;
                var statusInfo = Connections[query.User]?.VspClient.StatusInfo;

                // If Type matches neither Report nor File, this empty report is what gets
                // returned.
                var result = new XtraReport();
                if (query.Type == QueryType.Report)
                {
                    var reportParamsBase = JsonConvert.DeserializeObject<ReportParams>(query.Param);

                    // Consolidated reports skip all the checks below and go straight to
                    // ReportService.
                    if (reportParamsBase.ReportType != ReportTypeEnum.ReportOfConsolidated)
                    {
                        if (ReportPeriodTypeEnum.OneMonth == reportParamsBase.PeriodType)
                        {
                            // The order check applies only to OneMonth and only when both ends are
                            // set, with DateTime.MinValue meaning unset. A start later than the
                            // end is rejected, while a missing end passes.
                            if (reportParamsBase.PeriodStart != DateTime.MinValue && reportParamsBase.PeriodEnd != DateTime.MinValue && reportParamsBase.PeriodStart > reportParamsBase.PeriodEnd)
                            {
                                throw new ResponseException("Время начала периода позже окончания периода.");
                            }
                        }

                        using (var uow = client.CreateUnitOfWork(true))
                        {
                            // The report form is looked up by the Report id. A missing form stops
                            // the request before any object lookup.
                            var report = uow.GetObjectByKey<Data.SpDef.DbReport>(reportParamsBase.Report);
                            if (report == null)
                            {
                                throw new ResponseException("Требуется выбрать отчетную форму.");
                            }
                            // Base report forms cannot be built without a pattern.
                            if (report.ReportIsBase() && string.IsNullOrEmpty(reportParamsBase.Pattern))
                            {
                                throw new ResponseException("Требуется выбрать шаблон.");
                            }

                            ReportObject reportObject = null;
                            // Every object type is loaded from the first element of Items. An
                            // Items array that is empty throws, and that exception is rewrapped by
                            // the catch below.
                            switch (reportParamsBase.Type)
                            {
                                case ReportObjectTypeEnum.Equip:
                                    reportObject = ReportObject.FromDb(uow.GetObjectByKey<Data.SpDef.DbEquip>(reportParamsBase.Items[0])
                                                   ?? throw new ResponseException("Не удалось найти прибор."));
                                    break;
                                case ReportObjectTypeEnum.Obj:
                                    reportObject = ReportObject.FromDb(uow.GetObjectByKey<Data.SpDef.DbMeasureScheme>(reportParamsBase.Items[0])
                                                   ?? throw new ResponseException("Не удалось найти точку учета."));
                                    break;
                                case ReportObjectTypeEnum.BalanceGroup:
                                    reportObject = ReportObject.FromDb(uow.GetObjectByKey<Data.SpDef.DbBalanceGroup>(reportParamsBase.Items[0])
                                                   ?? throw new ResponseException("Не удалось найти балансовую группу."));
                                    break;
                                case ReportObjectTypeEnum.Group:
                                    reportObject = ReportObject.FromDb(uow.GetObjectByKey<Data.SpDef.DbMeasureSchemeGroup>(reportParamsBase.Items[0])
                                                   ?? throw new ResponseException("Не удалось найти группу точек учета."));
                                    break;
                                case ReportObjectTypeEnum.ObjGroup:
                                    // A single item is treated as one measure scheme. Two or more
                                    // items load all their schemes together as one group object.
                                    if (reportParamsBase.Type == ReportObjectTypeEnum.ObjGroup && reportParamsBase.Items.Length == 1)
                                    {
                                        reportObject = ReportObject.FromDb(uow.GetObjectByKey<Data.SpDef.DbMeasureScheme>(reportParamsBase.Items[0])
                                                       ?? throw new ResponseException("Не удалось найти точку учета."));
                                    }
                                    else
                                    {
                                        reportObject = ReportObject.FromDb(uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, reportParamsBase.Items, true).Cast<Data.SpDef.DbMeasureScheme>());
                                    }

                                    break;
                            }

                            // Any other object type leaves reportObject null and ends here.
                            if (reportObject == null)
                            {
                                throw new ResponseException("Объект отчета неизвестного типа.");
                            }
                            if (report.ReportIsBase() && reportParamsBase.Pattern.IsNullOrWhiteSpace())
                            {
                                throw new ResponseException("Требуется выбрать шаблон.");
                            }

                            // This is the same archive coverage check as the scheme report service
                            // uses, but the failure here carries no custom status.
                            var check = ReportViewHelper.CheckOfView(uow, reportObject, reportParamsBase.ArchiveType, ArchiveTableTypeEnum.Present, reportParamsBase.PeriodStart, reportParamsBase.PeriodEnd);
                            if (check != ErrorEnum.Ok)
                            {
                                throw new ResponseException(check.GetDescription() + ".");
                            }
                        }
                    }

                    var service = new ReportService(client, statusInfo);
                    result = service.Report(reportParamsBase);
                    // Tells the viewer to serialize the report data with ReportDataSetSerializer.
                    result.Extensions["DataSerializationExtension"] = "ReportDataSetSerializer";
                }

                if (query.Type == QueryType.File)
                {
                    // File queries are handed to ReportFileService with no validation in this
                    // method.
                    var param = JsonConvert.DeserializeObject<ReportFileParams>(query.Param);
                    var service = new ReportFileService(client, statusInfo);
                    result = service.Report(param);
                }

                return result;
            }
            catch (Exception e)
            {
                // No inner exception is attached, so the caller sees only the message text.
                throw new ResponseException(e.Message);
            }
        }

        [Obfuscation]
        private enum QueryType
        {
            /// <summary>
            /// Json.NET matches the Type field to these members either by name or by number, where
            /// 0 means Report and 1 means File.
            /// </summary>
            Report,
            File
        }

        // ReSharper disable once ClassNeverInstantiated.Local
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        [Obfuscation]
        private class Query
        {
            public QueryType Type { get; set; }

            /// <summary>
            /// This value is the key into MapConnections.
            /// </summary>
            public string User { get; set; }

            /// <summary>
            /// Param is a nested JSON string. It is deserialized a second time, into ReportParams
            /// or ReportFileParams depending on Type.
            /// </summary>
            public string Param { get; set; }
        }
    }
}

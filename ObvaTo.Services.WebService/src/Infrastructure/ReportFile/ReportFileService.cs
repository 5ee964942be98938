/*
 * Serves stored report documents to the web layer and manages their signatures. Each DbReportFile
 * row keeps a saved printing-system document in Data, which is loaded into an XtraReport and
 * returned as is, as single-file HTML, or as a watermarked PDF. ReportFiles resolves a tree item
 * to equipment or measure-scheme ids, fetches the matching rows, filters them in memory against
 * the filter model and returns one page as JSON. Sign and SignCert both overwrite Data with a
 * watermarked copy and store a signature, and Verify checks that signature. Each public method
 * opens its own UnitOfWork from VspClient and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Infrastructure.EquipmentCollection;
using ObvaTo.Services.WebService.Models.ReportFile;

namespace ObvaTo.Services.WebService.Infrastructure.ReportFile
{
    /// <summary>
    /// Keeps no state beyond the VspClient and StatusInfo passed to BaseService, so separate
    /// instances behave alike and one call never sees another call's session.
    /// </summary>
    class ReportFileService : BaseService
    {
        public ReportFileService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Loads the saved document into a new report's PrintingSystem without regenerating it. A
        /// missing row or an unlicensed report object ends in a ResponseException, so a non-null
        /// return always holds the stored pages.
        /// </summary>
        public XtraReport Report(ReportFileParams param)
        {
            XtraReport report = new XtraReport();

            using (UnitOfWork session = VspClient.CreateUnitOfWork())
            {
                DbReportFile file = session.GetObjectByKey<DbReportFile>(param.Id);

                if (file != null)
                {
                    var vspLicense = VspLicense.LoadFromAppService(VspClient);

                    // The licensed object is the row's EquipId when set. Otherwise it is the
                    // equipment of the measure scheme's node, so that branch needs MeasureSchemeId
                    // and its NodeEquipId to be present.
                    if (file.EquipId != null ? !VspLicenseHelper.IsAllowedReportObject(vspLicense, file.EquipId) : !VspLicenseHelper.IsAllowedReportObject(vspLicense, file.MeasureSchemeId.NodeEquipId.EquipId))
                        throw new ResponseException("Отсутствует лицензия на просмотр отчета.");

                    // Data must hold a document written by PrintingSystem.SaveDocument, as Sign
                    // and SignCert write it; the report is returned after the session is disposed.
                    using (MemoryStream stream = new MemoryStream(file.Data))
                    {
                        report.PrintingSystem.LoadDocument(stream);
                    }
                }
                else
                    throw new ResponseException("Отчет был удален.");
            }

            return report;
        }

        /// <summary>
        /// Runs the same lookup and license check, then gets the report through a new service
        /// instance's Report, which opens a second UnitOfWork and checks again before the HTML
        /// export.
        /// </summary>
        public byte[] ReportFile(ReportFileParams param)
        {
            // Stays empty only in theory, since every path either assigns the export bytes or
            // throws.
            byte[] result = Array.Empty<byte>();
            using (UnitOfWork session = VspClient.CreateUnitOfWork())
            {
                DbReportFile file = session.GetObjectByKey<DbReportFile>(param.Id);

                if (file != null)
                {
                    var vspLicense = VspLicense.LoadFromAppService(VspClient);

                    if (file.EquipId != null ? !VspLicenseHelper.IsAllowedReportObject(vspLicense, file.EquipId) : !VspLicenseHelper.IsAllowedReportObject(vspLicense, file.MeasureSchemeId.NodeEquipId.EquipId))
                        throw new ResponseException("Отсутствует лицензия на просмотр отчета.");

                    XtraReport report = new ReportFileService(VspClient, StatusInfo).Report(param);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Page-by-page single-file export with embedded images gives one
                        // self-contained HTML document. Watermarks such as the signed mark stay
                        // visible, and page borders use black at alpha 120 of 255.
                        report.ExportToHtml(stream, new HtmlExportOptions
                        {
                            EmbedImagesInHTML = true,
                            ExportMode = HtmlExportMode.SingleFilePageByPage,
                            ExportWatermarks = true,
                            PageBorderColor = System.Drawing.Color.FromArgb(120, 0, 0, 0)
                        });
                        result = stream.ToArray();
                    }
                }
                else
                    throw new ResponseException("Отчет был удален.");
            }

            return result;
        }

        /// <summary>
        /// Always returns an object with message, thumbprint and subject. The "not checked" message
        /// and null fields stay as they are when the client is missing or closed, or when the row
        /// no longer exists.
        /// </summary>
        public JObject Verify(int reportFileId)
        {
            JObject response = new JObject();
            response["message"] = "Проверка подписи не проводилась";
            response["thumbprint"] = null;
            response["subject"] = null;

            if (VspClient != null && VspClient.IsOpened)
            {
                using (UnitOfWork session = VspClient.CreateUnitOfWork())
                {
                    DbReportFile file = session.GetObjectByKey<DbReportFile>(reportFileId);

                    if (file != null)
                    {
                        byte[] reportSign = file.SignFile;
                        // VerifyMsg works on SignFile alone. Only a passing check fills the
                        // certificate thumbprint and the common name taken from the subject; a
                        // failing one replaces the message and leaves both fields null.
                        if (CryptSignHelper.VerifyMsg(reportSign))
                        {
                            response["message"] = "Подпись была успешно проверена";

                            var signerInfo = CryptSignHelper.GetSignerInfo(reportSign);
                            response["thumbprint"] = signerInfo.Certificate.Thumbprint;
                            response["subject"] = CryptSignHelper.GetCommonName(signerInfo.Certificate.SubjectName.Name);
                        }
                        else
                            response["message"] = "Данные были повреждены";
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Produces the PDF with the signed-report watermark applied only in memory; Data in the
        /// database is not changed here. A missing row yields an empty array rather than an error.
        /// </summary>
        public byte[] GetPdfToSign(ReportFileParams param)
        {
            try
            {
                byte[] result = new byte[0];

                using (UnitOfWork session = VspClient.CreateUnitOfWork())
                {
                    DbReportFile file = session.GetObjectByKey<DbReportFile>(param.Id);

                    if (file != null)
                    {
                        XtraReport report = new XtraReport();

                        using (MemoryStream stream = new MemoryStream(file.Data))
                        {
                            report.PrintingSystem.LoadDocument(stream);
                        }

                        SetWatermark(report);

                        using (MemoryStream stream = new MemoryStream())
                        {
                            report.ExportToPdf(stream);
                            result = stream.ToArray();
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any failure is passed on as a DeveloperMessage ResponseException carrying only
                // the original message.
                throw new ResponseException(e.Message) { Type = ErrorType.DeveloperMessage };
            }
        }

        /// <summary>
        /// Runs on the thread pool. It loads every requested id in one session, lets
        /// GetObjectsToDelete decide the full set of objects to remove, and deletes them through
        /// the client.
        /// </summary>
        public async Task Delete(int[] ids)
        {
            await Task.Run(() =>
            {
                using (UnitOfWork session = VspClient.CreateUnitOfWork())
                {
                    var list = new List<DbReportFile>();
                    list.AddRange(ids.Select(r => session.GetObjectByKey<DbReportFile>(r)));

                    VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(list));
                }
            });
        }

        /// <summary>
        /// Each item type leads to one of two strategies. The Lite types LiteEquipment and
        /// LiteSystemNode take every row bound only to equipment or only to a scheme, keeping those
        /// StatusInfo allows. The other types resolve model.Id to the database object for that
        /// kind, and VspSelectedData expands it to the permitted equipment or scheme ids. A type
        /// with no case returns an empty array.
        /// </summary>
        public JArray ReportFiles(ReportFileListFilter model)
        {
            JArray result = new JArray();

            using (UnitOfWork session = VspClient.CreateUnitOfWork())
            {
                switch (model.Type)
                {
                    // ToHashSet runs the database query first, so the StatusInfo permission check,
                    // a plain method call, runs on loaded objects.
                    case ItemType.LiteEquipment:
                        result = GetReportFiles(model,
                            session.Query<DbReportFile>().Where(r => r.MeasureSchemeId == null && r.EquipId != null).ToHashSet()
                                .Where(r => StatusInfo.IsAllowedEquip(r.EquipId.Id)));
                        break;
                    case ItemType.EquipmentCollection:
                        // The generic argument only picks the column to match: DbEquip matches
                        // EquipId, and DbMeasureScheme matches MeasureSchemeId.
                        result = GetReportFiles<DbEquip>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbEquipList>(model.Id) }).TotalEquipIds);
                        break;
                    case ItemType.BasisNode:
                        result = GetReportFiles<DbEquip>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbSystemNode>(model.Id) }).TotalEquipIds);
                        break;
                    case ItemType.BasisGroup:
                        result = GetReportFiles<DbEquip>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbGroupConnection>(model.Id) }).TotalEquipIds);
                        break;
                    case ItemType.LiteBasisGroup:
                        result = GetReportFiles<DbEquip>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbEquip>(model.Id) }).TotalEquipIds);
                        break;
                    case ItemType.LiteSystemNode:
                        result = GetReportFiles(model,
                                session.Query<DbReportFile>().Where(r => r.EquipId == null && r.MeasureSchemeId != null).ToHashSet().Where(r => StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id)));
                        break;
                    case ItemType.MeasureSchemeCollection:
                        result = GetReportFiles<DbMeasureScheme>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbMeasureSchemeList>(model.Id) }).TotalMeasureSchemeIds);
                        break;
                    case ItemType.BasisMeasureScheme:
                        result = GetReportFiles<DbMeasureScheme>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbAddress>(model.Id) }).TotalMeasureSchemeIds);
                        break;
                    case ItemType.BasisSystemNode:
                        result = GetReportFiles<DbMeasureScheme>(model, session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbNode>(model.Id) }).TotalMeasureSchemeIds);
                        break;
                    case ItemType.SystemNode:
                        result = GetReportFiles<DbMeasureScheme>(model,
                            session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbMeasureScheme>(model.Id) }).TotalMeasureSchemeIds);
                        break;
                    case ItemType.BalanceGroup:
                        result = GetReportFiles<DbMeasureScheme>(model,
                            session,
                            new VspSelectedData(StatusInfo, new[] { session.GetObjectByKey<DbBalanceGroup>(model.Id) }).TotalMeasureSchemeIds);
                        break;
                    // The ids here come from the user's equipment collection via StatusInfo, not
                    // from model.Id.
                    case ItemType.NodeCollectionEquipsEquipment:
                        result = GetReportFiles<DbEquip>(model, session,
                            VspCommonHelper.ToHashSet(EquipmentCollectionService.GetEquipmentCollectionIds(StatusInfo)));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches rows whose EquipId, or MeasureSchemeId when T is DbMeasureScheme, is in ids. For
        /// example, ids {5, 9} with T = DbEquip gives the criterion EquipId In (5, 9). An empty set
        /// returns an empty array without querying, which also avoids an In operator with no
        /// values.
        /// </summary>
        JArray GetReportFiles<T>(ReportFileListFilter model, UnitOfWork session, HashSet<int> ids) where T : XPBaseObject
        {
            JArray items = new JArray();

            if (ids.Any())
            {
                var filterIds = ids.Any() ? new InOperator(
                    typeof(T) == typeof(DbMeasureScheme) ? DbReportFile.Fields.MeasureSchemeId.PropertyName : DbReportFile.Fields.EquipId.PropertyName,
                    ids.Select(r => new ConstantValue(r))) : null;

                // The GetObjects arguments mean no sorting, no row limit (0), deleted objects
                // excluded and a forced reload from the database.
                var reports = VspCommonHelper.ToHashSet(session
                    .GetObjects(VspDataHelper.XpoClasses.DbReportFile, filterIds, null, 0, false, true)
                    .Cast<DbReportFile>());

                items = GetReportFiles(model, reports);
            }

            return items;
        }

        /// <summary>
        /// Applies each filter set in the model in turn, counts the result, then sorts and pages
        /// it. Deferred Where calls are turned into lists at the date filters, so the filters
        /// before them run once there. Later filters and the count run again when the page is
        /// built.
        /// </summary>
        JArray GetReportFiles(ReportFileListFilter model, IEnumerable<DbReportFile> reports)
        {
            var vspLicense = VspLicense.LoadFromAppService(VspClient);

            var userReports = StatusInfo.GetUserReports();
            // A null list means the user may see every report; otherwise only rows whose ReportId
            // is listed pass.
            if (userReports != null)
                reports = reports.Where(r => userReports.Contains(r.ReportId.Id));

            // Count marks "any source" here, so only other values restrict rows by DataSource.
            if (model.Source != ReportDataSourceEnum.Count)
                reports = reports.Where(r => r.DataSource == (int)model.Source);

            // Matching is a case-insensitive substring test on the scheme's FullName, or on the
            // equipment's FullName when the row has no scheme.
            if (!VspCommonHelper.IsNullOrDefaultValue(model.ObjectName))
                reports = reports.Where(r => r.MeasureSchemeId != null ? r.MeasureSchemeId.FullName.ToLower().Contains(model.ObjectName.ToLower()) :
                    r.EquipId.FullName.ToLower().Contains(model.ObjectName.ToLower()));

            if (!VspCommonHelper.IsNullOrDefaultValue(model.ReportName))
                reports = reports.Where(r =>
                {
                    // Base reports with a non-blank template name are matched as "Name, Template",
                    // the same text the result shows as reportName.
                    var reportName = ReportHelper.ReportIsBase(r.ReportId) && !StringHelper.IsNullOrWhiteSpace(r.ReportTemplateName) ?
                        r.ReportId.Name + ", " + r.ReportTemplateName : r.ReportId.Name;
                    return reportName.ToLower().Contains(model.ReportName.ToLower());
                });

            // A set task name drops every row with no ReportTaskId.
            if (!VspCommonHelper.IsNullOrDefaultValue(model.TaskName))
                reports = reports.Where(r => r.ReportTaskId != null && r.ReportTaskId.Name.ToLower().Contains(model.TaskName.ToLower()));

            if (model.TimeStartFrom.HasValue)
                reports = reports.Where(r => r.TimeStart.Date >= model.TimeStartFrom.Value.Date).ToList();

            // Only date parts are compared, so the upper bound includes the whole "to" day. With
            // To = 10 March 15:00 the bound is 10 March 23:59:59. A report started 10 March 18:00
            // has Date 10 March 00:00 and passes; one started 11 March does not.
            if (model.TimeStartTo.HasValue)
                reports = reports.Where(r => r.TimeStart.Date < new DateTime(model.TimeStartTo.Value.Year, model.TimeStartTo.Value.Month, model.TimeStartTo.Value.Day, 23, 59, 59)).ToList();

            if (model.TimeEndFrom.HasValue)
                reports = reports.Where(r => r.TimeEnd.Date >= model.TimeEndFrom.Value.Date).ToList();

            if (model.TimeEndTo.HasValue)
                reports = reports.Where(r => r.TimeEnd.Date < new DateTime(model.TimeEndTo.Value.Year, model.TimeEndTo.Value.Month, model.TimeEndTo.Value.Day, 23, 59, 59)).ToList();

            // The subject filter is ignored unless the license allows signing; when applied, it
            // drops unsigned rows and matches the signer name as a substring.
            if (!VspCommonHelper.IsNullOrDefaultValue(model.Subject) && VspLicenseHelper.IsAllowedCryptSign(vspLicense))
                reports = reports.Where(r => r.SignFile != null && CryptSignHelper.GetSignerName(r.SignFile).ToLower().Contains(model.Subject.ToLower()));

            // Writes the total filtered count back into the caller's model before paging, so the
            // caller can report the number of pages.
            model.PageInfo.Items = reports.Count();

            JArray result = new JArray();
            // Rows are ordered by object name and then by start time. Page is 1-based, so Page 3
            // with Size 20 skips 40 rows and takes 20. JArray.Add with a sequence adds each object
            // as its own element.
            result.Add(reports.OrderBy(r => r.MeasureSchemeId != null ? r.MeasureSchemeId.FullName : r.EquipId.FullName).ThenBy(r => r.TimeStart)
                .Skip((model.PageInfo.Page - 1) * model.PageInfo.Size)
                .Take(model.PageInfo.Size)
                .Select(r =>
                    {
                        var report = new JObject
                        {
                            ["id"] = r.Id,
                            ["type"] = (int)(r.MeasureSchemeId != null ? ItemType.SystemNode : ItemType.LiteBasisGroup),
                            ["objectName"] = r.MeasureSchemeId != null ? r.MeasureSchemeId.FullName : r.EquipId.FullName,
                            ["reportName"] = ReportHelper.ReportIsBase(r.ReportId) && !StringHelper.IsNullOrWhiteSpace(r.ReportTemplateName) ?
                                r.ReportId.Name + ", " + r.ReportTemplateName : r.ReportId.Name,
                            ["taskName"] = r.ReportTaskId?.Name,
                            ["source"] = r.DataSource,
                            ["timeStart"] = r.TimeStart,
                            ["timeEnd"] = r.TimeEnd,
                            ["state"] = (int)(r.MeasureSchemeId != null ?
                                SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.MeasureSchemeId.Id)) :
                                SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipCommonStatus(r.EquipId.Id))),
                            ["isSigned"] = r.SignFile != null
                        };

                        // Subject appears only under a signing license and is an empty string for
                        // unsigned rows.
                        if (VspLicenseHelper.IsAllowedCryptSign(vspLicense))
                            report["subject"] = r.SignFile != null ? CryptSignHelper.GetSignerName(r.SignFile) : "";

                        if (r.MeasureSchemeId != null)
                        {
                            report["systemType"] = r.MeasureSchemeId.SchemeId.SystemType;
                        }

                        if (r.EquipId != null)
                        {
                            // The equipment's group connection type is looked up in
                            // ConnectionTypes, and the type of that entry's group is sent as an
                            // int.
                            report["connectionGroupType"] = (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.EquipId.GroupConnectionId.Type].Group.Type;
                        }

                        return report;
                    }
                )
            );

            return result;
        }

        /// <summary>
        /// Builds a horizontal DodgerBlue text mark drawn in front of the content, with
        /// transparency 150 on the 0–255 scale. The font keeps its default family at size 40. The
        /// mark is set on the report and also assigned to each page of the loaded document, so the
        /// stored pages carry it when saved or exported.
        /// </summary>
        void SetWatermark(XtraReport report)
        {
            var watermark = new Watermark
            {
                Text = "Отчет подписан",
                TextDirection = DirectionMode.Horizontal,
                TextTransparency = 150,
                ForeColor = System.Drawing.Color.DodgerBlue,
                ShowBehind = false
            };
            watermark.Font = new System.Drawing.Font(watermark.Font.FontFamily, 40f);

            report.Watermark.CopyFrom(watermark);

            foreach (Page page in report.Pages)
            {
                page.AssignWatermark(watermark);
            }
        }

        /// <summary>
        /// Runs on the thread pool. It rejects an already signed row, replaces Data with the
        /// watermarked document and stores the uploaded FormFile bytes as SignFile. Both changes
        /// are saved in a single commit.
        /// </summary>
        public async Task Sign(ReportFileParams param, CancellationTokenSource source)
        {
            try
            {
                ResponseException exception = null;

                await Task.Run(() =>
                {
                    using (UnitOfWork session = VspClient.CreateUnitOfWork())
                    {
                        DbReportFile file = session.GetObjectByKey<DbReportFile>(param.Id);
                        if (file != null)
                        {
                            // The error is only recorded here and thrown at the end of the using
                            // block, so the session is disposed without committing anything.
                            if (file.SignFile != null)
                                exception = new ResponseException("Отчет уже подписан.");
                            else
                            {
                                XtraReport report = new XtraReport();

                                using (MemoryStream stream = new MemoryStream(file.Data))
                                {
                                    report.PrintingSystem.LoadDocument(stream);
                                }

                                SetWatermark(report);

                                using (MemoryStream stream = new MemoryStream())
                                {
                                    report.PrintingSystem.SaveDocument(stream);
                                    stream.Position = 0;
                                    file.Data = stream.ToArray();
                                }

                                using (MemoryStream stream = new MemoryStream())
                                {
                                    param.FormFile.CopyTo(stream);
                                    file.SignFile = stream.ToArray();
                                }

                                session.Save(file);
                                session.CommitTransaction();
                            }
                        }
                        else
                            exception = new ResponseException("Отчет был удален.");

                        if (exception != null)
                            throw exception;
                    }
                });
            }
            catch (ResponseException e)
            {
                throw new ResponseException(e.Message);
            }
            catch (Exception e)
            {
                throw new ResponseException(e.Message) { Type = ErrorType.DeveloperMessage };
            }
        }

        /// <summary>
        /// Prepares the watermarked document, then sends it to AsHelper as a SignPassiveReport task
        /// with the caller's certificate subject, thumbprint and password. It waits until the
        /// helper stops or the token is cancelled.
        /// </summary>
        public async Task SignCert(ReportFileParams param, CancellationTokenSource source)
        {
            try
            {
                ResponseException exception = null;

                // Shared by the Stopped handler and the polling loop below, and the loop ends only
                // when it becomes false.
                bool isRunning = true;
                await Task.Run(async () =>
                {
                    using (UnitOfWork session = VspClient.CreateUnitOfWork())
                    {
                        DbReportFile reportFile = session.GetObjectByKey<DbReportFile>(param.Id);

                        if (reportFile != null)
                        {
                            if (reportFile.SignFile != null)
                                exception = new ResponseException("Отчет уже подписан.");
                            else
                            {
                                // With no root-certificate settings stored, a default instance is
                                // used, so the task's SystemNodeId comes from that default.
                                var rootCertInfo = SystemPropertiesRootCertificateServer.FromDb(session) ??
                                                   new SystemPropertiesRootCertificateServer();

                                XtraReport report = new XtraReport();

                                using (MemoryStream stream = new MemoryStream(reportFile.Data))
                                {
                                    report.PrintingSystem.LoadDocument(stream);
                                }

                                SetWatermark(report);

                                using (MemoryStream stream = new MemoryStream())
                                {
                                    report.PrintingSystem.SaveDocument(stream);
                                    stream.Position = 0;
                                    // The new Data is only changed in the session here. It reaches
                                    // the database together with the signature in the Request
                                    // handler, so a failed signing leaves the stored report
                                    // unchanged.
                                    reportFile.Data = stream.ToArray();
                                }

                                var task = new AsHelperTask
                                {
                                    SystemNodeId = rootCertInfo.RootCertificateSystemNode,
                                    SubjectName = param.Certificate.Subject,
                                    Thumbprint = param.Certificate.Thumbprint,
                                    Password = param.Certificate.Password,
                                    Report = reportFile.Data,
                                    Type = AsHelperTaskTypeEnum.SignPassiveReport
                                };

                                AsHelper ash = new AsHelper
                                {
                                    Client = VspClient
                                };
                                ash.Stopped += (o, e) =>
                                {
                                    isRunning = false;
                                    if (!e.GoodRequest)
                                        exception = new ResponseException("Подписать отчет не удалось.");
                                };
                                // Only a reply whose task objects contain SignReport stores a
                                // signature, and the bytes are committed from inside the handler.
                                ash.Request += (o, e) =>
                                {
                                    if (e.Task.Objects.ContainsKey("SignReport"))
                                    {
                                        reportFile.SignFile = e.Task.Objects["SignReport"] as byte[];
                                        session.Save(reportFile);
                                        session.CommitTransaction();
                                    }
                                };

                                ash.Start(task);

                                // Polls every 150 ms. Cancellation leaves the loop early without
                                // raising an error, while a failed request is reported through the
                                // exception set in Stopped.
                                while (isRunning)
                                {
                                    if (source.IsCancellationRequested)
                                        break;

                                    await Task.Delay(150);
                                }
                            }
                        }
                        else
                            exception = new ResponseException("Отчет был удален.");
                    }
                });

                // Errors recorded inside the worker are thrown only after Task.Run completes, so
                // the catch blocks below wrap them like any other failure.
                if (exception != null)
                    throw exception;
            }
            catch (ResponseException e)
            {
                throw new ResponseException(e.Message);
            }
            catch (Exception e)
            {
                throw new ResponseException(e.Message) { Type = ErrorType.DeveloperMessage };
            }
        }
    }
}

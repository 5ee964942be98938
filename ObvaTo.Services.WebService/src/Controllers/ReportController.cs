/*
 * Builds, exports and signs reports over a set of item ids. Parameter, permission, measure and
 * period queries are answered synchronously by a ReportService built per request from the
 * inherited Client and StatusInfo. Export, ReportFile, Sign and SignCert link the action's
 * CancellationToken with HttpContext.RequestAborted and hand the linked source to the service.
 * Results go back as a ContentResult, JSON or raw file bytes, depending on the action.
 */
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.Report;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Report;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class ReportController : BaseItemController
    {
        public ReportController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/Report/Params
        [HttpGet]
        [Authorize]
        [ReportParam]
        public new ContentResult Params(int[] items, ReportObjectTypeEnum objType, ReportTypeEnum reportType)
        {
            // The new modifier hides a base-class member named Params; a call made through a
            // base-class reference reaches that member instead of this one.
            var result = new ReportService(Client, StatusInfo).GetParams(items, objType, reportType);

            return GetContent(result);
        }

        // [GET] api/Report/AllowReport
        [HttpGet]
        [Authorize]
        public new JsonResult AllowReport(int reportId, int[] items, ReportObjectTypeEnum type)
        {
            // AllowReport also hides a base member of the same name. Here the result goes through
            // Json rather than GetContent, so it uses the MVC serializer settings.
            var result = new ReportService(Client, StatusInfo).AllowReport(reportId, items, type);

            return Json(result);
        }

        // [GET] api/Report/Measures
        [HttpGet]
        [Authorize]
        public ContentResult Measures(int[] items, ReportObjectTypeEnum objType, ArchiveTypeEnum archiveType)
        {
            var result = new ReportService(Client, StatusInfo).GetMeasures(items, objType, archiveType);

            return GetContent(result);
        }

        // [POST] api/Report/Export
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.ReportYearlyArchivingAllow)]
        public async Task<FileContentResult> Export([FromBody] ReportParams param, CancellationToken cancelToken)
        {
            CancellationToken requestAborted = HttpContext.RequestAborted;
            // The service is cancelled when either the bound token or the request-abort token
            // cancels.
            CancellationTokenSource token = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, requestAborted);

            (byte[] file, string fileName) = await new ReportService(Client, StatusInfo).Export(param, token);

            // ExportType is nullable and read with .Value, so a request without it throws
            // InvalidOperationException, and only after the export has already been produced.
            return FileContent(file, param.ExportType.Value, fileName);
        }

        // [POST] api/Report/Period
        [HttpPost]
        [Authorize]
        public ContentResult Period([FromBody] ReportParams param)
        {
            var result = new ReportService(Client, StatusInfo).GetPeriod(param);

            return GetContent(result);
        }

        // [POST] api/Report/ReportFile
        [HttpPost]
        [Authorize]
        public async Task<ActionResult> ReportFile([FromBody] ReportParams parameters, CancellationToken cancellationToken)
        {
            CancellationToken requestAborted = HttpContext.RequestAborted;
            CancellationTokenSource token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, requestAborted);

            var result = await new ReportService(Client, StatusInfo).ReportFile(parameters, token);

            return GetContent(result);
        }

        // [POST] api/Report/ReportPdf
        [HttpPost]
        [Authorize]
        public ActionResult ReportPdf([FromBody] ReportParams parameters)
        {
            // This action takes no cancellation token, unlike ReportFile and Sign, so the PDF is
            // built to completion even if the client disconnects.
            var result = new ReportService(Client, StatusInfo).GetPdfToSign(parameters);

            // The bytes are returned with an application/pdf content type and no download file
            // name.
            return File(result, "application/pdf");
        }

        // [POST] api/Report/Sign
        [HttpPost]
        [Authorize]
        public async Task<ContentResult> Sign([FromForm] ReportParams param, CancellationToken cancellationToken)
        {
            // Sign binds its parameters from form fields; the other POST actions here bind from a
            // JSON body.
            CancellationToken requestAborted = HttpContext.RequestAborted;
            CancellationTokenSource token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, requestAborted);

            try
            {
                var response = await new ReportService(Client, StatusInfo).Sign(param, token);

                return GetContent(response);
            }
            catch(ResponseException ex)
            {
                // The caught exception is replaced by a new one that carries only its Message and
                // Type, so its stack trace and any inner exception are not passed on.
                throw new ResponseException(ex.Message) { Type = ex.Type };
            }
        }

        // [POST] api/Report/SignCert
        [HttpPost]
        [Authorize]
        public async Task<ContentResult> SignCert([FromBody] SignCertParams param, CancellationToken cancellationToken)
        {
            CancellationToken requestAborted = HttpContext.RequestAborted;
            CancellationTokenSource token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, requestAborted);

            try
            {
                var response = await new ReportService(Client, StatusInfo).SignCert(param, token);

                return GetContent(response);
            }
            catch(ResponseException ex)
            {
                // As in Sign, only the Message and Type of the service's ResponseException survive
                // this rethrow.
                throw new ResponseException(ex.Message) { Type = ex.Type };
            }
        }
    }
}

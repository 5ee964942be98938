/*
 * Exposes report files over HTTP. Each action builds a new ReportFileService from the Client and
 * StatusInfo inherited from BaseItemController; downloads use a ReportService instead. The action
 * calls one service method and wraps its result as an HTML page, a PDF, JSON or a binary download,
 * and nothing is kept between requests. The signing actions link the action's cancellation token
 * with the request-abort token, so the service sees a cancel when either fires. A
 * ResponseException from the service is rethrown as a new one carrying the same message and Type.
 */
using DevExpress.AspNetCore.Reporting;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.ReportTask;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Report;
using ObvaTo.Services.WebService.Infrastructure.ReportFile;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Report;
using ObvaTo.Services.WebService.Models.ReportFile;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class ReportFileController : BaseItemController
    {
        public ReportFileController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpPost, Authorize]
        public ActionResult ReportFile([FromBody] ReportFileParams param)
        {
            // The service's result is sent back as the body of a text/html file response.
            var reportFileService = new ReportFileService(Client, StatusInfo);
            var res = reportFileService.ReportFile(param);
            return File(res, "text/html");
        }

        /// <summary>
        /// Deleting needs the ReportFileEdit right on top of sign-in. This action shares its name
        /// with the POST listing below, and the HTTP verb decides which one runs.
        /// </summary>
        [HttpDelete, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportFileEdit)]
        public async Task ReportFiles(int[] ids)
        {
            await new ReportFileService(Client, StatusInfo).Delete(ids);
        }


        /// <summary>
        /// The anonymous object takes its member names from the expressions, so the JSON carries
        /// data and PageInfo with a capital P, unlike the lower-case pageInfo of the other list
        /// actions. PageInfo is read from the request model after the service call has run. No
        /// content type is passed to Content.
        /// </summary>
        [HttpPost, Authorize]
        public ContentResult ReportFiles([FromBody]ReportFileListFilter model)
        {
                return Content(
                    JsonConvert.SerializeObject(
                        new
                        {
                            data = new ReportFileService(Client, StatusInfo).ReportFiles(model),
                            model.PageInfo
                        }
                    )
                );
        }

        [HttpPost, Authorize]
        public ActionResult ReportPdf([FromBody] ReportFileParams param)
        {
            // Only ResponseException is caught. It is replaced by a new one with the same Message
            // and Type, and any other exception passes through unchanged.
            try
            {
                return File(new ReportFileService(Client, StatusInfo).GetPdfToSign(param),
                    "application/pdf");
                
            }
            catch (ResponseException exception)
            {
                throw new ResponseException(exception.Message) { Type = exception.Type };
            }
        }

        [HttpGet,Authorize]
        public ContentResult Verify(int id)
        {
            return GetContent(new ReportFileService(Client, StatusInfo).Verify(id));
        }

        /// <summary>
        /// Reads ReportFileParams from form fields rather than a JSON body, unlike SignCert below.
        /// </summary>
        [HttpPost, Authorize]
        public async Task Sign([FromForm] ReportFileParams param, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            // The linked source is cancelled when either the bound token or
            // HttpContext.RequestAborted is cancelled. It is handed to the service as a source
            // rather than as a token.
            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            try
            {
                await new ReportFileService(Client, StatusInfo).Sign(param, cancellationSource);
            }
            catch (ResponseException exception)
            {
                throw new ResponseException(exception.Message) { Type = exception.Type };
            }
        }

        /// <summary>
        /// Same flow as Sign, but the parameters come from a JSON body and the service's SignCert
        /// is called.
        /// </summary>
        [HttpPost, Authorize]
        public async Task SignCert([FromBody] ReportFileParams param, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            try
            {
                await new ReportFileService(Client, StatusInfo).SignCert(param, cancellationSource);
            }
            catch (ResponseException exception)
            {
                throw new ResponseException(exception.Message) { Type = exception.Type };
            }
        }

        [HttpGet, Authorize]
        public ActionResult Load(int id, string ext)
        {
            // On success, LoadReportFile returns a Result whose Data holds a fileName entry and a
            // file entry; both are read below only when Type is Ok.
            Result loadResult = new ReportService(Client, StatusInfo).LoadReportFile(id, ext);

            if (loadResult.Type == Api.Enums.ResultType.Ok)
            {
                var reportName = loadResult.Data["fileName"].ToString();
                // The download name is the Base64 of the UTF-8 bytes of the report name, so
                // report.pdf becomes cmVwb3J0LnBkZg==. Base64 output is ASCII only, so even a name
                // in Cyrillic arrives as ASCII text and not as the original name.
                var fileName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(reportName));

                // Newtonsoft's ToObject<byte[]> turns the file token into the raw bytes, which are
                // sent as application/octet-stream.
                var x = loadResult.Data["file"].ToObject<byte[]>();

                return File(x, "application/octet-stream", fileName);
            }

            // Any result that is not Ok is returned whole as JSON with status 400 instead of a
            // file.
            return new ContentResult
            {
                Content = JsonConvert.SerializeObject(loadResult),
                ContentType = "application/json",
                StatusCode = StatusCodes.Status400BadRequest
            };
        }
    }
}

/*
 * Uploads and imports data for the signed-in user, and also offers an import endpoint for API
 * callers acting through a stored user connection. Both import actions link the framework's
 * cancellation token with HttpContext.RequestAborted, so the import stops when either one is
 * signalled. The interactive import forwards the service's progress messages through SendMessage.
 * The API import maps failures to HTTP status codes instead of throwing.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.EventArguments;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters.Api;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Import;
using ObvaTo.Services.WebService.Models.Import;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class ImportController : BaseItemController
    {
        public ImportController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        [HttpPost]
        [Authorize]
        public async Task<ContentResult> Upload([FromQuery]FileParams fileParams)
        {
            // The raw request body stream is passed to the service, so the file content is never
            // bound as a model.
            JObject result = await new ImportService(Client, StatusInfo).Upload(fileParams, Request.Body);
            return GetContent(result);
        }

        [HttpPost]
        [Authorize]
        public async Task<ContentResult> Import([FromBody]ImportParams importParams, CancellationToken cancellationToken)
        {
            CancellationToken reqToken = HttpContext.RequestAborted;
            CancellationTokenSource tokenSource = CancellationTokenSource.CreateLinkedTokenSource(new []{cancellationToken, reqToken});
            ImportService importService = new ImportService(Client, StatusInfo);
            // The handler is attached before the import starts so every progress message reaches
            // SendMessage.
            importService.Message += (o, e) =>
            {
                SendMessage(e.Message);
            };

            // The import runs through Task.Run on a thread-pool thread, and exceptions from it
            // propagate to the caller with no mapping.
            ContentResult result = await Task.Run(async () =>
            {
                JArray resultJson = await importService.ImportAsync(importParams, tokenSource);
                return GetContent(resultJson);
            });
            return result;
        }

        [HttpPost]
        [ObvaTo.Services.WebService.Filters.Api.Import.ImportParams]
        [ApiAuthorize]
        public async Task<ContentResult> ImportData([FromServices]MapConnections connections, [FromQuery]ImportDataParams importParams, CancellationToken cancellationToken)
        {
            // The connection is looked up by the user named in the query, from the MapConnections
            // injected into the action.
            MapConnection connection = connections[importParams.User];
            // A failed connect returns 401 with the connection error text, and no import is
            // attempted.
            if (!connection.VspClient.Connect(false, out string connErr))
            {
                return new ContentResult { StatusCode = StatusCodes.Status401Unauthorized, Content = connErr };
            }

            CancellationToken reqToken = HttpContext.RequestAborted;
            CancellationTokenSource tokenSource = CancellationTokenSource.CreateLinkedTokenSource(new []{cancellationToken, reqToken});
            // Uses that connection's client and status info rather than the controller's own.
            ImportService importService = new ImportService(connection.VspClient.Client, connection.VspClient.StatusInfo);

            try
            {
                // The import target system node comes from the query and the data from the request
                // body.
                JArray result = await importService.ImportAsync(importParams.SystemNode, Request.Body, tokenSource);
                return GetContent(result);
            }
            catch (UserException ex)
            {
                return new ContentResult{ StatusCode = StatusCodes.Status400BadRequest, Content = ex.Message };
            }
            catch (Exception ex)
            {
                return new ContentResult { StatusCode = StatusCodes.Status500InternalServerError, Content = ex.Message };
            }
        }
    }
}

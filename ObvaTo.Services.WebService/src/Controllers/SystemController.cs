/*
 * Serves the system-wide properties (read and save) and test sends of email and SMS over HTTP.
 * Each action builds a fresh SystemService from the base controller's Client and StatusInfo and
 * wraps the service's result with GetContent. Saving needs the SystemPropertyEdit right and passes
 * through the System filter. The two test actions also run their service call through Task.Run.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Systems;
using ObvaTo.Services.WebService.Models.Systems;

namespace ObvaTo.Services.WebService.Controllers
{
    /// <summary>
    /// GET and POST share the action name Props, so the HTTP verb alone picks the overload.
    /// </summary>
    public class SystemController : BaseItemController
    {
        public SystemController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // GET: api/System/Props
        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Props(CancellationToken cancellationToken)
        {
            // The request's cancellation token goes to the service, so loading can stop if the
            // client disconnects.
            var response = await new SystemService(Client, StatusInfo).Props(cancellationToken);

            return GetContent(response);
        }

        // POST: api/System/Props
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SystemPropertyEdit)]
        [Filters.System.System]
        public async Task Props([FromBody] SystemData systemData)
        {
            // Saving needs the right to edit system parameters, and the System filter runs on
            // the body before this call.
            await new SystemService(Client, StatusInfo).Save(systemData);
        }

        /// <summary>
        /// Only [Authorize] applies here, so a signed-in user without the edit right can still
        /// trigger a test send with the posted SMTP settings.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<ContentResult> TestEmail([FromBody] SmtpData smtpData)
        {
            // Task.Run moves the send onto a thread-pool thread, but the action awaits it, so the
            // HTTP response still waits for the send result.
            return await Task.Run(async () =>
            {
                var sendResult = await new SystemService(Client, StatusInfo).TestEmail(smtpData);

                return GetContent(sendResult);
            });
        }

        [HttpPost]
        [Authorize]
        public async Task<ContentResult> TestSms([FromBody] SmsData smsData)
        {
            // The send runs through Task.Run the same way as TestEmail, and the service's result
            // is returned as content.
            return await Task.Run(async () =>
            {
                var sendResult = await new SystemService(Client, StatusInfo).TestSms(smsData);

                return GetContent(sendResult);
            });
        }
    }
}

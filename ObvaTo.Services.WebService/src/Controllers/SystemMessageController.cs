/*
 * Exposes system messages, their logs and their states over HTTP. The endpoints list, fetch,
 * delete and confirm messages, read a message's status for an object, and reset states. Each
 * action creates a SystemMessageService from Client and StatusInfo. Some results go through
 * GetContent, while Messages, Logs and States serialize with JsonConvert's default settings and
 * return the raw string. Only resetting states needs a right beyond sign-in:
 * SystemMessageStatusReset.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.SystemMessage;
using ObvaTo.Services.WebService.Models.SystemMessage;

namespace ObvaTo.Services.WebService.Controllers
{
    public class SystemMessageController : BaseItemController
    {
        public SystemMessageController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }


        [HttpPost]
        [Authorize]
        public async Task<ContentResult> Messages([FromBody] SystemMessageFilter model, CancellationToken cancellationToken)
        {
            var cancellationToken2 = HttpContext.RequestAborted;
            // The linked source trips when either the bound action token or the request's abort
            // token is cancelled.
            var cancellationToken3 = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationToken2);

            // The linked CancellationTokenSource itself is passed, not its Token property.
            var messages = await new SystemMessageService(Client, StatusInfo).MessagesAsync(model, cancellationToken3);

            // Serialized with JsonConvert defaults rather than through GetContent, so any settings
            // GetContent applies do not shape this response.
            return Content(JsonConvert.SerializeObject(messages));
        }

        [HttpGet]
        [Authorize]
        public ContentResult Message(int id)
        {
            var message = new SystemMessageService(Client, StatusInfo).Message(id);

            return GetContent(message);
        }

        [HttpGet]
        [Authorize]
        public ContentResult Status(int id, int objectId)
        {
            // Status needs both the message id and the id of the object the status refers to.
            return GetContent(new SystemMessageService(Client, StatusInfo).Status(id, objectId));
        }

        [HttpPost]
        [Authorize]
        public ContentResult Logs([FromBody] LogFilter filter)
        {
            var result = new SystemMessageService(Client, StatusInfo).Logs(filter);
            var content = JsonConvert.SerializeObject(result);
            
            
            return Content(content);
        }

        [HttpPost]
        [Authorize]
        public ContentResult States([FromBody] StateFilter filter)
        {
            var result = new SystemMessageService(Client, StatusInfo).States(filter);
            var content = JsonConvert.SerializeObject(result);

            return Content(content);
        }

        /// <summary>
        /// This shares the name Messages with the POST listing action; the DELETE verb routes here,
        /// and nothing is returned to the client.
        /// </summary>
        [HttpDelete]
        [Authorize]
        public void Messages(int[] ids)
        {
            new SystemMessageService(Client, StatusInfo).DeleteMessages(ids);
        }

        /// <summary>
        /// This shares the name States with the POST query; DELETE routes here and needs the
        /// SystemMessageStatusReset right on top of sign-in.
        /// </summary>
        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SystemMessageStatusReset)]
        public async Task<ContentResult> States(int[] ids)
        {
            var result = await new SystemMessageService(Client, StatusInfo).DeleteStates(ids);

            return GetContent(result);          
        }

        [HttpPatch]
        [Authorize]
        public async Task Confirm([FromBody] ConfirmParam param)
        {
            // Only the Ids from the posted wrapper reach the service.
            await new SystemMessageService(Client, StatusInfo).Confirm(param.Ids);
        }
    }
}

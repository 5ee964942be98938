/*
 * Reads and saves one system node over HTTP through a new SystemNodeService. GET loads a node for
 * editing by id, passing the request's cancellation token. POST under the same action name saves a
 * node taken from the body. It runs only after the SystemNodeEdit right check and the SystemNode
 * filter.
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
using ObvaTo.Services.WebService.Infrastructure.SystemNode;

namespace ObvaTo.Services.WebService.Controllers
{
    public class SystemNodeController : BaseItemController
    {
        public SystemNodeController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        public async Task<ContentResult> SystemNode(int id, CancellationToken cancelToken)
        {
            // The service's Edit call supplies the data for the editing form, and the token lets
            // it stop if the request is aborted.
            var response = await new SystemNodeService(Client, StatusInfo).Edit(id, cancelToken);

            return GetContent(response);
        }

        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SystemNodeEdit)]
        [Filters.SystemNode.SystemNode]
        public async Task SystemNode([FromBody] Models.SystemNode.SystemNode systemNode)
        {
            // No result is returned; the client gets an empty success response unless an exception
            // or filter intervenes.
            await new SystemNodeService(Client, StatusInfo).Save(systemNode);
        }
    }
}

/*
 * Exposes HTTP endpoints to create, open, save and delete a group connection. Each action
 * constructs a GroupConnectionService with the controller's Client and StatusInfo. Create, Edit
 * and Delete return the service result through GetContent, while Save returns no body.
 */
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.GroupConnection;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class GroupConnectionController : BaseItemController
    {
        public GroupConnectionController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        /// <summary>
        /// Takes the system node id the new connection belongs to and returns the service's result.
        /// </summary>
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.GroupConnectionsCreate)]
        public ContentResult Create(int systemNodeId)
        {
            var result = new GroupConnectionService(Client, StatusInfo).Create(systemNodeId);
            return GetContent(result);
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.GroupConnectionsView)]
        public ContentResult Edit(int id)
        {
            var result = new GroupConnectionService(Client, StatusInfo).Edit(id);
            return GetContent(result);
        }

        /// <summary>
        /// The GroupConnection filter runs on the posted props before saving.
        /// </summary>
        [Authorize]
        [HttpPost]
        [WebServiceAuthorize(UserRight = UserRightEnum.GroupConnectionsEdit)]
        [GroupConnection]
        public async Task Save([FromBody] GroupConnectionProps props)
        {
            await new GroupConnectionService(Client, StatusInfo).Save(props);
        }

        /// <summary>
        /// Deletion is gated by GroupConnectionsCreate, the same right as creation.
        /// </summary>
        [Authorize]
        [HttpDelete]
        [WebServiceAuthorize(UserRight = UserRightEnum.GroupConnectionsCreate)]
        public ContentResult Delete(int id)
        {
            var result = new GroupConnectionService(Client, StatusInfo).Delete(id);
            return GetContent(result);
        }
    }
}

/*
 * Handles point groups: loading one for editing, saving it, deleting it, and listing the points
 * that can be placed in a group. Each action builds a PointGroupService from the inherited Client
 * and StatusInfo and awaits it, and read results are returned through GetContent.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.PointGroup;
using ObvaTo.Services.WebService.Models.PointGroup;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class PointGroupController : BaseItemController
    {
        public PointGroupController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/PointGroup/PointGroup/{id}
        [HttpGet]
        [Authorize]
        public async Task<ContentResult> PointGroup(int id)
        {
            // Loading a group for editing requires only an authenticated user. Saving, deleting
            // and listing candidate points also carry a PointGroupEdit right attribute.
            var result = await new PointGroupService(Client, StatusInfo).Edit(id);

            return GetContent(result);
        }

        // [POST] api/PointGroup/PointGroup
        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.PointGroupEdit)]
        [ObvaTo.Services.WebService.Filters.PointGroup.PointGroup]
        public async Task PointGroup([FromBody] PointGroup group)
        {
            // Only the Id, Name, Note and Points of the posted group reach the service; any other
            // field on the model is dropped here.
            await new PointGroupService(Client, StatusInfo).Save(group.Id, group.Name, group.Note, group.Points);
        }

        // [DELETE] api/PointGroup/PointGroup
        [Authorize]
        [HttpDelete]
        [WebServiceAuthorize(UserRight = UserRightEnum.PointGroupEdit)]
        public async Task Delete(int id)
        {
            await new PointGroupService(Client, StatusInfo).Delete(id);
        }

        // [GET] api/PointGroup/Points
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.PointGroupEdit)]
        public async Task<ContentResult> Points()
        {
            var result = await new PointGroupService(Client, StatusInfo).Points();

            return GetContent(result);
        }
    }
}

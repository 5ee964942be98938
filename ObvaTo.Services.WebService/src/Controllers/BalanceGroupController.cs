/*
 * CRUD endpoints for balance groups. Each action delegates to a new BalanceGroupService built from
 * Client and StatusInfo, and any data returned is wrapped by GetContent. Reading one group is
 * tagged in WebServiceAuthorize with both ViewBalanceGroup and ViewBalanceGroupItem. Saving and
 * deleting require SaveBalanceGroup. The two list actions require only authentication. Saving also
 * runs the BalanceGroup filter before the body reaches the service.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.BalanceGroup;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.BalanceGroup;
using ObvaTo.Services.WebService.Models.BalanceGroup;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class BalanceGroupController : BaseItemController
    {
        public BalanceGroupController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRights = new[] { UserRightEnum.ViewBalanceGroup, UserRightEnum.ViewBalanceGroupItem })]
        public async Task<ContentResult> BalanceGroup(int id)
        {
            // The GET and POST actions share the name BalanceGroup and are distinguished by verb.
            // This one returns the group for the given id.
            var balanceGroup = await new BalanceGroupService(Client, StatusInfo).BalanceGroup(id);

            return GetContent(balanceGroup);
        }

        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SaveBalanceGroup)]
        [BalanceGroup]
        public async Task BalanceGroup([FromBody]BalanceGroup balanceGroup)
        {
            // The client receives no content. A failed save surfaces only as an exception from the
            // service.
            await new BalanceGroupService(Client, StatusInfo).Save(balanceGroup);
        }

        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SaveBalanceGroup)]
        public async Task Delete(int id)
        {
            // Delete returns no body, so the caller cannot tell from the response whether the id
            // existed.
            await new BalanceGroupService(Client, StatusInfo).Delete(id);
        }

        [HttpGet]
        [Authorize]
        public ContentResult BalanceGroups()
        {
            // Unlike the other reads in this controller, BalanceGroups is called synchronously.
            return GetContent(new BalanceGroupService(Client, StatusInfo).BalanceGroups());
        }

        [HttpGet]
        [Authorize]
        public async Task<ContentResult> BalanceGroupItem()
        {
            // BalanceGroupItem takes no parameters and returns whatever the service builds,
            // wrapped by GetContent.
            var balanceGroups = await new BalanceGroupService(Client, StatusInfo).BalanceGroupItem();

            return GetContent(balanceGroups);
        }
    }
}

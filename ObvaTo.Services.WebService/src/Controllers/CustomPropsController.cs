/*
 * Endpoints for custom properties that forward each request to a new CustomPropsService built from
 * Client and StatusInfo. Reads of one item or the whole list require the CustomPropGroup right,
 * checked by the UserRight attribute. Saving and deleting require CustomPropGroupSave. Writes
 * return no body, and the save path also runs the CustomProp filter on the posted data.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.CustomProp;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.CustomProps;
using ObvaTo.Services.WebService.Models.CustomProp;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class CustomPropsController : BaseItemController
    {
        public CustomPropsController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.CustomPropGroup)]
        public async Task<ContentResult> CustomProp(int id)
        {
            // The GET and POST share the name CustomProp and are told apart by verb. This one
            // loads a single item by id.
            var customProp = await new CustomPropsService(Client, StatusInfo).CustomProp(id);

            return GetContent(customProp);
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.CustomPropGroup)]
        public async Task<ContentResult> CustomProps()
        {
            // CustomProps has a GET that lists all items and a DELETE that removes a batch.
            var customProps = await new CustomPropsService(Client, StatusInfo).CustomProps();

            return GetContent(customProps);
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.CustomPropGroupSave)]
        [CustomProp]
        public async Task CustomProp([FromBody]CustomProps props)
        {
            // The posted CustomProps reaches the service only after the CustomProp filter has run.
            await new CustomPropsService(Client, StatusInfo).Save(props);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.CustomPropGroupSave)]
        public async Task CustomProps(int[] ids)
        {
            // The ids are bound from the request for a batch delete. How a null or empty array is
            // treated is left to the service.
            await new CustomPropsService(Client, StatusInfo).Delete(ids);
        }
    }
}

/*
 * Exposes territory load, list, save and delete actions, each building a fresh TerritoryService
 * from the base controller's Client and StatusInfo and returning its result. Besides login, reads
 * require the TemperatureOutside right and writes the TemperatureOutsideEdit right, both set
 * through the UserRight attribute. Saving also runs the Territory filter on the body before the
 * service call.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Territory;

namespace ObvaTo.Services.WebService.Controllers
{
    public class TerritoryController : BaseItemController
    {
        /// <summary>
        /// The hub context and connection map are only handed on to the base controller.
        /// </summary>
        public TerritoryController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureOutside)]
        public async Task<ContentResult> Territory(int id)
        {
            // Loading and listing need List and ConfigureSystem rights; changes need Update.
            var response = await new TerritoryService(Client, StatusInfo).Edit(id);

            // The loaded territory goes back through GetContent, the same way the list does.
            return GetContent(response);
        }

        /// <summary>
        /// The save returns no body, so the caller learns of success only from the response status.
        /// </summary>
        [HttpPost]
        [Authorize]
        [Filters.Territory.Territory]
        [UserRight(UserRight = UserRightEnum.TemperatureOutsideEdit)]
        public async Task Territory([FromBody] Models.Territory.Territory territory)
        {
            await new TerritoryService(Client, StatusInfo).Save(territory);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureOutsideEdit)]
        public async Task Delete(int id)
        {
            await new TerritoryService(Client, StatusInfo).Delete(id);
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureOutside)]
        public async Task<ContentResult> Territories(int id)
        {
            var response = await new TerritoryService(Client, StatusInfo).Territories();
            
            return GetContent(response);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureOutsideEdit)]
        public async Task Territories(int[] ids)
        {
            // The batch delete calls a Delete overload taking the array, while the single delete
            // passes a plain id.
            await new TerritoryService(Client, StatusInfo).Delete(ids);
        }
    }
}

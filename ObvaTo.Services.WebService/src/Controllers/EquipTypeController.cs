/*
 * Exposes HTTP endpoints for equipment types: read by id, read by code, list all, save and delete.
 * Reads require EquipTypesBrowse and changes require EquipTypesEdit. Each call creates a new
 * EquipTypeService with the controller's Client and StatusInfo. The two EquipType actions differ
 * only by HTTP verb and argument.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.EquipType;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.EquipType;
using ObvaTo.Services.WebService.Models.EquipType;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class EquipTypeController : BaseItemController
    {
        public EquipTypeController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipTypesBrowse)]
        public async Task<ContentResult> EquipType(int id)
        {
            JObject equipType = await new EquipTypeService(Client, StatusInfo).EquipType(id);
            return GetContent(equipType);
        }

        /// <summary>
        /// Looks the type up by its code rather than its key, even though the parameter is named
        /// id.
        /// </summary>
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipTypesBrowse)]
        public async Task<ContentResult> EquipTypeByCode(int id)
        {
            JObject equipType = await new EquipTypeService(Client, StatusInfo).EquipTypeByCode(id);
            return GetContent(equipType);
        }

        /// <summary>
        /// Runs the EquipType filter on the posted props before they are saved.
        /// </summary>
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipTypesEdit)]
        [EquipType]
        public async Task EquipType([FromBody] EquipType props)
        {
            await new EquipTypeService(Client, StatusInfo).Save(props);
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipTypesBrowse)]
        public async Task<ContentResult> EquipTypes()
        {
            JArray equipTypes = await new EquipTypeService(Client, StatusInfo).EquipTypes();
            return GetContent(equipTypes);
        }

        /// <summary>
        /// Removes every equipment type whose id is in ids in one service call.
        /// </summary>
        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipTypesEdit)]
        public async Task EquipType(int[] ids)
        {
            await new EquipTypeService(Client, StatusInfo).Delete(ids);
        }
    }
}

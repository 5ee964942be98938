/*
 * Serves the equipment collection, either in full or as a single item by id, through a new
 * EquipmentCollectionService per request. Both actions need only an authenticated user and check
 * no specific right.
 */
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.EquipmentCollection;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class EquipmentCollectionController : BaseItemController
    {
        public EquipmentCollectionController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Get()
        {
            var result = await new EquipmentCollectionService(Client, StatusInfo).Get();
            return GetContent(result);
        }

        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Item(int id)
        {
            var result = await new EquipmentCollectionService(Client, StatusInfo).GetItem(id);
            return GetContent(result);
        }
    }
}

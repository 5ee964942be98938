/*
 * Serves equipment-set data for a filter either as JSON or as a downloadable file. Both actions
 * take the same EquipSetParams body and run the EquipSetParams filter before a fresh SetService is
 * called.
 */
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters.EquipSet;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Models.Equip;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class EquipSetController : BaseItemController
    {
        public EquipSetController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        [HttpPost]
        [Authorize]
        [EquipSetParams]
        public async Task<ContentResult> Set([FromBody] EquipSetParams param)
        {
            JObject result = await new SetService(Client, StatusInfo).GetData(param);
            return GetContent(result);
        }

        /// <summary>
        /// The service returns the file bytes and a name. The requested ExportType is passed to
        /// FileContent along with them, so the response format follows the request rather than the
        /// service.
        /// </summary>
        [HttpPost]
        [Authorize]
        [EquipSetParams]
        public async Task<FileContentResult> Export([FromBody] EquipSetParams param)
        {
            var (content, name) = await new SetService(Client, StatusInfo).Export(param);
            return FileContent(content, param.ExportType.Value, name);
        }
    }
}

/*
 * Exposes HTTP endpoints for equipment reports: listing them, reading one, saving one and deleting
 * several. Each action builds a new EquipReportService from the base controller's Client and
 * StatusInfo and hands over the request value. GET actions serialize the returned JObject with
 * GetContent, while POST and DELETE return no body. Several actions share the names Report and
 * Reports, and the HTTP verb selects between them.
 */
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.ReportForm;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Models.FormReport;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class EquipReportController : BaseItemController
    {
        public EquipReportController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        /// <summary>
        /// Returns the reports for the given id. Unlike the other actions here, it carries only
        /// [Authorize] and no EquipBrowse right check.
        /// </summary>
        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Reports(int id)
        {
            JObject result = await new EquipReportService(Client, StatusInfo).Reports(id);
            return GetContent(result);
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipBrowse)]
        public async Task<ContentResult> Report([FromQuery] int id)
        {
            JObject result = await new EquipReportService(Client, StatusInfo).Report(id);
            return GetContent(result);
        }

        /// <summary>
        /// Saves a submitted form report. The ReportForm filter, bound to DbEquip, runs before the
        /// body reaches the service.
        /// </summary>
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipBrowse)]
        [ReportForm(typeof(DbEquip))]
        public async Task Report([FromBody] FormReport report)
        {
            await new EquipReportService(Client, StatusInfo).Save(report);
        }

        /// <summary>
        /// Deletes the reports whose ids are in values. It needs only EquipBrowse, the same right
        /// as reading.
        /// </summary>
        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.EquipBrowse)]
        public async Task Reports(int[] values)
        {
            await new EquipReportService(Client, StatusInfo).Delete(values);
        }
    }
}

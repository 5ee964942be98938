/*
 * Serves the report task editor. Each action creates a ReportTaskService from the inherited Client
 * and StatusInfo and returns its result through GetContent, except saving, which returns no
 * content. Reading, saving and deleting tasks, listing users and building measures need the
 * ReportTaskEdit right. The equipment and point lookups only need a signed-in user.
 */
using DevExpress.AspNetCore.Reporting;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.ReportTask;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Report;
using ObvaTo.Services.WebService.Infrastructure.ReportFile;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Report;
using ObvaTo.Services.WebService.Models.ReportFile;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class ReportTaskController : BaseItemController
    {
        public ReportTaskController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }


        [HttpGet, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit)]
        public ContentResult Tasks()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Tasks());
        }

        /// <summary>
        /// Shares the Tasks name with the GET list above; the DELETE verb selects this action, and
        /// the ids go straight to the service.
        /// </summary>
        [HttpDelete, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit)]
        public ContentResult Tasks(int[] ids)
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Delete(ids));
        }

        /// <summary>
        /// The four lookups Equips, EquipLists, Points and PointLists have no ReportTaskEdit check,
        /// so any signed-in user can call them.
        /// </summary>
        [HttpGet, Authorize]
        public ContentResult Equips()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Equips());
        }

        [HttpGet, Authorize]
        public ContentResult EquipLists()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).EquipLists());
        }

        [HttpGet, Authorize]
        public ContentResult Points()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Points());
        }

        /// <summary>
        /// Listing users is limited to holders of ReportTaskEdit, unlike the equipment and point
        /// lookups.
        /// </summary>
        [HttpGet, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit)]
        public ContentResult Users()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Users());
        }

        [HttpGet, Authorize]
        public ContentResult PointLists()
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).PointLists());
        }

        [HttpGet, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit)]
        public ContentResult Task(int id)
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Task(id));
        }

        /// <summary>
        /// Besides the edit right, the ReportTask attribute from the report task filters is applied
        /// before the service saves the task. The action sends back no content.
        /// </summary>
        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit), ReportTask]
        public async Task Task([FromBody]Models.ReportTask.ReportTask task)
        {
            await new ReportTaskService(Client, StatusInfo).Save(task);
        }

        /// <summary>
        /// Takes the selected points, point lists, equipment and equipment lists as arrays, plus
        /// the archive type and the two source choices. All of them are bound from the query string
        /// of this GET and passed unchanged to the service.
        /// </summary>
        [HttpGet, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.ReportTaskEdit)]
        public ContentResult Measures(int[] points, int[] pointLists, int[] equips, int[] equipLists,
            ArchiveTypeEnum archiveType, ReportTaskSourceEquip sourceEquip, ReportTaskSourceMeasureScheme sourcePoint)
        {
            return GetContent(new ReportTaskService(Client, StatusInfo).Measures(points, pointLists, equips, equipLists,
                archiveType, sourceEquip, sourcePoint));
        }
    }
}

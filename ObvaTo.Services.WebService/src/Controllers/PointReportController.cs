/*
 * Lists, reads, saves and deletes the report forms attached to a point. Each action awaits a
 * PointReportService built from the inherited Client and StatusInfo. The two Reports methods share
 * a name and are distinguished by HTTP verb: GET lists the forms for a point id, and DELETE
 * removes the forms whose ids are given.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.ReportForm;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Point;
using ObvaTo.Services.WebService.Models.FormReport;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class PointReportController : BaseItemController
    {
        public PointReportController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/PointReport/Reports/{pointId}
        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Reports(int id)
        {
            var result = await new PointReportService(Client, StatusInfo).Reports(id);

            return GetContent(result);
        }

        // [GET] api/PointReport/Report/{reportId}
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.ReportFormEdit)]
        public async Task<ContentResult> Report([FromQuery] int id)
        {
            // Reading a single form requires ReportFormEdit, whereas listing the forms for a point
            // requires only an authenticated user.
            var result = await new PointReportService(Client, StatusInfo).Report(id);

            return GetContent(result);
        }

        // [POST] api/PointReport/Report
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.Nodes)]
        [ReportForm(typeof(DbMeasureScheme))]
        public async Task Report([FromBody] FormReport report)
        {
            // Only this save carries the ReportForm attribute, given typeof(DbMeasureScheme), the
            // same entity that point ids refer to.
            await new PointReportService(Client, StatusInfo).Save(report);
        }

        // [DELETE] api/PointReport/Reports
        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.Nodes)]
        public async Task Reports(int[] values)
        {            
            // The values array holds report ids and is passed to the service as is, including when
            // it is empty.
            await new PointReportService(Client, StatusInfo).Delete(values);
        }
    }
}

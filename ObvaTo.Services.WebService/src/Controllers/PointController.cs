/*
 * Serves point endpoints, where a point id is a DbMeasureScheme id. These cover listing, paged map
 * search, a standalone detail view, editing, saving, parameter lookup and deletion. Listing goes
 * through PointService and editing through PointEditor, both created per request from the
 * inherited Client and StatusInfo. Search, detail and delete open their own unit of work instead.
 * Search relies on PointsBuilder's filtering, while detail and delete check
 * StatusInfo.IsAllowedMeasureScheme before returning or removing anything.
 */
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Point;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Builders;
using ObvaTo.Services.WebService.Models.Point;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class PointController : BaseItemController
    {
        public PointController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/Point/Points
        [HttpGet]
        [Authorize]
        public ContentResult Points()
        {
            var result = new PointService(Client, StatusInfo).Points();

            return GetContent(result);
        }

        // [GET] api/Point/FindObjectsOnMap
        [HttpGet]
        [Authorize]
        public ContentResult FindObjectsOnMap(SearchFilter filter)
        {
            List<TreeItem> items = new List<TreeItem>();
            int total = 0;

            using (UnitOfWork uow = Client.CreateUnitOfWork(true))
            {
                items = new PointsBuilder().FindObjectsOnMap(filter, uow, StatusInfo);
                // The total is counted before paging, so the client receives the full match count
                // along with a single page.
                total = items.Count;

                // Page is 1-based. For example, Page 3 with PageSize 20 skips 40 items and takes
                // 20. A Page of 0 or less gives a non-positive Skip count, which LINQ treats as
                // skipping nothing.
                items = items.Skip((filter.Page - 1) * filter.PageSize).Take(filter.PageSize).ToList();
            }

            // This result is serialized here with a camel-case resolver rather than through
            // GetContent. As a result, total, nodes and every TreeItem property name come out
            // camel-cased.
            return Content(JsonConvert.SerializeObject(new { total = total, nodes = items }, new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() }), "application/json");
        }

        // [GET] api/Point/PointDetailAlone
        [HttpGet]
        public ActionResult PointDetailAlone(int id)
        {
            TreeItem item = null;
            // This action also has no Authorize attribute, so it makes the same manual checks and
            // 404 redirect as the node detail view.
            if (User.Identity.Name == null || Client == null || StatusInfo == null)
            {
                return RedirectToRoute(new { controller = "Error", action = "Error404" });
            }
            using (UnitOfWork uow = Client.CreateUnitOfWork(true))
            {
                DbMeasureScheme objMeasureScheme = uow.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);
                // A scheme that is missing and one that is disallowed both leave item null, so the
                // caller cannot tell the two cases apart.
                if (objMeasureScheme != null && StatusInfo.IsAllowedMeasureScheme(id))
                {
                    item = TreeService.GetPoint(objMeasureScheme, StatusInfo);
                }
            }

            if (item != null)
            {
                var serverSettings = new ServerSettings();

                // The cast requires TreeService.GetPoint to return a PointTreeItem; any other type
                // throws InvalidCastException.
                return PartialView("PointDetailAlone", new PointAloneModel { Point = (PointTreeItem)item, ServerSettings = serverSettings });
            }
            else
            {
                var route = new
                {
                    Controller = "Error",
                    Action = "Error404"
                };

                return RedirectToRoute(route);
            }
        }

        // [GET] api/Point/Edit
        [HttpGet]
        [Authorize]
        public ContentResult Edit(int id)
        {
            var result = new PointEditor(Client, StatusInfo).Edit(id);

            return GetContent(result);
        }

        // [GET] api/Point/Equips/{nodeId}
        [HttpGet]
        [Authorize]
        public ContentResult Equips(int nodeId)
        {
            var result = new PointEditor(Client, StatusInfo).Equips(nodeId);

            return GetContent(result);
        }

        // [POST] api/Point/Point
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.Nodes)]
        [ObvaTo.Services.WebService.Filters.Point.Point]
        public async Task Point([FromBody] Point point)
        {
            await new PointEditor(Client, StatusInfo).Save(point);
        }

        // [GET] api/Point/Params
        [HttpGet]
        [Authorize]
        public ContentResult Params(int id, int? equipId, int? system, int? schemaId)
        {
            var result = new PointEditor(Client, StatusInfo).Params(id, equipId, system, schemaId);

            // This uses JsonConvert defaults rather than GetContent, so property names keep their
            // declared casing.
            return Content(JsonConvert.SerializeObject(result), "application/json");
        }

        [Authorize]
        [HttpDelete]
        [WebServiceAuthorize(UserRight = UserRightEnum.Nodes)]
        public void Delete(int id)
        {
            using (UnitOfWork uow = Client.CreateUnitOfWork(true))
            {
                // If the scheme is missing or disallowed, the method does nothing and reports no
                // error. Otherwise, the objects that GetObjectsToDelete gathers for the scheme are
                // removed through Client.DeleteObjectsFromDb, not through this unit of work.
                DbMeasureScheme objMeasureScheme = uow.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);
                if (objMeasureScheme != null && StatusInfo.IsAllowedMeasureScheme(id))
                    Client.DeleteObjectsFromDb(Client.GetObjectsToDelete(new[] { objMeasureScheme }));
            }
        }
    }
}

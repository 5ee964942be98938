/*
 * Serves map data to authorized users. Data gives an overview of all markers, Node and Point give
 * details for one item, and WmsImage returns a PNG image from MapService. Every database lookup is
 * filtered through StatusInfo's IsAllowedNode or IsAllowedMeasureScheme checks. Each item's state
 * is sent as the integer from SystemMessageHelper.GetMaxCommonStatus applied to that item's common
 * status.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters.Report;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Map;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Controllers
{
  [Obfuscation]
  public class MapController : BaseItemController
  {
    public MapController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
    {
    }


    [HttpGet]
    [Authorize]
    public ContentResult Data()
    {
      var result = new JObject();
      using (var uow = Client.CreateUnitOfWork(true))
      {
        // All nodes are loaded into memory with ToList and filtered one by one. A node the user
        // may not see, or one missing latitude or longitude, is skipped and does not appear in the
        // result.
        uow.Query<ObvaTo.Data.SpDef.DbNode>().ToList().ForEach(r =>
        {
          if (!StatusInfo.IsAllowedNode(r.Id)) return;

          if (!r.Latitude.HasValue) return;
          if (!r.Longitude.HasValue) return;

          // The key joins the Id and the item type, so a node and a measure scheme with the same
          // Id get different keys and do not overwrite each other.
          var itemId = $"{r.Id}.{(int) ObvaTo.Data.SpLink.CSpItemTypeEnum.HtspGsm}";

          // Only node entries carry nodeType, and coordinates are shortened by TruncCoordinate
          // before sending.
          result[itemId] = new JObject
          {
            ["id"] = r.Id,
            ["coords"] = new JArray { TruncCoordinate(r.Latitude), TruncCoordinate(r.Longitude) },
            ["state"] = (int)ObvaTo.Data.SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetNodeCommonStatus(r.Id)),
            ["type"] = (int) ObvaTo.Data.SpLink.CSpItemTypeEnum.HtspGsm,
            ["nodeType"] = r.Type,
            ["title"] = r.FullName
          };
        });

        // Measure schemes follow the same rules as nodes, including the permission check and the
        // requirement for both coordinates.
        uow.Query<ObvaTo.Data.SpDef.DbMeasureScheme>().ToList().ForEach(r =>
        {
          if (!StatusInfo.IsAllowedMeasureScheme(r.Id)) return;

          if (!r.Latitude.HasValue) return;
          if (!r.Longitude.HasValue) return;

          var itemId = $"{r.Id}.{(int) ObvaTo.Data.SpLink.CSpItemTypeEnum.MicroEkoSK}";

          result[itemId] = new JObject
          {
            ["id"] = r.Id,
            ["coords"] = new JArray { TruncCoordinate(r.Latitude), TruncCoordinate(r.Longitude) },
            ["state"] = (int)ObvaTo.Data.SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.Id)),
            ["type"] = (int) ObvaTo.Data.SpLink.CSpItemTypeEnum.MicroEkoSK,
            ["title"] = r.FullName
          };
        });
      }

      // The JObject is serialized explicitly and returned as application/json content, keeping the
      // "id.type" keys as they are.
      return Content(JsonConvert.SerializeObject(result), "application/json");
    }

    [HttpGet]
    [Authorize]
    public JsonResult Node(int id)
    {
      dynamic result = null;

      using (var uow = Client.CreateUnitOfWork(true))
      {
        var node = uow.Query<ObvaTo.Data.SpDef.DbNode>().FirstOrDefault(r => r.Id == id);
        // When the node is missing or not allowed, result stays null and Json(null) is returned
        // with no error status.
        if (node != null && StatusInfo.IsAllowedNode(node.Id))
        {
          // The address is null when the node has no AddressId, and points lists only the node's
          // measure schemes the user may see.
          result = new
          {
            id = node.Id,
            name = node.Name,
            address = node.AddressId?.FullName,

            state = (int)ObvaTo.Data.SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetNodeCommonStatus(node.Id)),
            points = node.MeasureSchemes
              .ToList()
              .Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id))
              .Select(r => new
              {
                id = r.Id,
                name = r.FullName,
                state = (int)ObvaTo.Data.SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.Id))
              })
          };
        }
      }

      return Json(result);
    }

    [HttpGet]
    [Authorize]
    public JsonResult Point(int id)
    {
      dynamic result = null;

      // A session bag is used here instead of a unit of work because MapWebHelper.GetParamData
      // takes the bag as its argument.
      using (var uow = Client.CreateSessionBag(true))
      {
        var item = uow.SessionSpDef.Query<ObvaTo.Data.SpDef.DbMeasureScheme>().FirstOrDefault(x => x.Id == id);
        // A measure scheme that is missing or not allowed also produces Json(null).
        if (item != null && StatusInfo.IsAllowedMeasureScheme(item.Id))
        {
          result = new
          {
            id = item.Id,
            name = item.FullName,
            address = item.NodeId.AddressId?.FullName,
            node = item.NodeId.Name,
            nodeId = item.NodeId.Id,
            
            state = (int)ObvaTo.Data.SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(item.Id)),

            paramData = ObvaTo.Data.Map.Web.MapWebHelper.GetParamData(uow, item)
          };
        }
      }

      return Json(result);
    }

    [HttpGet]
    [Authorize]
    public async Task<FileContentResult> WmsImage()
    {
      var mapService = new MapService(Client, StatusInfo);
      // The request's raw query string is passed to MapService unchanged, and the returned bytes
      // are labeled as a PNG image.
      var result = await mapService.WmsImage(Request.QueryString);

      return new FileContentResult(result, "image/png");
    }

    /// <summary>
    /// Обрезать координаты для передачи на клиент для экономии трафика
    /// </summary>
    /// <param name="source">исходное значение координаты</param>
    /// <returns></returns>
    private double TruncCoordinate(double? source)
    {
      // Truncates the coordinate to six decimals toward zero rather than rounding. For example,
      // 55.7558261 times 1000000 is 55755826.1, which becomes 55755826 as an int and 55.755826
      // after dividing. Callers only pass values they have already checked with HasValue.
      return (int)(source * 1000000) / 1000000.0;
    }
  }
}

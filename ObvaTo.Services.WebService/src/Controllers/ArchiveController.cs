/*
 * Serves archive queries as JSON. Archive and Charts each build a Result already seeded with empty
 * containers, pass it to a new ArchiveService built from the base controller's Client and
 * StatusInfo, and serialize whatever the service wrote into it. Export returns a file instead of
 * JSON. Every action requires an authenticated user and carries the Archive filter. Each action
 * creates its own service, so nothing is kept between requests.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Api.Services.Models;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Filters.Archive;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Archive;
using ObvaTo.Services.WebService.Models.Archive;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class ArchiveController : BaseItemController
    {
        public ArchiveController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpPost]
        [Authorize]
        [Archive]
        public ContentResult Archive([FromBody]Models.Archive.Archive param)
        {
            // The "columns", "values" and "measures" arrays are created empty here so that the
            // service can append to them. The client therefore receives all three keys even when
            // no data is found.
            var result = new Result
            {
                Type = Api.Enums.ResultType.Success,
                Text = "Формирование архива",
                Data = new Newtonsoft.Json.Linq.JObject
                {
                    ["columns"] = new Newtonsoft.Json.Linq.JArray(),
                    ["values"] = new Newtonsoft.Json.Linq.JArray(),
                    ["measures"] = new Newtonsoft.Json.Linq.JArray(),
                    ["param"] = Newtonsoft.Json.Linq.JObject.FromObject(param, Serializer)
                }
            };

            var archiveService = new ArchiveService(Client, StatusInfo);
            // Only Device and Point are handled. Any other type returns the seeded empty arrays,
            // still marked Success.
            if (param.Type == ArchiveType.Device)
                archiveService.GetEquipData(param, result);
            else if (param.Type == ArchiveType.Point)
                archiveService.GetPointData(param, result);

            // The service receives this same param object. Serializing it again here makes the
            // response show param as it stands after the service call, replacing the copy taken
            // when the Result was built.
            result.Data["param"] = Newtonsoft.Json.Linq.JObject.FromObject(param, Serializer);

            return Content(Newtonsoft.Json.JsonConvert.SerializeObject(result, GetJsonSettings()),
                "application/json");
        }

        [HttpPost]
        [Authorize]
        [Archive]
        public ContentResult Charts([FromBody]Models.Archive.ArchiveChart param)
        {
            // "charts" is an object and "groups" is an array, both left for GetChartData to fill
            // in.
            var result = new Result
            {
                Type = Api.Enums.ResultType.Success,
                Text = "Формирование графиков",
                Data = new Newtonsoft.Json.Linq.JObject
                {
                    ["charts"] = new Newtonsoft.Json.Linq.JObject(),
                    ["groups"] = new Newtonsoft.Json.Linq.JArray()
                }
            };

            new ArchiveService(Client, StatusInfo).GetChartData(param, result);

            return Content(Newtonsoft.Json.JsonConvert.SerializeObject(result, GetJsonSettings()),
                "application/json");
        }

        [HttpPost]
        [Authorize]
        [Archive]
        public async Task<FileContentResult> Export([FromBody]Models.Archive.Archive param)
        {
            var archiveService = new ArchiveService(Client, StatusInfo);
            var (file, fileName) = await archiveService.Export(param);
            // ExportType must be set, because reading Value on an empty nullable throws before any
            // file is returned.
            return FileContent(file, param.ExportType.Value, fileName);
        }
    }
}

/*
 * Serves symbol schemas: paged listing, loading and saving a schema, the equipment involved,
 * polling and writing live values, and exporting a table. Each action uses a new
 * SymbolSchemaService or SymbolSchemaPollService built from the inherited Client and StatusInfo.
 * Poll forwards service messages through SendMessage, tagged with the request key, and turns any
 * exception into an Error result, whereas Write lets exceptions escape. SchemaDetached renders the
 * SymbolSchema partial view, or redirects to the Error404 route when there is no user name or no
 * schema.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.SymbolSchema;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.SymbolSchemas;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.SymbolSchemas;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class SymbolSchemaController : BaseItemController
    {
        public SymbolSchemaController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet, Authorize]
        public ContentResult Schemas([FromQuery]string qs)
        {
            // The list parameters arrive as one JSON string in the qs query value, so qs must hold
            // a serialized SymbolSchemaParams. param.PageInfo is read after GetSchemas has run.
            var param = JsonConvert.DeserializeObject<SymbolSchemaParams>(qs);
            return Content(JsonConvert.SerializeObject(
                    new
                    {
                        data = new SymbolSchemaService(Client, StatusInfo).GetSchemas(param),
                        pageInfo = param.PageInfo
                    }
                ), "application/json");
        }

        [HttpGet, Authorize]
        public ContentResult Schema([FromQuery]int id)
        {
            return GetContent(new SymbolSchemaService(Client, StatusInfo).Schema(id));
        }

        /// <summary>
        /// Saving a schema is checked against the SetEdit right, the same right used for sets. The
        /// SymbolSchema attribute from the schema filters is applied too.
        /// </summary>
        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetEdit), SymbolSchema]
        public async Task Schema([FromBody] Schema schema)
        {
            await new SymbolSchemaService(Client, StatusInfo).Save(schema);
        }

        [HttpGet, Authorize]
        public async Task<ContentResult> GetSchema([FromQuery]int schemaId, [FromQuery] int? equipId)
        {
            Newtonsoft.Json.Linq.JObject g = await new SymbolSchemaService(Client, StatusInfo).GetSchema(schemaId, equipId);
            return GetContent(g);
            
        }

        [HttpGet, Authorize]
        public ContentResult EquipsForAction([FromQuery]int id)
        {
            return GetContent(new SymbolSchemaService(Client, StatusInfo).GetEquipsForAction(id));
        }

        [HttpGet, Authorize]
        public ContentResult Equips()
        {
            return GetContent(new SymbolSchemaService(Client, StatusInfo).Equips());
        }

        /// <summary>
        /// Polling schema devices is gated by the same SetPoll right as set polling.
        /// </summary>
        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetPoll)]
        public async Task<ContentResult> Poll([FromBody] Poll poll, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            Result result = new Result
            {
                User = User.Identity.Name,
                Text = "Опрос приборов:"
            };

            try
            {
                // With no Parameters the poll is skipped, and the prefilled Result, holding only
                // the user and the label, is returned as is.
                if (poll.Parameters != null)
                {
                    // Подключаемся к парраметрам
                    var service = new SymbolSchemaPollService(Client, StatusInfo);

                    service.Message += (o, e) =>
                    {
                        e.Message.Data["key"] = poll.Key;
                        SendMessage(e.Message);
                    };

                    // Loop mode calls the PollAsync overload that also takes poll.Pause; otherwise
                    // the overload without a pause runs.
                    result = poll.Loop
                        ? await service.PollAsync(poll.Parameters, poll.Pause, cancellationSource)
                        : await service.PollAsync(poll.Parameters, cancellationSource);
                }
            }
            catch (System.Exception exception)
            {
                result.Type = Api.Enums.ResultType.Error;
                result.Error = exception.Message;
            }

            return GetContent(result);
        }

        /// <summary>
        /// There is no try/catch here, so any service exception leaves the action. On success the
        /// response has no body.
        /// </summary>
        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetPollWrite)]
        public async Task Write([FromBody] Parameter parameter, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            await new SymbolSchemaPollService(Client, StatusInfo).WriteAsync(parameter, cancellationSource);
        }


        [HttpPost, Authorize]
        public async Task<FileContentResult> ExportTable([FromBody] Table table)
        {
            // The columns, values and type go to the service, and the returned file is sent under
            // table.Name with the same Type.
            var result = await new SymbolSchemaService(Client, StatusInfo).ExportTable(table.Columns,
                table.Values, table.Type);
            
            return FileContent(result, table.Type, table.Name);
        }


        #region Для отображения в приложении

        /// <summary>
        /// Carries no Authorize attribute; instead, a null user name sends the caller to the
        /// Error404 route.
        /// </summary>
        [HttpGet]
        public ActionResult SchemaDetached(int id, SetTypeEnum purposeGroup, int? equipId)
        {
            if (User.Identity.Name == null)
            {
                return RedirectToRoute(new { controller = "Error", action = "Error404" });
            }
            var service = new SymbolSchemaService(Client, StatusInfo);

            // A missing schema record also redirects to Error404. Otherwise the partial view gets
            // the id, the purpose group, the optional equipment id, the stored name and a new
            // ServerSettings.
            DbSymbolScheme d = service.GetDbSchema(id);
            if (d != null)
                return PartialView("SymbolSchema", new ObvaTo.Services.WebService.Models.SymbolSchemaModel
                {
                    Id = id,
                    PurposeGroup = purposeGroup,
                    EquipId = equipId,
                    Name = d.Name,
                    ServerSettings = new ServerSettings(),
                });

            return RedirectToRoute(new
            {
                controller = "Error",
                action = "Error404"
            });
        }

        #endregion Для отображения в приложении
    }
}

/*
 * Handles sets of equipment parameters: paged listing, selectors for dialogs, export, editing, and
 * the long-running poll and write operations. Every action builds its own SetService from the
 * inherited Client and StatusInfo. Poll and Write also subscribe to the service's Message event
 * and forward each message through SendMessage, tagged with the request key, while the service
 * runs. Their cancellation source links the action token with RequestAborted. Any exception
 * becomes an Error result instead of leaving the action.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.Set;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Equip;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class SetController : BaseItemController
    {
        public SetController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        /// <summary>
        /// The JSON holds data and pageInfo, with pageInfo read from the request after GetSets has
        /// run. No content type is given here, unlike the selector actions that pass
        /// application/json.
        /// </summary>
        [HttpPost, Authorize]
        public ContentResult Sets([FromBody] SetParams param)
        {
            return Content(JsonConvert.SerializeObject(
                    new
                    {
                        data = new SetService(Client, StatusInfo).GetSets(param),
                        pageInfo = param.PageInfo
                    }
                ));
        }

        [HttpGet, Authorize]
        public ContentResult GetSetsToAdd(int equipTypeId, int[] ids)
        {
            return Content(JsonConvert.SerializeObject(
                    new SetService(Client, StatusInfo).GetSetsToAdd(equipTypeId, ids))
                , "application/json");
        }

        [HttpGet, Authorize]
        public ContentResult GetEquipTypeParams(int equipTypeId)
        {
            return Content(JsonConvert.SerializeObject(
                    new SetService(Client, StatusInfo).GetEquipTypeParams(equipTypeId))
                , "application/json");
        }

        [HttpGet, Authorize]
        public ContentResult GetEquipParams(int setId, int equipId)
        {
            return Content(JsonConvert.SerializeObject(
                     new SetService(Client, StatusInfo).GetEquipParams(setId, equipId))
                , "application/json");
        }

        [HttpPost, Authorize]
        public async Task<FileContentResult> ExportParams([FromBody] Models.Set.ExportParams param)
        {
            // Export returns a file and a name. The service's name, not param.Name, becomes the
            // download name, while param.Type is passed on to FileContent.
            var (file, name) = await new SetService(Client, StatusInfo).Export(param.Columns, param.Data, param.Name, param.Type);
            return FileContent(file, param.Type, name);
        }

        #region Опрос, запись

        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetPoll)]
        public async Task<ContentResult> Poll([FromBody]Models.Set.Poll poll, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            // Prefilled with the caller's name and a label, so an exception before the service
            // answers still yields a Result naming the user and the operation. A successful call
            // replaces it entirely with the service's own Result.
            Result result = new Result
            {
                User = User.Identity.Name,
                Text = "Опрос набора:"
            };

            try
            {
                // Подключаемся к парраметрам
                var service = new SetService(Client, StatusInfo);
                // Every message the service raises is stamped with Loop and Key before SendMessage
                // pushes it out, so a listener can match it to this poll request and its mode.
                service.Message += (o, e) =>
                {
                    e.Message.Data["loop"] = poll.Loop;
                    e.Message.Data["key"] = poll.Key;
                    SendMessage(e.Message);
                };


                // Loop mode calls the PollSetAsync overload that also takes poll.Pause; otherwise
                // the overload without a pause runs. Both get the Convert flag and the linked
                // source.
                result = poll.Loop
                    ? await service.PollSetAsync(poll.Parameters, poll.Pause, poll.Convert, cancellationSource)
                    : await service.PollSetAsync(poll.Parameters, poll.Convert, cancellationSource);
            }
            catch (System.Exception exception)
            {
                // Every exception, including cancellation, becomes an Error result that carries
                // only the message, and the action still returns normally through GetContent.
                result.Type = Api.Enums.ResultType.Error;
                result.Error = exception.Message;
            }

            return GetContent(result);
        }

        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetPollWrite)]
        public async Task<ContentResult> Write([FromBody]Models.Set.Write write, CancellationToken cancellationToken)
        {
            var cancel = HttpContext.RequestAborted;

            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel);

            Result result = new Result
            {
                User = User.Identity.Name,
                Text = "Запись данных:"
            };

            try
            {
                // Подключаемся к парраметрам
                var service = new SetService(Client, StatusInfo);
                // Unlike Poll, only Key is added to each forwarded message.
                service.Message += (o, e) =>
                {
                    e.Message.Data["key"] = write.Key;
                    SendMessage(e.Message);
                };

                result = await service.WriteSetAsync(write.Parameters, cancellationSource);
            }
            catch (System.Exception exception)
            {
                result.Type = Api.Enums.ResultType.Error;
                result.Error = exception.Message;
            }

            return GetContent(result);
        }

        #endregion Опрос, запись


        #region Селекторы для диалогов

        [HttpGet, Authorize]
        public ContentResult GetSelectorEquips(int equipTypeId)
        {
            return Content(JsonConvert.SerializeObject(
                    new SetService(Client, StatusInfo).GetEquipsByEquipTypeId(equipTypeId))
                , "application/json");
        }

        [HttpGet, Authorize]
        public ContentResult GetEquipsToAdd(int setId)
        {
            return Content(JsonConvert.SerializeObject(
                    new SetService(Client, StatusInfo).GetEquipsToAdd(setId))
                , "application/json");
        }

        #endregion Селекторы для диалогов

       
        #region Сохранение, обновление записи

        [HttpGet, Authorize]
        public ContentResult Edit(int? id)
        {
            return GetContent(new SetService(Client, StatusInfo).Edit(id));
        }

        /// <summary>
        /// Saving needs the SetEdit right, and the Set attribute from the set filters is applied as
        /// well.
        /// </summary>
        [HttpPost, Authorize, WebServiceAuthorize(UserRight = UserRightEnum.SetEdit), Set]
        public ContentResult Save([FromBody] Models.Set.Set set)
        {
            return GetContent(new SetService(Client, StatusInfo).Save(set));
        }

        #endregion Сохранение, обновление записи
    }
}

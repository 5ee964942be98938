/*
 * Endpoints for named lists of equipment. Reads, save, delete and id resolution go through a new
 * EquipListService per request, and Poll runs EquipPollService. Reads require the EquipListGroup
 * right, changes require EquipListGroupSave, and polling requires EquipPoll. Poll writes no body;
 * its progress reaches the client only through messages relayed by SendMessage while the poll
 * runs.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.EquipList;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Models.EquipList;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class EquipListController : BaseItemController
    {
        public EquipListController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipListGroup)]
        public ContentResult Equips()
        {
            // Equips is the only read here that calls the service synchronously.
            var equips = new EquipListService(Client, StatusInfo).Equips();

            return GetContent(equips);
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipListGroup)]
        public async Task<ContentResult> EquipList(int id)
        {
            var equipList = await new EquipListService(Client, StatusInfo).EquipList(id);

            return GetContent(equipList);
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipListGroupSave)]
        [EquipList]
        public async Task EquipList([FromBody]Models.EquipList.EquipList equipList)
        {
            // The service receives the list's Id, Name and Equips as separate arguments, after the
            // EquipList filter has run on the posted body.
            await new EquipListService(Client, StatusInfo).Save(equipList.Id, equipList.Name, equipList.Equips);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipListGroupSave)]
        public ContentResult Delete(int id)
        {
            // Unlike the save, Delete returns the service's result to the client through
            // GetContent.
            return GetContent(new EquipListService(Client, StatusInfo).Delete(id));
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipListGroupSave)]
        public ContentResult AddEquips([FromBody]Models.EquipList.EquipList equipList)
        {
            // AddEquips passes only the posted Equips to GetEquips and returns that result. The
            // list's Id and Name are not used here.
            return GetContent(new EquipListService(Client, StatusInfo).GetEquips(equipList.Equips));
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.EquipPoll)]
        public async Task Poll([FromBody]Poll poll, CancellationToken cancellationToken)
        {
            var disconnectToken = HttpContext.RequestAborted;
            // The linked source is cancelled when either the action's token fires or the client
            // disconnects, so a poll can stop midway.
            var cancelToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, disconnectToken);

            // When Ids is null, nothing is polled and the request completes with an empty
            // response.
            if (poll.Ids != null)
            {
                var pollService = new EquipPollService(Client, StatusInfo);
                // The handler is attached before PollAsync is awaited so that every progress
                // message raised during the poll is forwarded.
                pollService.Message += (o, e) =>
                {
                    SendMessage(e.Message);
                };
                await pollService.PollAsync(poll.Ids, poll.Settings, cancelToken);
            }
        }
    }
}

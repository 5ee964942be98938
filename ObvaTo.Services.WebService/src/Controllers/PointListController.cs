/*
 * Manages point lists and starts polling of their points. The edit, save, delete and list actions
 * each create a PointListService from the inherited Client and StatusInfo. Poll instead creates a
 * PointPollService and relays its messages to the caller while polling runs. Loading a list for
 * editing requires PointListEdit, while saving, deleting and adding points require PointListSave.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Api.EventArguments;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Point;
using ObvaTo.Services.WebService.Models.PointList;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class PointListController : BaseItemController
    {
        public PointListController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/PointList/PointList
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.PointListEdit)]
        public ContentResult PointList(int id)
        {
            var result = new PointListService(Client, StatusInfo).Edit(id);

            return GetContent(result);
        }

        // [POST] api/PointList/PointList
        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.PointListSave)]
        [ObvaTo.Services.WebService.Filters.PointList.PointList]
        public async Task PointList([FromBody] PointList pointList)
        {
            // Save receives only Id, Name and Points; unlike the point group save, no note is
            // passed.
            await new PointListService(Client, StatusInfo).Save(pointList.Id, pointList.Name, pointList.Points);
        }

        // [DELETE] api/PointList/PointList
        [Authorize]
        [HttpDelete]
        [WebServiceAuthorize(UserRight = UserRightEnum.PointListSave)]
        public async Task Delete(int id)
        {
            await new PointListService(Client, StatusInfo).Delete(id);
        }

        // [POST] api/PointList/AddPoints
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.PointListSave)]
        public ContentResult AddPoints([FromBody] PointList pointList)
        {
            // Only the Points of the posted list are used here; its Id and Name are ignored, and
            // the service's result for those points is returned.
            var result = new PointListService(Client, StatusInfo).GetPoints(pointList.Points);

            return GetContent(result);
        }

        // [GET] api/PointList/Points
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.PointListEdit)]
        public ContentResult Points()
        {
            var result = new PointListService(Client, StatusInfo).Points();

            return GetContent(result);
        }

        // [GET] api/PointList/PointLists
        [HttpGet]
        [Authorize]
        public ContentResult PointLists()
        {
            // Listing point lists requires only an authenticated user, with no right attribute.
            var result = new PointListService(Client, StatusInfo).PointLists();

            return GetContent(result);
        }

        // [POST] api/PointList/Poll
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.ConstructorOperationFEInterrogate)]
        public async Task Poll([FromBody] Poll poll, CancellationToken cancellationToken)
        {
            var requestAborted = HttpContext.RequestAborted;
            // The linked source cancels when either the bound token or HttpContext.RequestAborted
            // cancels, and PollAsync receives that source itself.
            var token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, requestAborted);

            // When Ids is null, nothing is polled and the request completes with an empty
            // response.
            if (poll.Ids != null)
            {
                PointPollService polling = new PointPollService(Client, StatusInfo);
                // Each Message raised during polling is forwarded through the inherited
                // SendMessage. The handler is attached to a service created only for this request,
                // so it lasts no longer than the poll.
                polling.Message += (o, e) =>
                {
                    SendMessage(e.Message);
                };
                await polling.PollAsync(poll.Ids, poll.Settings, token);
            }           
        }
    }
}

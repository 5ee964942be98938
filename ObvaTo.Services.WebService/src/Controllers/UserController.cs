/*
 * Controller actions for user administration and for the lists a user picks from, such as reports,
 * equipment, groups and system nodes. Each action builds a new UserService from the base
 * controller's per-user client and status, calls one service method, and returns the result as
 * camel-case JSON. Listing and deleting users and listing groups carry a UserRight filter for
 * ControlPanel. The email and SMS tests carry WebServiceAuthorize with Administration and
 * ControlPanel. The remaining actions carry only Authorize.
 */
using System.Threading.Tasks;
using ObvaTo.Services.WebService.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Users;
using ObvaTo.Services.WebService.Models.User;

namespace ObvaTo.Services.WebService.Controllers
{
	[System.Reflection.Obfuscation]
	public class UserController : BaseItemController
	{
		private readonly ILogger<UserController> _logger;

		public UserController(ILogger<UserController> logger, IHubContext<ServiceHub> hubContext, MapConnections connections) :
			base(hubContext, connections)
		{
			_logger = logger;
		}

		[HttpGet]
		[Authorize]
		[UserRight(UserRight = UserRightEnum.ControlPanel)]
		public async Task<ContentResult> Users()
		{
			// The only awaited service call among the user-list actions; the service instance is
			// discarded once the list has been serialized.
			var users = await new UserService(Client, StatusInfo).Users();
			return GetContent(users);
		}

		[HttpDelete]
		[Authorize]
		[UserRight(UserRight = UserRightEnum.ControlPanel)]
		public ContentResult Users(int[] ids)
		{
			var res = new UserService(Client, StatusInfo).Delete(ids);
			return GetContent(res);
		}

		[HttpGet]
		[Authorize]
		public ContentResult GetUser(int id)
		{
			var res = new UserService(Client, StatusInfo).User(id);
			return GetContent(res);
		}

		/// <summary>
		/// Вернуть список отчетов
		/// </summary>
		[HttpGet]
		[Authorize]
		public ContentResult Reports()
		{
			var reports = new UserService(Client, StatusInfo).Reports();
			return GetContent(reports);
		}

		[HttpGet]
		[Authorize]
		public async Task<ContentResult> Equips()
		{
			var equipsJArray = await new UserService(Client, StatusInfo).Equips();
			return GetContent(equipsJArray);
		}

		[HttpGet]
		[Authorize]
		public async Task<ContentResult> EquipsFiltered(int userId)
		{
			// Passes the userId through unchanged; the service decides which equipment remains
			// after filtering for that user.
			var equipsJArray = await new UserService(Client, StatusInfo).EquipsFiltered(userId);
			return GetContent(equipsJArray);
		}

		[HttpGet]
		[Authorize]
		public ContentResult EquipLists()
		{
			var res = new UserService(Client, StatusInfo).EquipLists();
			return GetContent(res);
		}

		[HttpGet]
		[Authorize]
		public ContentResult SystemNodeList()
		{
			var res = new UserService(Client, StatusInfo).SystemNodeList();
			return GetContent(res);
		}

		[HttpGet]
		[Authorize]
		public ContentResult PointGroups()
		{
			var res = new UserService(Client, StatusInfo).PointGroups();
			return GetContent(res);
		}

		[HttpGet]
		[Authorize]
		[UserRight(UserRight = UserRightEnum.ControlPanel)]
		public ContentResult Groups()
		{
			var res = new UserService(Client, StatusInfo).Groups();
			return GetContent(res);
		}

		[HttpPost]
		[Authorize]
		public ActionResult SaveUser([FromBody] User user)
		{
			// Only a model that passed validation reaches the service, which also receives the
			// HttpContext of the current request.
			if (ModelState.IsValid)
			{
				var res = new UserService(Client, StatusInfo).Save(user, HttpContext);
				return GetContent(res);
			}

			// On invalid input, each failing field is logged, and the response is status 400 with
			// a fixed Russian message and no detail header.
			LogModelErrors(_logger);

			return ErrorResult(400, "Ошибка при обработке параметров запроса. Проверьте соответствие переданных данных модели.");
		}

		[HttpGet]
		[Authorize]
		[WebServiceAuthorize(UserRights = new[] { UserRightEnum.Administration, UserRightEnum.ControlPanel })]
		public async Task<ContentResult> TestEmail(string email)
		{
			var res = await new UserService(Client, StatusInfo).TestEmail(email);
			return GetContent(res);
		}

		[HttpGet]
		[Authorize]
		[WebServiceAuthorize(UserRights = new[] { UserRightEnum.Administration, UserRightEnum.ControlPanel })]
		public async Task<ContentResult> TestSms(string phone)
		{
			var res = await new UserService(Client, StatusInfo).TestSms(phone);
			return GetContent(res);
		}
	}
}

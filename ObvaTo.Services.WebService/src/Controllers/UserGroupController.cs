/*
 * Controller actions to list, fetch, save and delete user groups, each creating a UserGroupService
 * from the current user's VSP client and status. The read actions return camel-case JSON. The save
 * and delete actions return no body, so on success they answer with an empty 200.
 */
using System.Threading.Tasks;
using ObvaTo.Services.WebService.Filters.UserGroup;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.UserGroups;
using ObvaTo.Services.WebService.Models.UserGroup;

namespace ObvaTo.Services.WebService.Controllers
{
	[System.Reflection.Obfuscation]
	public class UserGroupController : BaseItemController
	{
		public UserGroupController(IHubContext<ServiceHub> hubContext, MapConnections connections) :
			base(hubContext, connections)
		{
		}

		[HttpGet]
		[Authorize]
		public async Task<ContentResult> Groups()
		{
			var groups = await new UserGroupService(Client, StatusInfo).Groups();
			return GetContent(groups);
		}

		[HttpGet]
		[Authorize]
		public async Task<ContentResult> Group(int id)
		{
			var group = await new UserGroupService(Client, StatusInfo).Group(id);
			return GetContent(group);
		}

		[HttpPost]
		[Authorize]
		[UserGroup]
		public async Task Group([FromBody] Models.UserGroup.UserGroup group)
		{
			await new UserGroupService(Client, StatusInfo).Save(group);
		}

		[HttpDelete]
		[Authorize]
		public async Task Groups(int[] ids)
		{
			await new UserGroupService(Client, StatusInfo).Delete(ids);
		}
	}
}

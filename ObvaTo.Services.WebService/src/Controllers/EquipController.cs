/*
 * Equipment endpoints. Most actions delegate to a fresh EquipService, but Delete and DeleteAll
 * work on the data layer directly. They open a unit of work, load DbEquip rows, drop any that
 * StatusInfo.IsAllowedEquip rejects, and pass the rest to Client for deletion. EquipDetailAlone
 * renders a partial view, or redirects to the Error404 action when it cannot. Saving needs
 * SaveEquip, viewing needs ViewEquip, and creating and deleting need CreateEquip. The set,
 * settings and lookup actions need only authentication.
 */
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Filters.Equip;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Equip;
using EquipTreeItem = ObvaTo.Services.WebService.Models.UI.EquipTreeItem;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class EquipController : BaseItemController
    {
        public EquipController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.SaveEquip)]
        [Equip]
        public async Task Equip([FromBody]Models.Equip.Equip props)
        {
            await new EquipService(Client, StatusInfo).Save(props);
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.CreateEquip)]
        public ContentResult Create(int parentId, ItemType type)
        {
            // Create is a GET that passes the parent id and item type to the service and returns
            // its result.
            return GetContent(new EquipService(Client, StatusInfo).Create(parentId, type));
        }

        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.ViewEquip)]
        public async Task<ContentResult> Equip(int id)
        {
            var equip = await new EquipService(Client, StatusInfo).Edit(id);

            return GetContent(equip);
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetConnectionTypes(int parentId, ItemType type, EquipTypeCodeEnum code)
        {
            return GetContent(new EquipService(Client, StatusInfo).GetConnectionTypes(parentId, type, code));
        }

        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.CreateEquip)]
        public ContentResult Delete(int id)
        {
            // Text is left unset and is filled only on success. A missing or disallowed equip
            // therefore returns only Title and User.
            var result = new Result
            {
                Title = "Удаление прибора:",
                User = User.Identity.Name
            };

            // The unit of work is used only for the lookup. The deletion itself goes through
            // Client.
            using (var uow = Client.CreateUnitOfWork(true))
            {
                var equip = uow.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
                // The access check runs after loading, so an id outside the user's scope is
                // treated exactly like an id that does not exist.
                if (equip != null && StatusInfo.IsAllowedEquip(equip.Id))
                {
                    // The single equip is wrapped in an array because GetObjectsToDelete takes a
                    // collection. Its output is passed straight to DeleteObjectsFromDb.
                    Client.DeleteObjectsFromDb(Client.GetObjectsToDelete(new[] { equip }));
                    result.Text = $"Прибор '{equip.Name}' успешно удален.";
                }
            }

            // Unlike the Archive actions, Content is called here without an explicit content type.
            return Content(JsonConvert.SerializeObject(result, GetJsonSettings()));
        }

        [HttpDelete]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.CreateEquip)]
        public ContentResult DeleteAll(int[] ids)
        {
            // Text starts as a not-found message and is overwritten only when at least one equip
            // is deleted. Null ids, empty ids, unknown ids and ids all outside the user's scope
            // therefore all return this message.
            var result = new Result
            {
                Title = "Удаление оборудования и приборов:",
                User = User.Identity.Name,
                Text = "Ничего не найдено"
            };

            if (ids != null && ids.Any())
            {
                using (var uow = Client.CreateUnitOfWork(true))
                {
                    // The first ToArray loads the rows matching the ids, and the IsAllowedEquip
                    // check then runs in memory on them. For example, with ids {1,2,3} where 3 is
                    // not in the database and 2 is not allowed, only equip 1 is deleted and the
                    // success text is returned.
                    var equips = uow.Query<DbEquip>().Where(e => ids.Contains(e.Id)).ToArray().Where(e => StatusInfo.IsAllowedEquip(e.Id)).ToArray();
                    if (equips != null && equips.Any())
                    {
                        Client.DeleteObjectsFromDb(Client.GetObjectsToDelete(equips));
                        result.Text = $"Приборы и оборудование успешно удалены.";
                    }
                }
            }

            return Content(JsonConvert.SerializeObject(result, GetJsonSettings()));
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetSetsAndSchemas(int equipId)
        {
            return GetContent(new EquipService(Client, StatusInfo).GetSetsAndSchemas(equipId));
        }

        [HttpPost]
        [Authorize]
        public ContentResult Set([FromBody]EquipSet equipSet)
        {
            // The POST links the posted SetId to EquipId. The DELETE overload below removes links
            // by id.
            return GetContent(new EquipService(Client, StatusInfo)
                .AddSet(equipSet.EquipId, equipSet.SetId));
        }

        [HttpDelete]
        [Authorize]
        public ContentResult Set(int[] ids)
        {
            return GetContent(new EquipService(Client, StatusInfo).RemoveSet(ids));
        }
        
        [HttpGet]
        [Authorize]
        public ContentResult AnalyzeSets(int id)
        {
            // AnalyzeSets passes the equip id to the service and returns its analysis unchanged.
            return GetContent(new EquipService(Client, StatusInfo).AnalyzeSets(id));
        }

        [HttpGet]
        [Authorize]
        public ContentResult ColdWaterSource()
        {
            return GetContent(new EquipService(Client, StatusInfo).ColdWaterSource());
        }

        [HttpGet]
        [Authorize]
        public ContentResult EquipSettings(int equipId)
        {
            return GetContent(new EquipService(Client, StatusInfo).EquipSettings(equipId));
        }

        [HttpPost]
        [Authorize]
        public async Task<ContentResult> UpdateEquipSettings([FromBody] RequestData props)
        {
            // UpdateEquipSettings is the only settings call that is awaited; the other settings
            // actions call the service synchronously.
            var result = await new EquipService(Client, StatusInfo).UpdateEquipSettings(props);
            return GetContent(result);
        }

        [HttpDelete]
        [Authorize]
        public ContentResult RemoveEquipSetting(int[] ids)
        {
            return GetContent(new EquipService(Client, StatusInfo).RemoveEquipSetting(ids));
        }

        [HttpGet]
        public ActionResult EquipDetailAlone(int id)
        {
            Models.UI.TreeItem equip = null;
            // If any of these is null, the action redirects to Error404 before touching the
            // database.
            if (User.Identity.Name == null || Client == null || StatusInfo == null)
            {
                return RedirectToRoute(new { controller = "Error", action = "Error404" });
            }
            using (var uow = Client.CreateUnitOfWork(true))
            {
                var e = uow.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
                if (e != null && StatusInfo.IsAllowedEquip(id))
                {
                    // The tree item is built inside the using block, so the DbEquip is read while
                    // its unit of work is still open.
                    equip = new EquipTreeItem(e, StatusInfo);
                }
            }

            if (equip != null)
            {
                // The cast back to EquipTreeItem is needed because equip is declared as the base
                // TreeItem.
                return PartialView("EquipDetailAlone", new EquipAloneModel { Equip = (EquipTreeItem)equip, ServerSettings = new ServerSettings() });
            }
            else
            {
                return RedirectToRoute(new { controller = "Error", action = "Error404" });
            }
        }
    }
}

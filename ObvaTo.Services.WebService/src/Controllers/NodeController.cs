/*
 * Exposes HTTP endpoints for reading, saving, listing and deleting nodes, plus the equipment list
 * used when editing them. Most actions create a new NodeService from the inherited Client and
 * StatusInfo on each call and hand its result to the inherited GetContent, so no state is kept
 * between requests. NodeDetailAlone works differently: it loads the node through its own unit of
 * work, checks StatusInfo.IsAllowedNode, and then either renders a partial view or redirects to
 * the error route.
 */
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Node;
using ObvaTo.Services.WebService.Models.UI;
using ObvaTo.Services.WebService.Infrastructure.Node;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class NodeController : BaseItemController
    {
        public NodeController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        // [GET] api/Node/Node/{id}
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.None)]
        public async Task<ContentResult> Node(int id)
        {
            var result = await new NodeService(Client, StatusInfo).Node(id);

            return GetContent(result);
        }

        // [POST] api/Node/Node
        [Authorize]
        [HttpPost]
        [UserRight(UserRight = UserRightEnum.Nodes)]
        [ObvaTo.Services.WebService.Filters.Node.Node]
        public async Task Node([FromBody] Node node)
        {
            await new NodeService(Client, StatusInfo).Save(node);
        }

        // [GET] api/Node/Equips
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.Nodes)]
        public ContentResult Equips()
        {
            // Unlike Nodes below, this list requires the Nodes right as well as an authenticated
            // user.
            var result = new NodeService(Client, StatusInfo).Equips();

            return GetContent(result);
        }

        // [GET] api/Node/Nodes
        [HttpGet]
        [Authorize]
        public ContentResult Nodes()
        {
            var result = new NodeService(Client, StatusInfo).Nodes();

            return GetContent(result);
        }

        // [GET] api/Node/NodeDetailAlone
        [HttpGet]
        public ActionResult NodeDetailAlone(int id)
        {
            TreeItem item = null;
            // This action has no Authorize attribute, so the identity, client and status are
            // checked here by hand. If any of them is missing, the caller gets the same 404
            // redirect as for an unknown node.
            if (User.Identity.Name == null || Client == null || StatusInfo == null)
            {
                return RedirectToRoute(new { controller = "Error", action = "Error404" });
            }
            using (UnitOfWork uow = Client.CreateUnitOfWork(true))
            {
                DbNode objNode = uow.Query<DbNode>().FirstOrDefault(r => r.Id == id);
                // A node that exists but is not allowed for the current status is handled like a
                // missing one: item stays null and the redirect below is taken.
                if (objNode != null && StatusInfo.IsAllowedNode(id))
                {
                    item = TreeService.GetNode(objNode, StatusInfo);
                }
            }

            if (item != null)
            {
                var serverSettings = new ServerSettings();

                // The cast assumes TreeService.GetNode returned a NodeTreeItem; any other TreeItem
                // type throws InvalidCastException here. ServerSettings is built fresh for every
                // render.
                return PartialView("NodeDetailAlone", new NodeAloneModel { Node = (NodeTreeItem)item, ServerSettings = serverSettings });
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

        [Authorize]
        [HttpDelete]
        [UserRight(UserRight = UserRightEnum.Nodes)]
        public void Delete(int id)
        {
            // The method returns nothing, so the client gets an empty response whatever
            // NodeService.Delete does.
            new NodeService(Client, StatusInfo).Delete(id);
        }
    }
}

/*
 * Serves the object trees and tree queries. It returns the whole point, equipment and extra trees,
 * a node's direct or all children, a node's parents, and a paged search. Each action calls a new
 * TreeService synchronously. Most convert the result to a JArray with the base controller's
 * Serializer before GetContent, so that serializer's settings shape the JSON.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models;

namespace ObvaTo.Services.WebService.Controllers
{
    public class TreeController : BaseItemController
    {
        public TreeController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        /// <summary>
        /// Serves the point tree; like its siblings, it converts the result with the base
        /// controller's Serializer before GetContent.
        /// </summary>
        [HttpGet]
        [Authorize]
        public ContentResult GetPointTree()
        {
            var pointTree = new TreeService(Client, StatusInfo).GetPointTree();
            // JArray.FromObject throws if the tree does not serialize to a JSON array.
            var list = JArray.FromObject(pointTree, Serializer);

            return GetContent(list);
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetEquipTree()
        {
            var equipTree = new TreeService(Client, StatusInfo).GetEquipTree();
            var jArray = JArray.FromObject(equipTree, Serializer);

            return GetContent(jArray);
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetExtraTree()
        {
            var extraTree = new TreeService(Client, StatusInfo).GetExtraTree();
            var jArray = JArray.FromObject(extraTree, Serializer);

            return GetContent(jArray);
        }

        /// <summary>
        /// The id and ItemType together pick the node, since ids alone are not passed without a
        /// type.
        /// </summary>
        [HttpGet]
        [Authorize]
        public ContentResult GetChildren(int id, ItemType type)
        {
            var children = new TreeService(Client, StatusInfo).GetChildren(id, type);
            var jArray = JArray.FromObject(children, Serializer);

            return GetContent(jArray);
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetAllChildren(int id, ItemType type)
        {
            var children = new TreeService(Client, StatusInfo).GetAllChildren(id, type);
            var content = JArray.FromObject(children, Serializer);

            return GetContent(content);
        }

        [HttpGet]
        [Authorize]
        public ContentResult FindObjects(SearchFilter filter)
        {
            var result = new TreeService(Client, StatusInfo).FindObjects(filter);
            // Paging happens in memory after the service returns every match; TotalItems is the
            // full count. Page is 1-based: Page 3 with PageSize 20 skips 40 and takes 20. Items is
            // a deferred query, evaluated when GetContent serializes it.
            var response = new
            {
                TotalItems = result.Count,
                Items = result.Skip((filter.Page - 1) * filter.PageSize).Take(filter.PageSize)
            };

            return GetContent(response);
        }

        [HttpGet]
        [Authorize]
        public ContentResult GetParents(int id, ItemType type)
        {
            // The parents result goes to GetContent as returned, without JArray conversion.
            var result = new TreeService(Client, StatusInfo).FindParent(id, type);

            var content = result;
            
            return GetContent(content);
            
        }
    }
}

/*
 * Refuses an action when the signed-in user's client is open and holds none of the required
 * rights, replying with a camel-case JSON Result and status 552. The client comes from the
 * MapConnections service, looked up by identity name. With no service, or no connection for that
 * name, the filter returns at once without calling the base method, and the action runs.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.Filters
{
    [global::System.Reflection.Obfuscation]
    internal class WebServiceAuthorizeAttribute : ActionFilterAttribute
    {  
        /// <summary>
        /// Необходимое право доступа.
        /// </summary>
        public UserRightEnum UserRight { get; set; }

        /// <summary>
        /// Необходимые права доступа
        /// </summary>
        public UserRightEnum[] UserRights { get; set; }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var connection = context.HttpContext.RequestServices.GetService<MapConnections>();
            if (connection == null || connection[context.HttpContext.User.Identity.Name] == null) return;

            var client = connection[context.HttpContext.User.Identity.Name].VspClient.Client;
            // Because && binds tighter than ||, access is granted when UserRight is set and
            // allowed, or when UserRights is non-empty and any of its rights is allowed. Leaving
            // both unset denies an open client.
            var allow = UserRight != UserRightEnum.None && client.UserRights.Allow(UserRight) ||
                        UserRights != null && UserRights.Length > 0 && client.UserRights.AnyAllow(UserRights);
            if (client.IsOpened && !allow)
            {
                // Свойства команды
                var actionDescriptor = (ControllerActionDescriptor)context.ActionDescriptor;

                // The lowercased action name picks the header, so an action named Save gets the
                // save-denied header, and an unlisted name gets an empty one.
                var type = actionDescriptor.ActionName.ToLower();
                string head;
                switch (type)
                {
                    case "delete": head = "Удаление запрещено"; break;
                    case "save": head = "Сохранение запрещено"; break;
                    case "create": head = "Создание запрещено"; break;
                    case "poll": head = "Опрос приборов:"; break;
                    default: head = ""; break;
                }
                    // Текст результата
                var result = new Result
                {
                    Type = ResultType.Error,
                    User = context.HttpContext.User.Identity.Name,
                    Text = head,
                    Error = "Нет прав доступа."
                };

                // Запись результата
                context.Result = new ContentResult
                {
                    Content = JsonConvert.SerializeObject(result, new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    }),
                    ContentType = "application/json",
                    StatusCode = 552
                };
            }

            // The base method runs whether or not access was refused, but only once a connection
            // has been found.
            base.OnActionExecuting(context);
        }
    }
}

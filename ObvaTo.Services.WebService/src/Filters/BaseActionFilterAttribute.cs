/*
 * Abstract MVC action filter that attaches the current user's client connection before an action
 * runs. It resolves MapConnections from the request services and finds the entry keyed by the
 * user's identity name. It stores that entry's client and status info in async-local slots and
 * calls the derived Executing only when the client exists and is opened. Otherwise it sets a
 * ContentResult with status 550, which stops the action from running. Derived filters read Client
 * and StatusInfo inside Executing.
 */
using System.Threading;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.Filters
{
    abstract class BaseActionFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Non-standard HTTP status codes in the 55x range; this class itself only ever returns
        /// Error.
        /// </summary>
        internal const int Error = 550;
        internal const int ValidationError = 551;
        internal const int UserRightError = 552;

        /// <summary>
        /// AsyncLocal keeps a separate value for each asynchronous flow, so two requests running
        /// through one shared filter instance don't see each other's client.
        /// </summary>
        private readonly AsyncLocal<ObvaTo.Services.Clients.VspClient> _client = new AsyncLocal<ObvaTo.Services.Clients.VspClient>();

        private readonly AsyncLocal<StatusInfo> _statusInfo = new AsyncLocal<StatusInfo>();

        protected ObvaTo.Services.Clients.VspClient Client { get => _client.Value; private set => _client.Value = value; }

        protected StatusInfo StatusInfo { get => _statusInfo.Value; private set => _statusInfo.Value = value; }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var map = context.HttpContext.RequestServices.GetService<MapConnections>();
            if (map != null && map[context.HttpContext.User.Identity.Name] != null)
            {                
                // The entry may have no VspClient, in which case Client becomes null and the
                // request falls into the "closed" branch below.
                Client = map[context.HttpContext.User.Identity.Name].VspClient?.Client;
                StatusInfo = map[context.HttpContext.User.Identity.Name]?.VspClient?.StatusInfo;                
                if (Client != null && Client.IsOpened)
                {
                    Executing(context);
                }
                else
                {
                    context.Result = new ContentResult
                    {
                        Content = "vspClient закрыт.",
                        StatusCode = Error
                    };
                }
            }
            else
            {
                context.Result = new ContentResult
                {
                    Content = "Ошибка доступа.",
                    StatusCode = Error
                };
            }
            // Runs in every branch, including those that have already set context.Result.
            base.OnActionExecuting(context);
        }

        /// <summary>
        /// Called only after Client and StatusInfo are set and Client is opened.
        /// </summary>
        protected abstract void Executing(ActionExecutingContext context);
    }
}

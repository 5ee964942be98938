/*
 * Serves the info page, the generic error page and state statistics. Only GetStatistic needs an
 * authenticated user, and it is the only action that uses the base class's Client and StatusInfo.
 */
using System.Diagnostics;
using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class HomeController : BaseItemController
    {
        public HomeController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }

        public IActionResult Info()
        {
            return View(new LayoutModel { ServerSettings = new ServerSettings() });
        }

        /// <summary>
        /// Caching is switched off so the error page is never served from a cache. The request id
        /// is the current Activity id when one exists, otherwise the connection's TraceIdentifier.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }

        [Authorize]
        public ContentResult GetStatistic()
        {
            return GetContent(new StatisticService(Client, StatusInfo).GetStatesStatistic());
        }
    }
}

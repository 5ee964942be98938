/*
 * Renders error pages. This class derives from the framework Controller rather than
 * BaseItemController, so it has no Client or StatusInfo and carries no authorization attributes.
 */
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class ErrorController : Controller
    {
        /// <summary>
        /// Reuses whatever model is already in ViewData as the view model.
        /// </summary>
        public ActionResult Error()
        {
            return View(ViewData.Model);
        }

        public ActionResult Error404()
        {
            return PartialView("Error404", new ServerSettings());
        }

        /// <summary>
        /// Wraps the posted controller, action and message unchanged into a HandleErrorInfoModel
        /// for the partial view.
        /// </summary>
        [HttpPost]
        public ActionResult ErrorPartial(string controller, string action, string message)
        {
            return PartialView("ErrorPartial", new HandleErrorInfoModel { ControllerName = controller, ActionName = action, Message = message });
        }
    }
}

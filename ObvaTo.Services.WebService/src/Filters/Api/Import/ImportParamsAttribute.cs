/*
 * Rejects a call to the import endpoint with a 400 text response when user is empty, systemNode is
 * not positive, the body is empty or it is not a zip. Each check overwrites context.Result, so
 * when several fail, the last failing one supplies the message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Services.WebService.Models.Import;

namespace ObvaTo.Services.WebService.Filters.Api.Import
{
    /// <summary>
    /// Проверяет параметры переданные в конечную точку api/import.
    /// </summary>
    internal class ImportParamsAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            ImportDataParams param = context.ActionArguments["importParams"] as ImportDataParams;
            // Если пользователь пустой.
            if (param.User.IsNullOrEmpty())
            {
                context.Result = new ContentResult{ StatusCode = 400, Content = "Параметр user не должен быть пустым." };
            }
            // Если параметр systemNode <= 0.
            if (param?.SystemNode <= 0)
            {
                context.Result = new ContentResult{ StatusCode = 400, Content = "Параметр systemNode должен быть > 0." };
            }
            // Если не передан файл.
            if (context.HttpContext.Request.ContentLength == 0)
            {
                // A missing Content-Length is null, which does not equal 0, so only an explicit
                // zero length ends here.
                context.Result = new ContentResult { StatusCode = 400, Content = "Необходимо передать файл." };
            }
            // Файл должен быть zip-архивом.
            if (context.HttpContext.Request.ContentType?.ToLower() != "application/zip")
            {
                // The comparison is exact after lower-casing, so a missing Content-Type or one
                // carrying parameters also fails.
                context.Result = new ContentResult { StatusCode = 400, Content = "Файл должен быть zip-архивом." };
            }

            base.OnActionExecuting(context);
        }
    }
}

/*
 * Converts three kinds of exceptions thrown by an action into HTTP responses once the action has
 * run, marking each one handled. Any other exception, or none, is left as it is.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Filters.Error
{
    public class ResponseErrorFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext context) { }

        public void OnActionExecuted(ActionExecutedContext context)
        {
            if (context.Exception is ResponseException ex)
            {
                // The exception's Type is sent as a camel-cased string next to its message, and
                // the HTTP status comes from the exception itself.
                context.Result = new ObjectResult(new {type = ex.Type.ToString().ToCamelCase(), message = ex.Message}) { StatusCode = ex.Status };
                // Marking the exception handled makes MVC send this result instead of letting the
                // exception keep propagating.
                context.ExceptionHandled = true;
            }
            else if(context.Exception is AccessRightExeption)
            {
                // Missing access rights are answered with status 552 and a plain-text message, not
                // JSON.
                context.Result = new ContentResult() { Content = "Нет прав доступа.", StatusCode = 552 };
                context.ExceptionHandled = true;
            }
            else if (context.Exception is AccessObjectException)
            {
                context.Result = new ContentResult() { Content = "Нет доступа к объекту.", StatusCode = 403 };
                context.ExceptionHandled = true;
            }
        }
    }
}

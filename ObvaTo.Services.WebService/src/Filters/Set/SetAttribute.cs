/*
 * Rejects a set whose name reports IsNullOrEmpty, or, for a customizing set, one that has any
 * parameter value reporting IsNullOrEmpty. The reply is a JSON string body with the
 * ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Services.WebService.Models.Set;

namespace ObvaTo.Services.WebService.Filters.Set
{
    internal class SetAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            // Получение объекта
            object par = context.ActionArguments["set"];
            // A null or differently typed set argument skips both checks, and the action runs.
            if (par is Models.Set.Set devset)
            {
                // Проверка на пустую строку
                if (devset.Name.IsNullOrEmpty())
                {
                    context.Result = new JsonResult("Наименование не может быть пустым.") { StatusCode = ValidationError };
                    return;
                }

                // Parameter values are checked only when IsCustomizing is set and a Parameters
                // collection exists. A single empty value is enough to reject the whole set.
                if (devset.IsCustomizing && devset.Parameters != null)
                {
                    // Проверка на пустую строку
                    if (devset.Parameters.Any(r=>r.Value.IsNullOrEmpty()))
                    {
                        context.Result = new JsonResult("Значение параметра не может быть пустым.") { StatusCode = ValidationError };
                        return;
                    }
                }
            }
        }
    }
}

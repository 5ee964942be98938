/*
 * Checks that a submitted schema has a name. The message is collected under the name key of a JSON
 * object, which is returned with the ValidationError status only when at least one message was
 * added.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Services.WebService.Models.SymbolSchemas;

namespace ObvaTo.Services.WebService.Filters.SymbolSchema
{
    internal class SymbolSchemaAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            JObject result = new JObject();
            // The JsonResult holds the same JObject that is filled afterwards, so messages added
            // later appear in its body.
            JsonResult error = new JsonResult(result) { StatusCode = ValidationError };

            // Получение объекта
            object par = context.ActionArguments["schema"];
            if (par is Schema schema)
            {
                // Название
                if (schema.Name.IsNullOrEmpty()) result["name"] = "Наименование не может быть пустым.";
            }

            // Проверка
            if (result.HasValues)
            {
                context.Result = error;
            }
        }
    }
}

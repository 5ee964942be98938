using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Services.WebService.Models.EquipType;

namespace ObvaTo.Services.WebService.Filters.EquipType
{
    /// <summary>
    /// Класс фильтра свойств типа прибора.
    /// По факту - просто проверка, чтоб поля в модели не были пустыми строками
    /// если они возможны (string? model|null).
    /// </summary>
    internal class EquipSettingAttribute : BaseActionFilterAttribute
    {
        /// <summary>
        /// Collects field errors by JSON field name; the response is sent only if at least one was
        /// added.
        /// </summary>
        protected override void Executing(ActionExecutingContext context)
        {
            var result = new JObject();
            var json = new JsonResult(result)
            {
                StatusCode = ValidationError
            };

            // A missing or wrongly typed "props" adds no errors and lets the action run.
            if (context.ActionArguments["props"] is Models.EquipType.EquipType props)
            {
                if (props.Name.IsNullOrEmpty())
                {
                    result["name"] = "Наименование не может быть пустым.";
                }
            }

            if (result.HasValues)
            {
                context.Result = json;
            }
        }
    }
}

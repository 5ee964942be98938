/*
 * Validates a custom property before its action runs and collects messages in a JObject keyed by
 * field. Name and code must be non-empty, an object type and a data type must be chosen, and name
 * and code must each differ from those of every other stored DbCustomProperty. When any message
 * exists, the action is skipped and the JObject is returned with the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.CustomProp;

namespace ObvaTo.Services.WebService.Filters.CustomProp
{
    /// <summary>
    /// Класс фильтра свойств дополнительного учитываемого параметра.
    /// </summary>
    internal class CustomPropAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var result = new JObject();
            var json = new JsonResult(result)
            {
                StatusCode = ValidationError
            };

            if (context.ActionArguments["props"] is CustomProps props)
            {
                if (props.Name.IsNullOrEmpty())
                {
                    result["name"] = "Наименование не может быть пустым.";
                }

                if (props.Code == null || props.Code == string.Empty)
                {
                    result["code"] = "Код не может быть пустым.";
                }

                if (!props.ObjectType.HasValue)
                    result["objectType"] = "Необходимо выбрать тип объекта.";

                if (!props.DataType.HasValue)
                    result["dataType"] = "Необходимо выбрать тип данных.";

                // The uniqueness queries run even when the earlier checks failed. A hit replaces
                // an emptiness message under the same key, because the JObject indexer overwrites
                // an existing property.
                using (var session = Client.CreateUnitOfWork(true))
                {
                    // Without an Id, every matching row counts. With one, the record carrying that
                    // Id is ignored, so an edit may keep its own name and code.
                    if (session.Query<DbCustomProperty>().ToArray().Any(r => 
                            r.Name.EqualCompareICTrimEnd(props.Name) && 
                            (!props.Id.HasValue || r.Id != props.Id)))
                    {
                        result["name"] = $"Наименование должно быть уникальным.";
                    }

                    if (session.Query<DbCustomProperty>().ToArray().Any(r => 
                            r.Code.EqualCompareICTrimEnd(props.Code) && 
                            (!props.Id.HasValue || r.Id != props.Id)))
                    {
                        result["code"] = $"Код должен быть уникальным.";
                    }
                }
            }

            if (result.HasValues)
            {
                context.Result = json;
            }
        }
    }
}

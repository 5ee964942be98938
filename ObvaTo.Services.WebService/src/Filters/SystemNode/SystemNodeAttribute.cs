/*
 * Checks a submitted server node: its name and internal address must not be empty, and no other
 * DbSystemNode may have a name that matches it by EqualCompareICTrimEnd. Messages are gathered in
 * a JObject under field keys and returned with the ValidationError status when there are any.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.SystemNode;

namespace ObvaTo.Services.WebService.Filters.SystemNode
{
    internal class SystemNodeAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            JObject result = new JObject();
            JsonResult error = new JsonResult(result) { StatusCode = ValidationError };

            // Получение объекта
            object par = context.ActionArguments["systemNode"];
            if (par is Models.SystemNode.SystemNode systemNode)
            {
                // Название
                if (systemNode.Name.IsNullOrEmpty()) result["name"] = "Наименование не может быть пустым.";

                // Адрес
                if (systemNode.InternalAddress.IsNullOrEmpty()) result["internalAddress"] = "Адрес не может быть пустым.";

                // Проверка сущ на заполненость полей
                using (var uow = Client.CreateUnitOfWork())
                {
                    // All nodes are loaded with ToArray and compared in memory. Excluding the
                    // node's own Id lets an edited node keep its name. The duplicate check runs
                    // even after an empty-name message, and because it shares the name key, it
                    // replaces that message when a match is found.
                    if ((from r in uow.Query<DbSystemNode>().ToArray()
                         where r.Id != systemNode.Id && r.Name.EqualCompareICTrimEnd(systemNode.Name)
                         select r).Any())
                    {
                        result["name"] = "Экземпляр сервера с таким наименованием уже существует.";
                    }
                }
            }

            // Проверка
            if (result.HasValues)
            {
                context.Result = error;
            }
        }
    }
}

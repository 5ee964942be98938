/*
 * Rejects a user group whose name is empty or matches, by EqualCompareICTrimEnd, the name of
 * another DbUserGroup. The message is returned under the name key with the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.UserGroup;

namespace ObvaTo.Services.WebService.Filters.UserGroup
{
    internal class UserGroupAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            JObject result = new JObject();
            JsonResult error = new JsonResult(result) { StatusCode = ValidationError };

            // Получение объекта
            object par = context.ActionArguments["group"];
            if (par is Models.UserGroup.UserGroup group)
            {
                  
                // Проверка сущ на пустой строку
                if (group.Name.IsNullOrEmpty()) result["name"] = "Наименование не может быть пустым.";
                else
                {
                    // The database is opened only when the name is not empty, so an empty name
                    // gives just the empty-name message.
                    using (var uow = Client.CreateUnitOfWork())
                    {
                        // A group with an Id already exists, so its own record is left out of the
                        // comparison. Without an Id, every stored group counts, and any match
                        // rejects the name. Both branches load all groups with ToArray and compare
                        // them in memory.
                        if (group.Id.HasValue)
                        {
                            if ((from r in uow.Query<DbUserGroup>().ToArray()
                                where r.Name.EqualCompareICTrimEnd(@group.Name) && r.Id != @group.Id
                                select r).Any())
                                result["name"] = "Наименование должно быть уникальным.";
                        }
                        else
                        {
                            if ((from r in uow.Query<DbUserGroup>().ToArray()
                                where r.Name.EqualCompareICTrimEnd(@group.Name)
                                select r).Any())
                                result["name"] = "Наименование должно быть уникальным.";
                        }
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

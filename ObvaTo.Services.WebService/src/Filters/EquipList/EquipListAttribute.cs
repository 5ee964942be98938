/*
 * Rejects an EquipList model whose name is empty or matches, by EqualCompareICTrimEnd, the name of
 * another stored DbEquipList. Messages go into a JObject keyed by field name. If any were added,
 * the action is skipped and the object is returned with the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.EquipList;

namespace ObvaTo.Services.WebService.Filters.EquipList
{
    /// <summary>
    /// Класс фильтра свойств списка групп приборов.
    /// </summary>
    internal class EquipListAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var result = new JObject();
            // The JsonResult holds the same JObject, so it already carries any messages added
            // later.
            var json = new JsonResult(result)
            {
                StatusCode = ValidationError
            };

            if (context.ActionArguments["equipList"] is Models.EquipList.EquipList props)
            {
                // The database is queried only when a name is present, so an empty name yields
                // just the emptiness message.
                if (props.Name.IsNullOrEmpty())
                {
                    result["name"] = "Наименование не может быть пустым.";
                }
                else
                {
                    using (var session = Client.CreateUnitOfWork(true))
                    {
                        // With an Id, the record that has it is left out of the comparison, so an
                        // update that keeps its name passes. Without one, any match is a
                        // duplicate.
                        if (props.Id.HasValue)
                        {
                            if (session.Query<DbEquipList>().ToArray().Any(r =>
                                r.Name.EqualCompareICTrimEnd(props.Name) &&
                                r.Id != props.Id))
                            {
                                result["name"] = $"Наименование должно быть уникальным.";
                            }
                        }
                        else
                        {
                            if (session.Query<DbEquipList>().ToArray().Any(r =>
                                r.Name.EqualCompareICTrimEnd(props.Name)))
                            {
                                result["name"] = $"Наименование должно быть уникальным.";
                            }
                        }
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

/*
 * Rejects an EquipType model whose name is empty or matches, by EqualCompareICTrimEnd, the name of
 * another stored DbEquipType. Messages are gathered in a JObject keyed by field name. When any
 * exist, the action is skipped and the object is returned with the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.EquipType;

namespace ObvaTo.Services.WebService.Filters.EquipType
{
    /// <summary>
    /// Класс фильтра свойств типа прибора.
    /// </summary>
    internal class EquipTypeAttribute : BaseActionFilterAttribute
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

            if (context.ActionArguments["props"] is Models.EquipType.EquipType props)
            {
                // The database is consulted only for a non-empty name.
                if (props.Name.IsNullOrEmpty())
                {
                    result["name"] = "Наименование не может быть пустым.";
                }
                else
                {
                    using (var session = Client.CreateUnitOfWork(true))
                    {
                        if (props.Id.HasValue)
                        {
                            // ToArray brings every DbEquipType row into memory before comparing.
                            // The record with the edited Id is excluded, so keeping its current
                            // name passes, while a new record without an Id clashes with any
                            // match.
                            if (session.Query<DbEquipType>().ToArray()
                                .Any(r => r.Name.EqualCompareICTrimEnd(props.Name) &&
                                          r.Id != props.Id))
                            {
                                result["name"] = $"Наименование должно быть уникальным.";
                            }
                        }
                        else
                        {
                            if (session.Query<DbEquipType>().ToArray().Any(r =>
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

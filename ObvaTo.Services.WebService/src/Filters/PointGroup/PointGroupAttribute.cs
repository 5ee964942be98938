/*
 * Validates a point group payload before the action runs. The name must be non-empty and must not
 * match, by EqualCompareICTrimEnd, any other measure scheme group. Failures return a
 * validation-error JSON response instead of running the action.
 */
using System.Linq;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.PointGroup;

namespace ObvaTo.Services.WebService.Filters.PointGroup
{
    internal class PointGroupAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            var jsonResult = new JsonResult(errors) { StatusCode = ValidationError };

            var actionArg = context.ActionArguments["group"];
            if (actionArg is Models.PointGroup.PointGroup props)
            {
                // Имя.
                if (props.Name.IsNullOrEmpty())
                    errors["name"] = "Наименование не может быть пустым.";
                else
                {
                    // должно быть уникальным.
                    using (var uow = Client.CreateUnitOfWork(true))
                    {
                        // With an Id, the payload is an existing group, and its own row is
                        // excluded so that keeping the same name passes.
                        if (props.Id != null)
                        {
                            // Every group is loaded and compared in memory. Unlike nodes,
                            // uniqueness here is across all groups, not per address.
                            if (uow.Query<DbMeasureSchemeGroup>().ToArray().Any(r => r.Name.EqualCompareICTrimEnd(props.Name) && r.Id != props.Id.Value))
                                errors["name"] = "Наименование должно быть уникальным.";
                        }
                        else
                        {
                            // A new group conflicts with any existing group whose name matches.
                            if (uow.Query<DbMeasureSchemeGroup>().ToArray().Any(r => r.Name.EqualCompareICTrimEnd(props.Name)))
                                errors["name"] = "Наименование должно быть уникальным.";
                        }
                    }
                }
            }

            // An argument that is not a PointGroup leaves errors empty, so the action proceeds.
            if (errors.HasValues)
                context.Result = jsonResult;
        }
    }
}

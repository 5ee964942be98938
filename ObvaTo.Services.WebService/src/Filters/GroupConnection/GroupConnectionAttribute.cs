/*
 * Validates a group connection payload before the action runs. It collects field errors into one
 * JSON object, and if any exist it replaces the action with a validation-error response. The name
 * is checked for emptiness first. Then the connection group type matching the payload's type is
 * found and asked to validate the payload inside a unit of work.
 */
using System.Linq;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Filters.GroupConnection
{
    internal class GroupConnectionAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            // The result wraps the same JObject that is filled in below, so errors added later are
            // the ones that get serialized.
            var jsonResult = new JsonResult(errors) { StatusCode = ValidationError };

            // The action must have an argument named props, or this indexer throws; a null value
            // fails the type test and lets the action run.
            var actionArg = context.ActionArguments["props"];
            if (actionArg is GroupConnectionProps props)
            {
                if (props.Name.IsNullOrEmpty())
                    errors["name"] = "Наименование не может быть пустым.";

                using (var uow = Client.CreateUnitOfWork(true))
                {
                    var service = new GroupConnectionTypeService(Client, StatusInfo,
                        new GroupConnectionTypeServiceOptions { MustBeInGroup = true });

                    // The payload's Type is mapped through ConnectionTypeHelper to its group's
                    // type. If no group type in the service matches, component validation is
                    // skipped.
                    var connType = service.ConnectionGroupTypes.FirstOrDefault(r => r.Type ==
                                                                                   ConnectionTypeHelper
                                                                                       .ConnectionTypes[props.Type]
                                                                                       .Group.Type);
                    if (connType != null)
                    {
                        var err = connType.Validate(uow, props);
                        // Only a non-empty validator result is attached, nested under component.
                        if (err.HasValues)
                            errors["component"] = err;
                    }
                }

                if (errors.HasValues)
                    context.Result = jsonResult;

            }
        }
    }
}

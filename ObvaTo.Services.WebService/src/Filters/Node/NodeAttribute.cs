/*
 * Validates a node payload before the action runs. The name must be non-empty and must not
 * collide, by EqualCompareICTrimEnd, with another node under the same address. Any error replaces
 * the action with a validation-error JSON response. Uniqueness is checked only when the name is
 * present.
 */
using System.Linq;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Node;

namespace ObvaTo.Services.WebService.Filters.Node
{
    internal class NodeAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            var jsonResult = new JsonResult(errors) { StatusCode = ValidationError };

            var actionArg = context.ActionArguments["node"];
            if (actionArg is Models.Node.Node props)
            {
                // Имя.
                if (props.Name.IsNullOrEmpty())
                    errors["name"] = "Наименование не может быть пустым.";
                else
                {
                    // должно быть уникальным.
                    using (var uow = Client.CreateUnitOfWork(true))
                    {
                        // For an existing node, the stored node's address defines the scope, not
                        // the address sent in the payload.
                        if (props.Id != null)
                        {
                            var node = uow.Query<DbNode>().FirstOrDefault(r => r.Id == props.Id);
                            
                            // A missing node is reported under id instead of name. Otherwise the
                            // node's own Id is excluded, so keeping its current name passes.
                            if (node == null)
                                errors["id"] = "Узел учета не найден.";
                            else if(uow.Query<DbNode>().Where(r => r.AddressId == node.AddressId).ToArray().Any(r => r.Name.EqualCompareICTrimEnd(props.Name) && r.Id != props.Id.Value))
                                errors["name"] = "Наименование должно быть уникальным.";
                        }
                        else
                        {
                            // For a new node, the scope is the given AddressId, or nodes with no
                            // address when none is given. ToArray loads the rows so that the name
                            // comparison runs in memory.
                            if (uow.Query<DbNode>().Where(r => props.AddressId.HasValue 
                                    ? r.AddressId.Id == props.AddressId 
                                    : r.AddressId == null).ToArray()
                                .Any(r => r.Name.EqualCompareICTrimEnd(props.Name)))
                                errors["name"] = "Наименование должно быть уникальным.";
                        }
                    }
                }
            }

            // This check sits outside the type test, so an argument that is not a Node leaves
            // errors empty and the action runs.
            if (errors.HasValues)
                context.Result = jsonResult;
        }
    }
}

/*
 * Rejects a balance group whose name is empty or already used by another stored DbBalanceGroup,
 * compared with EqualCompareICTrimEnd. Messages are gathered in a JObject keyed by field name. If
 * any were added, the action is skipped and that object is returned with the ValidationError
 * status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.BalanceGroup;

namespace ObvaTo.Services.WebService.Filters.BalanceGroup
{
    /// <summary>
    /// Класс фильтра свойств группы балансовой принадлежности.
    /// </summary>
    internal class BalanceGroupAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var result = new JObject();
            // The JsonResult wraps the same JObject instance, so messages added below appear in
            // the response without rebuilding it.
            var json = new JsonResult(result)
            {
                StatusCode = ValidationError
            };

            // A null or differently typed argument fails this pattern, so no message is added and
            // the action runs.
            if (context.ActionArguments["balanceGroup"] is Models.BalanceGroup.BalanceGroup balanceGroup)
            {
                if (balanceGroup.Name.IsNullOrEmpty())
                {
                    result["name"] = "Наименование не может быть пустым.";
                }
                else
                {
                    using (var session = Client.CreateUnitOfWork(true))
                    {
                        if (balanceGroup.Id.HasValue)
                        {
                            // ToArray loads every balance group, so the comparison runs in memory.
                            // Rows with the edited Id are excluded, so saving a record again under
                            // its own name passes.
                            if (session.Query<DbBalanceGroup>().ToArray().Any(r =>
                                r.Name.EqualCompareICTrimEnd(balanceGroup.Name) &&
                                r.Id != balanceGroup.Id))
                            {
                                result["name"] = $"Наименование должно быть уникальным.";
                            }
                        }
                        else
                        {
                            if (session.Query<DbBalanceGroup>().ToArray().Any(r =>
                                r.Name.EqualCompareICTrimEnd(balanceGroup.Name)))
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

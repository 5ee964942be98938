/*
 * Checks a territory's name, which is stored as a DbTemperatureOutside record. The name must not
 * be blank, may hold at most MaxTerritoryNameLength characters, and must not match another
 * record's name by EqualCompareICTrimEnd. Errors are returned as a JObject keyed by field, with
 * the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Territory;

namespace ObvaTo.Services.WebService.Filters.Territory
{
    internal class TerritoryAttribute : BaseActionFilterAttribute
    {
        /// <summary>
        /// A 100-character name passes and a 101-character name is rejected.
        /// </summary>
        private const int MaxTerritoryNameLength = 100;

        protected override void Executing(ActionExecutingContext context)
        {
            JObject result = new JObject();
            JsonResult error = new JsonResult(result) { StatusCode = ValidationError };

            // Получение объекта
            object par = context.ActionArguments["territory"];
            if (par is Models.Territory.Territory territory)
            {
                // Проверка сущ на пустой строку
                if (territory.Name.IsNullOrWhiteSpace()) result["name"] = "Наименование не может быть пустым.";
                else if (territory.Name.Length > MaxTerritoryNameLength) result["name"] = $"Наименование не может быть длиннее {MaxTerritoryNameLength} символов.";

                // The database is queried only after the name has passed both local checks, so a
                // blank or over-long name never reaches the comparison. The record with the
                // territory's own Id is excluded, so saving an unchanged name succeeds.
                if (!result.HasValues)
                {
                    using (var uow = Client.CreateUnitOfWork())
                    {
                        if ((from r in uow.Query<DbTemperatureOutside>().ToArray()
                             where r.Name.EqualCompareICTrimEnd(territory.Name) && r.Id != territory.Id
                             select r).Any())
                        {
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

/*
 * Validates an incoming address before the action runs and, if anything is wrong, stops it with a
 * JSON object of messages keyed by field. A street entry's Name must parse to a non-empty house
 * number, and any other entry must have a Name. Only when that passes does the filter open a unit
 * of work and require the name to be unique among entries with the same parent AddressId. For an
 * existing entry (Id set) the parent is taken from the stored row and the row itself is excluded;
 * for a new entry the parent comes from the request, and a null parent compares against top-level
 * entries.
 */
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Address;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Address;

namespace ObvaTo.Services.WebService.Filters.Address
{
    /// <summary>
    /// Класс для проверки дома(района/улицы).
    /// </summary>
    internal class AddressAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            JObject error = new JObject();
            // result wraps the same error JObject, so keys added further down appear in the
            // response without rebuilding it.
            JsonResult result = new JsonResult(error) { StatusCode = ValidationError };

            // Only arguments of type Models.Address.Address are checked; any other value under the
            // "address" key passes through with no result set.
            switch (context.ActionArguments["address"])
            {
                // Якщо належить до Address.
                case Models.Address.Address props:
                {
                    if (props.Type == AddressTypeEnum.Street)
                    {
                        // For streets the house number is held inside Name, so the message goes
                        // under "number" rather than "name". A null from Parse counts as an empty
                        // number.
                        var houseProps = AddressHouse.Parse(props.Name);

                        // Робимо перевірку на пусте поле.
                        if (houseProps == null || (houseProps != null && houseProps.Number.IsNullOrEmpty()))
                            error["number"] = "Номер дома не может быть пустым.";
                    }
                    // Якщо назва не вказана.
                    else if (props.Name.IsNullOrEmpty())
                        error["name"] = "Наименование не может быть пустым.";

                    // Если ошибок нет.
                    if (!error.HasValues)
                    {
                        // Выбираем сессию.
                        using var uow = Client.CreateUnitOfWork(true);

                        // Если задан id.
                        if (props.Id.HasValue)
                        {
                            // Получаем сущность.
                            DbAddress address = uow.Query<DbAddress>().FirstOrDefault(r => r.Id == props.Id);

                            // An unknown Id ends here with an "id" error and skips the uniqueness
                            // check. ToArray below loads the sibling rows so that
                            // EqualCompareICTrimEnd runs in memory.
                            if (address == null)
                            {
                                error["id"] = "Адрес не найден.";
                            }
                            // Выбираем все элементы, затем ищем уникальные элементы по имени.
                            else if (uow.Query<DbAddress>().Where(r => r.AddressId == address.AddressId).ToArray().
                                Any(r => r.Name.EqualCompareICTrimEnd(props.Name) && r.Id != props.Id))
                            {
                                // Street duplicates are reported against the house number and all
                                // others against the name, matching the emptiness checks above.
                                if (props.Type == AddressTypeEnum.Street)
                                    error["number"] = "Номер дома должен быть уникальным.";
                                else
                                    error["name"] = "Наименование должно быть уникальным.";
                            }
                        }
                        // Если не задан id.
                        else
                        {
                            // Якщо назва не унікальна для місце призначення.
                            if (uow.Query<DbAddress>().Where(r => props.AddressId != null ? (r.AddressId.Id == props.AddressId) : (r.AddressId == null)).ToArray().
                                Any(r => r.Name.EqualCompareICTrimEnd(props.Name)))
                            {
                                if (props.Type == AddressTypeEnum.Street)
                                    error["number"] = "Номер дома должен быть уникальным.";
                                else
                                    error["name"] = "Наименование должно быть уникальным.";
                            }
                        }
                    }

                    // Если есть ошибки.
                    if (error.HasValues)
                        context.Result = result;

                    break;
                }
            }
        }
    }
}

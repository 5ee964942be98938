/*
 * Validates the "point" argument of an action before the action runs, and stops the action with a
 * JSON map of field errors when any check fails. Field checks come first, then database lookups in
 * one unit of work: new points are checked against the node named in the model, and edited points
 * against the node of their stored record. Each error is written under a field key in one shared
 * JObject, so a later check on the same key replaces an earlier message. If the argument is not a
 * Point model, nothing is checked and the action proceeds.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Point;

namespace ObvaTo.Services.WebService.Filters.Point
{
    /// <summary>
    /// Checks a metering point model. The full name must be unique within its node.
    /// </summary>
    internal class PointAttribute : BaseActionFilterAttribute
    {
        /// <summary>
        /// Проверка модели представления точки учета.
        /// </summary>
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            // The result wraps the same errors object, so messages added below are part of it
            // without rebuilding it.
            var errorResult = new JsonResult(errors) { StatusCode = ValidationError };

            // The dictionary indexer throws if the action has no argument named "point".
            var point = context.ActionArguments["point"];
            if (point is Models.Point.Point pointModel)
            {
                //Проверка наименования.
                if (pointModel.Name.IsNullOrEmpty())
                {
                    errors["name"] = "Наименование не может быть пустым.";
                }

                //Проверка даты ввода/вывода из эксплуатации.
                if (pointModel.TimeStart == null)
                {
                    errors["timeStart"] = "Требуется указать дату ввода в эксплуатацию.";
                }

                // Equal start and end dates pass; only a start after the end fails, and its
                // message replaces the missing-date one under "timeStart".
                if (pointModel.TimeStart != null && pointModel.TimeEnd != null)
                {
                    if (pointModel.TimeStart > pointModel.TimeEnd)
                    {
                        errors["timeStart"] = "Дата ввода в эксплуатацию должна быть меньше даты вывода из эксплуатации.";
                        errors["timeEnd"] = "Дата вывода из эксплуатации должна быть больше даты ввода в экспуатацию.";
                    }
                }

                //Проверка схемы подключения.
                if (pointModel.SchemaId == null)
                {
                    errors["schemaId"] = "Требуется выбрать схему подключения.";
                }

                // Database checks run even when field errors were already found, so the response
                // can report both kinds at once.
                using (var uow = Client.CreateUnitOfWork())
                {
                    //Получаем прибор.
                    var equip = pointModel.EquipId != null ? uow.GetObjectByKey<DbEquip>(pointModel.EquipId) : null;

                    //Формируем полное наименование точки учета.
                    var fullName = SchemeHelper.GetMeasureSchemeFullName(pointModel.Name, equip, pointModel.System);

                    // A null Id means a new point, which has no stored record yet, so the node is
                    // taken from NodeId.
                    if (pointModel.Id == null)
                    {
                        //Получаем узел учета.
                        DbNode node = uow.Query<DbNode>().FirstOrDefault(r => r.Id == pointModel.NodeId);

                        // The node's points are loaded with ToArray and then matched in memory
                        // with EqualCompareICTrimEnd against the computed full name.
                        if (node == null)
                        {
                            errors["nodeId"] = "Узел учета не найден.";
                        }
                        //Проверка на уникальность создаваемой точки учета для узла учета.
                        else if (uow.Query<DbMeasureScheme>().Where(r => r.NodeId.Id == node.Id).ToArray().Any(r => r.FullName.EqualCompareICTrimEnd(fullName)))
                        {
                            errors["name"] = $"В объекте учета уже существует точка учета с полным наименованием '{fullName}'.";
                        }
                    }
                    else
                    {
                        //Получаем точку учета.
                        DbMeasureScheme measureScheme = uow.GetObjectByKey<DbMeasureScheme>(pointModel.Id);

                        if (measureScheme == null)
                        {
                            errors["id"] = "Точка учета не найдена.";
                        }
                        // When editing, the point's own record is excluded so saving it under an
                        // unchanged name does not count as a duplicate.
                        else if (uow.Query<DbMeasureScheme>().Where(r => r.NodeId.Id == measureScheme.NodeId.Id).ToArray().Any(r => r.FullName.EqualCompareICTrimEnd(fullName) && r.Id != pointModel.Id))
                        {
                            errors["name"] = $"В объекте учета уже существует точка учета с полным наименованием '{fullName}'.";
                        }
                    }
                }
                
                // HasValues is true once any key was added; otherwise Result stays unset and the
                // action executes.
                if (errors.HasValues)
                {
                    context.Result = errorResult;
                }
            }
        }
    }
}

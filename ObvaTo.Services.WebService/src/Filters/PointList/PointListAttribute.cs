/*
 * Rejects a point-list model before the action runs when its name is empty or already used by
 * another stored DbMeasureSchemeList. Executing reads the "pointList" action argument and collects
 * messages keyed by field in a JObject. Only if at least one message was added does it set
 * context.Result to a JSON result with the ValidationError status, which stops the action.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.PointList;

namespace ObvaTo.Services.WebService.Filters.PointList
{
    internal class PointListAttribute : BaseActionFilterAttribute
    {
        /// <summary>
        /// Проверка модели представления точки учета.
        /// </summary>
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            // The result wraps the same JObject, so messages added below show up in it without
            // rebuilding the result.
            var errorResult = new JsonResult(errors) { StatusCode = ValidationError };

            var pointList = context.ActionArguments["pointList"];
            if (pointList is Models.PointList.PointList pointListModel)
            {
                //Проверка наименования.
                if (pointListModel.Name.IsNullOrEmpty())
                {
                    errors["name"] = "Наименование не может быть пустым.";
                }
                else
                {
                    using (var uow = Client.CreateUnitOfWork())
                    {
                        if (pointListModel.Id != null)
                        {
                            // ToArray loads every list row, so the EqualCompareICTrimEnd
                            // comparison runs in memory. Excluding the model's own Id lets an
                            // edited list keep its current name.
                            if (uow.Query<DbMeasureSchemeList>().ToArray().Any(r => r.Name.EqualCompareICTrimEnd(pointListModel.Name) && r.Id!= pointListModel.Id))
                            {
                                errors["name"] = "Наименование должно быть уникальным.";
                            }
                        }
                        else
                        {
                            if (uow.Query<DbMeasureSchemeList>().ToArray().Any(r => r.Name.EqualCompareICTrimEnd(pointListModel.Name)))
                            {
                                errors["name"] = "Наименование должно быть уникальным.";
                            }
                        }
                    }
                }

                if (errors.HasValues)
                {
                    context.Result = errorResult;
                }
            }
        }
    }
}

/*
 * Validates a ReportTask argument named "task" before the action runs. It requires a name and a
 * start time, a start not later than the end, and a name that no other stored task uses. Messages
 * are collected per field and, if any exist, returned as JSON with the ValidationError status.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.ReportTask;

namespace ObvaTo.Services.WebService.Filters.ReportTask
{
    internal class ReportTaskAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            var errorResult = new JsonResult(errors) { StatusCode = ValidationError };

            var report = context.ActionArguments["task"];
            if (report is Models.ReportTask.ReportTask reportTask)
            {
                //Проверка наименования.
                if (reportTask.Name.IsNullOrEmpty())
                {
                    errors["name"] = "Наименование не может быть пустым.";
                }

                //Проверка даты ввода/вывода из эксплуатации.
                if (reportTask.TimeStart == null)
                {
                    errors["timeStart"] = "Дата начала не может быть пустой.";
                }

                if (reportTask.TimeStart != null && reportTask.TimeEnd != null)
                {
                    // Equal start and end pass; only a strictly later start flags both fields.
                    if (reportTask.TimeStart > reportTask.TimeEnd)
                    {
                        errors["timeStart"] = "Дата ввода в эксплуатацию должна быть меньше даты вывода из эксплуатации.";
                        errors["timeEnd"] = "Дата вывода из эксплуатации должна быть больше даты ввода в экспуатацию.";
                    }
                }
                using (var uow = Client.CreateUnitOfWork())
                {
                    //Проверка на наличие уже существующей автоматической задачи.
                    if (uow.Query<DbReportTask>().ToArray().Any(r => r.Name == reportTask.Name && (reportTask.Id == null || r.Id != reportTask.Id.Value)))
                    {
                        errors["name"] = "Наименование должно быть уникальным.";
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

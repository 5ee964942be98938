/*
 * Validates a FormReport argument named "report" before a report-form action runs, and returns any
 * collected messages as JSON with the ValidationError status. The Type passed to the constructor
 * adds one rule: only for DbMeasureScheme must Winter or Summer be chosen. After the field checks,
 * a unit of work rejects a duplicate equipment report with the same object, report and template,
 * and requires a template for base reports. All failures are gathered together rather than
 * stopping at the first.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.FormReport;

namespace ObvaTo.Services.WebService.Filters.ReportForm
{
    internal class ReportFormAttribute : BaseActionFilterAttribute
    {
        private Type Type { get; set; }

        public ReportFormAttribute(Type type)
        {
            this.Type = type;
        }

        protected override void Executing(ActionExecutingContext context)
        {
            var errors = new JObject();
            var errorResult = new JsonResult(errors) { StatusCode = ValidationError };

            var report = context.ActionArguments["report"];

            // Any other argument type adds no errors, so the final check leaves the action
            // running.
            if (report is FormReport formReport)
            {
                if (formReport.Source == (int)ReportObjectTypeEnum.None)
                {
                    errors["source"] = "Необходимо выбрать тип данных.";
                }

                if (formReport.Report == 0)
                {
                    errors["report"] = "Требуется выбрать отчетную форму.";
                }

                if (Type == typeof(DbMeasureScheme) && formReport.Winter == false && formReport.Summer == false)
                {
                    errors["mode"] = "Необходимо выбрать хотя бы один режим работы.";
                }

                using (var uow = Client.CreateUnitOfWork())
                {
                    // May be null when no stored report has this id. It is passed to ReportIsBase
                    // only when Report is positive.
                    var dbReportDefault =
                        uow.Query<DbReport>().FirstOrDefault(r => r.Id == formReport.Report);

                    // With an Id, the request edits an existing record: the duplicate search
                    // excludes that record and is skipped if the record is not found. Without an
                    // Id but with ObjectId, it is a new record checked against the device's
                    // existing reports.
                    if (formReport.Id != null)
                    {
                        DbEquipReport equipReport = uow
                            .Query<DbEquipReport>()
                            .FirstOrDefault(r => r.Id == formReport.Id.Value);

                        if (equipReport != null)
                        {
                            // Duplicates are matched on device id, report id and exact template
                            // name.
                            if (uow.Query<DbEquipReport>().Any(r => r.Id != formReport.Id.Value &&
                                                                    r.EquipId.Id == formReport.ObjectId &&
                                                                    r.ReportId.Id == formReport.Report &&
                                                                    r.ReportTemplateName == formReport.Pattern))
                            {
                                errors["message"] = "Отчет с такими настройками уже существует.";
                            }
                        }
                    }
                    else if (formReport.ObjectId != null)
                    {
                        DbEquip equip = uow.Query<DbEquip>()
                            .FirstOrDefault(r => r.Id == formReport.ObjectId.Value);

                        if (equip != null)
                        {
                            if (uow.Query<DbEquipReport>().Any(r => r.EquipId == equip &&
                                                                   r.ReportId.Id == formReport.Report &&
                                                                   r.ReportTemplateName == formReport.Pattern))
                            {
                                errors["message"] = "Отчет с такими настройками уже существует.";
                            }
                        }
                    }

                    // Report 0 already produced its own message above, so the template rule runs
                    // only for a chosen report.
                    if (formReport.Report > 0)
                    {
                        if (ReportHelper.ReportIsBase(dbReportDefault))
                        {
                            if (formReport.Pattern.IsNullOrEmpty())
                            {
                                errors["pattern"] = "Требуется выбрать шаблон.";
                            }
                        }
                    }
                }
            }

            // Placed outside the type check, so an empty JObject always lets the action run.
            if (errors.HasValues)
            {
                context.Result = errorResult;
            }
        }
    }
}

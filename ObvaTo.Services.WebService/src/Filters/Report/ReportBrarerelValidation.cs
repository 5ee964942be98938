/*
 * Two action filters reject report requests before the action runs by setting context.Result to a
 * ContentResult with the ValidationError status. ReportBrarerelParam reads an integer id argument.
 * ReportBrarerelValidation reads a ReportBrarerelParams argument and first checks its period
 * bounds. Both then open a unit of work, load the DbMeasureScheme with that key and apply the same
 * chain: the scheme must exist, must have a NodeEquipId, must pass the license check, and the
 * latest settings of its device must check as Ok. The first failing step sets the result and
 * returns, so each later step runs only for a scheme that passed the earlier ones.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Filters.Report
{
    internal class ReportBrarerelParam : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            // Reading ActionArguments["id"] through the indexer throws when the action has no
            // argument of that name. A value that is null or not an int skips every check, and the
            // action runs.
            object par = context.ActionArguments["id"];
            if (par is int id)
            {
                // The unit of work stays open across the whole chain because LoadEquipSettingsLast
                // below also reads through it.
                using (var uow = Client.CreateUnitOfWork())
                {
                    var measureScheme = uow.GetObjectByKey<DbMeasureScheme>(id);
                    if (measureScheme != null)
                    {
                        // Both the license check and the device lookup dereference NodeEquipId, so
                        // a scheme without it is answered with the missing-device message instead.
                        if (measureScheme.NodeEquipId != null)
                        {
                            // The license is loaded from the application service on every request
                            // and is asked whether this measure scheme may be reported on. A
                            // refusal ends the filter before any device data is read.
                            if (!VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client), measureScheme))
                            {
                                context.Result = new ContentResult
                                {
                                    Content = "Отказано в доступе из-за лицензионных ограничений.",
                                    StatusCode = ValidationError
                                };
                                return;
                            }

                            // Проверка прибора, настроек
                            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                            // The device's type code is cast to EquipTypeCodeEnum to find its type
                            // object. That type object then judges the device's most recent
                            // settings record for a request, and any outcome other than Ok is
                            // reported as missing settings.
                            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(uow, measureScheme.NodeEquipId.EquipId.Id);
                            if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.Request, true) !=
                                EquipSettingsCheckResultEnum.Ok)
                            {
                                context.Result = new ContentResult
                                {
                                    Content = "Не заданы настройки прибора",
                                    StatusCode = ValidationError
                                };
                                return;
                            }
                        }
                        else
                        {
                            context.Result = new ContentResult { Content = $"Отсутствует прибор у точки учета id = '{id}'.", StatusCode = ValidationError };
                            return;
                        }
                    }
                    else
                    {
                        context.Result = new ContentResult { Content = $"Отсутствует точка учета id = '{id}'.", StatusCode = ValidationError };
                        return;
                    }
                }
            }
        }
    }

    internal class ReportBrarerelValidation : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            // When the argument is not a ReportBrarerelParams, the pattern fails and no check
            // runs.
            if (context.ActionArguments["param"] is ReportBrarerelParams par)
            {
                // Тренда архива
                if (par.PeriodType == ReportPeriodTypeEnum.Range)
                    if (par.PeriodStart != DateTime.MinValue && par.PeriodEnd != DateTime.MinValue && par.PeriodStart > par.PeriodEnd)
                    {
                        // For a Range period, the bounds are compared only when both differ from
                        // DateTime.MinValue, so an unset bound passes. A start one hour after the
                        // end sets this error.
                        context.Result = new ContentResult { Content = "Время начала периода позже окончания периода.", StatusCode = ValidationError };
                    }
                // The period error does not return, so this test is what keeps the database checks
                // from running and replacing that result.
                if (context.Result == null)
                {
                    using (var uow = Client.CreateUnitOfWork())
                    {
                        // Точка учета
                        
                        var measureScheme = uow.GetObjectByKey<DbMeasureScheme>(par.Id);
                        // From here the steps match ReportBrarerelParam, keyed by par.Id instead
                        // of the id argument.
                        if (measureScheme != null)
                        {
                            if (measureScheme.NodeEquipId != null)
                            {
                                if (!VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client), measureScheme))
                                {
                                    context.Result = new ContentResult
                                    {
                                        Content = "Отказано в доступе из-за лицензионных ограничений.",
                                        StatusCode = ValidationError
                                    };
                                    return;
                                }

                                // Проверка прибора, настроек
                                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                                var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(uow, measureScheme.NodeEquipId.EquipId.Id);
                                if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.Request, true) !=
                                    EquipSettingsCheckResultEnum.Ok)
                                {
                                    context.Result = new ContentResult
                                    {
                                        Content = "Не заданы настройки прибора",
                                        StatusCode = ValidationError
                                    };
                                    return;
                                }
                            }
                            else
                            {
                                context.Result = new ContentResult { Content = $"Отсутствует прибор у точки учета id = '{par.Id}'.", StatusCode = ValidationError };
                                return;
                            }
                        }
                        else
                        {
                            context.Result = new ContentResult { Content = $"Отсутствует точка учета id = '{par.Id}'.", StatusCode = ValidationError };
                            return;
                        }
                    }
                }
            }
        }
    }
}

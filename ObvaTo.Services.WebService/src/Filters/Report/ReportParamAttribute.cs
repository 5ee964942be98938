/*
 * Checks the report request arguments before the action runs and answers with a plain-text message
 * and the base class's Error status at the first failure. The order is fixed: a non-empty items
 * array, then objType and reportType parsed into their enums. Then, inside one unit of work, the
 * object referenced by the ids must exist and pass license limits. A device, or a single point
 * with a device, must also have settings that pass the Komm check and at least one Half, Day or
 * Month archive. When nothing fails, context.Result is left unset and the action proceeds.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;

namespace ObvaTo.Services.WebService.Filters.Report
{
    internal class ReportParamAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            //#1 Проверка параметра items (id объекта)
            int[] items = context.ActionArguments["items"] as int[];
            // Both null (the argument is absent from binding or is not an int array, since "as"
            // yields null) and an empty array are rejected, because the object checks below read
            // items[0].
            if (items == null || items.Length == 0)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "неверный параметр items.",
                };

                return;
            }

            //#2 Проверка параметра reportObjectType (тип источника данных)
            ReportObjectTypeEnum reportObjectType;
            // ToString on the bound argument feeds Enum.TryParse, which accepts a member name or
            // numeric text. A number that is no defined member still parses, then matches no case
            // in the switch, so the switch sets no result.
            if (Enum.TryParse(context.ActionArguments["objType"].ToString(), out reportObjectType) == false)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "неверный параметр objType.",
                };

                return;
            }

            //#3 Проверка параметра reportType (тип отчета)
            ReportTypeEnum reportType;
            // reportType is parsed the same way and is used below only to skip checks for Trend
            // reports.
            if (Enum.TryParse(context.ActionArguments["reportType"].ToString(), out reportType) == false)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "неверный параметр reportType.",
                };

                return;
            }

            //#4 Комплексная проверка на доступность объекта/объектов учета
            using (var uow = Client.CreateUnitOfWork())
            {
                // One unit of work serves every lookup below and is disposed when the block is
                // left, including through the early returns.
                switch (reportObjectType)
                {
                    case ReportObjectTypeEnum.Equip:
                        // Only items[0] is looked up for a device, even if more ids were passed.
                        DbEquip equip = uow.GetObjectByKey<DbEquip>(items[0]);
                        if (equip != null)
                        {
                            // The license is loaded from the application service on each check and
                            // tested against this specific device.
                            if (VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client), equip) == false)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Отказано в доступе из-за лицензионных ограничений.",
                                };

                                return;
                            }

                            // The device type comes from the type code stored on the device. The
                            // settings loaded by LoadEquipSettingsLast are checked for the Komm
                            // reason, and any result other than Ok rejects the request.
                            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                            EquipSettingsInfo equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(uow, items[0]);

                            if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.Komm, true) !=
                                EquipSettingsCheckResultEnum.Ok)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Не заданы настройки прибора",
                                };

                                return;
                            }

                            List<ArchiveTypeEnum> archives = ReportHelper.GetArchiveTypes(ReportHelper.GetReportDataSource(equipType));
                            // The archive is picked by priority: Half, then Day, then Month, else
                            // None. For example, {Day, Month} gives Day. Only the None outcome
                            // matters here, since the chosen value is not used further.
                            ArchiveTypeEnum archive = archives.Contains(ArchiveTypeEnum.Half) ? ArchiveTypeEnum.Half : archives.Contains(ArchiveTypeEnum.Day) ? ArchiveTypeEnum.Day :  archives.Contains(ArchiveTypeEnum.Month) ? ArchiveTypeEnum.Month : ArchiveTypeEnum.None;

                            if (archive == ArchiveTypeEnum.None)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Отсутствует тип архива.",
                                };

                                return;
                            }

                            // A valid device leaves the switch with no result set, so reaching the
                            // code after this block means the device was not found.
                            break;
                        }

                        context.Result = new ContentResult
                        {
                            StatusCode = Error,
                            Content = $"Отсутствует прибор id = '{items[0]}'.",
                        };

                        return;

                    // Point and MultiPoint share one branch. What decides the checks is the number
                    // of ids, not which of the two types was sent.
                    case ReportObjectTypeEnum.Point:
                    case ReportObjectTypeEnum.MultiPoint:

                        // A single id is checked as one stored point, while several ids skip the
                        // per-object lookups.
                        if (items.Length == 1)
                        {
                            DbMeasureScheme scheme = uow.GetObjectByKey<DbMeasureScheme>(items[0]);

                            if (scheme != null)
                            {
                                // Trend reports stop after the existence check, so the license,
                                // settings and archive checks apply only to archive-based reports.
                                if (reportType == ReportTypeEnum.Trend)  //Проверяются только отчеты по архивам.
                                    break;

                                // A point without an attached device is rejected, since there are
                                // no device settings or archives to check.
                                if (scheme.NodeEquipId != null)
                                {
                                    if (VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client), scheme) == false)
                                    {
                                        context.Result = new ContentResult
                                        {
                                            StatusCode = Error,
                                            Content = "Отказано в доступе из-за лицензионных ограничений.",
                                        };

                                        return;
                                    }

                                    // The device is reached through scheme.NodeEquipId.EquipId,
                                    // and that device's id, not the point's, is used to load
                                    // settings. The checks from here on mirror the device case.
                                    EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)scheme.NodeEquipId.EquipId.EquipTypeId.Code);
                                    EquipSettingsInfo equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(uow, scheme.NodeEquipId.EquipId.Id);

                                    if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.Komm, true) != EquipSettingsCheckResultEnum.Ok)
                                    {
                                        context.Result = new ContentResult
                                        {
                                            StatusCode = Error,
                                            Content = "Не заданы настройки прибора",
                                        };

                                        return;
                                    }

                                    List<ArchiveTypeEnum> archives = ReportHelper.GetArchiveTypes(ReportHelper.GetReportDataSource(equipType));
                                    // Same Half, Day, Month priority as in the device case; again
                                    // only None rejects.
                                    ArchiveTypeEnum archive = archives.Contains(ArchiveTypeEnum.Half) ? ArchiveTypeEnum.Half : archives.Contains(ArchiveTypeEnum.Day) ? ArchiveTypeEnum.Day : archives.Contains(ArchiveTypeEnum.Month) ? ArchiveTypeEnum.Month : ArchiveTypeEnum.None;

                                    if (archive == ArchiveTypeEnum.None)
                                    {
                                        context.Result = new ContentResult
                                        {
                                            StatusCode = Error,
                                            Content = "Отсутствует тип архива.",
                                        };

                                        return;
                                    }
                                }
                                else
                                {
                                    context.Result = new ContentResult
                                    {
                                        StatusCode = Error,
                                        Content = $"Отсутствует прибор у точки учета id = '{items[0]}'.",
                                    };

                                    return;
                                }

                                break;
                            }

                            // Reached only when the point is missing. Execution then falls through
                            // to the break at the end of the case instead of returning.
                            context.Result = new ContentResult
                            {
                                StatusCode = Error,
                                Content = $"Отсутствует точка учета id = '{items[0]}'.",
                            };
                        }
                        else
                        {
                            // For several ids the license is checked without a specific object,
                            // and none of the ids is looked up.
                            if (VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client)) == false)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Отказано в доступе из-за лицензионных ограничений.",
                                };
                            }
                        }
                        break;

                    case ReportObjectTypeEnum.BalanceGroup:
                        // A balance group is looked up by items[0] only and must exist. Its
                        // license check does not take the group itself.
                        DbBalanceGroup balanceGroup = uow.GetObjectByKey<DbBalanceGroup>(items[0]);

                        if (balanceGroup != null)
                        {
                            if (VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client)) == false)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Отказано в доступе из-за лицензионных ограничений.",
                                };
                            }

                            break;
                        }

                        context.Result = new ContentResult
                        {
                            StatusCode = Error,
                            Content = $"Отсутствует балансовая группа id = '{items[0]}'.",
                        };
                        break;

                    case ReportObjectTypeEnum.MeasureSchemeGroup:
                        // Same pattern as balance groups: items[0] must exist, then the license
                        // check runs without the object.
                        DbMeasureSchemeGroup measureSchemeGroup = uow.GetObjectByKey<DbMeasureSchemeGroup>(items[0]);

                        if (measureSchemeGroup != null)
                        {
                            if (VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(Client)) == false)
                            {
                                context.Result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Отказано в доступе из-за лицензионных ограничений.",
                                };
                            }

                            break;
                        }

                        context.Result = new ContentResult
                        {
                            StatusCode = Error,
                            Content = $"Отсутствует группа точек учета id = '{items[0]}'.",
                        };

                        break;
                }
            }
        }
    }
}

/*
 * Validates archive requests before the action runs. It rejects a parameter that does not
 * implement IArchiveParams, checks the period dates, and then, inside one session bag, confirms
 * that the requested measuring point or device has an archive table with at least one record in
 * the period. Every check returns a ContentResult with the Error status and a message, or null to
 * let the action run, and in each chain the first failing step wins. CheckPoint serves point-type
 * tree archives and chart archives, while CheckEqiup serves device archives. Both derive a
 * time-stamp interval from the device's latest settings and query the archive table over it.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Models.Archive;
using ObvaTo.Services.WebService.Models.Interfaces;

namespace ObvaTo.Services.WebService.Filters.Archive
{
    /// <summary>
    /// Проверяет получение архива.
    /// </summary>
    internal class ArchiveAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            // Якщо не являється нащадком інтерфейса.
            if (!(context.ActionArguments["param"] is IArchiveParams param))
            {
                // A null argument, or one that does not implement IArchiveParams, ends the request
                // here before any date or database check.
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Неверный параметр param."
                };
            }
            else
            {
                // CheckParam returns null when the dates are acceptable. That null both clears
                // context.Result and lets the database checks below run.
                context.Result = CheckParam(param);

                if (context.Result == null)
                {
                    // Перевірка моделі.
                    using var session = Client.CreateSessionBag(false);

                    // Switching on the argument again, rather than on param, gives each case its
                    // concrete type. An IArchiveParams of any other type passes after the date
                    // checks alone.
                    switch (context.ActionArguments["param"])
                    {
                        // Якщо архів дерева.
                        case Models.Archive.Archive archive:
                        {
                            // Tree archives of type Point are checked through their measuring
                            // point; every other ArchiveType value goes to the device check.
                            if (archive.Type == ArchiveType.Point)
                                context.Result = CheckPoint(session, archive);
                            else
                                context.Result = CheckEqiup(session, archive);

                            break;
                        }
                        // Якщо архів для графіка.
                        case ArchiveChart archive:
                            // Chart archives are always checked as a measuring point, with no type
                            // test.
                            context.Result = CheckPoint(session, archive);
                            break;
                    }
                }
            }
        }
        #region Методы

        /// <summary>
        /// Checks run in order and the first failure wins: start after end, then the start year,
        /// then the end year, each year bounded to 2000–2065 inclusive. For example, start
        /// 2066-01-01 with end 2065-12-31 fails on the order test first, while 1999-12-31 to
        /// 2000-01-01 fails on the start year.
        /// </summary>
        private ContentResult CheckParam(IArchiveParams param)
        {
            ContentResult result = null;

            // Якщо дата старту більша за дату його кінця.
            if (param.PeriodStart > param.PeriodEnd)
                result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата начала периода позже даты его окончания."
                };
            //Якщо період за межами.
            else if (param.PeriodStart.Year < 2000 || param.PeriodStart.Year > 2065)
                result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата начала периода должна быть в промежутке между 2000 и 2065 годом."
                };
            //Якщо період за межами.
            else if (param.PeriodEnd.Year < 2000 || param.PeriodEnd.Year > 2065)
                result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата конца периода должна быть в промежутке между 2000 и 2065 годом."
                };

            // Null means all three date checks passed.
            return result;
        }
        /// <summary>
        /// Метод для перевірки точки обліку.
        /// </summary>
        private ContentResult CheckPoint(VspDataSession<UnitOfWork, UnitOfWork> session, IArchiveParams param)
        {
            // Result stays null until a step fails, and each nested else runs only after the
            // previous lookup succeeded, so at most one error is set. A point with no device
            // attached (NodeEquipId or its EquipId missing) returns null right after the scheme
            // check, so the request passes without any archive lookup.
            ContentResult result = null;

            // Шукаємо точку обліку.
            DbMeasureScheme measure = session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(param.Id);
            // Якщо не знайдено.
            if (measure == null)
                result = new ContentResult
                {
                    StatusCode = Error,
                    Content = string.Format("Отсутствует точка учета id = '{0}'.", param.Id)
                };
            else
            {
                // Отримуємо схему потребления обєкта.
                SchemeInfo scheme = SchemeInfo.Load(FileStore.FromDatabase(measure.SchemeId));

                // Якщо схема не знайдена.
                if (scheme == null)
                    result = new ContentResult
                    {
                        StatusCode = Error,
                        Content = "Не удалось определить схему потребления точки учета."
                    };
                else
                {
                    // Якщо обєкт не приєднаний до вузла, виходимо без помилки.
                    if (!(measure.NodeEquipId?.EquipId is DbEquip equip))
                        return result;

                    // Визначаємо тип приладу.
                    EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                    // Якщо не знайдено тип.
                    if (equipType == null)
                        result = new ContentResult
                        {
                            StatusCode = Error,
                            Content = "Неизвестный тип прибора."
                        };
                    else
                    {
                        // Отримуємо таблицю з типу.
                        TableInfo table = equipType.FindArchiveTable(param.ArchiveType);

                        // Якщо таблицю не отримано.
                        if (table == null)
                            result = new ContentResult
                            {
                                StatusCode = Error,
                                Content = "Не удалось определить тип таблицы."
                            };
                        else
                        {
                            // Only the last settings entry is used. An empty list, or a null last
                            // entry, gives a default EquipSettingsInfo, so the check below still
                            // runs and decides.
                            List<EquipSettingsInfo> settingList = EquipSettingsInfo.LoadEquipSettings(equip);
                            // Последние настройки, если null создадим пустую.
                            EquipSettingsInfo settings = settingList.LastOrDefault() ?? new EquipSettingsInfo();
                            // Проверка настроек.
                            EquipSettingsCheckResultEnum setting = equipType.CheckEquipSettings(settings, EquipSettingsCheckReasonEnum.ContractHour, true);

                            // Settings must pass the ContractHour check, because the table span
                            // and contract time below are computed from them.
                            if (setting != EquipSettingsCheckResultEnum.Ok)
                                result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Не заданы настройки прибора."
                                };
                            else
                            {
                                // Визначаємо інтервал часу.
                                TableInfoBag tableBag = new(table, equipType.GetTableSpan(settings, table));
                                // tableBag keeps the span from GetTableSpan, and its UsedSpan
                                // feeds both the contract time here and the first-record stamp
                                // further down, so both work at the same span.
                                TableContractTimeInfo contractTime = equipType
                                    .GetTableContractTime(settings, new TableInfoBag(table, tableBag.UsedSpan));

                                // The request dates go through ReportPeriodData as a user period
                                // for the chosen archive type, and its TimeStart and TimeEnd, not
                                // the raw dates, bound the interval.
                                ReportPeriodData periodData = ReportPeriodData.FromParameters(null,
                                    param.ArchiveType,
                                    ReportPeriodTypeEnum.UserPeriod,
                                    param.PeriodStart,
                                    param.PeriodEnd,
                                    false,
                                    null,
                                    null);

                                // A null interval from GetArchiveTimeStampInterval is reported as
                                // an invalid interval, and nothing is queried.
                                ArchiveTimeStampInterval interval = ReportViewHelper
                                    .GetArchiveTimeStampInterval(contractTime, periodData.TimeStart, periodData.TimeEnd);

                                // Якщо нема інтервала.
                                if (interval == null)
                                    result = new ContentResult
                                    {
                                        StatusCode = Error,
                                        Content = "Неверный интервал."
                                    };
                                else
                                {
                                    // The archive class comes from the consumption scheme for the
                                    // requested ArchiveType. Its storage table is checked first,
                                    // so a missing table is reported before any query runs.
                                    DevExpress.Xpo.Metadata.XPClassInfo fullTableClassInfo = scheme.GetXPClassInfo(session, param.ArchiveType);

                                    if (!VspDataHelper.StorageTableExists(session.SessionSpData, fullTableClassInfo))
                                        result = new ContentResult
                                        {
                                            StatusCode = Error,
                                            Content = "В базе данных отсутствует таблица архива."
                                        };
                                    else
                                    {
                                        ArchiveTimeStamp startTime = interval.TimeStart;

                                        // When the table has an Additional integrator, the query
                                        // start moves one step earlier, so the record just before
                                        // the interval is also fetched. firstRecordTime is one
                                        // step after ArchiveTimeStamp.MinTimeValue at the used
                                        // span, and a start earlier than that stamp is left as it
                                        // is.
                                        if (table.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Additional))
                                        {
                                            ArchiveTimeStamp firstRecordTime = new ArchiveTimeStamp(tableBag.UsedSpan,
                                                ArchiveTimeStamp.MinTimeValue);

                                            firstRecordTime++;

                                            if (startTime >= firstRecordTime)
                                                startTime--;
                                        }

                                        // Rows must belong to this measuring point and lie between
                                        // the adjusted start and interval.TimeEnd, both ends
                                        // inclusive. Time stamps are compared as the integers from
                                        // ToInt.
                                        CriteriaOperator criteria =
                                            CriteriaOperator.And(
                                                new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(measure.Id),
                                                    BinaryOperatorType.Equal),
                                                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp,
                                                    new ConstantValue(startTime.ToInt()), BinaryOperatorType.GreaterOrEqual),
                                                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp,
                                                    new ConstantValue(interval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));

                                        // GetObjects reads every match, with no sorting and a row
                                        // limit of 0.
                                        List<DbArchiveMeasureScheme> records =
                                            session.SessionSpData
                                                .GetObjects(fullTableClassInfo, criteria, null, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();

                                        // Because the start may have moved back one step, a record
                                        // found only there does not count. At least one record
                                        // must lie at or after interval.TimeStart, otherwise the
                                        // period is reported as empty.
                                        if (records.Count == 0 || !records.Any(c => c.Key.TimeStamp >= interval.TimeStart.ToInt()))
                                            result = new ContentResult
                                            {
                                                StatusCode = Error,
                                                Content = "Нет данных за указанный период."
                                            };
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Null means every step passed, or the point has no device attached.
            return result;
        }
        /// <summary>
        /// Метод для перевірки приладу.
        /// </summary>
        private ContentResult CheckEqiup(VspDataSession<UnitOfWork, UnitOfWork> session, Models.Archive.Archive param)
        {
            // Mirrors CheckPoint but works on a device directly and reads its Present archive
            // table.
            ContentResult result = null;

            // Шукаємо прилад.
            DbEquip equip = session.SessionSpDef.GetObjectByKey<DbEquip>(param.Id);

            // Якщо не знайдено.
            if (equip == null)
                result = new ContentResult
                {
                    StatusCode = Error,
                    Content = string.Format("Отсутствует прибор id = '{0}'.", param.Id)
                };
            else
            {
                // Визначаємо тип приладу.
                EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);

                // Якщо не знайдено тип.
                if (equipType == null)
                    result = new ContentResult
                    {
                        StatusCode = Error,
                        Content = "Неизвестный тип прибора."
                    };
                else
                {
                    // Отримуємо таблицю з типу.
                    TableInfo table = equipType.FindArchiveTable(param.ArchiveType);

                    // Якщо таблицю не отримано.
                    if (table == null)
                        result = new ContentResult
                        {
                            StatusCode = Error,
                            Content = "Не удалось определить тип таблицы."
                        };
                    else
                    {
                        // Settings are taken and checked exactly as in CheckPoint: the last entry,
                        // or a default one when none exists.
                        List<EquipSettingsInfo> settingList = EquipSettingsInfo.LoadEquipSettings(equip);
                        // Последние настройки, если null создадим пустую.
                        EquipSettingsInfo settings = settingList.LastOrDefault() ?? new EquipSettingsInfo();
                        // Проверка настроек.
                        EquipSettingsCheckResultEnum setting = equipType.CheckEquipSettings(settings, EquipSettingsCheckReasonEnum.ContractHour, true);

                        // The ContractHour check must pass before any span or contract time is
                        // derived from these settings.
                        if (setting != EquipSettingsCheckResultEnum.Ok)
                            result = new ContentResult
                            {
                                StatusCode = Error,
                                Content = "Не заданы настройки прибора."
                            };
                        else
                        {
                            // Визначаємо інтервал часу.
                            TableInfoBag tableBag = new(table, equipType.GetTableSpan(settings, table));
                            TableContractTimeInfo contractTime = equipType
                                .GetTableContractTime(settings, new TableInfoBag(table, tableBag.UsedSpan));

                            // Unlike CheckPoint, the raw PeriodStart and PeriodEnd go straight
                            // into GetArchiveTimeStampInterval, without passing through
                            // ReportPeriodData.
                            ArchiveTimeStampInterval interval = ReportViewHelper
                                .GetArchiveTimeStampInterval(contractTime, param.PeriodStart, param.PeriodEnd);

                            // Якщо нема інтервала.
                            if (interval == null)
                                result = new ContentResult
                                {
                                    StatusCode = Error,
                                    Content = "Неверный интервал."
                                };
                            else
                            {
                                // The class always comes from the device type's TableInfo as the
                                // Present archive. The requested ArchiveType only chose that
                                // TableInfo above.
                                DevExpress.Xpo.Metadata.XPClassInfo fullTableClassInfo =
                                    table.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);

                                if (!VspDataHelper.StorageTableExists(session.SessionSpData, fullTableClassInfo))
                                    result = new ContentResult
                                    {
                                        StatusCode = Error,
                                        Content = "В базе данных отсутствует таблица архива."
                                    };
                                else
                                {
                                    ArchiveTimeStamp startTime = interval.TimeStart;

                                    // The query start is widened by one step, as in CheckPoint,
                                    // when the table has an Additional integrator.
                                    if (table.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Additional))
                                    {
                                        ArchiveTimeStamp firstRecordTime = new ArchiveTimeStamp(tableBag.UsedSpan,
                                            ArchiveTimeStamp.MinTimeValue);

                                        firstRecordTime++;

                                        if (startTime >= firstRecordTime)
                                            startTime--;
                                    }

                                    // Rows are matched by device Id. Unlike CheckPoint, the upper
                                    // bound is exclusive, so a record stamped exactly at
                                    // interval.TimeEnd is not read.
                                    CriteriaOperator criteria =
                                        CriteriaOperator.And(
                                            new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equip.Id),
                                                BinaryOperatorType.Equal),
                                            new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(startTime.ToInt()),
                                                BinaryOperatorType.GreaterOrEqual),
                                            new BinaryOperator(DbBaseArchive.Fields.TimeStamp,
                                                new ConstantValue(interval.TimeEnd.ToInt()), BinaryOperatorType.Less));

                                    // Records come from the Present table class, hence the cast to
                                    // DbBaseArchivePresent.
                                    List<DbBaseArchivePresent> records =
                                        session.SessionSpData
                                            .GetObjects(fullTableClassInfo, criteria, null, 0, false, true)
                                            .Cast<DbBaseArchivePresent>().ToList();

                                    // As in CheckPoint: at least one record must lie at or after
                                    // the real interval start.
                                    if (records.Count == 0 ||
                                        !records.Any(delegate (DbBaseArchivePresent dbBaseArchive)
                                        {
                                            return dbBaseArchive.TimeStamp >= interval.TimeStart.ToInt();
                                        }))
                                        result = new ContentResult
                                        {
                                            StatusCode = Error,
                                            Content = "Нет данных за указанный период."
                                        };
                                }
                            }
                        }
                    }
                }
            }

            // Null means the device, its type, table, settings, interval, storage table and at
            // least one record in the period were all found.
            return result;
        }
        #endregion
    }
}

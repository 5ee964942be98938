/*
 * Checks a parameter-selection request before its action runs and stops at the first failure,
 * answering with a plain-text ContentResult under the Error status. The checks run in this order:
 * the argument type, the period order, both period years, the existence of the DbEquip with the
 * given Id, the storage table for current data, and finally that current rows exist for the
 * period. A session bag opened partway through serves the remaining database checks and is
 * disposed when the method returns.
 */
using DevExpress.Xpo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Equip;

namespace ObvaTo.Services.WebService.Filters.EquipSet
{
    /// <summary>
    /// Фильтр запросов по выборкам параметров.
    /// </summary>
    internal class EquipSetParamsAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            if (!(context.ActionArguments["param"] is EquipSetParams param))
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Неверный параметр param."
                };
                return;
            }

            // This runs before the year checks, so a start in 2070 with an end in 2001 reports the
            // order message rather than the range message.
            if (param.PeriodStart > param.PeriodEnd)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата начала периода позже даты его окончания."
                };
                return;
            }

            // Both bounds are inclusive: dates in 2000 and in 2065 pass, while 1999-12-31 and
            // 2066-01-01 fail.
            if (param.PeriodStart.Year < 2000 ||
                param.PeriodStart.Year > 2065)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата начала периода должна быть в промежутке между 2000 и 2065 годом."
                };
                return;
            }

            if (param.PeriodEnd.Year < 2000 ||
                param.PeriodEnd.Year > 2065)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Дата конца периода должна быть в промежутке между 2000 и 2065 годом."
                };
                return;
            }

            using VspDataSession<UnitOfWork, UnitOfWork> sessions = Client.CreateSessionBag(true);

            DbEquip equip =
                sessions.SessionSpDef.GetObjectByKey<DbEquip>(param.Id);

            // GetObjectByKey returns null when no DbEquip has this key, which ends the request
            // with a message naming the Id.
            if (equip == null)
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = $"Отсутствует прибор id = '{param.Id}'."
                };
                return;
            }

            var cl = VspDataHelper.CreateSpDataCurrentClass(sessions.SessionSpData.Dictionary);

            // The table is checked before loading, so LoadCurrentRows is not run against a missing
            // table.
            if (!VspDataHelper.StorageTableExists(sessions.SessionSpData, cl))
            {
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "В базе данных отсутствует таблица с данными наборов."
                };
                return;
            }

            DbTable_CurVal_ParamsBase[] rows =
                PollDataCurrentStatistic.LoadCurrentRows(
                    sessions.SessionSpData, equip, param.PollDataType, null, param.PeriodStart, param.PeriodEnd, true);

            // The rows serve only as an emptiness test here; nothing passes them on to the action.
            if (rows.Length == 0)
                context.Result = new ContentResult
                {
                    StatusCode = Error,
                    Content = "Нет данных за указанный период."
                };
        }
    }
}

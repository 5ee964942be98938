/*
 * Validates the system settings in three independent sections: polling, mailing and user view
 * access, each skipped when its part of SystemData is null. Every failed rule writes a message
 * into one JObject under the key of the field it concerns, so all problems are reported together,
 * and no check returns early. The email host and sender are required when email notification is
 * on, and the user and password only when authentication is used. An SMS part count above 250 is
 * rejected, so 250 passes and 251 fails. The object is sent with the ValidationError status only
 * if it holds a message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.Systems;

namespace ObvaTo.Services.WebService.Filters.System
{
    internal class SystemAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            JObject result = new JObject();
            JsonResult error = new JsonResult(result) { StatusCode = ValidationError };

            // Получение объекта
            object par = context.ActionArguments["systemData"];
            // A missing or differently typed systemData argument leaves result empty, so the
            // request passes.
            if (par is SystemData systemData)
            {
                // Системный опрос
                if (systemData.PollData != null)
                {
                    // Тип данных
                    if (systemData.PollData.Enabled)
                    {
                        // Each nested level passes to the next only when its PollDataTypeEnum flag
                        // is absent from opt, or its option is null or false. The message is
                        // therefore set only when no selectable data type is switched on, and a
                        // single true option, such as ArchiveDay, stops the chain.
                        var opt = PollDataTypeEnum.Any;
                        if (!opt.HasFlag(PollDataTypeEnum.SyncHourPeriodArhiv) || !systemData.PollData.ArchiveMonth.HasValue || !systemData.PollData.ArchiveMonth.Value)
                            if (!opt.HasFlag(PollDataTypeEnum.SyncDayPeriodArhiv) || !systemData.PollData.ArchiveDay.HasValue || !systemData.PollData.ArchiveDay.Value)
                                if (!opt.HasFlag(PollDataTypeEnum.HourPeriodArhiv) || !systemData.PollData.ArchiveHour.HasValue || !systemData.PollData.ArchiveHour.Value)
                                    if (!opt.HasFlag(PollDataTypeEnum.ParametersSettings) || !systemData.PollData.SetParams.HasValue || !systemData.PollData.SetParams.Value)
                                        if (!opt.HasFlag(PollDataTypeEnum.EquipEvents) || !systemData.PollData.EquipEvents.HasValue || !systemData.PollData.EquipEvents.Value)
                                            if (!opt.HasFlag(PollDataTypeEnum.EquipCustomizing) || !systemData.PollData.EquipCustomizing.HasValue || !systemData.PollData.EquipCustomizing.Value)
                                                if (!opt.HasFlag(PollDataTypeEnum.SizeSyncHourPeriodArhiv) || !systemData.PollData.SetDataColdWater.HasValue || !systemData.PollData.SetDataColdWater.Value)
                                                    if (!opt.HasFlag(PollDataTypeEnum.ColdWaterData) || !systemData.PollData.ColdWater.HasValue || !systemData.PollData.ColdWater.Value)
                                                        if (!opt.HasFlag(PollDataTypeEnum.EquipDatabaseParams) || !systemData.PollData.EquipDatabaseParams.HasValue || !systemData.PollData.EquipDatabaseParams.Value)
                                                            if (!opt.HasFlag(PollDataTypeEnum.TimeSync) || !systemData.PollData.TimeSync.HasValue || !systemData.PollData.TimeSync.Value)
                                                                if (!opt.HasFlag(PollDataTypeEnum.JournalEvent) || !systemData.PollData.JournalEvent.HasValue || !systemData.PollData.JournalEvent.Value)
                                                                    result["pollDataType"] = "Необходимо выбрать хотя бы один тип данных.";
                    }

                    // The period checks run only under Control and do not depend on Enabled. Each
                    // failing period writes its own key, and every call reassigns err, so no
                    // message carries over to the next key. The boolean argument is true only for
                    // the cold-water data and time-sync periods.
                    if (systemData.PollData.Control)
                    {
                        string err;
                        if (!systemData.PollData.PeriodArchive.ValidateData(false, out err)) result["periodArchive"] = err;
                        if (!systemData.PollData.PeriodSetParams.ValidateData(false, out err)) result["periodSetParams"] = err;
                        if (!systemData.PollData.PeriodEquipEvents.ValidateData(false, out err)) result["periodEquipEvents"] = err;
                        if (!systemData.PollData.PeriodEquipCustomizing.ValidateData(false, out err)) result["periodEquipCustomizing"] = err;
                        if (!systemData.PollData.PeriodSetDataColdWater.ValidateData(true, out err)) result["periodSetDataColdWater"] = err;
                        if (!systemData.PollData.PeriodColdWater.ValidateData(false, out err)) result["periodColdWater"] = err;
                        if (!systemData.PollData.PeriodTimeSync.ValidateData(true, out err)) result["periodTimeSync"] = err;
                    }
                }

                // Уведомления
                if (systemData.MailingData != null)
                {
                    // Уведомление по Email
                    if (systemData.MailingData.NotificationEmailEnable)
                    {
                        // SMTP сервер
                        if (systemData.MailingData.Email.Host.IsNullOrWhiteSpace()) result["emailHost"] = "SMTP-сервер не может быть пустым.";

                        // Email отправителя
                        if (systemData.MailingData.Email.SenderEmail.IsNullOrWhiteSpace()) result["senderEmail"] = "Необходимо задать Email отправителя.";

                        // Использовать авторизацию
                        if (systemData.MailingData.Email.UseAuthentication)
                        {
                            // Имя пользователя
                            if (systemData.MailingData.Email.User.IsNullOrWhiteSpace()) result["emailUser"] = "Необходимо задать имя пользователя.";

                            // Пароль
                            if (systemData.MailingData.Email.Password.IsNullOrWhiteSpace()) result["emailPassword"] = "Необходимо задать пароль.";
                        }
                    }

                    // Уведомление SMS
                    if (systemData.MailingData.NotificationSmsEnable)
                        if (systemData.MailingData.Sms.MessageSmsPartCount > 250) result["messageSmsPartCount"] = "Превышено максимальное количество частей в составном СМС.";
                }

                // Доступ пользователей
                if (systemData.ViewData != null)
                {
                    // Dates are checked only for the Periodic time type. TimeFrom is required and
                    // TimeTo may be left empty. Equal bounds pass, because only a start later than
                    // the end is rejected. The else-if keeps the shared viewTime key to a single
                    // message.
                    if (systemData.ViewData.TimeType == PollDataTimeTypeEnum.Periodic)
                    {
                        if (!systemData.ViewData.TimeFrom.HasValue)
                        {
                            result["viewTime"] = "Дата начала не может быть пустой.";
                        }
                        else if (systemData.ViewData.TimeTo.HasValue && systemData.ViewData.TimeFrom.Value > systemData.ViewData.TimeTo.Value)
                        {
                            result["viewTime"] = "Дата окончания не может быть меньше даты начала.";
                        }
                    }
                }
            }

            // Проверка
            if (result.HasValues)
            {
                // Setting the result stops the action from running; with no messages, the request
                // goes on unchanged.
                context.Result = error;
            }
        }
    }
}

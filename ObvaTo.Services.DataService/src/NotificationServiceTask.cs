/*
 * Runs a loop every minute (every 4 s when VspGlobal.IsDebug) that works only on the node set as
 * the common tasks node. It takes unprocessed system messages, emails each eligible user the ones
 * their notification settings let through, and marks the messages done. Each pass uses its own
 * database connection and unit of work and commits only at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Уведомления пользователей: новые системные сообщения (NotificationDone = false) рассылаются по почте
    /// пользователям, чьи настройки уведомлений (DbUserNotification) их допускают; затем сообщение помечается
    /// обработанным. Работает узел общих задач системы.
    /// </summary>
    class NotificationServiceTask
    {
        VspThread Worker { get; set; }

        readonly VspLockerSlim Locker = new VspLockerSlim($"{nameof(NotificationServiceTask)}", LockRecursionPolicy.SupportsRecursion);

        internal NotificationServiceTask()
        {
            Worker = new VspThread();
            Worker.ThreadName = $"{nameof(NotificationServiceTask)}";
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += new VspThread.VspThreadWorkHandler(Worker_Work);
        }

        internal void Start(CancellationToken cancellationToken)
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Run(null, cancellationToken);
            }
        }

        internal void Stop()
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Abort();
            }
        }

        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            int sleep = VspGlobal.IsDebug ? 4000 : 60 * 1000;
            while (!e.Cancel)
            {
                try
                {
                    // With no system properties loaded the comparison is false, and nothing is
                    // sent.
                    if (Program.ServiceCore.SystemCommonProperties?.CommonTasksSystemNode == Program.ServiceCore.SystemNode.Id)
                        SendNotifications(e.CancellationToken);
                }
                catch (Exception ex)
                {
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, $"Ошибка в задаче \"{Worker.ThreadName}\".", ex, true);
                }
                finally
                {
                    if (!e.Cancel)
                        e.Thread.Sleep(sleep);
                }
            }
        }

        void SendNotifications(CancellationToken cancellationToken)
        {
            using var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists));
            using var uow = database.CreateUnitOfWork();
            // A pass takes at most 1000 messages, lowest Id first; the rest wait for later passes.
            var messages = uow.Query<DbSystemMessage>().Where(c => !c.NotificationDone).OrderBy(c => c.Id).Take(1000).ToArray();
            if (messages.Length == 0)
                return;
            var mailingProperties = SystemPropertiesMailing.FromDb(uow);
            // With email notifications switched off, the messages are still marked done below, so
            // they are never mailed later.
            if (mailingProperties.NotificationEmailEnable)
            {
                var accessObjectsData = AccessObjectsData.FromDb(uow, null);
                var objectData = SystemMessageObjectData.FromDb(messages.Cast<ISystemMessageObject>(), uow);
                var now = DateTime.Now.TimeOfDay;
                foreach (var dbUserNotification in uow.Query<DbUserNotification>().ToArray())
                {
                    // The recipients are the setting's single user, else the members of its group
                    // that have a user, else nobody.
                    var users = dbUserNotification.UserId != null ? new[] { dbUserNotification.UserId }
                        : dbUserNotification.UserGroupId?.UserGroupItems.Select(c => c.UserId).Where(c => c != null).ToArray() ?? new DbUser[0];
                    foreach (var user in users.Where(c => c.Email.IsCorrectEmail()))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // The notification is built with this user's own access objects, so
                        // AllowEvent below filters the messages with that user's access settings.
                        var notification = NotificationDef.FromDb(dbUserNotification, accessObjectsData, new AccessObjects(AccessObjectsSettings.FromDb(user), accessObjectsData));
                        var settings = UserPropertiesNotifications.FromDb(uow, user)[notification.Priority];
                        // The user's settings for the notification's priority must allow email,
                        // and their allowed range must contain the current time of day.
                        if (!settings.AllowSendEmail || !settings.AllowSendRange.ContainsEx(now))
                            continue;
                        // Each user gets one email per notification setting. The setting's name is
                        // the subject, and each message let through becomes a line starting with
                        // its local receive time as dd.MM.yyyy HH:mm:ss.
                        var texts = messages.Where(c => notification.AllowEvent(c)).Select(c => $"{c.TimeReceivedUtc.ToLocalTime():dd.MM.yyyy HH:mm:ss} {c.GetMessageText(objectData)}").ToArray();
                        if (texts.Length > 0)
                            EmailHelper.SendEmail(mailingProperties.Email, user.Email, dbUserNotification.Name, string.Join("\r\n", texts), false, cancellationToken);
                    }
                }
            }
            // An exception anywhere above, cancellation included, leaves every message of the pass
            // unmarked and uncommitted, so all of them are taken up again on the next pass.
            foreach (var message in messages)
                message.NotificationDone = true;
            uow.CommitChanges();
        }
    }
}

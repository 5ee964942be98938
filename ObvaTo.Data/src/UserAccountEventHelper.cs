/*
 * Records account events for a user and answers policy questions from that event history.
 * CreateEvent builds each record in the caller's session, with the context and an optional payload
 * serialized to compact JSON in Details. The check methods query that same table for the user,
 * newest first, and cut the result to a caller-given limit. Password history is rebuilt by
 * deserializing Details as an old/new string pair. LogUserPropEvents writes that pair when a
 * password changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public sealed class UserAccountEventHelper
    {
        /// <summary>
        /// The event is created inside the given session and is stored only when that session
        /// commits. Timestamp is taken in UTC, and every check below subtracts it from
        /// DateTime.UtcNow.
        /// </summary>
        public static DbUserAccountEvent CreateEvent(Session session, DbUser user, UserAccountEventCodeEnum eventCode,
            UserAccountEventStatusCodeEnum statusCode, UserAccountEventDetails<object> details) =>
            new DbUserAccountEvent(session)
            {
                UserId = user,
                EventCode = (int)eventCode,
                StatusCode = (int)statusCode,
                Timestamp = DateTime.UtcNow,
                Details = JsonConvert.SerializeObject(details, new JsonSerializerSettings
                {
                    Formatting = Formatting.None,
                })
            };

        /// <summary>
        /// Stores only the context, so the serialized EventData is null. The history scans skip
        /// such records.
        /// </summary>
        public static DbUserAccountEvent CreateEvent(Session session, DbUser user, UserAccountEventCodeEnum eventCode,
            UserAccountEventStatusCodeEnum statusCode, UserAccountEventContext context) =>
            CreateEvent(session, user, eventCode, statusCode, new UserAccountEventDetails<object>(context, null));

        public static DbUserAccountEvent CreateEvent(Session session, DbUser user, UserAccountEventCodeEnum eventCode,
            UserAccountEventStatusCodeEnum statusCode, UserAccountEventContext context, object eventData) =>
            CreateEvent(session, user, eventCode, statusCode, new UserAccountEventDetails<object>(context, eventData));

        /// <summary>
        /// Reads the newest `limit` events with code 10 or 55 and tests their StatusCode. If fewer
        /// than `limit` such events exist, the result is true. A limit of 0 always gives false,
        /// because Take(0) is empty and 0 &lt; 0 fails.
        /// </summary>
        public static bool FailedLoginAttemptsCheck(Session session, DbUser user, uint limit) //Возвращает false только в том случае, если текущая попытка не успешная и была достигнута недопустимая частота вводов
        {
            // This is a precondition: callers must filter out disabled users first.
            if (!user.Enabled)
                throw new ArgumentException($"Нельзя вызывать метод {nameof(FailedLoginAttemptsCheck)} для отключенных пользователей!");

            int[] opCodes = { 10, 55 }; //CheckAuthenticate = 10, CheckUserPassword = 55

            var statuses = session.Query<DbUserAccountEvent>()
                .Where(i => i.UserId == user && opCodes.Contains(i.EventCode))
                .OrderByDescending(i => i.Timestamp)
                .Select(i => i.StatusCode)
                .Take((int)limit).ToArray();

            // Example with limit 3: two events found gives true from the count alone. Three events
            // with statuses 1, 2, 3 give false. Any status equal to 55 or 10 among them gives
            // true.
            return statuses.Length < limit || statuses.Any(i => i == 55) || statuses.Any(i => i == 10);
        }

        /// <summary>
        /// Returns false when the password appears as the old or new value in any of the newest
        /// `limit` code-60 events. With limit 0, nothing is scanned and the result is true.
        /// </summary>
        public static bool UniquePasswordCheck(Session session, DbUser user, string password, uint limit)
        {
            // This comes before the blank check, so a blank password equal to the current one
            // still passes.
            if (user.Password == password)
                return true; //Текущий пароль уникальный, по определению

            const int opCode = 60; //userManager.SetPassword(9) /в режиме сохранения пользователя список задач/, userManager.SetPassword(37) /в режиме запуска программы/

            if (string.IsNullOrWhiteSpace(password))
                return false;

            var result = session.Query<DbUserAccountEvent>()
                .Where(i => i.UserId == user && i.EventCode == opCode)
                .OrderByDescending(i => i.Timestamp)
                .Take((int)limit).ToArray();

            foreach (var userAccountEvent in result)
            {
                // Records without a payload cannot hold a password pair, so they do not count
                // against uniqueness.
                if (string.IsNullOrWhiteSpace(userAccountEvent.Details)) continue;

                var userAccountEventDetails = JsonConvert.DeserializeObject<UserAccountEventDetails<OldNewState<string>>>(userAccountEvent.Details);
                if (userAccountEventDetails == null || userAccountEventDetails.EventData == null) continue;
                if (userAccountEventDetails.EventData.OldValue == password || userAccountEventDetails.EventData.NewValue == password)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the current password plus both sides of each of the newest `limit` code-60
        /// events. The HashSet removes duplicates, so the array order is not fixed. A null value
        /// taken from a pair is kept as an entry.
        /// </summary>
        public static string[] GetUserPasswords(Session session, DbUser user, uint limit)
        {
            const int opCode = 60; //userManager.SetPassword(9) /в режиме сохранения пользователя список задач/, userManager.SetPassword(37) /в режиме запуска программы/

            var passwords = new HashSet<string>();
            passwords.Add(user.Password);

            var result = session.Query<DbUserAccountEvent>()
                .Where(i => i.UserId == user && i.EventCode == opCode)
                .OrderByDescending(i => i.Timestamp)
                .Take((int)limit).ToArray();

            foreach (var userAccountEvent in result)
            {
                if (string.IsNullOrWhiteSpace(userAccountEvent.Details)) continue;

                var userAccountEventDetails = JsonConvert.DeserializeObject<UserAccountEventDetails<OldNewState<string>>>(userAccountEvent.Details);
                if (userAccountEventDetails == null || userAccountEventDetails.EventData == null) continue;
                passwords.Add(userAccountEventDetails.EventData.OldValue);
                passwords.Add(userAccountEventDetails.EventData.NewValue);
            }

            return passwords.ToArray();
        }

        /// <summary>
        /// Returns true while fewer than `limit` days have passed since the last code-60 event. If
        /// there is none, it falls back to the user's earliest code-10 event. Example: limit 90 and
        /// a last change 30 days ago gives 30 &lt;= 90, so true. Fractional days count, so 90.5
        /// days gives false.
        /// </summary>
        public static bool TimeToChangePasswordCheck(Session session, DbUser user, uint limit, bool force)
        {
            var lastPasswordChangeEvent = session.Query<DbUserAccountEvent>()
                .OrderByDescending(i => i.Timestamp)
                .FirstOrDefault(i => i.UserId == user && (i.EventCode == 60));

            if (lastPasswordChangeEvent == null)
            {
                //Если лимит времени на смену пароля не вышел с того момента, когда пользователь был зарегистрирован
                //и последний раз менял пароль, то смена пароля не принудительная
                //При такой реализации проверки достигается специфичная цель: после ручного обновления БД у всех пользователей
                //не потребуеться вручную менять пароль.
                //После обновлений для старого ПО, также не потребуеться сделать ожидания смены пароля. Но тогда могут быть ошибки при повторном обновлении,
                //когда в бд уже будет БД пользователя для СП5
                lastPasswordChangeEvent = session.Query<DbUserAccountEvent>()
                    .OrderBy(i => i.Timestamp)
                    .FirstOrDefault(i => i.UserId == user && i.EventCode == 10);

                // The fallback is used only when that first code-10 event also has status 10.
                // Otherwise the answer depends on force alone: forced means false, not forced
                // means true.
                if (lastPasswordChangeEvent == null || lastPasswordChangeEvent.StatusCode != 10)
                {
                    return !force;
                }
            }

            return (DateTime.UtcNow - lastPasswordChangeEvent.Timestamp).TotalDays <= limit;
        }

        /// <summary>
        /// Compares a snapshot taken earlier with the user's current values and adds one event per
        /// changed field to the session. Nothing is saved here.
        /// </summary>
        public static void LogUserPropEvents(Session session, DbUser dbUser, UserStateSnapshot snapshot, UserAccountEventContext userAccountEventContext)
        {
            // A user not yet saved has no prior state to compare, so no change events are logged.
            if (session.IsNewObject(dbUser))
                return;

            if (snapshot.Name != dbUser.Name)
                CreateEvent(session, dbUser, UserAccountEventCodeEnum.AccountPropertyChanged, UserAccountEventStatusCodeEnum.NameChanged,
                    userAccountEventContext, new OldNewState<string>(snapshot.Name, dbUser.Name));

            // This old/new string pair has the shape that UniquePasswordCheck and GetUserPasswords
            // deserialize.
            if (snapshot.Password != dbUser.Password)
                CreateEvent(session, dbUser, UserAccountEventCodeEnum.PasswordChanged, UserAccountEventStatusCodeEnum.PasswordChanged,
                    userAccountEventContext, new OldNewState<string>(snapshot.Password, dbUser.Password));

            if (snapshot.Domain != dbUser.Domain)
                CreateEvent(session, dbUser, UserAccountEventCodeEnum.AccountPropertyChanged, UserAccountEventStatusCodeEnum.DomainChanged,
                    userAccountEventContext, new OldNewState<string>(snapshot.Domain, dbUser.Domain));

            if (snapshot.Email != dbUser.Email)
                CreateEvent(session, dbUser, UserAccountEventCodeEnum.AccountPropertyChanged, UserAccountEventStatusCodeEnum.EmailChanged,
                    userAccountEventContext, new OldNewState<string>(snapshot.Email, dbUser.Email));

            if (snapshot.PhoneNumber != dbUser.PhoneNumber)
                CreateEvent(session, dbUser, UserAccountEventCodeEnum.AccountPropertyChanged, UserAccountEventStatusCodeEnum.PhoneChanged,
                    userAccountEventContext, new OldNewState<string>(snapshot.PhoneNumber, dbUser.PhoneNumber));
        }
        
        /// <summary>
        /// Both exit paths leave result as TimeSpan.Zero. True is returned only for a disabled user
        /// who has at least one UserLock event. The query runs in the user's own session.
        /// </summary>
        public static bool TryGetTimePassedFromLastUserLock(DbUser user, out TimeSpan result)
        {
            result = TimeSpan.Zero;
            if (user.Enabled) return false;
            var lastEvent = user.Session.Query<DbUserAccountEvent>()
                .OrderByDescending(e => e.Timestamp)
                .FirstOrDefault(e => e.UserId == user && e.EventCode == (int) UserAccountEventCodeEnum.UserLock);
            if (lastEvent == null) return false;

            result = DateTime.UtcNow - lastEvent.Timestamp;
            return true;
        }
    }
}

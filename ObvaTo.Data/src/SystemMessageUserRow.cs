/*
 * Flattens a user's copy of a system message, a DbSystemMessageUser, into a row. The list overload
 * loads a shared SystemMessageObjectData once for all the referenced messages, using the first
 * item's session. It then passes that data to the single-item overload, which converts the message
 * through SystemMessageRow.FromDb.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageUserRow
    {
        public int Id { get; set; }
        public bool IsConfirm { get; set; }
        public NotificationPriorityEnum Priority { get; set; }
        public SystemMessageRow SystemMessage { get; set; }

        public static SystemMessageUserRow FromDb(DbSystemMessageUser dbSystemMessageUser, SystemMessageObjectData data) 
        {
            return new SystemMessageUserRow
            {
                Id = dbSystemMessageUser.Id,
                IsConfirm = dbSystemMessageUser.IsConfirm,
                Priority = (NotificationPriorityEnum)dbSystemMessageUser.Priority,
                SystemMessage = SystemMessageRow.FromDb(dbSystemMessageUser.SystemMessageId, data)
            };
        }
        public static List<SystemMessageUserRow> FromDb(IEnumerable<DbSystemMessageUser> dbSystemMessageUsers) 
        {
            // Loading the object data once for the whole batch avoids a lookup per row. With empty
            // input, the session passed is null.
            var data = SystemMessageObjectData.FromDb(
                dbSystemMessageUsers.Select(it => it.SystemMessageId),
                dbSystemMessageUsers.FirstOrDefault()?.Session);
            return dbSystemMessageUsers.Select(it => FromDb(it, data)).ToList();
        }
    }
}

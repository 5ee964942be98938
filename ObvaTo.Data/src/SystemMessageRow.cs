/*
 * Flattens a DbSystemMessage into a display row of plain fields, a local receive time and text
 * columns produced by SystemMessageHelper. The list overload first loads all objects referenced by
 * the messages through SystemMessageObjectData, using the session of the first message for the
 * whole batch. It then converts each message with that shared data, so the text helpers can
 * resolve names without a query per message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageRow : ISystemMessageObject, ISystemMessageCode
    {
        public int Id { get; set; }
        public SystemMessageObjectTypeEnum ObjectType { get; set; }
        public int ObjectId { get; set; }
        public SystemMessageTypeEnum Type { get; set; }
        public short Code { get; set; }
        public string EventGroup { get; set; }
        public short? ScopeSystemType { get; set; }
        public byte? ScopeChannelType { get; set; }
        public byte? ScopeChannelNumber { get; set; }
        public bool? ScopeChannelIsExclude { get; set; }
        public DateTime TimeRecive { get; set; }
        public DateTime? TimeEvent { get; set; }
        public string ObjectTypeText { get; set; }
        public string ObjectText { get; set; }
        public string Message { get; set; }
        public string Status { get; set; }
        public SystemMessageSourceTypeEnum Source { get; set; }
        public string SourceText { get; set; }

        /// <summary>
        /// data may lack the referenced object; the texts are whatever SystemMessageHelper produces
        /// from the data given.
        /// </summary>
        public static SystemMessageRow FromDb(DbSystemMessage dbSystemMessage, SystemMessageObjectData data)
        {
            var row = new SystemMessageRow
            {
                Id = dbSystemMessage.Id,
                ObjectType = (SystemMessageObjectTypeEnum)dbSystemMessage.ObjectType,
                ObjectId = dbSystemMessage.ObjectId,
                Type = (SystemMessageTypeEnum)dbSystemMessage.Type,
                Code = dbSystemMessage.Code,
                EventGroup = dbSystemMessage.EventGroup,
                ScopeSystemType = dbSystemMessage.ScopeSystemType,
                ScopeChannelType = dbSystemMessage.ScopeChannelType,
                ScopeChannelNumber = dbSystemMessage.ScopeChannelNumber,
                ScopeChannelIsExclude = dbSystemMessage.ScopeChannelIsExclude,
            };

            var utcTime = dbSystemMessage.TimeReceivedUtc;
            // The stored ticks are relabelled as UTC without shifting, so ToLocalTime converts
            // even a value read with Unspecified kind; e.g. 10:00 stored becomes 13:00 on a UTC+3
            // machine.
            utcTime = new DateTime(utcTime.Ticks, DateTimeKind.Utc);

            row.TimeRecive = utcTime.ToLocalTime();
            // Copied as stored, without the UTC-to-local conversion applied to TimeRecive.
            row.TimeEvent = dbSystemMessage.TimeEvent;
            row.ObjectTypeText = SystemMessageHelper.GetObjectTypeText(dbSystemMessage, data);
            row.ObjectText = SystemMessageHelper.GetObjectText(dbSystemMessage, data);
            row.Message = SystemMessageHelper.GetMessageText(dbSystemMessage, data);
            row.Status = SystemMessageHelper.GetStatusText(dbSystemMessage);
            // A null SourceType becomes enum value 0.
            row.Source = (SystemMessageSourceTypeEnum)dbSystemMessage.SourceType.GetValueOrDefault();
            row.SourceText = SystemMessageHelper.GetSourceText((SystemMessageSourceTypeEnum)dbSystemMessage.SourceType.GetValueOrDefault());
            return row;
        }

        public static List<SystemMessageRow> FromDb(IEnumerable<DbSystemMessage> dbSystemMessages)
        {
            // Empty input gives a null session, and SystemMessageObjectData.FromDb then returns
            // empty data.
            var data = SystemMessageObjectData.FromDb(dbSystemMessages, dbSystemMessages.FirstOrDefault()?.Session);

            // ToList builds all rows now, while the shared data is at hand.
            return dbSystemMessages.Select(it => FromDb(it, data)).ToList();
        }
    }
}

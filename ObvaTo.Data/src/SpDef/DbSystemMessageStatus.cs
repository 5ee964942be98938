/*
 * Keeps one status row per object and message key in the SystemMessageStatus table. The row has
 * the same object, type, code, event group, scope and source fields as DbSystemMessage, plus
 * receive time, event time and TimeEventLast. A single composite index makes the key unique, so
 * inserting a second row for an existing key fails and a repeated event must change the existing
 * row. RowVersion optimistic locking makes a concurrent save of the same row fail.
 */
using System;
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("SystemMessageStatus"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "RowVersion")]
    public class DbSystemMessageStatus : XPLiteObject, ISystemMessageObject, ISystemMessageCode {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        byte fObjectType;
        /// <summary>
        /// Unique over ObjectType, ObjectId, Type, EventGroup, Code and the four scope columns. Two
        /// rows that differ only in ScopeChannelNumber, such as 1 versus 2, are both allowed, but a
        /// row that repeats all nine values is rejected.
        /// </summary>
        [Indexed("ObjectId;Type;EventGroup;Code;ScopeSystemType;ScopeChannelType;ScopeChannelNumber;ScopeChannelIsExclude", Name = "iSystemMessageStatus1", Unique = true)]
        public byte ObjectType {
            get { return fObjectType; }
            set { SetPropertyValue<byte>("ObjectType", ref fObjectType, value); }
        }
        int fObjectId;
        public int ObjectId {
            get { return fObjectId; }
            set { SetPropertyValue<int>("ObjectId", ref fObjectId, value); }
        }
        byte fType;
        public byte Type {
            get { return fType; }
            set { SetPropertyValue<byte>("Type", ref fType, value); }
        }
        short fCode;
        public short Code {
            get { return fCode; }
            set { SetPropertyValue<short>("Code", ref fCode, value); }
        }
        string? fEventGroup;
        [Size(20)]
        public string? EventGroup {
            get { return fEventGroup; }
            set { SetPropertyValue<string>("EventGroup", ref fEventGroup, value); }
        }
        short? fScopeSystemType;
        public short? ScopeSystemType {
            get { return fScopeSystemType; }
            set { SetPropertyValue<short?>("ScopeSystemType", ref fScopeSystemType, value); }
        }
        byte? fScopeChannelType;
        public byte? ScopeChannelType {
            get { return fScopeChannelType; }
            set { SetPropertyValue<byte?>("ScopeChannelType", ref fScopeChannelType, value); }
        }
        byte? fScopeChannelNumber;
        public byte? ScopeChannelNumber {
            get { return fScopeChannelNumber; }
            set { SetPropertyValue<byte?>("ScopeChannelNumber", ref fScopeChannelNumber, value); }
        }
        bool? fScopeChannelIsExclude;
        public bool? ScopeChannelIsExclude {
            get { return fScopeChannelIsExclude; }
            set { SetPropertyValue<bool?>("ScopeChannelIsExclude", ref fScopeChannelIsExclude, value); }
        }
        DateTime fTimeReceivedUtc;
        public DateTime TimeReceivedUtc {
            get { return fTimeReceivedUtc; }
            set { SetPropertyValue<DateTime>("TimeReceivedUtc", ref fTimeReceivedUtc, value); }
        }
        DateTime? fTimeEvent;
        public DateTime? TimeEvent {
            get { return fTimeEvent; }
            set { SetPropertyValue<DateTime?>("TimeEvent", ref fTimeEvent, value); }
        }
        /// <summary>
        /// DbSystemMessage has no counterpart for this column, and this class stores it as given
        /// without deriving it from TimeEvent.
        /// </summary>
        DateTime? fTimeEventLast;
        public DateTime? TimeEventLast {
            get { return fTimeEventLast; }
            set { SetPropertyValue<DateTime?>("TimeEventLast", ref fTimeEventLast, value); }
        }
        short? fSourceType;
        public short? SourceType {
            get { return fSourceType; }
            set { SetPropertyValue<short?>("SourceType", ref fSourceType, value); }
        }
        SystemMessageObjectTypeEnum ISystemMessageObject.ObjectType { get { return (SystemMessageObjectTypeEnum)ObjectType; } }
        /// <summary>
        /// Same narrowing cast as in DbSystemMessage: only enum values 0 to 255 fit the byte
        /// column.
        /// </summary>
        SystemMessageTypeEnum ISystemMessageCode.Type { get { return (SystemMessageTypeEnum)Type; } set { Type = (byte)value; } }
        public DbSystemMessageStatus(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}

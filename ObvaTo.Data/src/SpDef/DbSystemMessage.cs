/*
 * Records one received system message in the SystemMessage table. A message holds the object it
 * concerns (ObjectType and ObjectId), its UTC receive time, an optional event time, type, event
 * group, code, status, an optional error, nullable scope fields and a source type, and a
 * NotificationDone flag. Per-user links come through SystemMessageUsers. Indexes serve lookup by
 * object, by receive time, and by notification state in time order. The explicit
 * ISystemMessageObject and ISystemMessageCode members present the byte columns as enums.
 */
using System;
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("SystemMessage"), CustomAttribute("NotNull", "TimeReceived,TimeReceivedUtc,Type,Status")]
    public class DbSystemMessage : XPLiteObject, ISystemMessageObject, ISystemMessageCode {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        byte fObjectType;
        /// <summary>
        /// Non-unique composite index on ObjectType and ObjectId, so all messages for one object
        /// can be found together; an object may have any number of messages.
        /// </summary>
        [Indexed("ObjectId", Name = "iSystemMessage3")]
        public byte ObjectType {
            get { return fObjectType; }
            set { SetPropertyValue<byte>("ObjectType", ref fObjectType, value); }
        }
        int fObjectId;
        public int ObjectId {
            get { return fObjectId; }
            set { SetPropertyValue<int>("ObjectId", ref fObjectId, value); }
        }
        /// <summary>
        /// The backing field fTimeReceivedUtc is declared at the end of the class. XPO maps this
        /// public property, so the field's position does not affect the mapping.
        /// </summary>
        [Indexed(Name = "iSystemMessage1")]
        public DateTime TimeReceivedUtc {
            get { return fTimeReceivedUtc; }
            set { SetPropertyValue<DateTime>("TimeReceivedUtc", ref fTimeReceivedUtc, value); }
        }
        DateTime? fTimeEvent;
        public DateTime? TimeEvent {
            get { return fTimeEvent; }
            set { SetPropertyValue<DateTime?>("TimeEvent", ref fTimeEvent, value); }
        }
        byte fType;
        public byte Type {
            get { return fType; }
            set { SetPropertyValue<byte>("Type", ref fType, value); }
        }
        string? fEventGroup;
        [Size(20)]
        public string? EventGroup {
            get { return fEventGroup; }
            set { SetPropertyValue<string>("EventGroup", ref fEventGroup, value); }
        }
        short fCode;
        public short Code {
            get { return fCode; }
            set { SetPropertyValue<short>("Code", ref fCode, value); }
        }
        byte fStatus;
        public byte Status {
            get { return fStatus; }
            set { SetPropertyValue<byte>("Status", ref fStatus, value); }
        }
        int? fError;
        public int? Error {
            get { return fError; }
            set { SetPropertyValue<int?>("Error", ref fError, value); }
        }
        bool fNotificationDone;
        /// <summary>
        /// Index on NotificationDone followed by TimeReceivedUtc, so a query can select messages
        /// with a given flag value and read them in receive order.
        /// </summary>
        [Indexed("TimeReceivedUtc", Name = "iSystemMessage2")]
        public bool NotificationDone {
            get { return fNotificationDone; }
            set { SetPropertyValue<bool>("NotificationDone", ref fNotificationDone, value); }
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
        /// <summary>
        /// The scope values are nullable, so a message can carry none, some or all of them;
        /// DbSystemMessageStatus has the same four columns.
        /// </summary>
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
        short? fSourceType;
        public short? SourceType {
            get { return fSourceType; }
            set { SetPropertyValue<short?>("SourceType", ref fSourceType, value); }
        }
        [Association("DbSystemMessageUserReferencesDbSystemMessage")]
        public XPCollection<DbSystemMessageUser>? SystemMessageUsers { get { return GetCollection<DbSystemMessageUser>("SystemMessageUsers"); } }
        SystemMessageObjectTypeEnum ISystemMessageObject.ObjectType { get { return (SystemMessageObjectTypeEnum)ObjectType; } }
        /// <summary>
        /// The setter narrows the enum to byte with an explicit cast and writes through Type, so
        /// XPO tracks the change. Only values 0 to 255 round-trip; in an unchecked context, 300
        /// would be stored as 44.
        /// </summary>
        SystemMessageTypeEnum ISystemMessageCode.Type { get { return (SystemMessageTypeEnum)Type; } set { Type = (byte)value; } }
        public DbSystemMessage(Session session) : base(session) { }
        /// <summary>
        /// Lets a caller build the object against given XPO class metadata instead of the metadata
        /// derived from this type.
        /// </summary>
        public DbSystemMessage(Session session, DevExpress.Xpo.Metadata.XPClassInfo classInfo) : base(session, classInfo) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        DateTime fTimeReceivedUtc;
    }
}

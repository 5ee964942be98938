/*
 * Persistent XPO classes, each mapped to the table named in its Persistent attribute, whose
 * setters go through SetPropertyValue so the session tracks changes. Two classes record dated
 * intervals for a measure scheme, at most one per scheme and start time. The others describe
 * report file-name templates, sets of data sources and their items, per-user access entries, and
 * user account events. Every class except DbUserAccessObject uses a RowVersion column for
 * optimistic locking, and references between classes are XPO associations.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Persistent("MeasureSchemeCommercialApprovalAbsenceRecord")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "MeasureSchemeId")]
    public class DbMeasureSchemeCommercialApprovalAbsenceRecord : XPLiteObject, ISimpleTimeInterval, IJournalDbItemTypeProvider
    {
        /// <summary>
        /// PeriodStart is a non-nullable DateTime, so an unset record holds DateTime.MinValue,
        /// while PeriodEnd and both UTC times may be null.
        /// </summary>
        private int fId;
        private DbMeasureScheme fMeasureSchemeId;
        private DateTime fPeriodStart;
        private DateTime? fPeriodEnd;
        private DateTime? fTimeCreateUtc;
        private DateTime? fTimeLastEditUtc;
        private DbUser fUserIdLastEdit;

        /// <summary>
        /// XPO creates and loads instances through this constructor, passing the Session that owns
        /// the object.
        /// </summary>
        public DbMeasureSchemeCommercialApprovalAbsenceRecord(Session session) : base(session)
        {
        }

        /// <summary>
        /// Only calls the base. XPO runs AfterConstruction for new objects, not for ones loaded
        /// from the database, so defaults set here would affect only new records.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Key(true) makes Id a key that is generated on insert.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// The unique index combines MeasureSchemeId with PeriodStart, so a scheme can hold at most
        /// one record for a given start time.
        /// </summary>
        [Indexed("PeriodStart", Name = "iMeasureSchemeCommercialApprovalAbsenceRecord1", Unique = true)]
        [Association("DbMeasureSchemeCommercialApprovalAbsenceRecordReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }

        public DateTime PeriodStart
        {
            get { return fPeriodStart; }
            set { SetPropertyValue("PeriodStart", ref fPeriodStart, value); }
        }

        public DateTime? PeriodEnd
        {
            get { return fPeriodEnd; }
            set { SetPropertyValue("PeriodEnd", ref fPeriodEnd, value); }
        }

        /// <summary>
        /// This class never fills the UTC times or UserIdLastEdit itself, so the code that saves
        /// the record must set them.
        /// </summary>
        public DateTime? TimeCreateUtc
        {
            get { return fTimeCreateUtc; }
            set { SetPropertyValue("TimeCreateUtc", ref fTimeCreateUtc, value); }
        }

        public DateTime? TimeLastEditUtc
        {
            get { return fTimeLastEditUtc; }
            set { SetPropertyValue("TimeLastEditUtc", ref fTimeLastEditUtc, value); }
        }

        [Association("DbMeasureSchemeCommercialApprovalAbsenceRecordReferencesDbUser")]
        public DbUser UserIdLastEdit
        {
            get { return fUserIdLastEdit; }
            set { SetPropertyValue("UserIdLastEdit", ref fUserIdLastEdit, value); }
        }
    }

    [Persistent("MeasureSchemeOnOffRecord")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "MeasureSchemeId, OnOffType, OnOffKind")]
    public class DbMeasureSchemeOnOffRecord : XPLiteObject, ISimpleTimeInterval, IJournalDbItemTypeProvider
    {
        /// <summary>
        /// Same layout as the approval-absence record, plus OnOffType and OnOffKind. Both are
        /// listed as NotNull and default to 0 when not assigned.
        /// </summary>
        private int fId;
        private DbMeasureScheme fMeasureSchemeId;
        private DateTime fPeriodStart;
        private DateTime? fPeriodEnd;
        private int fOnOffType;
        private int fOnOffKind;
        private DateTime? fTimeCreateUtc;
        private DateTime? fTimeLastEditUtc;
        private DbUser fUserIdLastEdit;

        public DbMeasureSchemeOnOffRecord(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// Unique per scheme and PeriodStart, like the approval-absence records, but in a separate
        /// table, so the two kinds of record do not limit each other.
        /// </summary>
        [Indexed("PeriodStart", Name = "iMeasureSchemeOnOffRecord1", Unique = true)]
        [Association("DbMeasureSchemeOnOffRecordReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }

        public DateTime PeriodStart
        {
            get { return fPeriodStart; }
            set { SetPropertyValue("PeriodStart", ref fPeriodStart, value); }
        }

        public DateTime? PeriodEnd
        {
            get { return fPeriodEnd; }
            set { SetPropertyValue("PeriodEnd", ref fPeriodEnd, value); }
        }

        public int OnOffType
        {
            get { return fOnOffType; }
            set { SetPropertyValue("OnOffType", ref fOnOffType, value); }
        }

        public int OnOffKind
        {
            get { return fOnOffKind; }
            set { SetPropertyValue("OnOffKind", ref fOnOffKind, value); }
        }

        public DateTime? TimeCreateUtc
        {
            get { return fTimeCreateUtc; }
            set { SetPropertyValue("TimeCreateUtc", ref fTimeCreateUtc, value); }
        }

        public DateTime? TimeLastEditUtc
        {
            get { return fTimeLastEditUtc; }
            set { SetPropertyValue("TimeLastEditUtc", ref fTimeLastEditUtc, value); }
        }

        [Association("DbMeasureSchemeOnOffRecordReferencesDbUser")]
        public DbUser UserIdLastEdit
        {
            get { return fUserIdLastEdit; }
            set { SetPropertyValue("UserIdLastEdit", ref fUserIdLastEdit, value); }
        }
    }    
    /// <summary>
    /// Шаблон имени файла для формируемого отчета
    /// </summary>
    [Persistent("ReportFileNameTemplate")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name,Template")]
    public class DbReportFileNameTemplate : XPLiteObject
    {
        /// <summary>
        /// Name and Template are limited to 255 characters and listed as NotNull, while Code is
        /// nullable.
        /// </summary>
        private int fId;
        private int? fCode;
        private string fName;
        private int fReportType;
        private int fReportObjectType;
        private string fTemplate;

        public DbReportFileNameTemplate(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        public int? Code
        {
            get { return fCode; }
            set { SetPropertyValue("Code", ref fCode, value); }
        }

        [Size(255)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        public int ReportType
        {
            get { return fReportType; }
            set { SetPropertyValue("ReportType", ref fReportType, value); }
        }

        public int ReportObjectType
        {
            get { return fReportObjectType; }
            set { SetPropertyValue("ReportObjectType", ref fReportObjectType, value); }
        }

        [Size(255)]
        public string Template
        {
            get { return fTemplate; }
            set { SetPropertyValue("Template", ref fTemplate, value); }
        }

        /// <summary>
        /// DbReportTask points to this class through two separate associations. ReportTasks and
        /// ReportTasks1 each list the tasks on one of those references, so the same task can appear
        /// in both.
        /// </summary>
        [Association("DbReportTaskReferencesDbReportFileNameTemplate")]
        public XPCollection<DbReportTask> ReportTasks
        {
            get { return GetCollection<DbReportTask>("ReportTasks"); }
        }

        [Association("DbReportTaskReferencesDbReportFileNameTemplate1")]
        public XPCollection<DbReportTask> ReportTasks1
        {
            get { return GetCollection<DbReportTask>("ReportTasks1"); }
        }
    }
    /// <summary>
    /// Набор источников данных для получения измерений
    /// </summary>
    [Persistent("SetDataSource")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name")]
    public class DbSetDataSource : XPLiteObject
    {
        /// <summary>
        /// Name is limited to 80 characters and is the only column listed as NotNull, and Purpose
        /// defaults to 0.
        /// </summary>
        private int fId;
        private string fName;
        private int fPurpose;

        public DbSetDataSource(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        public int Purpose
        {
            get { return fPurpose; }
            set { SetPropertyValue("Purpose", ref fPurpose, value); }
        }

        /// <summary>
        /// Filled from DbSetDataSourceItem.SetDataSourceId. XPO keeps both ends of the association
        /// in step, so adding an item here sets its reference, and setting the reference adds the
        /// item here.
        /// </summary>
        [Association("DbSetDataSourceItemReferencesDbSetDataSource")]
        public XPCollection<DbSetDataSourceItem> SetDataSourceItems
        {
            get { return GetCollection<DbSetDataSourceItem>("SetDataSourceItems"); }
        }
    }
    /// <summary>
    /// Элемент набора источников данных
    /// </summary>
    [Persistent("SetDataSourceItem")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "SetDataSourceId")]
    public class DbSetDataSourceItem : XPLiteObject
    {
        /// <summary>
        /// Only SetDataSourceId is listed as NotNull, so EquipId, EquipTypeParamId and MeasureUnit
        /// may stay null.
        /// </summary>
        private int fId;
        private DbSetDataSource fSetDataSourceId;
        private int fCommonParam;
        private int fType;
        private string fValue;
        private int? fMeasureUnit;
        private DbEquip fEquipId;
        private DbEquipTypeParam fEquipTypeParamId;

        public DbSetDataSourceItem(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// The index is not unique, so a set may hold any number of items.
        /// </summary>
        [Indexed(Name = "iSetDataSourceItem")]
        [Association("DbSetDataSourceItemReferencesDbSetDataSource")]
        public DbSetDataSource SetDataSourceId
        {
            get { return fSetDataSourceId; }
            set { SetPropertyValue("SetDataSourceId", ref fSetDataSourceId, value); }
        }

        public int CommonParam
        {
            get { return fCommonParam; }
            set { SetPropertyValue("CommonParam", ref fCommonParam, value); }
        }

        public int Type
        {
            get { return fType; }
            set { SetPropertyValue("Type", ref fType, value); }
        }

        /// <summary>
        /// Size(-1) maps Value to an unlimited-length text column instead of XPO's default string
        /// size.
        /// </summary>
        [Size(-1)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue("Value", ref fValue, value); }
        }

        public int? MeasureUnit
        {
            get { return fMeasureUnit; }
            set { SetPropertyValue("MeasureUnit", ref fMeasureUnit, value); }
        }

        [Association("DbSetDataSourceItemReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue("EquipId", ref fEquipId, value); }
        }

        [Association("DbSetDataSourceItemReferencesDbEquipTypeParam")]
        public DbEquipTypeParam EquipTypeParamId
        {
            get { return fEquipTypeParamId; }
            set { SetPropertyValue("EquipTypeParamId", ref fEquipTypeParamId, value); }
        }
    }

    [Obfuscation]
    [Persistent("UserAccessObject")]
    [Custom("NotNull", "UserId")]
    public class DbUserAccessObject : XPLiteObject
    {
        /// <summary>
        /// Unlike the other classes here, this one has no OptimisticLocking attribute. ObjectType
        /// is a byte, so it holds values from 0 to 255.
        /// </summary>
        private int fId;
        private DbUser fUserId;
        private byte fObjectType;
        private int fObjectId;

        public DbUserAccessObject(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// The unique index spans UserId, ObjectType and ObjectId, so a user has at most one entry
        /// for each object type and id.
        /// </summary>
        [Indexed("ObjectType;ObjectId", Name = "iUserAccessObject", Unique = true)]
        [Association("DbUserAccessObjectReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        public byte ObjectType
        {
            get { return fObjectType; }
            set { SetPropertyValue("ObjectType", ref fObjectType, value); }
        }

        public int ObjectId
        {
            get { return fObjectId; }
            set { SetPropertyValue("ObjectId", ref fObjectId, value); }
        }
    }
    /// <summary>
    /// Факт входа пользователя в систему или попытка входа.
    /// </summary>
    [Indices("UserId;EventCode")]
    [Persistent("UserAccountEvent")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,Timestamp,EventCode,StatusCode")]
    public class DbUserAccountEvent : XPLiteObject
    {
        /// <summary>
        /// The key is a long, unlike the int keys of the other classes here.
        /// </summary>
        private long fId;
        private DbUser fUserId;
        private DateTime fTimestamp;
        private int fEventCode;
        private int fStatusCode;
        private string fDetails;

        public DbUserAccountEvent(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(true)]
        public long Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// Neither this index nor the class-level one on UserId and EventCode is unique, so a user
        /// may have any number of events with the same code and time.
        /// </summary>
        [Indexed("Timestamp;EventCode", Name = "iUAV_UserIdTimestampEvent")]
        [Association("DbUserAccountEventReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        public DateTime Timestamp
        {
            get { return fTimestamp; }
            set { SetPropertyValue("Timestamp", ref fTimestamp, value); }
        }

        public int EventCode
        {
            get { return fEventCode; }
            set { SetPropertyValue("EventCode", ref fEventCode, value); }
        }

        public int StatusCode
        {
            get { return fStatusCode; }
            set { SetPropertyValue("StatusCode", ref fStatusCode, value); }
        }

        /// <summary>
        /// Details has no length limit and is the only column here that is not listed as NotNull.
        /// </summary>
        [Size(-1)]
        public string Details
        {
            get { return fDetails; }
            set { SetPropertyValue("Details", ref fDetails, value); }
        }
    }
}

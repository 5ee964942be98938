/*
 * Maps eight database tables onto DevExpress XPO persistent classes, each derived from
 * XPLiteObject, so that rows are loaded, changed and saved through an XPO Session. Every property
 * keeps its value in a private field and writes it through SetPropertyValue, which lets XPO track
 * changes until the session commits them. Equipment owns its assignments through the
 * EquipAssignReferencesEquip association. Each assignment exposes its field values and schemes as
 * collections that load on demand. Assignment fields point back to archive fields, common fields
 * and schemes, but reach their assignment only through an indexed integer column. Four classes
 * take a key the caller assigns, and four take a key XPO generates.
 */
using DevExpress.Xpo;
using System;

namespace ObvaTo.External.GallezaDispatcher
{
    /// <summary>
    /// The Persistent attribute binds the class to the ArchiveField table. Properties without their
    /// own Persistent name use the property name as the column name, so renaming such a property
    /// changes the column XPO expects.
    /// </summary>
    [Persistent("ArchiveField")]
    public class DbVdArchiveField : XPLiteObject
    {
        /// <summary>
        /// Key without an argument means XPO does not generate this value. The caller must set a
        /// unique Id before the object is saved, and a new object that is never given one keeps the
        /// default 0.
        /// </summary>
        int fId;
        [Key, Persistent("ID")]
        public int Id
        {
            get { return fId; }
            // The name passed to SetPropertyValue must equal the property name. XPO uses it to
            // raise the change notification and mark the object modified, and does so only when
            // the new value differs from the stored one.
            set { SetPropertyValue("Id", ref fId, value); }
        }
        string fName;
        /// <summary>
        /// Size(50) limits the mapped column to 50 characters when XPO creates or updates the
        /// schema.
        /// </summary>
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        int fEquipTypeId;
        [Persistent("IDEquipType")]
        public int EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue("EquipTypeId", ref fEquipTypeId, value); }
        }
        int fEquipTypeChannelId;
        [Persistent("IDEquipTypeChannel")]
        public int EquipTypeChannelId
        {
            get { return fEquipTypeChannelId; }
            set { SetPropertyValue("EquipTypeChannelId", ref fEquipTypeChannelId, value); }
        }
        int fArchiveType;
        public int ArchiveType
        {
            get { return fArchiveType; }
            set { SetPropertyValue("ArchiveType", ref fArchiveType, value); }
        }
        /// <summary>
        /// Despite its name, this field holds the referenced DbVdCommonField object. XPO stores
        /// that object's key in the IDCommonField column and resolves it back to an object when the
        /// row is read.
        /// </summary>
        DbVdCommonField fCommonFieldId;
        /// <summary>
        /// XPO pairs this reference with the collection that declares the same association name, so
        /// the string must stay identical on both sides.
        /// </summary>
        [Association("DbVdArchiveFieldReferencesCommonField"), Persistent("IDCommonField")]
        public DbVdCommonField CommonFieldId
        {
            get { return fCommonFieldId; }
            set { SetPropertyValue("CommonFieldId", ref fCommonFieldId, value); }
        }
        int fDataTypeId;
        [Persistent("IDDataType")]
        public int DataTypeId
        {
            get { return fDataTypeId; }
            set { SetPropertyValue("DataTypeId", ref fDataTypeId, value); }
        }
        int fDataSize;
        public int DataSize
        {
            get { return fDataSize; }
            set { SetPropertyValue("DataSize", ref fDataSize, value); }
        }
        int fCommonLevelId;
        [Persistent("IDCommonLevel")]
        public int CommonLevelId
        {
            get { return fCommonLevelId; }
            set { SetPropertyValue("CommonLevelId", ref fCommonLevelId, value); }
        }
        /// <summary>
        /// The int? type lets IDMeasureUnit hold NULL, unlike the plain int id columns above, which
        /// always carry a number. MeasureUnitCId below follows the same rule.
        /// </summary>
        int? fMeasureUnitId;
        [Persistent("IDMeasureUnit")]
        public int? MeasureUnitId
        {
            get { return fMeasureUnitId; }
            set { SetPropertyValue("MeasureUnitId", ref fMeasureUnitId, value); }
        }
        int? fMeasureUnitCId;
        [Persistent("IDMeasureUnitC")]
        public int? MeasureUnitCId
        {
            get { return fMeasureUnitCId; }
            set { SetPropertyValue("MeasureUnitCId", ref fMeasureUnitCId, value); }
        }
        int fDataFormatId;
        [Persistent("IDDataFormat")]
        public int DataFormatId
        {
            get { return fDataFormatId; }
            set { SetPropertyValue("DataFormatId", ref fDataFormatId, value); }
        }
        bool fUseMultiCommonField;
        public bool UseMultiCommonField
        {
            get { return fUseMultiCommonField; }
            set { SetPropertyValue("UseMultiCommonField", ref fUseMultiCommonField, value); }
        }
        int fShowType;
        public int ShowType
        {
            get { return fShowType; }
            set { SetPropertyValue("ShowType", ref fShowType, value); }
        }
        bool fDataFormatFirstBitIsLowBit;
        public bool DataFormatFirstBitIsLowBit
        {
            get { return fDataFormatFirstBitIsLowBit; }
            set { SetPropertyValue("DataFormatFirstBitIsLowBit", ref fDataFormatFirstBitIsLowBit, value); }
        }
        int fViewIndex;
        public int ViewIndex
        {
            get { return fViewIndex; }
            set { SetPropertyValue("ViewIndex", ref fViewIndex, value); }
        }
        /// <summary>
        /// This is the collection side of the association set on
        /// DbVdEquipAssignField.ArchiveFieldId. GetCollection builds the list on first access from
        /// the rows whose IDArchiveField matches this key, and its string argument must equal the
        /// property name.
        /// </summary>
        [Association("DbVdEquipAssignFieldReferencesArchiveField")]
        public XPCollection<DbVdEquipAssignField> DbVdEquipAssignFields { get { return GetCollection<DbVdEquipAssignField>("DbVdEquipAssignFields"); } }

        /// <summary>
        /// XPO calls this constructor with the owning Session when it loads rows. Code that creates
        /// a new row must pass the session it will later commit through.
        /// </summary>
        public DbVdArchiveField(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for objects created in code, not for objects loaded
        /// from the database. Defaults for new rows therefore belong here, after the base call. As
        /// written, it adds nothing to the base behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    /// <summary>
    /// This link table joins an archive field to a common field. It holds both ends as plain
    /// integers rather than XPO references, so neither object is loaded with the row and no
    /// association keeps them in step.
    /// </summary>
    [Persistent("ArchiveFieldCommonField")]
    public class DbVdArchiveFieldCommonField : XPLiteObject
    {
        /// <summary>
        /// The key is assigned by the caller, as in DbVdArchiveField, and must be set before the
        /// first save.
        /// </summary>
        int fId;
        [Key, Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        int fArchiveFieldId;
        [Persistent("IDArchiveField")]
        public int ArchiveFieldId
        {
            get { return fArchiveFieldId; }
            set { SetPropertyValue("ArchiveFieldId", ref fArchiveFieldId, value); }
        }
        int fCommonFieldId;
        [Persistent("IDCommonField")]
        public int CommonFieldId
        {
            get { return fCommonFieldId; }
            set { SetPropertyValue("CommonFieldId", ref fCommonFieldId, value); }
        }
        string fSettings;
        /// <summary>
        /// Size(-1) maps Settings to a text column of unlimited length, so no length cap applies to
        /// it.
        /// </summary>
        [Size(-1)]
        public string Settings
        {
            get { return fSettings; }
            set { SetPropertyValue("Settings", ref fSettings, value); }
        }

        /// <summary>
        /// This is the session constructor XPO needs in order to materialize rows of this table.
        /// </summary>
        public DbVdArchiveFieldCommonField(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// The override only calls the base, so new link rows start with zero ids and null
        /// Settings.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    [Persistent("CurrentParameter")]
    public class DbVdCurrentParameter : XPLiteObject
    {
        /// <summary>
        /// The key is assigned by the caller. Two new parameters left at the default Id of 0 would
        /// collide on save.
        /// </summary>
        int fId;
        [Key, Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        int fSPParamId;
        [Persistent("IDSPParam")]
        public int SPParamId
        {
            get { return fSPParamId; }
            set { SetPropertyValue("SPParamId", ref fSPParamId, value); }
        }
        int fShowType;
        public int ShowType
        {
            get { return fShowType; }
            set { SetPropertyValue("ShowType", ref fShowType, value); }
        }
        int fFormat;
        public int Format
        {
            get { return fFormat; }
            set { SetPropertyValue("Format", ref fFormat, value); }
        }
        string fName;
        [Size(-1)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        bool fDataFormatFirstBitIsLowBit;
        public bool DataFormatFirstBitIsLowBit
        {
            get { return fDataFormatFirstBitIsLowBit; }
            set { SetPropertyValue("DataFormatFirstBitIsLowBit", ref fDataFormatFirstBitIsLowBit, value); }
        }
        int fEquipTypeId;
        [Persistent("IDEquipType")]
        public int EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue("EquipTypeId", ref fEquipTypeId, value); }
        }
        /// <summary>
        /// DbVdArchiveField references a DbVdCommonField object, but this class keeps IDCommonField
        /// as a nullable integer. A parameter can therefore have no common field at all, and the id
        /// is never resolved to an object.
        /// </summary>
        int? fCommonFieldId;
        [Persistent("IDCommonField")]
        public int? CommonFieldId
        {
            get { return fCommonFieldId; }
            set { SetPropertyValue("CommonFieldId", ref fCommonFieldId, value); }
        }
        bool fUseMultiCommonField;
        public bool UseMultiCommonField
        {
            get { return fUseMultiCommonField; }
            set { SetPropertyValue("UseMultiCommonField", ref fUseMultiCommonField, value); }
        }
        string fShortName;
        [Size(50)]
        public string ShortName
        {
            get { return fShortName; }
            set { SetPropertyValue("ShortName", ref fShortName, value); }
        }
        int fChannel;
        public int Channel
        {
            get { return fChannel; }
            set { SetPropertyValue("Channel", ref fChannel, value); }
        }
        int fCommonLevelId;
        [Persistent("IDCommonLevel")]
        public int CommonLevelId
        {
            get { return fCommonLevelId; }
            set { SetPropertyValue("CommonLevelId", ref fCommonLevelId, value); }
        }
        int fDataTypeId;
        [Persistent("IDDataType")]
        public int DataTypeId
        {
            get { return fDataTypeId; }
            set { SetPropertyValue("DataTypeId", ref fDataTypeId, value); }
        }
        int? fMeasureUnitId;
        [Persistent("IDMeasureUnit")]
        public int? MeasureUnitId
        {
            get { return fMeasureUnitId; }
            set { SetPropertyValue("MeasureUnitId", ref fMeasureUnitId, value); }
        }
        /// <summary>
        /// Inside this class, the name System now refers to this property. A fully qualified name
        /// such as System.DateTime written in its members would not compile, so rely on the using
        /// directive or on global::System instead.
        /// </summary>
        int fSystem;
        public int System
        {
            get { return fSystem; }
            set { SetPropertyValue("System", ref fSystem, value); }
        }
        /// <summary>
        /// This is the collection side of the association named here. GetCollection loads the
        /// DbVdEquipAssignParameter rows linked to this parameter on first access.
        /// </summary>
        [Association("EquipAssignParameterReferencesCurrentParameter")]
        public XPCollection<DbVdEquipAssignParameter> EquipAssignParameters { get { return GetCollection<DbVdEquipAssignParameter>("EquipAssignParameters"); } }

        /// <summary>
        /// XPO uses this constructor with its Session both for loaded rows and for rows created in
        /// code.
        /// </summary>
        public DbVdCurrentParameter(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Nothing beyond the base runs, so Id, the other ids and the flags of a new parameter all
        /// start at their type defaults.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    /// <summary>
    /// This link row joins a current parameter to a common field by plain integer ids and carries
    /// free-form Settings text, in the same shape as DbVdArchiveFieldCommonField.
    /// </summary>
    [Persistent("CurrentParameterCommonField")]
    public class DbVdCurrentParameterCommonField : XPLiteObject
    {
        /// <summary>
        /// The key is assigned by the caller, as in the other link table.
        /// </summary>
        int fId;
        [Key, Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        int fCurrentParameterId;
        [Persistent("IDCurrentParameter")]
        public int CurrentParameterId
        {
            get { return fCurrentParameterId; }
            set { SetPropertyValue("CurrentParameterId", ref fCurrentParameterId, value); }
        }
        int fCommonFieldId;
        [Persistent("IDCommonField")]
        public int CommonFieldId
        {
            get { return fCommonFieldId; }
            set { SetPropertyValue("CommonFieldId", ref fCommonFieldId, value); }
        }
        string fSettings;
        [Size(-1)]
        public string Settings
        {
            get { return fSettings; }
            set { SetPropertyValue("Settings", ref fSettings, value); }
        }

        /// <summary>
        /// This is the session constructor required for XPO to load and create rows.
        /// </summary>
        public DbVdCurrentParameterCommonField(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    [Persistent("Equip")]
    public class DbVdEquip : XPLiteObject
    {
        int fId;
        /// <summary>
        /// Key(true) makes XPO generate Id when a new object is first saved. Code must not rely on
        /// Id before the commit, because until then it reads 0.
        /// </summary>
        [Key(true), Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        bool fActive;
        public bool Active
        {
            get { return fActive; }
            set { SetPropertyValue("Active", ref fActive, value); }
        }
        string fName;
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        int fEquipTypeId;
        [Persistent("IDEquipType")]
        public int EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue("EquipTypeId", ref fEquipTypeId, value); }
        }
        DbVdSpEquip fSPEquipId;
        /// <summary>
        /// Both references target DbVdSpEquip, so they need distinct association names. XPO matches
        /// each reference to its collection by that name, and reusing one name would make the
        /// pairing ambiguous.
        /// </summary>
        [Association("EquipReferencesSPEquip"), Persistent("IDSPEquip")]
        public DbVdSpEquip SPEquipId
        {
            get { return fSPEquipId; }
            set { SetPropertyValue("SPEquipId", ref fSPEquipId, value); }
        }
        DbVdSpEquip fSPEquipSecondId;
        [Association("EquipReferencesSPEquip1"), Persistent("IDSPEquipSecond")]
        public DbVdSpEquip SPEquipSecondId
        {
            get { return fSPEquipSecondId; }
            set { SetPropertyValue("SPEquipSecondId", ref fSPEquipSecondId, value); }
        }
        int fEquipGroupId;
        [Persistent("IDEquipGroup")]
        public int EquipGroupId
        {
            get { return fEquipGroupId; }
            set { SetPropertyValue("EquipGroupId", ref fEquipGroupId, value); }
        }
        int fSubscriberId;
        [Persistent("IDSubscriber")]
        public int SubscriberId
        {
            get { return fSubscriberId; }
            set { SetPropertyValue("SubscriberId", ref fSubscriberId, value); }
        }
        string fServiceMessage;
        [Size(-1)]
        public string ServiceMessage
        {
            get { return fServiceMessage; }
            set { SetPropertyValue("ServiceMessage", ref fServiceMessage, value); }
        }
        string fServiceInfo;
        [Size(-1)]
        public string ServiceInfo
        {
            get { return fServiceInfo; }
            set { SetPropertyValue("ServiceInfo", ref fServiceInfo, value); }
        }
        int fRequestCount;
        public int RequestCount
        {
            get { return fRequestCount; }
            set { SetPropertyValue("RequestCount", ref fRequestCount, value); }
        }
        int fRequestTotalCount;
        public int RequestTotalCount
        {
            get { return fRequestTotalCount; }
            set { SetPropertyValue("RequestTotalCount", ref fRequestTotalCount, value); }
        }
        bool fActiveVD;
        public bool ActiveVD
        {
            get { return fActiveVD; }
            set { SetPropertyValue("ActiveVD", ref fActiveVD, value); }
        }
        /// <summary>
        /// This NodeId is a DbVdNode reference stored in IDNode. DbVdEquipAssign.NodeId uses the
        /// same column name as a plain int in its own table, and XPO does not keep the two in step.
        /// </summary>
        DbVdNode fNodeId;
        [Association("EquipReferencesNode"), Persistent("IDNode")]
        public DbVdNode NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue("NodeId", ref fNodeId, value); }
        }
        int fSourceResourceId;
        [Persistent("IDSourceResource")]
        public int SourceResourceId
        {
            get { return fSourceResourceId; }
            set { SetPropertyValue("SourceResourceId", ref fSourceResourceId, value); }
        }
        /// <summary>
        /// TimeCreate and TimeLastEdit are nullable and start as null on a new object.
        /// </summary>
        DateTime? fTimeCreate;
        public DateTime? TimeCreate
        {
            get { return fTimeCreate; }
            set { SetPropertyValue("TimeCreate", ref fTimeCreate, value); }
        }
        DateTime? fTimeLastEdit;
        public DateTime? TimeLastEdit
        {
            get { return fTimeLastEdit; }
            set { SetPropertyValue("TimeLastEdit", ref fTimeLastEdit, value); }
        }
        string fSettings;
        [Size(-1)]
        public string Settings
        {
            get { return fSettings; }
            set { SetPropertyValue("Settings", ref fSettings, value); }
        }
        int fControlParamId;
        [Persistent("IDControlParam")]
        public int ControlParamId
        {
            get { return fControlParamId; }
            set { SetPropertyValue("ControlParamId", ref fControlParamId, value); }
        }
        string fNameLastUser;
        [Size(-1)]
        public string NameLastUser
        {
            get { return fNameLastUser; }
            set { SetPropertyValue("NameLastUser", ref fNameLastUser, value); }
        }
        string fAnalysisParams;
        [Size(-1)]
        public string AnalysisParams
        {
            get { return fAnalysisParams; }
            set { SetPropertyValue("AnalysisParams", ref fAnalysisParams, value); }
        }
        string fTempGrphParams;
        [Size(-1)]
        public string TempGrphParams
        {
            get { return fTempGrphParams; }
            set { SetPropertyValue("TempGrphParams", ref fTempGrphParams, value); }
        }
        string fTempGrph;
        [Size(-1)]
        public string TempGrph
        {
            get { return fTempGrph; }
            set { SetPropertyValue("TempGrph", ref fTempGrph, value); }
        }
        int fTimeZone;
        public int TimeZone
        {
            get { return fTimeZone; }
            set { SetPropertyValue("TimeZone", ref fTimeZone, value); }
        }
        int fWorkDayHour;
        public int WorkDayHour
        {
            get { return fWorkDayHour; }
            set { SetPropertyValue("WorkDayHour", ref fWorkDayHour, value); }
        }
        /// <summary>
        /// This value is not nullable. A new DbVdEquip carries DateTime.MinValue here, and in the
        /// last-work and last-calc stamps below, until code sets them. An unset stamp is therefore
        /// told apart by that value, not by null.
        /// </summary>
        DateTime fDateClearReqTotalCount;
        public DateTime DateClearReqTotalCount
        {
            get { return fDateClearReqTotalCount; }
            set { SetPropertyValue("DateClearReqTotalCount", ref fDateClearReqTotalCount, value); }
        }
        DateTime fDateTimeLastWork;
        public DateTime DateTimeLastWork
        {
            get { return fDateTimeLastWork; }
            set { SetPropertyValue("DateTimeLastWork", ref fDateTimeLastWork, value); }
        }
        DateTime fDateTimeLastCalcADay;
        public DateTime DateTimeLastCalcADay
        {
            get { return fDateTimeLastCalcADay; }
            set { SetPropertyValue("DateTimeLastCalcADay", ref fDateTimeLastCalcADay, value); }
        }
        DateTime fDateTimeLastCalcAHour;
        public DateTime DateTimeLastCalcAHour
        {
            get { return fDateTimeLastCalcAHour; }
            set { SetPropertyValue("DateTimeLastCalcAHour", ref fDateTimeLastCalcAHour, value); }
        }
        DateTime fDateTimeLastCalcCDay;
        public DateTime DateTimeLastCalcCDay
        {
            get { return fDateTimeLastCalcCDay; }
            set { SetPropertyValue("DateTimeLastCalcCDay", ref fDateTimeLastCalcCDay, value); }
        }
        DateTime fDateTimeLastCalcCHour;
        public DateTime DateTimeLastCalcCHour
        {
            get { return fDateTimeLastCalcCHour; }
            set { SetPropertyValue("DateTimeLastCalcCHour", ref fDateTimeLastCalcCHour, value); }
        }
        /// <summary>
        /// This is the collection side of EquipAssignReferencesEquip: the assignments whose IDEquip
        /// points at this equipment, loaded on first access. Adding an assignment here also sets
        /// its EquipId reference to this object.
        /// </summary>
        [Association("EquipAssignReferencesEquip")]
        public XPCollection<DbVdEquipAssign> EquipAssigns { get { return GetCollection<DbVdEquipAssign>("EquipAssigns"); } }

        /// <summary>
        /// XPO passes its Session here when it loads equipment, and new equipment must be built
        /// with the session that will save it.
        /// </summary>
        public DbVdEquip(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// The override only calls the base, so no defaults are set for new equipment rows.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    /// <summary>
    /// This table assigns a DbVdEquip starting at TimeStart. It owns field values and schemes
    /// through two associations, while DbVdEquipAssignField rows point to it only by integer id.
    /// </summary>
    [Persistent("EquipAssign")]
    public class DbVdEquipAssign : XPLiteObject
    {
        int fId;
        /// <summary>
        /// The key is generated on save, so a new assignment reads 0 until the session commits it.
        /// </summary>
        [Key(true), Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        DbVdEquip fEquipId;
        /// <summary>
        /// This is the reference side of EquipAssignReferencesEquip. Setting it moves the
        /// assignment from the old equipment's EquipAssigns collection into the new one's.
        /// </summary>
        [Association("EquipAssignReferencesEquip"), Persistent("IDEquip")]
        public DbVdEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue("EquipId", ref fEquipId, value); }
        }
        DateTime fTimeStart;
        public DateTime TimeStart
        {
            get { return fTimeStart; }
            set { SetPropertyValue("TimeStart", ref fTimeStart, value); }
        }
        int fNodeId;
        [Persistent("IDNode")]
        public int NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue("NodeId", ref fNodeId, value); }
        }
        /// <summary>
        /// Both collections are fetched by GetCollection when first read, using the association
        /// names they share with DbVdEquipAssignFieldValue and DbVdEquipAssignScheme.
        /// </summary>
        [Association("EquipAssignFieldValueReferencesEquipAssign")]
        public XPCollection<DbVdEquipAssignFieldValue> EquipAssignFieldValues { get { return GetCollection<DbVdEquipAssignFieldValue>("EquipAssignFieldValues"); } }
        [Association("EquipAssignSchemeReferencesEquipAssign")]
        public XPCollection<DbVdEquipAssignScheme> EquipAssignSchemes { get { return GetCollection<DbVdEquipAssignScheme>("EquipAssignSchemes"); } }

        /// <summary>
        /// This is the session constructor XPO uses for loaded and newly created assignments.
        /// </summary>
        public DbVdEquipAssign(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }


    /// <summary>
    /// Each row ties one assignment to an archive field, a common field and a scheme, and stores
    /// start and contract values, several minimum/maximum pairs and a measure channel.
    /// </summary>
    [Persistent("EquipAssignField")]
    public class DbVdEquipAssignField : XPLiteObject
    {
        int fId;
        /// <summary>
        /// The key is generated on save, like the other Key(true) ids in this namespace.
        /// </summary>
        [Key(true), Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        int fEquipAssignId;
        /// <summary>
        /// EquipAssignId is a plain int rather than a DbVdEquipAssign reference, which is why
        /// DbVdEquipAssign has no collection of these rows. Indexed asks XPO to create the
        /// non-unique index IX_EquipAssignField on IDEquipAssign when it updates the schema, which
        /// serves lookups of every field for one assignment.
        /// </summary>
        [Persistent("IDEquipAssign"), Indexed(Name = "IX_EquipAssignField")]
        public int EquipAssignId
        {
            get { return fEquipAssignId; }
            set { SetPropertyValue("EquipAssignId", ref fEquipAssignId, value); }
        }
        DbVdArchiveField fArchiveFieldId;
        /// <summary>
        /// This is the reference side of DbVdArchiveField.DbVdEquipAssignFields. The association
        /// name must match the one on that collection.
        /// </summary>
        [Persistent("IDArchiveField"), Association("DbVdEquipAssignFieldReferencesArchiveField")]
        public DbVdArchiveField ArchiveFieldId
        {
            get { return fArchiveFieldId; }
            set { SetPropertyValue("ArchiveFieldId", ref fArchiveFieldId, value); }
        }
        DbVdCommonField fCommonFieldId;
        /// <summary>
        /// The column keeps the common field's key, and XPO loads the DbVdCommonField object when
        /// the row is read. The pairing relies on the association name given here.
        /// </summary>
        [Persistent("IDCommonField"), Association("DbVdEquipAssignFieldReferencesDbVdCommonField")]
        public DbVdCommonField CommonFieldId
        {
            get { return fCommonFieldId; }
            set { SetPropertyValue("CommonFieldId", ref fCommonFieldId, value); }
        }
        DbVdEquipAssignScheme fEquipAssignSchemeId;
        /// <summary>
        /// Setting this reference adds the field to the paired collection on the scheme, if that
        /// collection has been loaded.
        /// </summary>
        [Persistent("IDEquipAssignScheme"), Association("EquipAssignFieldReferencesEquipAssignScheme")]
        public DbVdEquipAssignScheme EquipAssignSchemeId
        {
            get { return fEquipAssignSchemeId; }
            set { SetPropertyValue("EquipAssignSchemeId", ref fEquipAssignSchemeId, value); }
        }
        /// <summary>
        /// StartValue is nullable so that no start value can be stored. ContractValue and the limit
        /// pairs below are plain doubles, which start at 0 on a new object.
        /// </summary>
        double? fStartValue;
        public double? StartValue
        {
            get { return fStartValue; }
            set { SetPropertyValue("StartValue", ref fStartValue, value); }
        }
        double fContractValue;
        public double ContractValue
        {
            get { return fContractValue; }
            set { SetPropertyValue("ContractValue", ref fContractValue, value); }
        }

        /// <summary>
        /// Each Min/Max pair is stored independently. Any ordering between a minimum and its
        /// maximum must be kept by the code that sets them.
        /// </summary>
        double fMinDpzValue;
        public double MinDpzValue
        {
            get { return fMinDpzValue; }
            set { SetPropertyValue("MinDpzValue", ref fMinDpzValue, value); }
        }
        double fMaxDpzValue;
        public double MaxDpzValue
        {
            get { return fMaxDpzValue; }
            set { SetPropertyValue("MaxDpzValue", ref fMaxDpzValue, value); }
        }
        double fMinRgValue;
        public double MinRgValue
        {
            get { return fMinRgValue; }
            set { SetPropertyValue("MinRgValue", ref fMinRgValue, value); }
        }
        double fMaxRgValue;
        public double MaxRgValue
        {
            get { return fMaxRgValue; }
            set { SetPropertyValue("MaxRgValue", ref fMaxRgValue, value); }
        }
        int? fMeasureChannelId;
        /// <summary>
        /// Both measure channel columns are nullable, so a field may have neither, one or both of
        /// them set.
        /// </summary>
        [Persistent("IDMeasureChannel")]
        public int? MeasureChannelId
        {
            get { return fMeasureChannelId; }
            set { SetPropertyValue("MeasureChannelId", ref fMeasureChannelId, value); }
        }
        int? fMeasureChannelNumber;
        public int? MeasureChannelNumber
        {
            get { return fMeasureChannelNumber; }
            set { SetPropertyValue("MeasureChannelNumber", ref fMeasureChannelNumber, value); }
        }
        double fMinAgValue;
        public double MinAgValue
        {
            get { return fMinAgValue; }
            set { SetPropertyValue("MinAgValue", ref fMinAgValue, value); }
        }
        double fMaxAgValue;
        public double MaxAgValue
        {
            get { return fMaxAgValue; }
            set { SetPropertyValue("MaxAgValue", ref fMaxAgValue, value); }
        }
        /// <summary>
        /// This is the session constructor required by XPO for this table.
        /// </summary>
        public DbVdEquipAssignField(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// The override only calls the base, so every limit of a new field starts at 0 and
        /// StartValue starts as null.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Each value row references its DbVdEquipAssign object but keeps IDArchiveFieldValue as a
    /// plain integer. EquipEvents and Settings are text columns of unlimited length.
    /// </summary>
    [Persistent("EquipAssignFieldValue")]
    public class DbVdEquipAssignFieldValue : XPLiteObject
    {
        int fId;
        /// <summary>
        /// The key is generated on save, so it reads 0 until the first commit.
        /// </summary>
        [Key(true), Persistent("ID")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        DbVdEquipAssign fEquipAssignId;
        /// <summary>
        /// The matching collection on DbVdEquipAssign is not marked Aggregated, so XPO does not
        /// delete these rows along with their assignment.
        /// </summary>
        [Persistent("IDEquipAssign"), Association("EquipAssignFieldValueReferencesEquipAssign")]
        public DbVdEquipAssign EquipAssignId
        {
            get { return fEquipAssignId; }
            set { SetPropertyValue("EquipAssignId", ref fEquipAssignId, value); }
        }
        int fArchiveFieldValueId;
        [Persistent("IDArchiveFieldValue")]
        public int ArchiveFieldValueId
        {
            get { return fArchiveFieldValueId; }
            set { SetPropertyValue("ArchiveFieldValueId", ref fArchiveFieldValueId, value); }
        }
        string fEquipEvents;
        [Size(-1)]
        public string EquipEvents
        {
            get { return fEquipEvents; }
            set { SetPropertyValue("EquipEvents", ref fEquipEvents, value); }
        }
        string fSettings;
        [Size(-1)]
        public string Settings
        {
            get { return fSettings; }
            set { SetPropertyValue("Settings", ref fSettings, value); }
        }

        /// <summary>
        /// XPO calls this constructor with the Session that loads or creates the row.
        /// </summary>
        public DbVdEquipAssignFieldValue(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// The override only calls the base, so a new value row starts with a null assignment and
        /// null text fields.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}

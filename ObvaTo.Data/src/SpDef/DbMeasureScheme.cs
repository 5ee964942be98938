/*
 * Maps a row of the MeasureScheme table: a named scheme owned by a DbNode. It can optionally be
 * tied to node equipment, a scheme, a system node, a temperature graph and an outside temperature
 * record, and it carries validity times, season flags, edit audit fields and coordinates. FullName
 * and FullNameWithNode build display text by following NodeEquipId to the equipment and its type,
 * looked up through EquipTypeHelper. Tnv picks a temperature value from the two temperature links.
 * The long list of collections exposes rows in other tables that point back to this scheme, and
 * optimistic locking on RowVersion makes concurrent saves conflict rather than overwrite.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("MeasureScheme")]
    [Indices("NodeId")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "SchemeId,NodeId,Name")]
    public class DbMeasureScheme : XPLiteObject, IIdProvider, ICoordObject
    {
        public DbMeasureScheme(Session session) : base(session) { }

        /// <summary>
        /// XPO runs AfterConstruction only for objects newly created in code, not for rows loaded
        /// from the database, so these true defaults reach only new schemes.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            IsWorkInSummer = true;
            IsWorkInWinter = true;
        }

        /// <summary>
        /// Starts from Name, or an empty string when Name is null. With node equipment, it appends
        /// three parts, each preceded by ", " only when text already exists: the equipment type
        /// name found by code, then in parentheses the name of the type's measure system whose
        /// Number equals EquipSystemNumber, then the serial number. Example: Name Input, type T,
        /// system 2 named Heat and serial 123 give Input, T (Heat), 123.
        /// </summary>
        public string FullName
        {
            get
            {
                string sResult = Name ?? String.Empty;

                // Reading NodeEquipId.EquipId.EquipTypeId.Code requires the linked equipment and
                // its type to be set.
                if (NodeEquipId != null)
                {
                    EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)NodeEquipId.EquipId.EquipTypeId.Code);
                    // When the type code is unknown, the lookup returns null. That skips the type
                    // name and the system name, but the serial number below is still appended.
                    if (eti != null)
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(sResult))
                        {
                            sResult += ", ";
                        }
                        sResult += eti.Name;
                        if (EquipSystemNumber.HasValue)
                        {
                            // A system number with no matching measure system adds nothing.
                            MeasureSystem msCurrent = eti.MeasureSystems.FirstOrDefault(c => (c.Number == EquipSystemNumber.Value));
                            if (msCurrent != null)
                            {
                                sResult += " (" + msCurrent.Name + ")";
                            }
                        }
                    }

                    if (!StringHelper.IsNullOrWhiteSpace(NodeEquipId.EquipId.SerialNumber))
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(sResult))
                        {
                            sResult += ", ";
                        }
                        sResult += NodeEquipId.EquipId.SerialNumber;
                    }
                }
                else if (EquipSystemNumber.HasValue)
                {
                    // Without node equipment, the raw number is shown in parentheses after a fixed
                    // literal prefix. No separator check is made here, so an empty Name yields
                    // text that begins with a space.
                    sResult += " (ИС" + EquipSystemNumber.Value.ToString() + ")";
                }

                return sResult;
            }
        }

        /// <summary>
        /// Puts the owning node's FullName and ", " before FullName. NodeId is dereferenced without
        /// a check, so it must be set.
        /// </summary>
        public string FullNameWithNode
        {
            get
            {
                return NodeId.FullName + ", " + FullName;
            }
        }

        /// <summary>
        /// Prefers CalculateValue from the linked outside temperature record. It falls back to the
        /// temperature graph's Tnv when that link is missing or yields null, and it returns null
        /// when neither source gives a value.
        /// </summary>
        public double? Tnv
        {
            get
            {
                return TemperatureOutsideId?.CalculateValue ?? TemperatureGraphId?.Tnv;
            }
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbNode fNodeId;
        /// <summary>
        /// The unique index covers NodeId and Name, so two schemes of the same node cannot share a
        /// name. Saving a duplicate fails at the database.
        /// </summary>
        [Indexed("Name", Name = "iMeasureScheme4", Unique = true)]
        [Association("DbMeasureSchemeReferencesDbNode")]
        public DbNode NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue(nameof(NodeId), ref fNodeId, value); }
        }

        DbNodeEquip fNodeEquipId;
        /// <summary>
        /// A non-unique index on the node equipment link speeds finding the schemes that use a
        /// given piece of equipment.
        /// </summary>
        [Indexed(Name = "iMeasureScheme1")]
        [Association("DbMeasureSchemeReferencesDbNodeEquip")]
        public DbNodeEquip NodeEquipId
        {
            get { return fNodeEquipId; }
            set { SetPropertyValue(nameof(NodeEquipId), ref fNodeEquipId, value); }
        }

        DbScheme fSchemeId;
        /// <summary>
        /// A non-unique index on the scheme link, for lookups by DbScheme.
        /// </summary>
        [Indexed(Name = "iMeasureScheme2")]
        [Association("DbMeasureSchemeReferencesDbScheme")]
        public DbScheme SchemeId
        {
            get { return fSchemeId; }
            set { SetPropertyValue(nameof(SchemeId), ref fSchemeId, value); }
        }

        DbSystemNode fSystemNodeId;
        [Association("DbMeasureSchemeReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue(nameof(SystemNodeId), ref fSystemNodeId, value); }
        }

        string fName;
        [Size(200)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue(nameof(Name), ref fName, value); }
        }

        DateTime fTimeStart;
        public DateTime TimeStart
        {
            get { return fTimeStart; }
            set { SetPropertyValue(nameof(TimeStart), ref fTimeStart, value); }
        }

        /// <summary>
        /// Nullable, unlike TimeStart, so a scheme can be stored without an end time.
        /// </summary>
        DateTime? fTimeEnd;
        public DateTime? TimeEnd
        {
            get { return fTimeEnd; }
            set { SetPropertyValue(nameof(TimeEnd), ref fTimeEnd, value); }
        }

        bool fIsExclude;
        public bool IsExclude
        {
            get { return fIsExclude; }
            set { SetPropertyValue(nameof(IsExclude), ref fIsExclude, value); }
        }

        bool fIsWorkInSummer;
        public bool IsWorkInSummer
        {
            get { return fIsWorkInSummer; }
            set { SetPropertyValue(nameof(IsWorkInSummer), ref fIsWorkInSummer, value); }
        }

        bool fIsWorkInWinter;
        public bool IsWorkInWinter
        {
            get { return fIsWorkInWinter; }
            set { SetPropertyValue(nameof(IsWorkInWinter), ref fIsWorkInWinter, value); }
        }

        /// <summary>
        /// Matched against the Number of the equipment type's measure systems in FullName. Without
        /// node equipment, FullName prints the number itself.
        /// </summary>
        int? fEquipSystemNumber;
        public int? EquipSystemNumber
        {
            get { return fEquipSystemNumber; }
            set { SetPropertyValue(nameof(EquipSystemNumber), ref fEquipSystemNumber, value); }
        }

        string fNote;
        [Size(200)]
        public string Note
        {
            get { return fNote; }
            set { SetPropertyValue(nameof(Note), ref fNote, value); }
        }

        string fEvents;
        /// <summary>
        /// Unlimited size maps this to an unbounded text column, unlike Note, which is capped at
        /// 200 characters.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Events
        {
            get { return fEvents; }
            set { SetPropertyValue(nameof(Events), ref fEvents, value); }
        }

        /// <summary>
        /// The backing fields for this property and TimeLastEditUtc are declared after the
        /// properties. C# allows that, so their position has no effect.
        /// </summary>
        public DateTime? TimeCreateUtc
        {
            get { return fTimeCreateUtc; }
            set { SetPropertyValue(nameof(TimeCreateUtc), ref fTimeCreateUtc, value); }
        }

        DateTime? fTimeCreateUtc;
        public DateTime? TimeLastEditUtc
        {
            get { return fTimeLastEditUtc; }
            set { SetPropertyValue(nameof(TimeLastEditUtc), ref fTimeLastEditUtc, value); }
        }

        DateTime? fTimeLastEditUtc;
        DbUser fUserIdLastEdit;
        /// <summary>
        /// Holds the DbUser of the last edit. This class never sets this reference or the two
        /// timestamps itself.
        /// </summary>
        [Association("DbMeasureSchemeReferencesDbUser")]
        public DbUser UserIdLastEdit
        {
            get { return fUserIdLastEdit; }
            set { SetPropertyValue(nameof(UserIdLastEdit), ref fUserIdLastEdit, value); }
        }

        /// <summary>
        /// Latitude and Longitude are each nullable, so a scheme can be stored without a position.
        /// </summary>
        double? fLatitude;
        public double? Latitude
        {
            get { return fLatitude; }
            set { SetPropertyValue(nameof(Latitude), ref fLatitude, value); }
        }

        double? fLongitude;
        public double? Longitude
        {
            get { return fLongitude; }
            set { SetPropertyValue(nameof(Longitude), ref fLongitude, value); }
        }

        /// <summary>
        /// One of the two sources Tnv reads. TemperatureGraphAnalysisType is stored beside it as a
        /// plain integer, which this class does not check.
        /// </summary>
        DbTemperatureGraph fTemperatureGraphId;
        [Association("DbMeasureSchemeReferencesDbTemperatureGraph")]
        public DbTemperatureGraph TemperatureGraphId
        {
            get { return fTemperatureGraphId; }
            set { SetPropertyValue(nameof(TemperatureGraphId), ref fTemperatureGraphId, value); }
        }

        int fTemperatureGraphAnalysisType;
        public int TemperatureGraphAnalysisType
        {
            get { return fTemperatureGraphAnalysisType; }
            set { SetPropertyValue(nameof(TemperatureGraphAnalysisType), ref fTemperatureGraphAnalysisType, value); }
        }

        /// <summary>
        /// The outside temperature record that Tnv prefers. It is a separate association from
        /// TemperatureOutsides below, which lists the DbTemperatureOutside rows that reference this
        /// scheme.
        /// </summary>
        DbTemperatureOutside fTemperatureOutsideId;
        [Association("DbMeasureSchemeReferencesDbTemperatureOutside")]
        public DbTemperatureOutside TemperatureOutsideId
        {
            get { return fTemperatureOutsideId; }
            set { SetPropertyValue(nameof(TemperatureOutsideId), ref fTemperatureOutsideId, value); }
        }

        /// <summary>
        /// XPO fills each collection from the rows whose reference carries the same association
        /// name. Adding an item to a collection or removing one updates that reference on the other
        /// object.
        /// </summary>
        [Association("DbMeasureSchemeParamReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeParam> MeasureSchemeParams { get => GetCollection<DbMeasureSchemeParam>(nameof(MeasureSchemeParams)); }

        [Association("DbMeasureSchemePropertyReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeProperty> MeasureSchemeProperties { get => GetCollection<DbMeasureSchemeProperty>(nameof(MeasureSchemeProperties)); }

        [Association("DbUserMeasureSchemeReferencesDbMeasureScheme")]
        public XPCollection<DbUserMeasureScheme> UserMeasureSchemes { get => GetCollection<DbUserMeasureScheme>(nameof(UserMeasureSchemes)); }

        [Association("DbMeasureSchemeListItemReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeListItem> MeasureSchemeListItems { get => GetCollection<DbMeasureSchemeListItem>(nameof(MeasureSchemeListItems)); }

        [Association("DbMeasureSchemeCustomPropertyReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeCustomProperty> MeasureSchemeCustomProperties { get => GetCollection<DbMeasureSchemeCustomProperty>(nameof(MeasureSchemeCustomProperties)); }

        [Association("DbSymbolSchemeReferencesDbMeasureScheme")]
        public XPCollection<DbSymbolScheme> SymbolSchemes { get => GetCollection<DbSymbolScheme>(nameof(SymbolSchemes)); }

        [Association("DbMeasureSchemeSeasonReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeSeason> MeasureSchemeSeasons { get => GetCollection<DbMeasureSchemeSeason>(nameof(MeasureSchemeSeasons)); }

        [Association("DbTemperatureOutsideReferencesDbMeasureScheme")]
        public XPCollection<DbTemperatureOutside> TemperatureOutsides { get => GetCollection<DbTemperatureOutside>(nameof(TemperatureOutsides)); }

        [Association("DbMeasureSchemeReportReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeReport> MeasureSchemeReports { get => GetCollection<DbMeasureSchemeReport>(nameof(MeasureSchemeReports)); }

        [Association("DbReportTaskMeasureSchemeReferencesDbMeasureScheme")]
        public XPCollection<DbReportTaskMeasureScheme> ReportTaskMeasureSchemes { get => GetCollection<DbReportTaskMeasureScheme>(nameof(ReportTaskMeasureSchemes)); }

        [Association("DbReportFileReferencesDbMeasureScheme")]
        public XPCollection<DbReportFile> ReportFiles { get => GetCollection<DbReportFile>(nameof(ReportFiles)); }

        [Association("DbUserNotificationMeasureSchemeReferencesDbMeasureScheme")]
        public XPCollection<DbUserNotificationMeasureScheme> UserNotificationMeasureSchemes { get => GetCollection<DbUserNotificationMeasureScheme>(nameof(UserNotificationMeasureSchemes)); }

        [Association("DbMeasureSchemeFileReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeFile> MeasureSchemeFiles { get => GetCollection<DbMeasureSchemeFile>(nameof(MeasureSchemeFiles)); }

        [Association("DbBalanceGroupItemReferencesDbMeasureScheme")]
        public XPCollection<DbBalanceGroupItem> BalanceGroupItems { get => GetCollection<DbBalanceGroupItem>(nameof(BalanceGroupItems)); }

        [Association("DbMapMeasureSchemeReferencesDbMeasureScheme")]
        public XPCollection<DbMapMeasureScheme> MapMeasureSchemes { get => GetCollection<DbMapMeasureScheme>(nameof(MapMeasureSchemes)); }

        [Association("DbMeasureSchemeEventReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeEvent> MeasureSchemeEvents { get => GetCollection<DbMeasureSchemeEvent>(nameof(MeasureSchemeEvents)); }

        [Association("DbMeasureSchemeGroupItemReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeGroupItem> MeasureSchemeGroupItems { get => GetCollection<DbMeasureSchemeGroupItem>(nameof(MeasureSchemeGroupItems)); }

        [Association("DbMeasureSchemeAnalysisSettingReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeAnalysisSetting> MeasureSchemeAnalysisSettings { get => GetCollection<DbMeasureSchemeAnalysisSetting>(nameof(MeasureSchemeAnalysisSettings)); }

        [Association("DbMeasureSchemeOnOffRecordReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeOnOffRecord> MeasureSchemeOnOffRecords { get => GetCollection<DbMeasureSchemeOnOffRecord>(nameof(MeasureSchemeOnOffRecords)); }

        /// <summary>
        /// As with every collection here, the association name must match the one on the
        /// referencing class exactly, or XPO cannot pair the two sides.
        /// </summary>
        [Association("DbMeasureSchemeCommercialApprovalAbsenceRecordReferencesDbMeasureScheme")]
        public XPCollection<DbMeasureSchemeCommercialApprovalAbsenceRecord> MeasureSchemeCommercialApprovalAbsenceRecords { get => GetCollection<DbMeasureSchemeCommercialApprovalAbsenceRecord>(nameof(MeasureSchemeCommercialApprovalAbsenceRecords)); }
    }
}

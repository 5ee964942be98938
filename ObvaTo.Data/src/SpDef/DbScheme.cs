/*
 * Maps a row of the Scheme table: name, description, IsSystem and SystemType, a Crc value, a
 * unique Guid string, and the IsOpen, IsDependent and LimitReports flags. It also exposes the
 * channels, measure schemes, symbol schemes and report links that belong to the scheme. The
 * collections are XPO association ends whose matching references are on the child classes.
 * RowVersion optimistic locking rejects a save when another session changed the row first.
 */
using System;
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("Scheme"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "Name,Guid")]
    public class DbScheme : XPLiteObject {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        string? fName;
        [Size(200)]
        public string? Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
        /// <summary>
        /// IsSystem and SystemType are stored as given; this class does not tie one to the other.
        /// </summary>
        bool fIsSystem;
        public bool IsSystem {
            get { return fIsSystem; }
            set { SetPropertyValue<bool>("IsSystem", ref fIsSystem, value); }
        }
        int fSystemType;
        public int SystemType {
            get { return fSystemType; }
            set { SetPropertyValue<int>("SystemType", ref fSystemType, value); }
        }
        string? fDescription;
        [Size(200)]
        public string? Description {
            get { return fDescription; }
            set { SetPropertyValue<string>("Description", ref fDescription, value); }
        }
        int fCrc;
        public int Crc {
            get { return fCrc; }
            set { SetPropertyValue<int>("Crc", ref fCrc, value); }
        }
        string? fGuid;
        /// <summary>
        /// Unique index on Guid. The column holds 36 characters, the length of a GUID in hyphenated
        /// text form, and no two schemes may share a value.
        /// </summary>
        [Indexed(Name = "iScheme1", Unique = true)]
        [Size(36)]
        public string? Guid {
            get { return fGuid; }
            set { SetPropertyValue<string>("Guid", ref fGuid, value); }
        }
        bool fIsOpen;
        public bool IsOpen {
            get { return fIsOpen; }
            set { SetPropertyValue<bool>("IsOpen", ref fIsOpen, value); }
        }
        bool fIsDependent;
        public bool IsDependent {
            get { return fIsDependent; }
            set { SetPropertyValue<bool>("IsDependent", ref fIsDependent, value); }
        }
        bool fLimitReports;
        public bool LimitReports {
            get { return fLimitReports; }
            set { SetPropertyValue<bool>("LimitReports", ref fLimitReports, value); }
        }
        /// <summary>
        /// Channels of this scheme. The reference end is DbSchemeChannel.SchemeId, and the unique
        /// index there keeps channel keys distinct within one scheme.
        /// </summary>
        [Association("DbSchemeChannelReferencesDbScheme")]
        public XPCollection<DbSchemeChannel>? SchemeChannels { get { return GetCollection<DbSchemeChannel>("SchemeChannels"); } }
        [Association("DbMeasureSchemeReferencesDbScheme")]
        public XPCollection<DbMeasureScheme>? MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
        [Association("DbSymbolSchemeReferencesDbScheme")]
        public XPCollection<DbSymbolScheme>? SymbolSchemes { get { return GetCollection<DbSymbolScheme>("SymbolSchemes"); } }
        [Association("DbSchemeReportReferencesDbScheme")]
        public XPCollection<DbSchemeReport>? SchemeReports { get { return GetCollection<DbSchemeReport>("SchemeReports"); } }
        public DbScheme(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}

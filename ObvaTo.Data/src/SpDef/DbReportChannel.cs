/*
 * Stores one channel entry of a report item in the ReportChannel table. The entry is identified by
 * channel type, number and exclude flag, and the integer ChannelType is also exposed as
 * SchemeChannelTypeEnum through ISchemeChannelKey.
 */
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("ReportChannel"), CustomAttribute("NotNull", "ReportItemId")]
    public class DbReportChannel : XPLiteObject, ISchemeChannelKey {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbReportItem fReportItemId;
        /// <summary>
        /// Unique index over ReportItemId, ChannelType, Number and IsExclude. A report item lists
        /// each channel key once, but the same type and number may appear twice if IsExclude
        /// differs.
        /// </summary>
        [Indexed("ChannelType;Number;IsExclude", Name = "iReportChannel1", Unique = true)]
        [Association("DbReportChannelReferencesDbReportItem")]
        public DbReportItem ReportItemId {
            get { return fReportItemId; }
            set { SetPropertyValue<DbReportItem>("ReportItemId", ref fReportItemId, value); }
        }
        int fChannelType;
        public int ChannelType {
            get { return fChannelType; }
            set { SetPropertyValue<int>("ChannelType", ref fChannelType, value); }
        }
        int fNumber;
        public int Number {
            get { return fNumber; }
            set { SetPropertyValue<int>("Number", ref fNumber, value); }
        }
        bool fIsExclude;
        public bool IsExclude {
            get { return fIsExclude; }
            set { SetPropertyValue<bool>("IsExclude", ref fIsExclude, value); }
        }
        /// <summary>
        /// Explicit interface member that casts the stored int to the enum. Any int converts,
        /// including values that have no named enum member.
        /// </summary>
        SchemeChannelTypeEnum ISchemeChannelKey.ChannelType { get { return (SchemeChannelTypeEnum)ChannelType; } }
        public DbReportChannel(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}

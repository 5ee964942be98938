/*
 * Links a DbScheme to a DbReport as a join row, with both references in the NotNull custom entry
 * and RowVersion as the optimistic lock field.
 */
using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("SchemeReport"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "SchemeId,ReportId")]
    public partial class DbSchemeReport : XPLiteObject
    {
        public DbSchemeReport(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbSchemeReport
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbScheme fSchemeId;
        /// <summary>
        /// The unique index over SchemeId and ReportId allows each scheme and report pair at most
        /// once. One scheme may still hold many reports, and one report may sit in many schemes.
        /// </summary>
        [Indexed("ReportId", Name = "iSchemeReport", Unique = true), Association("DbSchemeReportReferencesDbScheme")]
        public DbScheme SchemeId
        {
            get { return fSchemeId; }
            set { SetPropertyValue<DbScheme>(nameof(SchemeId), ref fSchemeId, value); }
        }

        DbReport fReportId;
        [Association("DbSchemeReportReferencesDbReport")]
        public DbReport ReportId
        {
            get { return fReportId; }
            set { SetPropertyValue<DbReport>(nameof(ReportId), ref fReportId, value); }
        }
    }
}

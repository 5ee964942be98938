/*
 * Records that a DbUser is on the mailing list of a DbReportTask, one row per pair. Both
 * references are listed in the NotNull custom entry, and RowVersion is the optimistic lock field.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("ReportTaskMailingItem"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "ReportTaskId,UserId")]
    public partial class DbReportTaskMailingItem : XPLiteObject
    {
        public DbReportTaskMailingItem(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbReportTaskMailingItem
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbReportTask fReportTaskId;
        /// <summary>
        /// The index spans ReportTaskId and UserId and is unique, so adding the same user to the
        /// same task a second time fails when that second row is saved.
        /// </summary>
        [Indexed("UserId", Name = "iReportTaskMailingItem1", Unique = true), Association("DbReportTaskMailingItemReferencesDbReportTask")]
        public DbReportTask ReportTaskId
        {
            get { return fReportTaskId; }
            set { SetPropertyValue<DbReportTask>(nameof(ReportTaskId), ref fReportTaskId, value); }
        }

        DbUser fUserId;
        [Association("DbReportTaskMailingItemReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }
    }
}

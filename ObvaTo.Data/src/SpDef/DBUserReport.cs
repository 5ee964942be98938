/*
 * Links a user to a report as a row of the UserReport table, one row per pair. Unlike the other
 * user links it implements no shared interface. Both references are tagged NotNull in custom
 * metadata, and RowVersion makes concurrent saves of the same row fail instead of overwriting it.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserReport")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,ReportId")]
    public class DbUserReport : XPLiteObject
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DbUser fUserId;
        /// <summary>
        /// Unique over UserId and ReportId: linking user 2 to report 5 a second time fails on
        /// commit.
        /// </summary>
        [Indexed("ReportId", Unique = true, Name = "iUserReport")]
        [Association(@"DbUserReportReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbReport fReportId;
        [Association(@"DbUserReportReferencesDbReport")]
        public DbReport ReportId
        {
            get { return fReportId; }
            set { SetPropertyValue("ReportId", ref fReportId, value); }
        }

        public DbUserReport(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}

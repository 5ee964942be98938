/*
 * Links a user to a measure scheme list as a row of the UserMeasureSchemeList table and exposes it
 * through IObjectMeasureSchemeList. Both references are tagged NotNull in custom metadata.
 * Optimistic locking on RowVersion turns concurrent edits of one row into a save error instead of
 * a silent overwrite.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserMeasureSchemeList")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,MeasureSchemeListId")]
    public class DbUserMeasureSchemeList : XPLiteObject, IObjectMeasureSchemeList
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
        /// Composite unique index on UserId and MeasureSchemeListId, so a user cannot be linked to
        /// the same list twice.
        /// </summary>
        [Indexed("MeasureSchemeListId", Unique = true, Name = "iUserMeasureSchemeList1")]
        [Association(@"DbUserMeasureSchemeListReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbMeasureSchemeList fMeasureSchemeListId;
        [Association(@"DbUserMeasureSchemeListReferencesDbMeasureSchemeList")]
        public DbMeasureSchemeList MeasureSchemeListId
        {
            get { return fMeasureSchemeListId; }
            set { SetPropertyValue("MeasureSchemeListId", ref fMeasureSchemeListId, value); }
        }

        public DbUserMeasureSchemeList(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}

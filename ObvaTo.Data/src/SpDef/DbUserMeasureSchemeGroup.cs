/*
 * Assigns a DbMeasureSchemeGroup to a DbUser and exposes the row through
 * IObjectMeasureSchemeGroup, so code written against that interface can use it. Both references
 * are in the NotNull custom entry, and RowVersion is the optimistic lock field.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserMeasureSchemeGroup"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,MeasureSchemeGroupId")]
    public partial class DbUserMeasureSchemeGroup : XPLiteObject, IObjectMeasureSchemeGroup
    {
        public DbUserMeasureSchemeGroup(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserMeasureSchemeGroup
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbUser fUserId;
        /// <summary>
        /// The unique index over UserId and MeasureSchemeGroupId lets each user hold a given
        /// measure scheme group only once; a second row for the same pair fails when it is saved.
        /// </summary>
        [Indexed("MeasureSchemeGroupId", Name = "iUserMeasureSchemeGroup1", Unique = true), Association("DbUserMeasureSchemeGroupReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }

        DbMeasureSchemeGroup fMeasureSchemeGroupId;
        [Association("DbUserMeasureSchemeGroupReferencesDbMeasureSchemeGroup")]
        public DbMeasureSchemeGroup MeasureSchemeGroupId
        {
            get { return fMeasureSchemeGroupId; }
            set { SetPropertyValue<DbMeasureSchemeGroup>(nameof(MeasureSchemeGroupId), ref fMeasureSchemeGroupId, value); }
        }
    }


}

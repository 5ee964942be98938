/*
 * Links a user to a measure scheme as a row of the UserMeasureScheme table and exposes it through
 * IObjectMeasureScheme. Both references are tagged NotNull in custom metadata. Optimistic locking
 * on RowVersion rejects a save over a row another session changed since loading.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserMeasureScheme")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,MeasureSchemeId")]
    public class DbUserMeasureScheme : XPLiteObject, IObjectMeasureScheme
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
        /// Unique over UserId and MeasureSchemeId: for example, user 3 with scheme 7 can exist
        /// once, while user 3 with scheme 8 is a separate allowed row.
        /// </summary>
        [Indexed("MeasureSchemeId", Unique = true, Name = "iUserMeasureScheme1")]
        [Association(@"DbUserMeasureSchemeReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbMeasureScheme fMeasureSchemeId;
        [Association(@"DbUserMeasureSchemeReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }

        public DbUserMeasureScheme(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}

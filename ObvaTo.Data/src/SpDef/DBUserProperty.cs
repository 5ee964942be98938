/*
 * Stores one named string setting of a user as a row of the UserProperty table and exposes it
 * through IBaseProperty, the same interface as the measure scheme settings. UserId, Name and Value
 * are all tagged NotNull in custom metadata. RowVersion serves optimistic locking.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserProperty")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,Name,Value")]
    public class DbUserProperty : XPLiteObject, IBaseProperty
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
        /// Unique over UserId and Name: a user holds each setting name once, so a changed value
        /// must update the existing row rather than add one.
        /// </summary>
        [Indexed("Name", Unique = true, Name = "iUserProperty1")]
        [Association(@"DbUserPropertyReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private string fName;
        /// <summary>
        /// Names are capped at 50 characters; the value column has no limit.
        /// </summary>
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        private string fValue;
        [Size(SizeAttribute.Unlimited)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue("Value", ref fValue, value); }
        }

        public DbUserProperty(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }

        /// <summary>
        /// Maps the interface's Delete onto XPO's Delete; with XPLiteObject the row is removed, not
        /// flagged.
        /// </summary>
        void IBaseProperty.Delete()
        {
            Delete();
        }
    }
#pragma warning restore IDE1006 // Стили именования

}

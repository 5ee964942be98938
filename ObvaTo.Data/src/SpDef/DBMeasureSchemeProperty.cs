/*
 * Stores one named string setting of a measure scheme as a row of the MeasureSchemeProperty table
 * through DevExpress XPO, and exposes it as an IBaseProperty so callers can read, change and
 * remove it without knowing the owner type. Every setter goes through SetPropertyValue, which
 * stores the value and marks the object changed for its session. RowVersion serves optimistic
 * locking, so a save over a row another session changed since loading fails instead of overwriting
 * it.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("MeasureSchemeProperty")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,Name,Value,MeasureSchemeId")]
    public class DbMeasureSchemeProperty : XPLiteObject, IBaseProperty
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DbMeasureScheme fMeasureSchemeId;
        /// <summary>
        /// Composite unique index on the scheme and Name: a scheme can hold a given name only once.
        /// For example, a second "Color" row for scheme 5 fails on commit, while "Color" under
        /// scheme 6 is accepted.
        /// </summary>
        [Indexed("Name", Unique = true, Name = "iMeasureSchemeProperty1")]
        [Association(@"DbMeasureSchemePropertyReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }

        private string fName;
        /// <summary>
        /// Has no Size attribute, so it gets XPO's default string length of 100 characters.
        /// </summary>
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

        public DbMeasureSchemeProperty(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }

        /// <summary>
        /// Routes the interface's Delete to XPO's own Delete. XPLiteObject uses no deferred
        /// deletion, so the row is removed rather than flagged.
        /// </summary>
        void IBaseProperty.Delete()
        {
            Delete();
        }
    }
#pragma warning restore IDE1006 // Стили именования

}

/*
 * Stores one named string property of a group connection. Its unique index over connection and
 * name turns each connection's properties into a key-value map, and it exposes deletion through
 * IBaseProperty.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("GroupConnectionProperty"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "GroupConnectionId,Name,Value")
    ]
    [System.Reflection.Obfuscation]
    public class DbGroupConnectionProperty : XPLiteObject, IBaseProperty {
		int fId;
		/// <summary>
		/// The index spans GroupConnectionId and Name, so one connection cannot have two properties
		/// with the same name.
		/// </summary>
		[ Indexed("Name", Name = "iGroupConnectionProperty1", Unique = true), Association("DbGroupConnectionPropertyReferencesDbGroupConnection")]
		public DbGroupConnection GroupConnectionId {
			get { return fGroupConnectionId; }
			set { SetPropertyValue<DbGroupConnection>("GroupConnectionId", ref fGroupConnectionId, value); }
		}
		DbGroupConnection fGroupConnectionId;
		[ Size(50)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}
		string fName;
		[ Size(-1)]
		public string Value {
			get { return fValue; }
			set { SetPropertyValue<string>("Value", ref fValue, value); }
		}
		string fValue;
		/// <summary>
		/// This explicit implementation is visible only through an IBaseProperty reference, which
		/// lets code that handles properties generically delete a row without knowing its concrete
		/// type.
		/// </summary>
		void IBaseProperty.Delete()
			{
			// XPLiteObject has no deferred deletion, so the row is removed for good when the
			// session commits.
			base.Delete();
			}

        public DbGroupConnectionProperty(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [ Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
    }
}

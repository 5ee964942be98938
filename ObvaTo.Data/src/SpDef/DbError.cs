/*
 * Maps the Error lookup table, which holds an integer id and a name, with no optimistic locking.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("Error"),
    Custom("NotNull", "Name")
    ]
    [System.Reflection.Obfuscation]
    public class DbError : XPLiteObject {
        int fId;
        string fName;
        public DbError(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Plain Key without true means the database does not generate Id; code must assign a
        /// unique value before saving.
        /// </summary>
        [ Key]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        [ Size(200)]
        public string Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
    }
}

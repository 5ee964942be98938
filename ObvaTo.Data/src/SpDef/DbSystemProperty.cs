/*
 * Maps a name/value setting row of the SystemProperty table. Name is unique and Value is text of
 * unlimited size. IBaseProperty.Delete routes the interface's delete to the XPO Delete inherited
 * by the class.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("SystemProperty")]
    [OptimisticLocking("RowVersion")]
    [CustomAttribute("NotNull", "RowVersion,Name,Value")]
    public class DbSystemProperty : XPLiteObject, IBaseProperty
    {
        public DbSystemProperty(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        System.Int32 fId;
        [Key(true)]
        public System.Int32 Id {
            get { return fId; }
            set { base.SetPropertyValue<System.Int32>("Id", ref fId, value); }
        }
        System.String fName;
        /// <summary>
        /// The unique index allows each Name only once, so lookups by Name find at most one row.
        /// </summary>
        [Indexed(Name = "iSystemProperty1", Unique = true)]
        public System.String Name {
            get { return fName; }
            set { base.SetPropertyValue<System.String>("Name", ref fName, value); }
        }
        System.String fValue;
        /// <summary>
        /// Size -1 removes the length limit on this column.
        /// </summary>
        [Size(-1)]
        public System.String Value {
            get { return fValue; }
            set { base.SetPropertyValue<System.String>("Value", ref fValue, value); }
        }

        /// <summary>
        /// Explicit implementation, so a call through IBaseProperty reaches the inherited XPO
        /// Delete.
        /// </summary>
        void IBaseProperty.Delete() {
            base.Delete(); 
        }
    }
}

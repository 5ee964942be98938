/*
 * Maps a named string value that belongs to one DbNode onto the NodeProperty table through XPO.
 * The unique index on NodeId plus Name lets a node hold at most one property per name.
 * OptimisticLocking names RowVersion as the field XPO uses to detect concurrent saves.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("NodeProperty"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,Name,Value,NodeId")]
    public partial class DbNodeProperty : XPLiteObject, IBaseProperty
    {
        public DbNodeProperty(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbNodeProperty
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            // SetPropertyValue stores the value and raises XPO change notification, so the object
            // is marked modified; every setter below follows the same path.
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbNode fNodeId;
        [Indexed("Name", Name = "iNodeProperty1", Unique = true), Association("DbNodePropertyReferencesDbNode")]
        public DbNode NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue<DbNode>(nameof(NodeId), ref fNodeId, value); }
        }

        string fName;
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }

        string fValue;
        [Size(SizeAttribute.Unlimited)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
        }

        /// <summary>
        /// Lets callers that hold only IBaseProperty remove the row. Inside this explicit
        /// implementation, this.Delete() binds to the XPO Delete of the object and not back to this
        /// method, so it does not recurse.
        /// </summary>
        void IBaseProperty.Delete()
        {
            this.Delete();
        }
    }

}

/*
 * Stores one named text value for a balance group in the BalanceGroupProperty table, with a
 * RowVersion check on updates. A unique index over the group reference and Name allows only one
 * value per name in each group.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("BalanceGroupProperty"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "RowVersion,Name,Value,BalanceGroupId")]
    public class DbBalanceGroupProperty : XPLiteObject, IBaseProperty
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbBalanceGroup fBalanceGroupId;
        /// <summary>
        /// The index covers this column followed by Name, so a name may repeat across different
        /// groups but not within one group.
        /// </summary>
        [Association(@"DbBalanceGroupPropertyReferencesDbBalanceGroup"), Indexed(@"Name", Name="iBalanceGroupProperty1", Unique=true)]
        public DbBalanceGroup BalanceGroupId
        {
            get { return fBalanceGroupId; }
            set { SetPropertyValue<DbBalanceGroup>(nameof(BalanceGroupId), ref fBalanceGroupId, value); }
        }
        string fName;
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }
        string fValue;
        /// <summary>
        /// Size(-1) maps Value to an unlimited-length text column instead of XPO's default string
        /// length.
        /// </summary>
        [Size(-1)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
        }

        public DbBalanceGroupProperty(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Routes the interface's Delete to XPO's Delete. On an XPLiteObject this removes the row
        /// rather than marking it as deleted.
        /// </summary>
        void IBaseProperty.Delete() 
		{ 
			base.Delete();
		}
    }

}

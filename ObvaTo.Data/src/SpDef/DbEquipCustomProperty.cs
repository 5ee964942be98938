/*
 * Assigns a custom property to one piece of equipment. The value can be a link to a predefined
 * DbCustomPropertyValue, free text in Value, or both; this class does not choose between them. The
 * table has a unique index over the equipment and property pair.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("EquipCustomProperty"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "EquipId,CustomPropertyId")
    ]
    [System.Reflection.Obfuscation]
    public class DbEquipCustomProperty : XPLiteObject, IObjectCustomProperty {
		int fId;
		/// <summary>
		/// The index covers EquipId plus CustomPropertyId and is unique, so each equipment can hold
		/// a given custom property at most once; a duplicate pair fails on save.
		/// </summary>
		[ Indexed("CustomPropertyId", Name = "iEquipCustomProperty1", Unique = true), Association("DbEquipCustomPropertyReferencesDbEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>("EquipId", ref fEquipId, value); }
		}
		DbEquip fEquipId;
		[ Association("DbEquipCustomPropertyReferencesDbCustomProperty")]
		public DbCustomProperty CustomPropertyId {
			get { return fCustomPropertyId; }
			set { SetPropertyValue<DbCustomProperty>("CustomPropertyId", ref fCustomPropertyId, value); }
		}
		DbCustomProperty fCustomPropertyId;
		/// <summary>
		/// Optional link: the NotNull list names only EquipId and CustomPropertyId, so rows that
		/// use the free-text Value can leave this empty.
		/// </summary>
		[ Association("DbEquipCustomPropertyReferencesDbCustomPropertyValue")]
		public DbCustomPropertyValue CustomPropertyValueId {
			get { return fCustomPropertyValueId; }
			set { SetPropertyValue<DbCustomPropertyValue>("CustomPropertyValueId", ref fCustomPropertyValueId, value); }
		}
		DbCustomPropertyValue fCustomPropertyValueId;
		[ Size(-1)]
		public string Value {
			get { return fValue; }
			set { SetPropertyValue<string>("Value", ref fValue, value); }
		}
		string fValue;

        public DbEquipCustomProperty(Session session) : base(session) { }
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

/*
 * Describes one user-defined property with a unique code, a display name and integer settings. It
 * links to the equipment and measure-scheme rows that use it and to the fixed values it can take.
 * Each row counts as one property definition, and DbEquipCustomProperty and
 * DbMeasureSchemeCustomProperty rows refer back to it.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("CustomProperty"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "Code,Name")
    ]
    [System.Reflection.Obfuscation]
    public class DbCustomProperty : XPLiteObject {
		int fId;
		/// <summary>
		/// The unique index makes Code the natural key: saving a second property with the same Code
		/// fails in the database, even though Id differs.
		/// </summary>
		[ Indexed(Name = "iCustomProperty1", Unique = true), Size(50)]
		public string Code {
			get { return fCode; }
			set { SetPropertyValue<string>("Code", ref fCode, value); }
		}
		string fCode;
		[ Size(50)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}
		string fName;
		/// <summary>
		/// UseValues, DataType, ObjectTypes and DisplayIn are raw integer or boolean columns; this
		/// class gives them no enum type and checks no range.
		/// </summary>
		public bool UseValues {
			get { return fUseValues; }
			set { SetPropertyValue<bool>("UseValues", ref fUseValues, value); }
		}
		bool fUseValues;
		public int DataType {
			get { return fDataType; }
			set { SetPropertyValue<int>("DataType", ref fDataType, value); }
		}
		int fDataType;
		public int ObjectTypes {
			get { return fObjectTypes; }
			set { SetPropertyValue<int>("ObjectTypes", ref fObjectTypes, value); }
		}
		int fObjectTypes;
		public int DisplayIn {
			get { return fDisplayIn; }
			set { SetPropertyValue<int>("DisplayIn", ref fDisplayIn, value); }
		}
		int fDisplayIn;
		[ Association("DbEquipCustomPropertyReferencesDbCustomProperty")]
		public XPCollection<DbEquipCustomProperty> EquipCustomProperties {
			get { return GetCollection<DbEquipCustomProperty>("EquipCustomProperties"); }
		}
		[ Association("DbMeasureSchemeCustomPropertyReferencesDbCustomProperty")]
		public XPCollection<DbMeasureSchemeCustomProperty> MeasureSchemeCustomProperties {
			get { return GetCollection<DbMeasureSchemeCustomProperty>("MeasureSchemeCustomProperties"); }
		}
		/// <summary>
		/// Lists the predefined values linked to this property through
		/// DbCustomPropertyValue.CustomPropertyId.
		/// </summary>
		[ Association("DbCustomPropertyValueReferencesDbCustomProperty")]
		public XPCollection<DbCustomPropertyValue> CustomPropertyValues {
			get { return GetCollection<DbCustomPropertyValue>("CustomPropertyValues"); }
		}

        public DbCustomProperty(Session session) : base(session) { }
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

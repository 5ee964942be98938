/*
 * Holds one predefined value of a custom property. Equipment and measure-scheme property rows can
 * point to it instead of storing free text. It has no OptimisticLocking attribute, so unlike most
 * classes here its saves carry no row-version check.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("CustomPropertyValue"),
    Custom("NotNull", "Name,CustomPropertyId")
    ]
    [System.Reflection.Obfuscation]
    public class DbCustomPropertyValue : XPLiteObject {
		int fId;
		/// <summary>
		/// Non-unique index, so one property may own any number of values, including values that
		/// repeat.
		/// </summary>
		[ Indexed(Name = "iCustomPropertyValue1"), Association("DbCustomPropertyValueReferencesDbCustomProperty")]
		public DbCustomProperty CustomPropertyId {
			get { return fCustomPropertyId; }
			set { SetPropertyValue<DbCustomProperty>("CustomPropertyId", ref fCustomPropertyId, value); }
		}
		DbCustomProperty fCustomPropertyId;
		/// <summary>
		/// Size(-1) maps Name to an unlimited-length text column.
		/// </summary>
		[ Size(-1)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}
		string fName;
		[ Association("DbEquipCustomPropertyReferencesDbCustomPropertyValue")]
		public XPCollection<DbEquipCustomProperty> EquipCustomProperties {
			get { return GetCollection<DbEquipCustomProperty>("EquipCustomProperties"); }
		}
		[ Association("DbMeasureSchemeCustomPropertyReferencesDbCustomPropertyValue")]
		public XPCollection<DbMeasureSchemeCustomProperty> MeasureSchemeCustomProperties {
			get { return GetCollection<DbMeasureSchemeCustomProperty>("MeasureSchemeCustomProperties"); }
		}

        public DbCustomPropertyValue(Session session) : base(session) { }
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

/*
 * Maps a row of the Scheme table and forms the parent end of three XPO associations: equipment
 * assignments, scheme common fields and scheme measure channels. Each collection holds the child
 * objects whose reference property carries the same association name and points at this scheme.
 * EquipTypePurposeId and ControlParamId are plain int columns with no loaded object, and Id must
 * be assigned by the caller.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher {
    [PersistentAttribute("Scheme")]
    public class DbVdScheme : XPLiteObject {
        
        private int fId;
        private int fEquipTypePurposeId;
        private string fName;
        private int fControlParamId;
        private bool fIsDependent;
        /// <summary>
        /// UID is a separate int column from the ID key; nothing in this class links the two or
        /// makes UID unique.
        /// </summary>
        private int fUID;
        
        public DbVdScheme(Session session) : 
                base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [KeyAttribute()]
        [PersistentAttribute("ID")]
        public int Id {
            get {
                return this.fId;
            }
            set {
                SetPropertyValue<int>("Id", ref this.fId, value);
            }
        }
        
        [PersistentAttribute("IDEquipTypePurpose")]
        public int EquipTypePurposeId {
            get {
                return this.fEquipTypePurposeId;
            }
            set {
                SetPropertyValue<int>("EquipTypePurposeId", ref this.fEquipTypePurposeId, value);
            }
        }
        
        /// <summary>
        /// Name allows up to 200 characters in the schema XPO creates.
        /// </summary>
        [SizeAttribute(200)]
        public string Name {
            get {
                return this.fName;
            }
            set {
                SetPropertyValue<string>("Name", ref this.fName, value);
            }
        }
        
        [PersistentAttribute("IDControlParam")]
        public int ControlParamId {
            get {
                return this.fControlParamId;
            }
            set {
                SetPropertyValue<int>("ControlParamId", ref this.fControlParamId, value);
            }
        }
        
        public bool IsDependent {
            get {
                return this.fIsDependent;
            }
            set {
                SetPropertyValue<bool>("IsDependent", ref this.fIsDependent, value);
            }
        }
        
        public int UID {
            get {
                return this.fUID;
            }
            set {
                SetPropertyValue<int>("UID", ref this.fUID, value);
            }
        }
        
        /// <summary>
        /// GetCollection creates each collection on first access and keeps it on the object, so
        /// repeated reads return the same XPCollection. Adding an item to it sets that item's
        /// scheme reference to this object.
        /// </summary>
        [AssociationAttribute("EquipAssignSchemeReferencesScheme")]
        public XPCollection<DbVdEquipAssignScheme> EquipAssignSchemes {
            get {
                return GetCollection<DbVdEquipAssignScheme>("EquipAssignSchemes");
            }
        }
        
        [AssociationAttribute("SchemeCommonFieldReferencesScheme")]
        public XPCollection<DbVdSchemeCommonField> SchemeCommonFields {
            get {
                return GetCollection<DbVdSchemeCommonField>("SchemeCommonFields");
            }
        }
        
        [AssociationAttribute("SchemeMeasureChannelReferencesScheme")]
        public XPCollection<DbVdSchemeMeasureChannel> SchemeMeasureChannels {
            get {
                return GetCollection<DbVdSchemeMeasureChannel>("SchemeMeasureChannels");
            }
        }
    }
}

/*
 * Maps one row of the EquipType table to an XPO object bound to a Session, so reading and writing
 * its properties reads and writes that row's columns. Every setter goes through SetPropertyValue,
 * which lets the session track the change and save it on commit. The ID key is not generated by
 * XPO, so code that creates a new row must assign Id itself before saving.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher {
    [PersistentAttribute("EquipType")]
    public class DbVdEquipType : XPLiteObject {
        
        private int fId;
        private string fName;
        private string fCode;
        /// <summary>
        /// These three ID-style ints are plain column values with no XPO association, so no related
        /// object is loaded from them, and a new object holds 0 until they are set.
        /// </summary>
        private int fIDSPEquipType;
        private int fIDSPRepEquipType;
        private int fIDEquipTypePurpose;
        private int fRequestAddress;
        private bool fIsDouble;
        private bool fNegativeFlowRever;
        
        /// <summary>
        /// XPO uses this constructor both when it loads rows and when code creates new objects, and
        /// the session it receives owns the object's unit of work.
        /// </summary>
        public DbVdEquipType(Session session) : 
                base(session) {
        }
        
        /// <summary>
        /// Runs only for newly created objects, not loaded ones; it adds no defaults, so strings
        /// start null, ints 0 and flags false.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        /// <summary>
        /// KeyAttribute without AutoGenerate leaves key values to the caller.
        /// </summary>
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
        
        /// <summary>
        /// Size sets the column length XPO uses when it creates the schema.
        /// </summary>
        [SizeAttribute(50)]
        public string Name {
            get {
                return this.fName;
            }
            set {
                SetPropertyValue<string>("Name", ref this.fName, value);
            }
        }
        
        [SizeAttribute(20)]
        public string Code {
            get {
                return this.fCode;
            }
            set {
                SetPropertyValue<string>("Code", ref this.fCode, value);
            }
        }
        
        public int IDSPEquipType {
            get {
                return this.fIDSPEquipType;
            }
            set {
                SetPropertyValue<int>("IDSPEquipType", ref this.fIDSPEquipType, value);
            }
        }
        
        public int IDSPRepEquipType {
            get {
                return this.fIDSPRepEquipType;
            }
            set {
                SetPropertyValue<int>("IDSPRepEquipType", ref this.fIDSPRepEquipType, value);
            }
        }
        
        public int IDEquipTypePurpose {
            get {
                return this.fIDEquipTypePurpose;
            }
            set {
                SetPropertyValue<int>("IDEquipTypePurpose", ref this.fIDEquipTypePurpose, value);
            }
        }
        
        public int RequestAddress {
            get {
                return this.fRequestAddress;
            }
            set {
                SetPropertyValue<int>("RequestAddress", ref this.fRequestAddress, value);
            }
        }
        
        public bool IsDouble {
            get {
                return this.fIsDouble;
            }
            set {
                SetPropertyValue<bool>("IsDouble", ref this.fIsDouble, value);
            }
        }
        
        public bool NegativeFlowRever {
            get {
                return this.fNegativeFlowRever;
            }
            set {
                SetPropertyValue<bool>("NegativeFlowRever", ref this.fNegativeFlowRever, value);
            }
        }
    }
}
